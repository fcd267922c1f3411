// Stand-in for the host (RhinoCommon): RhinoMath, IndexPair, UnitSystem and the small enums/structs
// (ComponentIndex, IsoStatus, LoftType, PlaneFitResult). Only the members the plug-in uses are public;
// the constants and helpers other stand-in types need are internal.
using System;

namespace Rhino
{
    public static class RhinoMath
    {
        /// <summary>The host's marker for an unset double.</summary>
        internal const double UnsetValue = -1.23432101234321e+308;
        internal const float UnsetSingle = -1.234321e+38f;
        /// <summary>2^-32.</summary>
        internal const double ZeroTolerance = 2.3283064365386963e-10;
        /// <summary>sqrt(2^-52).</summary>
        internal const double SqrtEpsilon = 1.490116119384765625e-8;

        public static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
        public static double ToDegrees(double radians) => radians * 180.0 / Math.PI;

        internal static bool IsValidDouble(double x) =>
            !double.IsNaN(x) && !double.IsInfinity(x) && x != UnsetValue && x != -UnsetValue;
        internal static bool IsValidSingle(float x) =>
            !float.IsNaN(x) && !float.IsInfinity(x) && x != UnsetSingle && x != -UnsetSingle;
        internal static double Clamp(double value, double min, double max) => value < min ? min : (value > max ? max : value);
        internal static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
        internal static bool EpsilonEquals(double a, double b, double epsilon) => Math.Abs(a - b) <= epsilon;

        /// <summary>cos and sin of an angle, with the round-off at multiples of a quarter turn removed
        /// (so a quarter turn gives exactly (0, 1)).</summary>
        internal static void CosSin(double angle, out double cos, out double sin)
        {
            cos = Math.Cos(angle);
            sin = Math.Sin(angle);
            const double snap = 1e-15;
            if (Math.Abs(cos) < snap) { cos = 0.0; sin = sin < 0 ? -1.0 : 1.0; }
            else if (Math.Abs(sin) < snap) { sin = 0.0; cos = cos < 0 ? -1.0 : 1.0; }
        }
    }

    /// <summary>A pair of indices (e.g. the two topology vertices of a mesh edge).</summary>
    public struct IndexPair
    {
        public int I { get; set; }
        public int J { get; set; }
        internal IndexPair(int i, int j) { I = i; J = j; }

        public int this[int index]
        {
            get
            {
                if (index == 0) return I;
                if (index == 1) return J;
                throw new IndexOutOfRangeException();
            }
        }
    }

    public enum UnitSystem
    {
        Millimeters = 2,
    }
}

namespace Rhino.Geometry
{
    /// <summary>Which kind of component an index refers to (internal: the plug-in only passes
    /// ComponentIndex values around).</summary>
    internal enum ComponentIndexType
    {
        InvalidType = 0,
        BrepVertex = 1,
        BrepEdge = 2,
        BrepFace = 3,
        MeshVertex = 11,
        MeshTopologyVertex = 12,
        MeshTopologyEdge = 13,
        MeshFace = 14,
    }

    /// <summary>Identifies a component (vertex, edge, face ...) of a geometry object.</summary>
    public struct ComponentIndex
    {
        internal ComponentIndexType ComponentIndexType;
        internal int Index;
        internal ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
    }

    public enum IsoStatus
    {
        West = 3,
        South = 4,
        East = 5,
        North = 6,
    }

    public enum LoftType
    {
        Normal = 0,
        Loose = 1,
        Tight = 2,
    }

    public enum PlaneFitResult
    {
        /// <summary>No plane: fewer than two distinct points.</summary>
        Failure = -1,
        Success = 0,
        /// <summary>The points are collinear: a plane through the line was returned.</summary>
        Inclined = 1,
    }
}

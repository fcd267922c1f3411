// Stand-in for the host (RhinoCommon): the point and vector structs Point3d, Vector3d, Point3f and
// Vector3f, with their exact arithmetic. Simplified: only the operators and members the plug-in uses
// are public; dot product, vector transform etc. are internal helpers for the other stand-in types.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        internal double m_x, m_y, m_z;

        public Point3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
        public Point3d(Point3d point) { m_x = point.m_x; m_y = point.m_y; m_z = point.m_z; }
        public Point3d(Point3f point) { m_x = point.X; m_y = point.Y; m_z = point.Z; }

        public double X { get => m_x; internal set => m_x = value; }
        public double Y { get => m_y; internal set => m_y = value; }
        public double Z { get => m_z; internal set => m_z = value; }

        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public bool IsValid => RhinoMath.IsValidDouble(m_x) && RhinoMath.IsValidDouble(m_y) && RhinoMath.IsValidDouble(m_z);

        public double DistanceTo(Point3d other) => (other - this).Length;

        /// <summary>Applies the 4x4 matrix (with the homogeneous divide when the bottom row is not 0,0,0,1).</summary>
        public void Transform(Transform xform) => this = xform.TransformPoint(this);

        internal double DistanceToSquared(Point3d other) => (other - this).SquareLength;
        internal bool EpsilonEquals(Point3d other, double epsilon) =>
            Math.Abs(m_x - other.m_x) <= epsilon && Math.Abs(m_y - other.m_y) <= epsilon && Math.Abs(m_z - other.m_z) <= epsilon;
        /// <summary>The point (1-t)·a + t·b (exactly a at t = 0 and b at t = 1).</summary>
        internal static Point3d Interpolate(Point3d a, Point3d b, double t) =>
            new Point3d(Lerp(a.m_x, b.m_x, t), Lerp(a.m_y, b.m_y, t), Lerp(a.m_z, b.m_z, t));
        internal static double Lerp(double a, double b, double t) => a == b ? a : (1.0 - t) * a + t * b;

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.m_x + v.m_x, p.m_y + v.m_y, p.m_z + v.m_z);
        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.m_x - v.m_x, p.m_y - v.m_y, p.m_z - v.m_z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
        public static Point3d operator *(Point3d p, double t) => new Point3d(p.m_x * t, p.m_y * t, p.m_z * t);
        public static Point3d operator *(double t, Point3d p) => new Point3d(p.m_x * t, p.m_y * t, p.m_z * t);
        public static Point3d operator /(Point3d p, double t) => new Point3d(p.m_x / t, p.m_y / t, p.m_z / t);
        public static bool operator ==(Point3d a, Point3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public static implicit operator Point3d(Point3f p) => new Point3d(p);

        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
    }

    public struct Vector3d
    {
        internal double m_x, m_y, m_z;

        public Vector3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
        public Vector3d(Vector3d vector) { m_x = vector.m_x; m_y = vector.m_y; m_z = vector.m_z; }
        public Vector3d(Vector3f vector) { m_x = vector.X; m_y = vector.Y; m_z = vector.Z; }

        public double X { get => m_x; internal set => m_x = value; }
        public double Y { get => m_y; internal set => m_y = value; }
        public double Z { get => m_z; internal set => m_z = value; }

        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        internal static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public bool IsValid => RhinoMath.IsValidDouble(m_x) && RhinoMath.IsValidDouble(m_y) && RhinoMath.IsValidDouble(m_z);
        public bool IsZero => m_x == 0 && m_y == 0 && m_z == 0;
        public double Length
        {
            get
            {
                double ax = Math.Abs(m_x), ay = Math.Abs(m_y), az = Math.Abs(m_z);
                double big = Math.Max(ax, Math.Max(ay, az));
                if (big > 1e-150 && big < 1e150) return Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z);
                if (big == 0 || double.IsNaN(big) || double.IsInfinity(big)) return big;
                ax /= big; ay /= big; az /= big; // scaled, so the squares neither underflow nor overflow
                return big * Math.Sqrt(ax * ax + ay * ay + az * az);
            }
        }
        internal double SquareLength => m_x * m_x + m_y * m_y + m_z * m_z;

        /// <summary>True when every component is within tolerance of zero.</summary>
        public bool IsTiny(double tolerance) => Math.Abs(m_x) <= tolerance && Math.Abs(m_y) <= tolerance && Math.Abs(m_z) <= tolerance;

        /// <summary>Scales the vector to length 1; false (vector unchanged) for a zero or invalid vector.</summary>
        public bool Unitize()
        {
            if (!IsValid) return false;
            double len = Length;
            if (!(len > 0) || double.IsInfinity(len)) return false;
            m_x /= len; m_y /= len; m_z /= len;
            return true;
        }

        public bool Reverse()
        {
            m_x = -m_x; m_y = -m_y; m_z = -m_z;
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
            new Vector3d(a.m_y * b.m_z - a.m_z * b.m_y, a.m_z * b.m_x - a.m_x * b.m_z, a.m_x * b.m_y - a.m_y * b.m_x);

        /// <summary>The angle between two vectors in radians, in [0, π]; RhinoMath.UnsetValue when either
        /// vector is zero or invalid.</summary>
        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            if (!a.IsValid || !b.IsValid || a.IsZero || b.IsZero) return RhinoMath.UnsetValue;
            // atan2 of |a × b| and a · b is exact for axis-aligned vectors; very short or long vectors
            // are unitized first so the products don't underflow or overflow.
            double la = a.Length, lb = b.Length;
            if (la < 1e-100 || la > 1e100) a /= la;
            if (lb < 1e-100 || lb > 1e100) b /= lb;
            return Math.Atan2(CrossProduct(a, b).Length, Multiply(a, b));
        }

        /// <summary>Dot product.</summary>
        internal static double Multiply(Vector3d a, Vector3d b) => a.m_x * b.m_x + a.m_y * b.m_y + a.m_z * b.m_z;

        /// <summary>Applies the linear (3x3) part of the matrix: vectors are not translated.</summary>
        internal void Transform(Transform xform) => this = xform.TransformVector(this);

        /// <summary>1 parallel, -1 antiparallel, 0 neither (or a zero vector); angle tolerance in radians.</summary>
        internal int IsParallelTo(Vector3d other, double angleTolerance)
        {
            double angle = VectorAngle(this, other);
            if (angle == RhinoMath.UnsetValue) return 0;
            if (angle <= angleTolerance) return 1;
            if (Math.PI - angle <= angleTolerance) return -1;
            return 0;
        }

        /// <summary>A unit vector perpendicular to this one: the world X axis made perpendicular, or the
        /// world Y axis when this vector is close to X. False for a zero vector.</summary>
        internal bool PerpendicularTo(Vector3d other)
        {
            Vector3d n = other;
            if (!n.Unitize()) return false;
            Vector3d seed = Math.Abs(n.m_x) < 0.9 ? XAxis : YAxis;
            Vector3d p = seed - n * Multiply(seed, n);
            if (!p.Unitize()) return false;
            this = p;
            return true;
        }

        internal bool EpsilonEquals(Vector3d other, double epsilon) =>
            Math.Abs(m_x - other.m_x) <= epsilon && Math.Abs(m_y - other.m_y) <= epsilon && Math.Abs(m_z - other.m_z) <= epsilon;

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
        public static Vector3d operator -(Vector3d v) => new Vector3d(-v.m_x, -v.m_y, -v.m_z);
        public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.m_x * t, v.m_y * t, v.m_z * t);
        public static Vector3d operator *(double t, Vector3d v) => new Vector3d(v.m_x * t, v.m_y * t, v.m_z * t);
        public static Vector3d operator /(Vector3d v, double t) => new Vector3d(v.m_x / t, v.m_y / t, v.m_z / t);
        public static bool operator ==(Vector3d a, Vector3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
    }

    /// <summary>Single precision point (mesh vertices).</summary>
    public struct Point3f
    {
        internal float X, Y, Z;

        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Point3f operator +(Point3f p, Vector3f v) => new Point3f(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Vector3f operator -(Point3f a, Point3f b) => new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public override bool Equals(object obj) => obj is Point3f p && X == p.X && Y == p.Y && Z == p.Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    /// <summary>Single precision vector (mesh normals).</summary>
    public struct Vector3f
    {
        internal float X, Y, Z;

        internal Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3f operator /(Vector3f v, float t) => new Vector3f(v.X / t, v.Y / t, v.Z / t);
        public static explicit operator Vector3f(Vector3d v) => new Vector3f((float)v.m_x, (float)v.m_y, (float)v.m_z);

        public override bool Equals(object obj) => obj is Vector3f v && X == v.X && Y == v.Y && Z == v.Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }
}

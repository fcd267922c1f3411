// Stand-in for the host (RhinoCommon): the Line (finite segment From→To) and Ray3d structs, with exact
// arithmetic. ToNurbsCurve returns the line as a LineCurve (typed Curve: NurbsCurve is not part of the
// stand-in).
using System;

namespace Rhino.Geometry
{
    public struct Line
    {
        internal Point3d m_from, m_to;

        public Line(Point3d from, Point3d to) { m_from = from; m_to = to; }

        /// <summary>From start, along the unitized direction, over the given length.</summary>
        public Line(Point3d start, Vector3d direction, double length)
        {
            m_from = start;
            Vector3d d = direction;
            m_to = d.Unitize() ? start + d * length : start;
        }

        public Point3d From { get => m_from; internal set => m_from = value; }
        public Point3d To { get => m_to; internal set => m_to = value; }
        public Vector3d Direction => m_to - m_from;
        public double Length => m_from.DistanceTo(m_to);
        public bool IsValid => m_from.IsValid && m_to.IsValid && m_from != m_to;
        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);

        /// <summary>The point at normalized parameter t (From at 0, To at 1).</summary>
        public Point3d PointAt(double t) => Point3d.Interpolate(m_from, m_to, t);

        /// <summary>Parameter of the point on the infinite line closest to the test point (0 for a
        /// zero-length line).</summary>
        internal double ClosestParameter(Point3d testPoint)
        {
            Vector3d d = Direction;
            double dd = d.SquareLength;
            if (!(dd > 0)) return 0.0;
            return Vector3d.Multiply(testPoint - m_from, d) / dd;
        }

        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            double t = ClosestParameter(testPoint);
            if (limitToFiniteSegment) t = RhinoMath.Clamp(t, 0.0, 1.0);
            return PointAt(t);
        }

        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) =>
            testPoint.DistanceTo(ClosestPoint(testPoint, limitToFiniteSegment));

        public bool Transform(Transform xform)
        {
            m_from.Transform(xform);
            m_to.Transform(xform);
            return true;
        }

        /// <summary>The line as a LineCurve; null for an invalid (e.g. zero-length) line.</summary>
        public Curve ToNurbsCurve() => IsValid ? new LineCurve(this) : null;

        internal BoundingBox BoundingBox => new BoundingBox(new[] { m_from, m_to });

        public static bool operator ==(Line a, Line b) => a.m_from == b.m_from && a.m_to == b.m_to;
        public static bool operator !=(Line a, Line b) => !(a == b);

        public override bool Equals(object obj) => obj is Line l && this == l;
        public override int GetHashCode() => m_from.GetHashCode() ^ (m_to.GetHashCode() * 397);
        public override string ToString() => m_from + "," + m_to;
    }

    /// <summary>A half-line from Position along Direction.</summary>
    public struct Ray3d
    {
        internal Point3d Position;
        internal Vector3d Direction;

        public Ray3d(Point3d position, Vector3d direction) { Position = position; Direction = direction; }

        internal Point3d PointAt(double t) => Position + Direction * t;
    }
}

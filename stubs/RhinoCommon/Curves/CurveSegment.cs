// Stand-in for the host (RhinoCommon): the internal building block of every curve of the stand-in.
// A curve is a chain of segments, each a straight line or a circular arc, with its own parameter
// interval. Simplified: no NURBS; a transform that is not a similarity turns an arc into line pieces.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>A line (A→B) or an arc (centre plane Pl, radius R, angles A0 &lt; A1 measured from
    /// Pl.XAxis towards Pl.YAxis), over the curve parameters [T0, T1].</summary>
    internal sealed class CurveSegment
    {
        internal bool IsArc;
        internal Point3d A, B;
        internal Plane Pl;
        internal double R, A0, A1;
        internal double T0, T1;

        internal static CurveSegment Line(Point3d a, Point3d b, double t0, double t1) =>
            new CurveSegment { A = a, B = b, T0 = t0, T1 = t1 };

        internal static CurveSegment Arc(Plane plane, double radius, double a0, double a1, double t0, double t1)
        {
            var s = new CurveSegment { IsArc = true, Pl = plane, R = radius, A0 = a0, A1 = a1, T0 = t0, T1 = t1 };
            s.A = s.PointAtAngle(a0);
            s.B = s.PointAtAngle(a1);
            return s;
        }

        internal CurveSegment Copy() => (CurveSegment)MemberwiseClone();

        internal double Length => IsArc ? R * (A1 - A0) : A.DistanceTo(B);
        internal double Sweep => A1 - A0;
        internal bool IsFullCircle => IsArc && Math.Abs(Sweep - 2 * Math.PI) < 1e-12;
        internal Point3d Start => A;
        internal Point3d End => B;

        internal Point3d PointAtAngle(double angle)
        {
            RhinoMath.CosSin(angle, out double c, out double s);
            return Pl.Origin + Pl.XAxis * (R * c) + Pl.YAxis * (R * s);
        }

        /// <summary>Point at normalized segment parameter u (0 = start, 1 = end; outside extrapolates).</summary>
        internal Point3d PointAtU(double u)
        {
            if (u == 0) return A;
            if (u == 1) return B;
            if (IsArc) return PointAtAngle(A0 + u * (A1 - A0));
            return A + (B - A) * u;
        }

        /// <summary>Unit tangent at normalized parameter u (zero vector for a zero-length line).</summary>
        internal Vector3d TangentAtU(double u)
        {
            Vector3d d;
            if (IsArc)
            {
                RhinoMath.CosSin(A0 + u * (A1 - A0), out double c, out double s);
                d = Pl.YAxis * c - Pl.XAxis * s;
            }
            else d = B - A;
            return d.Unitize() ? d : Vector3d.Zero;
        }

        internal double TAtU(double u) => u == 0 ? T0 : (u == 1 ? T1 : T0 + u * (T1 - T0));
        internal double UAtT(double t) => t == T0 ? 0 : (t == T1 ? 1 : (T1 == T0 ? 0 : (t - T0) / (T1 - T0)));

        /// <summary>Normalized parameter of the closest point on the segment.</summary>
        internal double ClosestU(Point3d p)
        {
            if (!IsArc)
            {
                Vector3d d = B - A;
                double dd = d.SquareLength;
                if (!(dd > 0)) return 0;
                return RhinoMath.Clamp(Vector3d.Multiply(p - A, d) / dd, 0, 1);
            }
            Vector3d v = p - Pl.Origin;
            double x = Vector3d.Multiply(v, Pl.XAxis), y = Vector3d.Multiply(v, Pl.YAxis);
            if (x == 0 && y == 0) return 0;
            double a = AngleInRange(Math.Atan2(y, x));
            if (a <= A1) return (a - A0) / (A1 - A0);
            // Outside the sweep: the nearer end.
            return p.DistanceToSquared(A) <= p.DistanceToSquared(B) ? 0 : 1;
        }

        /// <summary>The angle shifted by whole turns into [A0, A0 + 2π).</summary>
        internal double AngleInRange(double a)
        {
            double twoPi = 2 * Math.PI;
            while (a < A0) a += twoPi;
            while (a >= A0 + twoPi) a -= twoPi;
            return a;
        }

        /// <summary>True when the angle (any turn) lies on the arc, within an angular slack.</summary>
        internal bool AngleOnArc(double a, double slack, out double u)
        {
            a = AngleInRange(a + slack) - slack;
            u = (a - A0) / (A1 - A0);
            if (a <= A1 + slack) { u = RhinoMath.Clamp(u, 0, 1); return true; }
            return false;
        }

        /// <summary>The part of the segment between normalized parameters u0 &lt; u1.</summary>
        internal CurveSegment Sub(double u0, double u1)
        {
            double t0 = TAtU(u0), t1 = TAtU(u1);
            if (IsArc) return Arc(Pl, R, A0 + u0 * (A1 - A0), u1 == 1 ? A1 : A0 + u1 * (A1 - A0), t0, t1);
            return Line(PointAtU(u0), PointAtU(u1), t0, t1);
        }

        /// <summary>The segment run backwards; its parameters become [-T1, -T0].</summary>
        internal CurveSegment Reversed()
        {
            if (!IsArc) return Line(B, A, -T1, -T0);
            // Mirror the angular direction: keep X, flip Y (and so the normal).
            var pl = new Plane(Pl.Origin, Pl.XAxis, -Pl.YAxis);
            var s = Arc(pl, R, -A1, -A0, -T1, -T0);
            s.A = B; s.B = A;
            return s;
        }

        /// <summary>Line pieces approximating the segment (the segment itself for a line).</summary>
        internal List<Point3d> Points(int perTurn = 64)
        {
            var pts = new List<Point3d> { A };
            if (IsArc)
            {
                int n = Math.Max(1, (int)Math.Ceiling(perTurn * Sweep / (2 * Math.PI) - 1e-9));
                for (int i = 1; i < n; i++) pts.Add(PointAtU((double)i / n));
            }
            pts.Add(B);
            return pts;
        }

        /// <summary>Transforms the segment; false when an arc had to become line pieces (returned in
        /// pieces, already transformed).</summary>
        internal bool Transform(Transform xf, out List<CurveSegment> pieces)
        {
            pieces = null;
            if (!IsArc)
            {
                A.Transform(xf); B.Transform(xf);
                return true;
            }
            Point3d o = Pl.Origin, px = Pl.Origin + Pl.XAxis * R, py = Pl.Origin + Pl.YAxis * R;
            o.Transform(xf); px.Transform(xf); py.Transform(xf);
            Vector3d x = px - o, y = py - o;
            double lx = x.Length, ly = y.Length;
            bool similar = lx > 0 && Math.Abs(lx - ly) <= 1e-9 * lx && Math.Abs(Vector3d.Multiply(x, y)) <= 1e-9 * lx * ly;
            if (similar)
            {
                Pl = new Plane(o, x / lx, y / ly);
                R = lx;
                A = PointAtAngle(A0);
                B = PointAtAngle(A1);
                return true;
            }
            var pts = Points();
            pieces = new List<CurveSegment>();
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                Point3d p = pts[i], q = pts[i + 1];
                p.Transform(xf); q.Transform(xf);
                double u0 = (double)i / (pts.Count - 1), u1 = (double)(i + 1) / (pts.Count - 1);
                pieces.Add(Line(p, q, TAtU(u0), TAtU(u1)));
            }
            return false;
        }
    }

    /// <summary>Small vector helpers for the curve stand-in.</summary>
    internal static class CurveMath
    {
        internal static double Dot(Vector3d a, Vector3d b) => Vector3d.Multiply(a, b);

        /// <summary>Closest points between segments p0-p1 and q0-q1 (normalized parameters s, t).</summary>
        internal static void SegmentSegment(Point3d p0, Point3d p1, Point3d q0, Point3d q1, out double s, out double t)
        {
            Vector3d d1 = p1 - p0, d2 = q1 - q0, r = p0 - q0;
            double a = d1.SquareLength, e = d2.SquareLength, f = Dot(d2, r);
            if (a <= 0 && e <= 0) { s = t = 0; return; }
            if (a <= 0) { s = 0; t = RhinoMath.Clamp(f / e, 0, 1); return; }
            double c = Dot(d1, r);
            if (e <= 0) { t = 0; s = RhinoMath.Clamp(-c / a, 0, 1); return; }
            double b = Dot(d1, d2), denom = a * e - b * b;
            s = denom > 1e-14 * a * e ? RhinoMath.Clamp((b * f - c * e) / denom, 0, 1) : 0;
            t = (b * s + f) / e;
            if (t < 0) { t = 0; s = RhinoMath.Clamp(-c / a, 0, 1); }
            else if (t > 1) { t = 1; s = RhinoMath.Clamp((b - c) / a, 0, 1); }
        }

        /// <summary>Normal of a point loop by Newell's method (right hand around the loop direction);
        /// zero for collinear points.</summary>
        internal static Vector3d NewellNormal(IList<Point3d> pts)
        {
            double x = 0, y = 0, z = 0;
            Point3d o = pts[0];
            for (int i = 0; i < pts.Count; i++)
            {
                Vector3d a = pts[i] - o, b = pts[(i + 1) % pts.Count] - o;
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3d(x, y, z);
        }

        /// <summary>A unit normal of the points' plane: Newell normal, or for an open nearly straight
        /// chain the normal through the farthest point from the first chord; false if all collinear.</summary>
        internal static bool PlaneNormal(IList<Point3d> pts, out Vector3d normal)
        {
            normal = NewellNormal(pts);
            double size = 0;
            foreach (var p in pts) size = Math.Max(size, p.DistanceTo(pts[0]));
            if (size > 0 && normal.Length > 1e-12 * size * size && normal.Unitize()) return true;
            // Collinear or a zero-area chain: take the point farthest from the line first→farthest.
            Point3d far = pts[0];
            foreach (var p in pts) if (p.DistanceTo(pts[0]) > far.DistanceTo(pts[0])) far = p;
            Vector3d d = far - pts[0];
            if (!d.Unitize()) return false;
            Vector3d best = Vector3d.Zero;
            foreach (var p in pts)
            {
                Vector3d c = Vector3d.CrossProduct(d, p - pts[0]);
                if (c.Length > best.Length) best = c;
            }
            normal = best;
            return best.Length > 1e-12 * size && normal.Unitize();
        }

        /// <summary>2D coordinates of a point in a plane.</summary>
        internal static void ToPlane(Plane pl, Point3d p, out double x, out double y)
        {
            Vector3d v = p - pl.Origin;
            x = Dot(v, pl.XAxis);
            y = Dot(v, pl.YAxis);
        }

        /// <summary>Even-odd test of a 2D point against a closed 2D polygon.</summary>
        internal static bool InsidePolygon(List<double[]> poly, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                double xi = poly[i][0], yi = poly[i][1], xj = poly[j][0], yj = poly[j][1];
                if ((yi > y) != (yj > y) && x < (xj - xi) * (y - yi) / (yj - yi) + xi) inside = !inside;
            }
            return inside;
        }
    }
}

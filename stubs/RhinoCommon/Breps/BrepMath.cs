// Stand-in for the host (RhinoCommon): the polygon maths behind the polygon-face Brep stand-in
// (normals, areas, point-in-polygon, closest points, vertex welding, solid angles). Internal only.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    internal static class BrepMath
    {
        internal static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        internal static Vector3d Sub(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        internal static Vector3d Cross(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        internal static Vector3d Scale(Vector3d v, double s) => new Vector3d(v.X * s, v.Y * s, v.Z * s);
        internal static Vector3d Plus(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        internal static Point3d Move(Point3d p, Vector3d v, double s = 1.0) =>
            new Point3d(p.X + v.X * s, p.Y + v.Y * s, p.Z + v.Z * s);
        internal static double Len(Vector3d v) => Math.Sqrt(Dot(v, v));
        internal static double Dist(Point3d a, Point3d b) => Len(Sub(a, b));
        internal static Vector3d Unit(Vector3d v)
        {
            double l = Len(v);
            return l > 0 ? new Vector3d(v.X / l, v.Y / l, v.Z / l) : new Vector3d(0, 0, 0);
        }
        internal static Point3d Lerp(Point3d a, Point3d b, double t) =>
            new Point3d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);

        /// <summary>Newell vector of a loop: twice the area times the unit normal (right-hand rule).</summary>
        internal static Vector3d Newell(IList<Point3d> loop)
        {
            double x = 0, y = 0, z = 0;
            if (loop.Count < 3) return new Vector3d(0, 0, 0);
            Point3d p0 = loop[0];
            for (int i = 1; i + 1 < loop.Count; i++)
            {
                Vector3d c = Cross(Sub(loop[i], p0), Sub(loop[i + 1], p0));
                x += c.X; y += c.Y; z += c.Z;
            }
            return new Vector3d(x, y, z);
        }

        internal static double Area(IList<Point3d> loop) => Len(Newell(loop)) / 2.0;

        internal static Point3d Centroid(IList<Point3d> pts)
        {
            double x = 0, y = 0, z = 0;
            foreach (var p in pts) { x += p.X; y += p.Y; z += p.Z; }
            int n = Math.Max(1, pts.Count);
            return new Point3d(x / n, y / n, z / n);
        }

        /// <summary>Area-weighted centroid of a planar loop.</summary>
        internal static Point3d AreaCentroid(IList<Point3d> loop)
        {
            Vector3d n = Newell(loop);
            double nn = Dot(n, n);
            if (nn <= 0) return Centroid(loop);
            double x = 0, y = 0, z = 0, w = 0;
            Point3d p0 = loop[0];
            for (int i = 1; i + 1 < loop.Count; i++)
            {
                double a = Dot(Cross(Sub(loop[i], p0), Sub(loop[i + 1], p0)), n);
                x += a * (p0.X + loop[i].X + loop[i + 1].X) / 3.0;
                y += a * (p0.Y + loop[i].Y + loop[i + 1].Y) / 3.0;
                z += a * (p0.Z + loop[i].Z + loop[i + 1].Z) / 3.0;
                w += a;
            }
            return w != 0 ? new Point3d(x / w, y / w, z / w) : Centroid(loop);
        }

        internal static double MaxPlaneDeviation(IList<Point3d> loop)
        {
            Vector3d n = Unit(Newell(loop));
            Point3d c = Centroid(loop);
            double m = 0;
            foreach (var p in loop) m = Math.Max(m, Math.Abs(Dot(Sub(p, c), n)));
            return m;
        }

        /// <summary>Frame of a planar polygon: origin at its first point, X along its first edge, Z its normal.</summary>
        internal static Plane FaceFrame(IList<Point3d> outer)
        {
            Vector3d n = Unit(Newell(outer));
            Vector3d x = new Vector3d(0, 0, 0);
            for (int i = 0; i < outer.Count && Len(x) < 1e-14; i++)
            {
                Vector3d e = Sub(outer[(i + 1) % outer.Count], outer[i]);
                x = Unit(Plus(e, Scale(n, -Dot(e, n))));
            }
            if (Len(x) < 1e-14) x = new Vector3d(1, 0, 0);
            Vector3d y = Cross(n, x);
            return new Plane(outer[0], x, y);
        }

        internal static void ToLocal(Plane f, Point3d p, out double x, out double y)
        {
            Vector3d d = Sub(p, f.Origin);
            x = Dot(d, f.XAxis);
            y = Dot(d, f.YAxis);
        }

        internal static double Size(IEnumerable<Point3d> pts)
        {
            double x0 = double.MaxValue, y0 = double.MaxValue, z0 = double.MaxValue;
            double x1 = double.MinValue, y1 = double.MinValue, z1 = double.MinValue;
            bool any = false;
            foreach (var p in pts)
            {
                any = true;
                x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); z0 = Math.Min(z0, p.Z);
                x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y); z1 = Math.Max(z1, p.Z);
            }
            if (!any) return 0;
            return Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0) + (z1 - z0) * (z1 - z0));
        }

        internal static BoundingBox BBox(IEnumerable<Point3d> pts) => new BoundingBox(pts);

        /// <summary>Crossing-number test of a 2D point against a 2D polygon.</summary>
        internal static bool InPolygon(double[] xs, double[] ys, double px, double py)
        {
            bool inside = false;
            int n = xs.Length;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if ((ys[i] > py) != (ys[j] > py))
                {
                    double x = xs[j] + (py - ys[j]) * (xs[i] - xs[j]) / (ys[i] - ys[j]);
                    if (px < x) inside = !inside;
                }
            }
            return inside;
        }

        internal static void Loop2d(Plane f, IList<Point3d> loop, out double[] xs, out double[] ys)
        {
            xs = new double[loop.Count];
            ys = new double[loop.Count];
            for (int i = 0; i < loop.Count; i++) ToLocal(f, loop[i], out xs[i], out ys[i]);
        }

        /// <summary>True if p (projected on plane f) lies inside the planar loop.</summary>
        internal static bool InLoop(Plane f, IList<Point3d> loop, Point3d p)
        {
            Loop2d(f, loop, out var xs, out var ys);
            ToLocal(f, p, out double px, out double py);
            return InPolygon(xs, ys, px, py);
        }

        internal static Point3d ClosestOnSegment(Point3d a, Point3d b, Point3d q, out double t)
        {
            Vector3d d = Sub(b, a);
            double l2 = Dot(d, d);
            t = l2 > 0 ? Math.Max(0, Math.Min(1, Dot(Sub(q, a), d) / l2)) : 0;
            return Move(a, d, t);
        }

        internal static Point3d ClosestOnLoop(IList<Point3d> loop, Point3d q)
        {
            Point3d best = loop[0];
            double bd = double.MaxValue;
            for (int i = 0; i < loop.Count; i++)
            {
                Point3d c = ClosestOnSegment(loop[i], loop[(i + 1) % loop.Count], q, out _);
                double d = Dist(c, q);
                if (d < bd) { bd = d; best = c; }
            }
            return best;
        }

        internal static Point3d[] Reversed(Point3d[] loop)
        {
            var r = new Point3d[loop.Length];
            if (loop.Length == 0) return r;
            r[0] = loop[0];
            for (int i = 1; i < loop.Length; i++) r[i] = loop[loop.Length - i];
            return r;
        }

        /// <summary>Signed solid angle of triangle abc seen from p (Van Oosterom and Strackee).</summary>
        internal static double SolidAngle(Point3d p, Point3d a, Point3d b, Point3d c)
        {
            Vector3d va = Sub(a, p), vb = Sub(b, p), vc = Sub(c, p);
            double la = Len(va), lb = Len(vb), lc = Len(vc);
            double num = Dot(va, Cross(vb, vc));
            double den = la * lb * lc + Dot(va, vb) * lc + Dot(va, vc) * lb + Dot(vb, vc) * la;
            return 2.0 * Math.Atan2(num, den);
        }

        /// <summary>Least-squares (minimum-norm) solution of A x = b for a symmetric positive semi-definite 3x3 A:
        /// a regularized solve refined until the regularization no longer shows.</summary>
        internal static Vector3d Solve3(double[,] a, Vector3d b)
        {
            double tr = a[0, 0] + a[1, 1] + a[2, 2];
            if (!(tr > 0)) return new Vector3d(0, 0, 0);
            double eps = tr * 1e-9;
            Vector3d x = new Vector3d(0, 0, 0), r = b;
            for (int iter = 0; iter < 4; iter++)
            {
                x = Plus(x, SolveShifted(a, eps, r));
                r = new Vector3d(
                    b.X - (a[0, 0] * x.X + a[0, 1] * x.Y + a[0, 2] * x.Z),
                    b.Y - (a[1, 0] * x.X + a[1, 1] * x.Y + a[1, 2] * x.Z),
                    b.Z - (a[2, 0] * x.X + a[2, 1] * x.Y + a[2, 2] * x.Z));
            }
            return x;
        }

        private static Vector3d SolveShifted(double[,] a, double eps, Vector3d b)
        {
            double m00 = a[0, 0] + eps, m11 = a[1, 1] + eps, m22 = a[2, 2] + eps;
            double m01 = a[0, 1], m02 = a[0, 2], m12 = a[1, 2];
            double det = m00 * (m11 * m22 - m12 * m12) - m01 * (m01 * m22 - m12 * m02) + m02 * (m01 * m12 - m11 * m02);
            if (det == 0) return new Vector3d(0, 0, 0);
            double dx = b.X * (m11 * m22 - m12 * m12) - m01 * (b.Y * m22 - m12 * b.Z) + m02 * (b.Y * m12 - m11 * b.Z);
            double dy = m00 * (b.Y * m22 - m12 * b.Z) - b.X * (m01 * m22 - m12 * m02) + m02 * (m01 * b.Z - b.Y * m02);
            double dz = m00 * (m11 * b.Z - b.Y * m12) - m01 * (m01 * b.Z - b.Y * m02) + b.X * (m01 * m12 - m11 * m02);
            return new Vector3d(dx / det, dy / det, dz / det);
        }

        /// <summary>Determinant of the linear part of a transform, measured on the unit axes.</summary>
        internal static double Determinant(Transform xform)
        {
            Point3d o = new Point3d(0, 0, 0), x = new Point3d(1, 0, 0), y = new Point3d(0, 1, 0), z = new Point3d(0, 0, 1);
            o.Transform(xform); x.Transform(xform); y.Transform(xform); z.Transform(xform);
            return Dot(Cross(Sub(x, o), Sub(y, o)), Sub(z, o));
        }
    }

    /// <summary>Merges points closer than a tolerance (grid hash); returns the index of the merged point.</summary>
    internal sealed class PointWelder
    {
        private readonly double _tol;
        private readonly Dictionary<(long, long, long), List<int>> _grid = new Dictionary<(long, long, long), List<int>>();
        internal readonly List<Point3d> Points = new List<Point3d>();

        internal PointWelder(double tolerance) { _tol = tolerance; }

        private (long, long, long) Key(Point3d p) =>
            ((long)Math.Floor(p.X / _tol), (long)Math.Floor(p.Y / _tol), (long)Math.Floor(p.Z / _tol));

        internal int Add(Point3d p)
        {
            var k = Key(p);
            int best = -1;
            double bd = double.MaxValue;
            for (long i = -1; i <= 1; i++)
                for (long j = -1; j <= 1; j++)
                    for (long m = -1; m <= 1; m++)
                    {
                        if (!_grid.TryGetValue((k.Item1 + i, k.Item2 + j, k.Item3 + m), out var list)) continue;
                        foreach (int idx in list)
                        {
                            double d = BrepMath.Dist(Points[idx], p);
                            if (d <= _tol && d < bd) { bd = d; best = idx; }
                        }
                    }
            if (best >= 0) return best;
            Points.Add(p);
            if (!_grid.TryGetValue(k, out var cell)) _grid[k] = cell = new List<int>();
            cell.Add(Points.Count - 1);
            return Points.Count - 1;
        }
    }
}

// Stand-in for the host (RhinoCommon): the Plane struct (origin and a right-handed orthonormal frame,
// ZAxis = XAxis × YAxis) with exact construction, projection, transformation and least-squares fitting.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public struct Plane
    {
        internal Point3d m_origin;
        internal Vector3d m_xaxis, m_yaxis, m_zaxis;

        /// <summary>A plane through the origin with the given normal. The X axis is the world X axis made
        /// perpendicular to the normal (the world Y axis when the normal is close to X), Y = Z × X.
        /// A zero normal gives an invalid plane.</summary>
        public Plane(Point3d origin, Vector3d normal)
        {
            m_origin = origin;
            Vector3d z = normal, x = Vector3d.Zero;
            if (z.Unitize() && x.PerpendicularTo(z))
            {
                m_zaxis = z; m_xaxis = x; m_yaxis = Vector3d.CrossProduct(z, x);
            }
            else
            {
                m_xaxis = m_yaxis = m_zaxis = Vector3d.Unset;
            }
        }

        /// <summary>X = unitized xDirection, Y = yDirection made perpendicular to X, Z = X × Y. Parallel
        /// or zero directions give an invalid plane.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            m_origin = origin;
            Vector3d x = xDirection, z = Vector3d.CrossProduct(xDirection, yDirection);
            if (x.Unitize() && z.Unitize())
            {
                m_xaxis = x; m_zaxis = z; m_yaxis = Vector3d.CrossProduct(z, x);
            }
            else
            {
                m_xaxis = m_yaxis = m_zaxis = Vector3d.Unset;
            }
        }

        /// <summary>Origin at the first point, X toward the second, the third on the positive Y side.</summary>
        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

        public Plane(Plane other) { this = other; }

        public Point3d Origin { get => m_origin; set => m_origin = value; }
        public Vector3d XAxis => m_xaxis;
        public Vector3d YAxis => m_yaxis;
        public Vector3d ZAxis => m_zaxis;
        public Vector3d Normal => m_zaxis;

        public static Plane WorldXY => new Plane
        {
            m_origin = Point3d.Origin, m_xaxis = Vector3d.XAxis, m_yaxis = Vector3d.YAxis, m_zaxis = Vector3d.ZAxis
        };

        public static Plane Unset => new Plane
        {
            m_origin = Point3d.Unset, m_xaxis = Vector3d.Unset, m_yaxis = Vector3d.Unset, m_zaxis = Vector3d.Unset
        };

        /// <summary>Valid origin and axes, unit axes, mutually perpendicular and right-handed.</summary>
        public bool IsValid
        {
            get
            {
                if (!m_origin.IsValid || !m_xaxis.IsValid || !m_yaxis.IsValid || !m_zaxis.IsValid) return false;
                const double tol = RhinoMath.SqrtEpsilon;
                if (Math.Abs(m_xaxis.Length - 1) > tol || Math.Abs(m_yaxis.Length - 1) > tol || Math.Abs(m_zaxis.Length - 1) > tol) return false;
                if (Math.Abs(Vector3d.Multiply(m_xaxis, m_yaxis)) > tol || Math.Abs(Vector3d.Multiply(m_yaxis, m_zaxis)) > tol
                    || Math.Abs(Vector3d.Multiply(m_zaxis, m_xaxis)) > tol) return false;
                return Vector3d.Multiply(Vector3d.CrossProduct(m_xaxis, m_yaxis), m_zaxis) > 0;
            }
        }

        public Point3d PointAt(double u, double v, double w) => m_origin + m_xaxis * u + m_yaxis * v + m_zaxis * w;
        internal Point3d PointAt(double u, double v) => m_origin + m_xaxis * u + m_yaxis * v;

        /// <summary>Signed distance: positive on the side the Z axis points to.</summary>
        public double DistanceTo(Point3d testPoint) => Vector3d.Multiply(testPoint - m_origin, m_zaxis);

        public Point3d ClosestPoint(Point3d testPoint) => testPoint - m_zaxis * DistanceTo(testPoint);

        /// <summary>The point's coordinates (x, y, z) in the plane's frame.</summary>
        public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
        {
            Vector3d d = ptSample - m_origin;
            ptPlane = new Point3d(Vector3d.Multiply(d, m_xaxis), Vector3d.Multiply(d, m_yaxis), Vector3d.Multiply(d, m_zaxis));
            return true;
        }

        /// <summary>u, v parameters of the projection of the point onto the plane.</summary>
        internal bool ClosestParameter(Point3d testPoint, out double s, out double t)
        {
            Vector3d d = testPoint - m_origin;
            s = Vector3d.Multiply(d, m_xaxis);
            t = Vector3d.Multiply(d, m_yaxis);
            return true;
        }

        /// <summary>Swaps the X and Y axes and reverses Z.</summary>
        public bool Flip()
        {
            Vector3d x = m_xaxis;
            m_xaxis = m_yaxis;
            m_yaxis = x;
            m_zaxis = -m_zaxis;
            return true;
        }

        /// <summary>Right-handed rotation of the plane about the axis through the center.</summary>
        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation) =>
            Transform(Rhino.Geometry.Transform.Rotation(angle, axis, centerOfRotation));

        /// <summary>Transforms the origin as a point and the X and Y axes as vectors, then rebuilds the
        /// orthonormal frame from them (Z = X × Y). False (plane unchanged) when the frame collapses.</summary>
        public bool Transform(Transform xform)
        {
            Point3d o = xform.TransformPoint(m_origin);
            Vector3d x, y;
            if (xform.IsAffine)
            {
                x = xform.TransformVector(m_xaxis);
                y = xform.TransformVector(m_yaxis);
            }
            else
            {
                x = xform.TransformPoint(m_origin + m_xaxis) - o;
                y = xform.TransformPoint(m_origin + m_yaxis) - o;
            }
            var p = new Plane(o, x, y);
            if (!p.IsValid) return false;
            this = p;
            return true;
        }

        /// <summary>Least-squares plane: origin at the centroid, normal = the eigenvector of the smallest
        /// eigenvalue of the covariance matrix. The normal's sign follows the winding of the points
        /// (Newell's normal) when they wind around it, otherwise its largest component is made
        /// positive; the X axis is the world X axis projected onto the plane (world Y when X is
        /// nearly normal to it). maximumDeviation is the largest distance of a point from the plane.
        /// Collinear points give a plane through the line and Inclined; fewer than two distinct points
        /// give Plane.Unset and Failure.</summary>
        public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane, out double maximumDeviation)
        {
            plane = Unset;
            maximumDeviation = 0.0;
            var pts = new List<Point3d>();
            if (points != null) foreach (var p in points) if (p.IsValid) pts.Add(p);
            if (pts.Count == 0) return PlaneFitResult.Failure;

            double cx = 0, cy = 0, cz = 0;
            foreach (var p in pts) { cx += p.X; cy += p.Y; cz += p.Z; }
            var c = new Point3d(cx / pts.Count, cy / pts.Count, cz / pts.Count);

            var m = new double[3, 3];
            foreach (var p in pts)
            {
                double[] d = { p.X - c.X, p.Y - c.Y, p.Z - c.Z };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++) m[i, j] += d[i] * d[j];
            }
            SymmetricEigen(m, out double[] values, out Vector3d[] vectors);
            // values sorted ascending: vectors[0] is the normal, vectors[2] the main direction.
            double scale = values[2];
            if (!(scale > 0)) return PlaneFitResult.Failure; // all points coincide

            bool collinear = values[1] <= scale * 1e-24;
            Vector3d z = vectors[0];
            if (collinear)
            {
                Vector3d dir = vectors[2];
                z = Vector3d.Zero;
                z.PerpendicularTo(dir);
            }
            else
            {
                // Newell's normal of the points taken in order, for the sign.
                Vector3d newell = Vector3d.Zero;
                for (int i = 0; i < pts.Count; i++)
                {
                    Vector3d a = pts[i] - c, b = pts[(i + 1) % pts.Count] - c;
                    newell += Vector3d.CrossProduct(a, b);
                }
                double dot = Vector3d.Multiply(newell, z);
                if (Math.Abs(dot) > 1e-12 * newell.Length && newell.Length > 0) { if (dot < 0) z = -z; }
                else z = LargestComponentPositive(z);
            }
            z.Unitize();
            Vector3d seed = Math.Abs(z.X) < 0.9 ? Vector3d.XAxis : Vector3d.YAxis;
            Vector3d x = seed - z * Vector3d.Multiply(seed, z);
            x.Unitize();
            plane = new Plane { m_origin = c, m_xaxis = x, m_yaxis = Vector3d.CrossProduct(z, x), m_zaxis = z };
            foreach (var p in pts) maximumDeviation = Math.Max(maximumDeviation, Math.Abs(plane.DistanceTo(p)));
            return collinear ? PlaneFitResult.Inclined : PlaneFitResult.Success;
        }

        public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane) =>
            FitPlaneToPoints(points, out plane, out double _);

        private static Vector3d LargestComponentPositive(Vector3d v)
        {
            double ax = Math.Abs(v.X), ay = Math.Abs(v.Y), az = Math.Abs(v.Z);
            double big = az >= ax && az >= ay ? v.Z : (ay >= ax ? v.Y : v.X);
            return big < 0 ? -v : v;
        }

        /// <summary>Jacobi eigen-decomposition of a symmetric 3x3 matrix; eigenvalues ascending with their
        /// unit eigenvectors.</summary>
        private static void SymmetricEigen(double[,] a, out double[] values, out Vector3d[] vectors)
        {
            var v = new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            for (int sweep = 0; sweep < 64; sweep++)
            {
                double off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off == 0) break;
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (a[p, q] == 0) continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        if (theta == 0) t = 1;
                        double cs = 1 / Math.Sqrt(t * t + 1), sn = t * cs;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = cs * akp - sn * akq;
                            a[k, q] = sn * akp + cs * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = cs * apk - sn * aqk;
                            a[q, k] = sn * apk + cs * aqk;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = cs * vkp - sn * vkq;
                            v[k, q] = sn * vkp + cs * vkq;
                        }
                    }
                }
            }
            var order = new[] { 0, 1, 2 };
            Array.Sort(order, (i, j) => a[i, i].CompareTo(a[j, j]));
            values = new double[3];
            vectors = new Vector3d[3];
            for (int n = 0; n < 3; n++)
            {
                int i = order[n];
                values[n] = a[i, i];
                vectors[n] = new Vector3d(v[0, i], v[1, i], v[2, i]);
                vectors[n].Unitize();
            }
        }

        public static bool operator ==(Plane a, Plane b) =>
            a.m_origin == b.m_origin && a.m_xaxis == b.m_xaxis && a.m_yaxis == b.m_yaxis && a.m_zaxis == b.m_zaxis;
        public static bool operator !=(Plane a, Plane b) => !(a == b);

        public override bool Equals(object obj) => obj is Plane p && this == p;
        public override int GetHashCode() => m_origin.GetHashCode() ^ (m_zaxis.GetHashCode() * 397);
    }
}

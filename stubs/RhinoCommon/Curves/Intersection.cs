// Stand-in for the host (RhinoCommon): Rhino.Geometry.Intersect — Intersection (curve/plane,
// line/plane, line/sphere, curve/curve, brep/plane, mesh/ray), CurveIntersections, IntersectionEvent.
// Simplified: exact for lines and arcs; a brep is cut face by face as planar polygons; an overlap is
// reported by its two end points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        internal IntersectionEvent(Point3d pointA, double parameterA, Point3d pointB, double parameterB)
        {
            PointA = pointA; ParameterA = parameterA; PointB = pointB; ParameterB = parameterB;
        }

        /// <summary>Parameter on the first curve.</summary>
        public double ParameterA { get; }
        internal double ParameterB { get; }
        internal Point3d PointA { get; }
        internal Point3d PointB { get; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>, IDisposable
    {
        private readonly List<IntersectionEvent> events;

        internal CurveIntersections(List<IntersectionEvent> events) { this.events = events; }

        public int Count => events.Count;
        public IntersectionEvent this[int index] => events[index];
        public IEnumerator<IntersectionEvent> GetEnumerator() => events.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public static class Intersection
    {
        /// <summary>Points where the curve meets the plane, in curve order (a piece lying in the plane
        /// gives its end points).</summary>
        public static CurveIntersections CurvePlane(Curve curve, Plane plane, double tolerance)
        {
            if (curve == null || !plane.IsValid) return null;
            Vector3d n = plane.ZAxis;
            double tol = Math.Max(tolerance, RhinoMath.ZeroTolerance);
            var events = new List<IntersectionEvent>();
            void Add(CurveSegment s, double u)
            {
                Point3d p = s.PointAtU(u);
                if (events.Any(e => e.PointA.DistanceTo(p) <= tol)) return;
                events.Add(new IntersectionEvent(p, s.TAtU(u), p, 0));
            }
            foreach (var s in curve.Segs)
            {
                double h0 = CurveMath.Dot(s.A - plane.Origin, n), h1 = CurveMath.Dot(s.B - plane.Origin, n);
                if (!s.IsArc)
                {
                    bool on0 = Math.Abs(h0) <= tol, on1 = Math.Abs(h1) <= tol;
                    if (on0) Add(s, 0);
                    if (on1) Add(s, 1);
                    if (!on0 && !on1 && (h0 > 0) != (h1 > 0)) Add(s, h0 / (h0 - h1));
                    continue;
                }
                // h(θ) = c + a cos θ + b sin θ along the arc.
                double c = CurveMath.Dot(s.Pl.Origin - plane.Origin, n);
                double a = s.R * CurveMath.Dot(s.Pl.XAxis, n), b = s.R * CurveMath.Dot(s.Pl.YAxis, n);
                double rho = Math.Sqrt(a * a + b * b);
                if (rho <= tol)
                {
                    if (Math.Abs(c) <= tol) { Add(s, 0); Add(s, 1); }
                    continue;
                }
                if (Math.Abs(c) > rho + tol) continue;
                double phi = Math.Atan2(b, a), delta = Math.Acos(RhinoMath.Clamp(-c / rho, -1, 1));
                if (Math.Abs(h0) <= tol) Add(s, 0);
                if (Math.Abs(h1) <= tol) Add(s, 1);
                var found = new List<double>();
                foreach (double ang in new[] { phi - delta, phi + delta })
                    if (s.AngleOnArc(ang, tol / s.R, out double u)) found.Add(u);
                foreach (double u in found.OrderBy(x => x)) Add(s, u);
            }
            return new CurveIntersections(events.OrderBy(e => e.ParameterA).ToList());
        }

        /// <summary>Parameter on the (infinite) line where it meets the plane; false when parallel.</summary>
        public static bool LinePlane(Line line, Plane plane, out double lineParameter)
        {
            lineParameter = 0;
            Vector3d n = plane.ZAxis;
            double d = CurveMath.Dot(line.Direction, n);
            if (Math.Abs(d) <= RhinoMath.ZeroTolerance * line.Length || d == 0) return false;
            lineParameter = CurveMath.Dot(plane.Origin - line.From, n) / d;
            return true;
        }

        /// <summary>Points of the (infinite) line on the sphere, nearer the line start first; both
        /// Unset when they miss, both the same point when the line touches. Returns the number of
        /// distinct points (0, 1 or 2).</summary>
        public static int LineSphere(Line line, Sphere sphere, out Point3d intersectionPoint1, out Point3d intersectionPoint2)
        {
            intersectionPoint1 = intersectionPoint2 = Point3d.Unset;
            Vector3d d = line.Direction, f = line.From - sphere.Center;
            double a = d.SquareLength, b = 2 * CurveMath.Dot(f, d), c = f.SquareLength - sphere.Radius * sphere.Radius;
            if (!(a > 0)) return 0;
            double disc = b * b - 4 * a * c;
            if (disc < 0)
            {
                // Tangent within round-off counts as touching.
                double tMid = -b / (2 * a);
                Point3d p = line.From + d * tMid;
                if (Math.Abs(p.DistanceTo(sphere.Center) - sphere.Radius) > RhinoMath.ZeroTolerance) return 0;
                intersectionPoint1 = intersectionPoint2 = p;
                return 1;
            }
            double root = Math.Sqrt(disc);
            intersectionPoint1 = line.From + d * ((-b - root) / (2 * a));
            intersectionPoint2 = line.From + d * ((-b + root) / (2 * a));
            return root > 0 ? 2 : 1;
        }

        /// <summary>Points where two curves meet within the intersection tolerance, in the order of the
        /// first curve.</summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            if (curveA == null || curveB == null) return null;
            return new CurveIntersections(Curve.Intersect(curveA, curveB, Math.Max(tolerance, RhinoMath.ZeroTolerance)));
        }

        /// <summary>The section of a brep by a plane: each planar face (outer and inner loops) is cut
        /// along the plane, and the pieces are joined into curves. No isolated points are reported.</summary>
        public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
        {
            intersectionCurves = null;
            intersectionPoints = null;
            if (brep == null || !plane.IsValid) return false;
            double tol = Math.Max(tolerance, RhinoMath.ZeroTolerance);
            Vector3d n = plane.ZAxis;
            var pieces = new List<Curve>();
            foreach (BrepFace face in brep.Faces)
            {
                var loops = new List<Point3d[]> { face.Outline };
                if (face.Holes != null) loops.AddRange(face.Holes);
                if (!CurveMath.PlaneNormal(face.Outline, out Vector3d faceNormal)) continue;
                Vector3d dir = Vector3d.CrossProduct(faceNormal, n);
                if (!dir.Unitize()) continue;  // face parallel to the plane
                // Crossing points of all loop edges; a vertex within tolerance counts as above the plane.
                var hits = new List<Point3d>();
                foreach (var loop in loops)
                    for (int i = 0; i < loop.Length; i++)
                    {
                        Point3d p = loop[i], q = loop[(i + 1) % loop.Length];
                        double hp = CurveMath.Dot(p - plane.Origin, n), hq = CurveMath.Dot(q - plane.Origin, n);
                        bool upP = hp >= -tol, upQ = hq >= -tol;
                        if (upP == upQ) continue;
                        if (Math.Abs(hp) <= tol) hits.Add(p);
                        else if (Math.Abs(hq) <= tol) hits.Add(q);
                        else hits.Add(p + (q - p) * (hp / (hp - hq)));
                    }
                hits = hits.OrderBy(h => CurveMath.Dot(h - plane.Origin, dir)).ToList();
                for (int i = 0; i + 1 < hits.Count; i += 2)
                    if (hits[i].DistanceTo(hits[i + 1]) > tol) pieces.Add(new LineCurve(hits[i], hits[i + 1]));
            }
            intersectionCurves = Curve.JoinCurves(pieces, tol);
            intersectionPoints = new Point3d[0];
            return true;
        }

        /// <summary>Ray parameter of the first hit on the mesh faces (quads as two triangles); a
        /// negative value when the ray misses.</summary>
        public static double MeshRay(Mesh mesh, Ray3d ray)
        {
            if (mesh == null) return -1.0;
            double best = double.MaxValue;
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                MeshFace f = mesh.Faces[i];
                Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C];
                double t = RayTriangle(ray, a, b, c);
                if (t >= 0 && t < best) best = t;
                if (f.IsQuad)
                {
                    t = RayTriangle(ray, a, c, mesh.Vertices[f.D]);
                    if (t >= 0 && t < best) best = t;
                }
            }
            return best == double.MaxValue ? -1.0 : best;
        }

        /// <summary>Möller–Trumbore: ray parameter of the hit, or -1.</summary>
        private static double RayTriangle(Ray3d ray, Point3d a, Point3d b, Point3d c)
        {
            Vector3d e1 = b - a, e2 = c - a;
            Vector3d p = Vector3d.CrossProduct(ray.Direction, e2);
            double det = CurveMath.Dot(e1, p);
            if (Math.Abs(det) <= 1e-14 * e1.Length * e2.Length * ray.Direction.Length) return -1;
            Vector3d s = ray.Position - a;
            double u = CurveMath.Dot(s, p) / det;
            if (u < -1e-12 || u > 1 + 1e-12) return -1;
            Vector3d q = Vector3d.CrossProduct(s, e1);
            double v = CurveMath.Dot(ray.Direction, q) / det;
            if (v < -1e-12 || u + v > 1 + 1e-12) return -1;
            double t = CurveMath.Dot(e2, q) / det;
            return t >= 0 ? t : -1;
        }
    }
}

// Stand-in for the host (RhinoCommon): the static curve operations JoinCurves, CreateBooleanDifference
// and CreateFilletCornersCurve, and the exact line/arc intersection they rest on. Simplified: the
// boolean works on coplanar closed curves made of lines and arcs (split at the crossings, keep the
// pieces outside/inside, join); fillets round the corners between straight segments with true arcs.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
    public partial class Curve
    {
        // ------------------------------------------------------------------ join

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) => JoinCurves(inputCurves, 2.1 * RhinoMath.ZeroTolerance);

        /// <summary>Joins curves whose ends meet within the tolerance into chains (reversing pieces
        /// where needed); a chain whose ends meet is closed exactly.</summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance)
        {
            if (inputCurves == null) return new Curve[0];
            var inputs = inputCurves.Where(c => c != null && c.Segs.Count > 0).ToList();
            var pool = inputs.Select(c => c.CopySegments()).ToList();
            var sources = new List<Curve>(inputs);
            double tol = Math.Max(joinTolerance, 0);
            var result = new List<Curve>();
            while (pool.Count > 0)
            {
                var chain = pool[0];
                Curve like = sources[0];
                pool.RemoveAt(0); sources.RemoveAt(0);
                while (pool.Count > 0 && !(CanClose(chain) && ChainStart(chain).DistanceTo(ChainEnd(chain)) <= tol))
                {
                    if (!(Attach(chain, pool, sources, tol, true) || Attach(chain, pool, sources, tol, false))) break;
                    like = null;
                }
                if (CanClose(chain) && ChainStart(chain).DistanceTo(ChainEnd(chain)) <= tol)
                {
                    var last = chain[chain.Count - 1];
                    if (!last.IsArc) last.B = chain[0].A;
                    else if (!chain[0].IsArc) chain[0].A = last.B;
                }
                result.Add(FromSegments(chain, like));
            }
            return result.ToArray();
        }

        private static Point3d ChainStart(List<CurveSegment> c) => c[0].Start;
        private static Point3d ChainEnd(List<CurveSegment> c) => c[c.Count - 1].End;

        private static bool CanClose(List<CurveSegment> c) =>
            c.Count >= 3 || (c.Count == 2 && (c[0].IsArc || c[1].IsArc)) || (c.Count == 1 && c[0].IsFullCircle);

        private static List<CurveSegment> ReversedChain(List<CurveSegment> c)
        {
            var r = c.Select(s => s.Reversed()).ToList();
            r.Reverse();
            return r;
        }

        /// <summary>Attaches the nearest pool chain (within tol) at the end (atEnd) or the start of the chain.</summary>
        private static bool Attach(List<CurveSegment> chain, List<List<CurveSegment>> pool, List<Curve> sources, double tol, bool atEnd)
        {
            Point3d p = atEnd ? ChainEnd(chain) : ChainStart(chain);
            int best = -1; bool reverse = false; double bestD = double.MaxValue;
            for (int j = 0; j < pool.Count; j++)
            {
                // At the end a piece should start there; at the start a piece should end there.
                double dSame = p.DistanceTo(atEnd ? ChainStart(pool[j]) : ChainEnd(pool[j]));
                double dFlip = p.DistanceTo(atEnd ? ChainEnd(pool[j]) : ChainStart(pool[j]));
                if (dSame <= tol && dSame < bestD) { best = j; reverse = false; bestD = dSame; }
                if (dFlip <= tol && dFlip < bestD) { best = j; reverse = true; bestD = dFlip; }
            }
            if (best < 0) return false;
            var piece = reverse ? ReversedChain(pool[best]) : pool[best];
            pool.RemoveAt(best); sources.RemoveAt(best);
            if (atEnd)
            {
                double shift = chain[chain.Count - 1].T1 - piece[0].T0;
                foreach (var s in piece) { s.T0 += shift; s.T1 += shift; }
                if (!piece[0].IsArc) piece[0].A = p;
                chain.AddRange(piece);
            }
            else
            {
                double shift = chain[0].T0 - piece[piece.Count - 1].T1;
                foreach (var s in piece) { s.T0 += shift; s.T1 += shift; }
                if (!piece[piece.Count - 1].IsArc) piece[piece.Count - 1].B = p;
                chain.InsertRange(0, piece);
            }
            return true;
        }

        // ------------------------------------------------------------------ intersections

        /// <summary>Crossings of two curves within tolerance, in the order of curve A (one event per
        /// point; an overlap gives its two end points).</summary>
        internal static List<IntersectionEvent> Intersect(Curve a, Curve b, double tolerance)
        {
            var events = new List<IntersectionEvent>();
            foreach (var sa in a.Segs)
                foreach (var sb in b.Segs)
                    foreach (var p in Candidates(sa, sb, tolerance))
                    {
                        double ua = Snap(sa, p, sa.ClosestU(p), tolerance), ub = Snap(sb, p, sb.ClosestU(p), tolerance);
                        Point3d pa = sa.PointAtU(ua), pb = sb.PointAtU(ub);
                        if (pa.DistanceTo(pb) > tolerance || p.DistanceTo(pa) > tolerance) continue;
                        if (events.Any(e => e.PointA.DistanceTo(pa) <= tolerance)) continue;
                        events.Add(new IntersectionEvent(pa, sa.TAtU(ua), pb, sb.TAtU(ub)));
                    }
            return events.OrderBy(e => e.ParameterA).ToList();
        }

        /// <summary>The segment parameter, moved exactly onto an end within tolerance of the point.</summary>
        private static double Snap(CurveSegment s, Point3d p, double u, double tol)
        {
            if (p.DistanceTo(s.A) <= tol && p.DistanceTo(s.A) <= p.DistanceTo(s.B)) return 0;
            if (p.DistanceTo(s.B) <= tol) return 1;
            return u;
        }

        /// <summary>Candidate intersection points of two segments (checked by the caller).</summary>
        private static IEnumerable<Point3d> Candidates(CurveSegment a, CurveSegment b, double tol)
        {
            if (!a.IsArc && !b.IsArc) return LineLine(a, b, tol);
            if (!a.IsArc) return LineArc(a.A, a.B, b, tol);
            if (!b.IsArc) return LineArc(b.A, b.B, a, tol);
            return ArcArc(a, b, tol);
        }

        private static IEnumerable<Point3d> LineLine(CurveSegment a, CurveSegment b, double tol)
        {
            var r = new List<Point3d>();
            CurveMath.SegmentSegment(a.A, a.B, b.A, b.B, out double s, out double t);
            r.Add(Point3d.Interpolate(a.A, a.B, s));
            // Parallel overlapping pieces: the overlap's end points.
            Vector3d da = a.B - a.A, db = b.B - b.A;
            if (Vector3d.CrossProduct(da, db).Length <= 1e-12 * da.Length * db.Length)
                foreach (var p in new[] { a.A, a.B, b.A, b.B }) r.Add(p);
            return r;
        }

        /// <summary>Points of segment p0-p1 on the arc's circle.</summary>
        private static IEnumerable<Point3d> LineArc(Point3d p0, Point3d p1, CurveSegment arc, double tol)
        {
            var r = new List<Point3d>();
            Vector3d n = arc.Pl.ZAxis, d = p1 - p0;
            double h0 = CurveMath.Dot(p0 - arc.Pl.Origin, n), h1 = CurveMath.Dot(p1 - arc.Pl.Origin, n);
            if (Math.Abs(h0) > tol || Math.Abs(h1) > tol)
            {
                // Crossing the arc's plane at one point.
                if (h0 == h1) return r;
                double s = h0 / (h0 - h1);
                r.Add(p0 + d * RhinoMath.Clamp(s, 0, 1));
                return r;
            }
            // In the plane: circle and line in plane coordinates.
            CurveMath.ToPlane(arc.Pl, p0, out double x0, out double y0);
            CurveMath.ToPlane(arc.Pl, p1, out double x1, out double y1);
            double dx = x1 - x0, dy = y1 - y0;
            double qa = dx * dx + dy * dy, qb = 2 * (x0 * dx + y0 * dy), qc = x0 * x0 + y0 * y0 - arc.R * arc.R;
            if (qa <= 0) { r.Add(p0); return r; }
            double disc = qb * qb - 4 * qa * qc;
            double sm = -qb / (2 * qa);
            if (disc < 0) { r.Add(p0 + d * RhinoMath.Clamp(sm, 0, 1)); return r; }
            double root = Math.Sqrt(disc) / (2 * qa);
            foreach (double s in new[] { sm - root, sm + root }) r.Add(p0 + d * RhinoMath.Clamp(s, 0, 1));
            return r;
        }

        private static IEnumerable<Point3d> ArcArc(CurveSegment a, CurveSegment b, double tol)
        {
            var r = new List<Point3d>();
            Vector3d na = a.Pl.ZAxis, nb = b.Pl.ZAxis;
            Vector3d dir = Vector3d.CrossProduct(na, nb);
            if (dir.Length <= 1e-12)
            {
                if (Math.Abs(CurveMath.Dot(b.Pl.Origin - a.Pl.Origin, na)) > tol) return r;
                // Coplanar circles.
                CurveMath.ToPlane(a.Pl, b.Pl.Origin, out double bx, out double by);
                double dist = Math.Sqrt(bx * bx + by * by);
                if (dist <= tol)
                {
                    // Same centre: the arcs overlap when the radii agree; their end points are the events.
                    if (Math.Abs(a.R - b.R) <= tol) { r.Add(a.A); r.Add(a.B); r.Add(b.A); r.Add(b.B); }
                    return r;
                }
                double along = (dist * dist + a.R * a.R - b.R * b.R) / (2 * dist);
                double h2 = a.R * a.R - along * along;
                double h = h2 > 0 ? Math.Sqrt(h2) : 0;
                Vector3d ex = (a.Pl.XAxis * bx + a.Pl.YAxis * by) / dist, ey = Vector3d.CrossProduct(na, ex);
                r.Add(a.Pl.Origin + ex * along + ey * h);
                if (h > 0) r.Add(a.Pl.Origin + ex * along - ey * h);
                return r;
            }
            // The line where the planes meet, then that line on circle a.
            dir.Unitize();
            Vector3d toLine = Vector3d.CrossProduct(dir, na);          // in plane a, across the line
            double denom = CurveMath.Dot(toLine, nb);
            if (denom == 0) return r;
            double s = CurveMath.Dot(b.Pl.Origin - a.Pl.Origin, nb) / denom;
            Point3d onLine = a.Pl.Origin + toLine * s;                 // closest point of the line to centre a
            double off = Math.Abs(s) * toLine.Length;
            double half2 = a.R * a.R - off * off;
            double half = half2 > 0 ? Math.Sqrt(half2) : 0;
            r.Add(onLine + dir * half);
            if (half > 0) r.Add(onLine - dir * half);
            return r;
        }

        // ------------------------------------------------------------------ inside test

        /// <summary>Even-odd test of a point (projected to the plane) against a closed planar curve.</summary>
        internal bool Contains(Point3d p, Plane plane)
        {
            var poly = Discretize().Select(q => { CurveMath.ToPlane(plane, q, out double x, out double y); return new[] { x, y }; }).ToList();
            CurveMath.ToPlane(plane, p, out double px, out double py);
            return CurveMath.InsidePolygon(poly, px, py);
        }

        // ------------------------------------------------------------------ boolean difference

        /// <summary>The region of closed planar curve A outside closed curve B (coplanar within
        /// tolerance), as closed curves; empty when the curves are not closed, planar and coplanar, or
        /// nothing is left.</summary>
        public static Curve[] CreateBooleanDifference(Curve curveA, Curve curveB, double tolerance)
        {
            var none = new Curve[0];
            if (curveA == null || curveB == null || !curveA.IsClosed || !curveB.IsClosed) return none;
            if (!curveA.TryGetPlane(out Plane plane)) return none;
            Vector3d n = plane.ZAxis;
            double tol = Math.Max(tolerance, RhinoMath.ZeroTolerance);
            if (curveB.Discretize().Any(p => Math.Abs(CurveMath.Dot(p - plane.Origin, n)) > tol)) return none;

            var events = Intersect(curveA, curveB, tol);
            if (events.Count < 2)
            {
                bool bInA = curveA.Contains(curveB.PointAtStart, plane), aInB = curveB.Contains(curveA.PointAtStart, plane);
                if (aInB) return none;
                if (bInA)
                {
                    // B is a hole in A.
                    var hole = curveB.DuplicateCurve();
                    hole.Reverse();
                    return new[] { curveA.DuplicateCurve(), hole };
                }
                return new[] { curveA.DuplicateCurve() };
            }
            var kept = new List<Curve>();
            foreach (var piece in curveA.Split(events.Select(e => e.ParameterA)))
                if (!curveB.Contains(piece.PointAtNormalizedLength(0.5), plane)) kept.Add(piece);
            foreach (var piece in curveB.Split(events.Select(e => e.ParameterB)))
                if (curveA.Contains(piece.PointAtNormalizedLength(0.5), plane)) { piece.Reverse(); kept.Add(piece); }
            if (kept.Count == 0) return none;
            return JoinCurves(kept, tol);
        }

        // ------------------------------------------------------------------ fillet

        /// <summary>Rounds each corner between straight segments that turns by more than angleTolerance
        /// with a tangent arc of the given radius; null when the curve is not a polyline or a fillet
        /// does not fit on its segments.</summary>
        public static Curve CreateFilletCornersCurve(Curve curve, double radius, double tolerance, double angleTolerance)
        {
            if (curve == null || !curve.TryGetPolyline(out Polyline polyline) || !(radius > 0)) return null;
            bool closed = curve.IsClosed;
            var pts = new List<Point3d>();
            foreach (var p in polyline) if (pts.Count == 0 || pts[pts.Count - 1].DistanceTo(p) > tolerance) pts.Add(p);
            if (closed && pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) <= tolerance) pts.RemoveAt(pts.Count - 1);
            int n = pts.Count;
            if (n < 2 || (closed && n < 3)) return null;

            // Per corner: tangent distance and arc (null where the corner stays sharp).
            var d = new double[n];
            var arcs = new CurveSegment[n];
            for (int i = 0; i < n; i++)
            {
                if (!closed && (i == 0 || i == n - 1)) continue;
                Point3d prev = pts[(i - 1 + n) % n], cur = pts[i], next = pts[(i + 1) % n];
                Vector3d uIn = cur - prev, uOut = next - cur;
                uIn.Unitize(); uOut.Unitize();
                double phi = Vector3d.VectorAngle(uIn, uOut);
                if (!(phi > angleTolerance) || phi > Math.PI - 1e-9) continue;
                d[i] = radius * Math.Tan(phi / 2);
                Vector3d w = uOut - uIn * CurveMath.Dot(uOut, uIn);
                w.Unitize();
                Point3d t1 = cur - uIn * d[i];
                var pl = new Plane(t1 + w * radius, -w, uIn);
                arcs[i] = CurveSegment.Arc(pl, radius, 0, phi, 0, 0);
            }
            int edges = closed ? n : n - 1;
            for (int i = 0; i < edges; i++)
                if (d[i] + d[(i + 1) % n] > pts[i].DistanceTo(pts[(i + 1) % n]) + tolerance) return null;

            var segs = new List<CurveSegment>();
            double acc = 0;
            void Add(CurveSegment s)
            {
                double len = s.Length;
                if (!(len > tolerance)) return;
                s.T0 = acc; s.T1 = acc + len; acc += len;
                segs.Add(s);
            }
            Point3d start = closed && arcs[0] != null ? arcs[0].End : pts[0];
            for (int i = 0; i < edges; i++)
            {
                int j = (i + 1) % n;
                Point3d end = arcs[j] != null ? arcs[j].Start : pts[j];
                Add(CurveSegment.Line(start, end, 0, 0));
                if (arcs[j] != null) { Add(arcs[j]); start = arcs[j].End; }
                else start = pts[j];
            }
            if (segs.Count == 0) return null;
            if (closed)
            {
                var last = segs[segs.Count - 1];
                if (!last.IsArc) last.B = segs[0].A;
                else if (!segs[0].IsArc) segs[0].A = last.B;
            }
            return FromSegments(segs, null);
        }
    }
}

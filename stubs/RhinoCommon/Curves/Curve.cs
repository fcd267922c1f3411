// Stand-in for the host (RhinoCommon): Curve, the base of all curves. Every curve is a chain of
// line and circular-arc segments (see CurveSegment), each over its own part of the domain, and all
// the evaluation, closest point, split, join, planarity and conversion members work on that chain.
// Simplified: no NURBS; a free-form curve keeps its points as a polyline.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public partial class Curve : GeometryBase
    {
        internal List<CurveSegment> Segs = new List<CurveSegment>();

        internal Curve() { }

        /// <summary>Makes this curve the straight line from a to b over the domain [0, length] ([0, 1]
        /// when a = b).</summary>
        internal void SetLine(Point3d a, Point3d b)
        {
            Segs = new List<CurveSegment> { CurveSegment.Line(a, b, 0, a.DistanceTo(b) > 0 ? a.DistanceTo(b) : 1) };
        }

        /// <summary>A new curve over the given segments, of the plain type that fits them (LineCurve,
        /// ArcCurve, PolylineCurve, or a joined curve of lines and arcs); `like` keeps its type when
        /// the segments allow it.</summary>
        internal static Curve FromSegments(List<CurveSegment> segs, Curve like)
        {
            bool allLines = segs.All(s => !s.IsArc);
            Curve c;
            if (like is ArcCurve && segs.Count == 1 && segs[0].IsArc) c = new ArcCurve();
            else if (like is LineCurve && segs.Count == 1 && allLines) c = new LineCurve();
            else if (like is PolylineCurve && allLines) c = new PolylineCurve();
            else if (segs.Count == 1 && segs[0].IsArc) c = new ArcCurve();
            else if (allLines) c = segs.Count == 1 ? new LineCurve() : (Curve)new PolylineCurve();
            else c = new JoinedCurve();
            c.Segs = segs;
            return c;
        }

        internal List<CurveSegment> CopySegments() => Segs.Select(s => s.Copy()).ToList();

        // ------------------------------------------------------------------ domain and evaluation

        public Interval Domain
        {
            get => Segs.Count == 0 ? new Interval(0, 1) : new Interval(Segs[0].T0, Segs[Segs.Count - 1].T1);
            set
            {
                Interval old = Domain;
                if (!value.IsValid || !(value.T1 > value.T0) || !(old.T1 > old.T0)) return;
                double Map(double t) => t == old.T0 ? value.T0 : (t == old.T1 ? value.T1 : value.T0 + (t - old.T0) / (old.T1 - old.T0) * (value.T1 - value.T0));
                foreach (var s in Segs) { s.T0 = Map(s.T0); s.T1 = Map(s.T1); }
            }
        }

        /// <summary>Index of the segment evaluated at t: the last one starting at or before t.</summary>
        internal int SegmentIndexAt(double t)
        {
            int i = 0;
            while (i + 1 < Segs.Count && Segs[i + 1].T0 <= t) i++;
            return i;
        }

        public Point3d PointAt(double t)
        {
            if (Segs.Count == 0) return Point3d.Unset;
            var s = Segs[SegmentIndexAt(t)];
            return s.PointAtU(s.UAtT(t));
        }

        public Vector3d TangentAt(double t)
        {
            if (Segs.Count == 0) return Vector3d.Unset;
            int i = SegmentIndexAt(t);
            var s = Segs[i];
            Vector3d v = s.TangentAtU(s.UAtT(t));
            // A zero-length piece has no direction: use its neighbours.
            for (int k = i + 1; v.IsZero && k < Segs.Count; k++) v = Segs[k].TangentAtU(0);
            for (int k = i - 1; v.IsZero && k >= 0; k--) v = Segs[k].TangentAtU(1);
            return v;
        }

        public Point3d PointAtStart => Segs.Count == 0 ? Point3d.Unset : Segs[0].Start;
        public Point3d PointAtEnd => Segs.Count == 0 ? Point3d.Unset : Segs[Segs.Count - 1].End;
        public Vector3d TangentAtStart => TangentAt(Domain.T0);
        public Vector3d TangentAtEnd
        {
            get
            {
                if (Segs.Count == 0) return Vector3d.Unset;
                Vector3d v = Vector3d.Zero;
                for (int k = Segs.Count - 1; v.IsZero && k >= 0; k--) v = Segs[k].TangentAtU(1);
                return v;
            }
        }

        public double GetLength() => Segs.Sum(s => s.Length);

        /// <summary>The parameter at the given arc length from the start (clamped to the curve).</summary>
        internal double LengthParameter(double length)
        {
            if (Segs.Count == 0) return 0;
            if (length <= 0) return Segs[0].T0;
            double acc = 0;
            foreach (var s in Segs)
            {
                double l = s.Length;
                if (l > 0 && acc + l >= length) return s.TAtU((length - acc) / l);
                acc += l;
            }
            return Segs[Segs.Count - 1].T1;
        }

        public Point3d PointAtNormalizedLength(double length) => PointAt(LengthParameter(length * GetLength()));

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            points = null;
            if (segmentCount < 1 || Segs.Count == 0) return null;
            double len = GetLength();
            bool closed = IsClosed;
            var ts = new List<double>();
            int last = closed ? segmentCount - 1 : segmentCount;
            for (int i = 0; i <= last; i++)
            {
                if (!includeEnds && (i == 0 || i == segmentCount)) continue;
                ts.Add(i == segmentCount ? Domain.T1 : LengthParameter(len * i / segmentCount));
            }
            points = ts.Select(PointAt).ToArray();
            return ts.ToArray();
        }

        // ------------------------------------------------------------------ closest points

        public bool ClosestPoint(Point3d testPoint, out double t) => ClosestPoint(testPoint, out t, 0.0);

        /// <summary>With maximumDistance &gt; 0, false when no point of the curve is that close.</summary>
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            t = Domain.T0;
            if (Segs.Count == 0 || !testPoint.IsValid) return false;
            double best = double.MaxValue;
            foreach (var s in Segs)
            {
                double u = s.ClosestU(testPoint);
                double d = testPoint.DistanceTo(s.PointAtU(u));
                if (d < best) { best = d; t = s.TAtU(u); }
            }
            return !(maximumDistance > 0 && best > maximumDistance);
        }

        public bool ClosestPoints(Curve otherCurve, out Point3d pointOnThisCurve, out Point3d pointOnOtherCurve)
        {
            pointOnThisCurve = pointOnOtherCurve = Point3d.Unset;
            if (otherCurve == null || Segs.Count == 0 || otherCurve.Segs.Count == 0) return false;
            double best = double.MaxValue;
            foreach (var a in Segs)
                foreach (var b in otherCurve.Segs)
                {
                    var pa = a.Points(256); var pb = b.Points(256);
                    for (int i = 0; i + 1 < pa.Count; i++)
                        for (int j = 0; j + 1 < pb.Count; j++)
                        {
                            CurveMath.SegmentSegment(pa[i], pa[i + 1], pb[j], pb[j + 1], out double s, out double u);
                            Point3d p = Point3d.Interpolate(pa[i], pa[i + 1], s), q = Point3d.Interpolate(pb[j], pb[j + 1], u);
                            double d = p.DistanceTo(q);
                            if (d < best) { best = d; pointOnThisCurve = p; pointOnOtherCurve = q; }
                        }
                }
            // Arcs were searched on fine chords: put the answers back on the true curves.
            if (Segs.Any(s => s.IsArc) && ClosestPoint(pointOnThisCurve, out double ta)) pointOnThisCurve = PointAt(ta);
            if (otherCurve.Segs.Any(s => s.IsArc) && otherCurve.ClosestPoint(pointOnOtherCurve, out double tb)) pointOnOtherCurve = otherCurve.PointAt(tb);
            return true;
        }

        // ------------------------------------------------------------------ shape queries

        /// <summary>Some length, no zero-length line, increasing parameters, and arcs of positive radius
        /// sweeping at most a full turn.</summary>
        public override bool IsValid
        {
            get
            {
                if (Segs.Count == 0 || !(GetLength() > 0)) return false;
                foreach (var s in Segs)
                {
                    if (!s.A.IsValid || !s.B.IsValid || !(s.T1 > s.T0) || (!s.IsArc && s.A == s.B)) return false;
                    if (s.IsArc && (!(s.R > 0) || !(s.Sweep > 0) || s.Sweep > 2 * Math.PI + 1e-12)) return false;
                }
                return true;
            }
        }

        public bool IsClosed
        {
            get
            {
                if (Segs.Count == 0) return false;
                if (Segs.Count == 1) return Segs[0].IsFullCircle;
                if (Segs.Count == 2 && !Segs[0].IsArc && !Segs[1].IsArc) return false;
                return PointAtStart.DistanceTo(PointAtEnd) <= RhinoMath.ZeroTolerance;
            }
        }

        /// <summary>Only a full circle is periodic here (no NURBS).</summary>
        public bool IsPeriodic => Segs.Count == 1 && Segs[0].IsFullCircle;

        public bool IsPolyline() => Segs.Count > 0 && Segs.All(s => !s.IsArc);
        public bool IsArc() => Segs.Count == 1 && Segs[0].IsArc;
        public bool IsCircle() => IsArc() && Segs[0].IsFullCircle;

        public bool IsLinear()
        {
            if (!IsPolyline()) return false;
            Point3d a = PointAtStart, b = PointAtEnd;
            if (a.DistanceTo(b) <= RhinoMath.ZeroTolerance) return false;
            var line = new Line(a, b);
            return Vertices().All(p => line.DistanceTo(p, true) <= RhinoMath.ZeroTolerance);
        }

        /// <summary>The segment end points in order (the polyline vertices for a polyline).</summary>
        internal List<Point3d> Vertices()
        {
            var pts = Segs.Select(s => s.Start).ToList();
            if (Segs.Count > 0) pts.Add(Segs[Segs.Count - 1].End);
            return pts;
        }

        /// <summary>The curve as a polyline: exact vertices for lines, 64 chords per full turn for arcs;
        /// a closed curve ends on its first point. A full circle starts from a direction set by its
        /// normal alone, so equal circles give equal polygons whatever their seam.</summary>
        internal Polyline Discretize()
        {
            var pl = new Polyline();
            if (Segs.Count == 1 && Segs[0].IsFullCircle)
            {
                var c = Segs[0];
                Vector3d x = Vector3d.Zero;
                x.PerpendicularTo(c.Pl.ZAxis);
                double a0 = Math.Atan2(CurveMath.Dot(x, c.Pl.YAxis), CurveMath.Dot(x, c.Pl.XAxis));
                for (int i = 0; i < 64; i++) pl.Add(c.PointAtAngle(a0 + i * Math.PI / 32));
                pl.Add(pl[0]);
                return pl;
            }
            foreach (var s in Segs)
            {
                var pts = s.Points();
                for (int i = pl.Count == 0 ? 0 : 1; i < pts.Count; i++) pl.Add(pts[i]);
            }
            if (pl.Count > 1 && IsClosed) pl[pl.Count - 1] = pl[0];
            return pl;
        }

        /// <summary>Unit normal of the curve's plane (right hand around a closed curve); false when the
        /// curve is straight or a point.</summary>
        internal bool PlaneNormal(out Vector3d normal)
        {
            normal = Vector3d.Zero;
            if (Segs.Count == 1 && Segs[0].IsArc) { normal = Segs[0].Pl.ZAxis; return true; }
            var pts = Discretize().ToList();
            if (pts.Count < 2) return false;
            return CurveMath.PlaneNormal(pts, out normal);
        }

        internal double Size()
        {
            var pts = Discretize();
            double size = 0;
            foreach (var p in pts) size = Math.Max(size, p.DistanceTo(pts[0]));
            return size;
        }

        public bool IsPlanar(double tolerance)
        {
            if (Segs.Count == 0) return false;
            if (!PlaneNormal(out Vector3d n)) return true;
            Point3d o = PointAtStart;
            return Discretize().All(p => Math.Abs(CurveMath.Dot(p - o, n)) <= tolerance);
        }

        /// <summary>The plane of a planar curve: for a single arc its own plane, otherwise through the
        /// start point, X along the start tangent, normal by the right hand around the curve.</summary>
        public bool TryGetPlane(out Plane plane)
        {
            plane = Plane.Unset;
            if (Segs.Count == 0) return false;
            if (Segs.Count == 1 && Segs[0].IsArc) { plane = Segs[0].Pl; return true; }
            Point3d o = PointAtStart;
            Vector3d x = TangentAtStart;
            if (!PlaneNormal(out Vector3d n))
            {
                // A straight curve: any plane that contains it.
                if (x.IsZero) return false;
                Vector3d y = Vector3d.Zero;
                if (!y.PerpendicularTo(x)) return false;
                plane = new Plane(o, x, y);
                return true;
            }
            double tol = Math.Max(RhinoMath.ZeroTolerance, 1e-12 * Size());
            if (Discretize().Any(p => Math.Abs(CurveMath.Dot(p - o, n)) > tol)) return false;
            x = x - n * CurveMath.Dot(x, n);
            if (!x.Unitize()) x.PerpendicularTo(n);
            plane = new Plane(o, x, Vector3d.CrossProduct(n, x));
            return true;
        }

        public bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            if (!IsPolyline()) return false;
            polyline = new Polyline();
            foreach (var p in Vertices()) polyline.Add(p);
            if (IsClosed) polyline[polyline.Count - 1] = polyline[0];
            return true;
        }

        /// <summary>The single arc segment, as an Arc starting on its plane's X axis.</summary>
        private Plane ArcStartPlane()
        {
            var s = Segs[0];
            Vector3d x = s.A - s.Pl.Origin;
            x.Unitize();
            return new Plane(s.Pl.Origin, x, Vector3d.CrossProduct(s.Pl.ZAxis, x));
        }

        public bool TryGetArc(out Arc arc, double tolerance)
        {
            arc = Arc.Unset;
            if (!IsArc()) return false;
            arc = new Arc(ArcStartPlane(), Segs[0].R, Segs[0].Sweep);
            return true;
        }

        public bool TryGetCircle(out Circle circle, double tolerance)
        {
            circle = new Circle();
            if (!IsCircle()) return false;
            circle = new Circle(ArcStartPlane(), Segs[0].R);
            return true;
        }

        // ------------------------------------------------------------------ copies and conversions

        public Curve DuplicateCurve() => FromSegments(CopySegments(), this);
        public override GeometryBase Duplicate() => DuplicateCurve();

        /// <summary>There is no NURBS form in the stand-in: a copy of the curve, same domain.</summary>
        public Curve ToNurbsCurve() => DuplicateCurve();

        /// <summary>Each line or arc segment as its own LineCurve or ArcCurve (a polyline explodes into
        /// its lines), keeping its part of the domain.</summary>
        public Curve[] DuplicateSegments() =>
            Segs.Select(s => FromSegments(new List<CurveSegment> { s.Copy() }, null)).ToArray();

        /// <summary>Lines are kept; arcs are divided finely enough for both tolerances; pieces longer than
        /// maximumLength (when &gt; 0) are divided.</summary>
        public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            if (Segs.Count == 0) return null;
            var pts = new List<Point3d> { PointAtStart };
            foreach (var s in Segs)
            {
                int n = 1;
                if (s.IsArc)
                {
                    double byAngle = angleTolerance > 0 ? s.Sweep / angleTolerance : 64 * s.Sweep / (2 * Math.PI);
                    double byChord = tolerance > 0 && tolerance < s.R ? s.Sweep / (2 * Math.Acos(1 - tolerance / s.R)) : 1;
                    n = (int)Math.Min(100000, Math.Max(1, Math.Ceiling(Math.Max(byAngle, byChord) - 1e-9)));
                }
                if (maximumLength > 0) n = Math.Max(n, (int)Math.Min(100000, Math.Ceiling(s.Length / maximumLength - 1e-9)));
                for (int i = 1; i <= n; i++) pts.Add(i == n ? s.End : s.PointAtU((double)i / n));
            }
            if (IsClosed) pts[pts.Count - 1] = pts[0];
            return new PolylineCurve(pts);
        }

        // ------------------------------------------------------------------ editing

        internal void Reverse()
        {
            Segs.Reverse();
            Segs = Segs.Select(s => s.Reversed()).ToList();
        }

        /// <summary>Closes a curve whose ends are at most tolerance apart (any gap when tolerance &lt;= 0)
        /// by moving the end point onto the start point.</summary>
        public bool MakeClosed(double tolerance)
        {
            if (IsClosed) return true;
            if (Segs.Count == 0) return false;
            double gap = PointAtStart.DistanceTo(PointAtEnd);
            if (tolerance > 0 && gap > tolerance) return false;
            var last = Segs[Segs.Count - 1];
            if (!last.IsArc && Segs.Count >= 3) last.B = PointAtStart;
            else if (!last.IsArc && Segs.Count == 2) return false;
            else if (gap > 0) Segs.Add(CurveSegment.Line(last.End, PointAtStart, last.T1, last.T1 + gap));
            return IsClosed;
        }

        /// <summary>Dimension 2 flattens the curve onto the world XY plane (z = 0).</summary>
        public bool ChangeDimension(int desiredDimension)
        {
            if (desiredDimension == 3) return true;
            if (desiredDimension != 2) return false;
            Point3d Flat(Point3d p) => new Point3d(p.X, p.Y, 0);
            var segs = new List<CurveSegment>();
            foreach (var s in Segs)
            {
                if (!s.IsArc) { segs.Add(CurveSegment.Line(Flat(s.A), Flat(s.B), s.T0, s.T1)); continue; }
                Vector3d z = s.Pl.ZAxis;
                if (Math.Abs(z.X) < 1e-12 && Math.Abs(z.Y) < 1e-12)
                {
                    var pl = new Plane(Flat(s.Pl.Origin), s.Pl.XAxis, s.Pl.YAxis);
                    segs.Add(CurveSegment.Arc(pl, s.R, s.A0, s.A1, s.T0, s.T1));
                    continue;
                }
                // A tilted arc flattens to an ellipse: keep it as fine line pieces.
                var pts = s.Points();
                for (int i = 0; i + 1 < pts.Count; i++)
                    segs.Add(CurveSegment.Line(Flat(pts[i]), Flat(pts[i + 1]), s.TAtU((double)i / (pts.Count - 1)), s.TAtU((double)(i + 1) / (pts.Count - 1))));
            }
            Segs = segs;
            return true;
        }

        public override bool Transform(Transform xform)
        {
            var segs = new List<CurveSegment>();
            foreach (var s in Segs)
            {
                if (s.Transform(xform, out var pieces)) segs.Add(s);
                else segs.AddRange(pieces);
            }
            Segs = segs;
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var pts = new List<Point3d>();
            foreach (var s in Segs)
            {
                pts.Add(s.A); pts.Add(s.B);
                if (!s.IsArc) continue;
                // Extremes of the circle along each world axis, where they fall on the arc.
                double[] xs = { s.Pl.XAxis.X, s.Pl.XAxis.Y, s.Pl.XAxis.Z }, ys = { s.Pl.YAxis.X, s.Pl.YAxis.Y, s.Pl.YAxis.Z };
                for (int k = 0; k < 3; k++)
                {
                    if (xs[k] == 0 && ys[k] == 0) continue;
                    double a = Math.Atan2(ys[k], xs[k]);
                    foreach (double ang in new[] { a, a + Math.PI })
                        if (s.AngleOnArc(ang, 0, out double u)) pts.Add(s.PointAtU(u));
                }
            }
            return pts.Count == 0 ? BoundingBox.Empty : new BoundingBox(pts);
        }

        // ------------------------------------------------------------------ split

        /// <summary>The segments between parameters t0 &lt; t1 (inside the domain).</summary>
        internal List<CurveSegment> SubSegments(double t0, double t1)
        {
            var r = new List<CurveSegment>();
            foreach (var s in Segs)
            {
                if (!(s.T1 > t0) || !(s.T0 < t1)) continue;
                double u0 = t0 <= s.T0 ? 0 : s.UAtT(t0), u1 = t1 >= s.T1 ? 1 : s.UAtT(t1);
                if (u1 > u0) r.Add(u0 == 0 && u1 == 1 ? s.Copy() : s.Sub(u0, u1));
            }
            return r;
        }

        /// <summary>Pieces between the given parameters (those inside the domain). A closed curve gives
        /// one piece per parameter, the one across the seam running through the start point (unless the
        /// seam is one of the parameters). With no
        /// parameter inside the domain, a single copy of the curve.</summary>
        public Curve[] Split(IEnumerable<double> t)
        {
            if (t == null || Segs.Count == 0) return null;
            Interval dom = Domain;
            double eps = 1e-12 * (dom.T1 - dom.T0);
            var ts = t.Where(x => RhinoMath.IsValidDouble(x) && x > dom.T0 + eps && x < dom.T1 - eps).OrderBy(x => x).ToList();
            for (int i = ts.Count - 1; i > 0; i--) if (ts[i] - ts[i - 1] <= eps) ts.RemoveAt(i);
            if (ts.Count == 0) return new[] { DuplicateCurve() };

            var pieces = new List<Curve>();
            // A closed curve split at its seam too is cut like an open one.
            bool seam = t.Any(x => RhinoMath.IsValidDouble(x) && (Math.Abs(x - dom.T0) <= eps || Math.Abs(x - dom.T1) <= eps));
            if (!IsClosed || seam)
            {
                var bounds = new List<double> { dom.T0 };
                bounds.AddRange(ts);
                bounds.Add(dom.T1);
                for (int i = 0; i + 1 < bounds.Count; i++) pieces.Add(FromSegments(SubSegments(bounds[i], bounds[i + 1]), this));
                return pieces.ToArray();
            }
            for (int i = 0; i + 1 < ts.Count; i++) pieces.Add(FromSegments(SubSegments(ts[i], ts[i + 1]), this));
            // Across the seam: the end part, then the start part shifted by one period.
            var wrap = SubSegments(ts[ts.Count - 1], dom.T1);
            var head = SubSegments(dom.T0, ts[0]);
            double period = dom.T1 - dom.T0;
            foreach (var s in head) { s.T0 += period; s.T1 += period; }
            if (IsCircle() && wrap.Count == 1 && head.Count == 1)
            {
                // One circle: join the two arcs into one.
                var a = wrap[wrap.Count - 1];
                var b = head[0];
                wrap[wrap.Count - 1] = CurveSegment.Arc(a.Pl, a.R, a.A0, b.A1 + 2 * Math.PI, a.T0, b.T1);
                head.RemoveAt(0);
            }
            wrap.AddRange(head);
            pieces.Add(FromSegments(wrap, this));
            return pieces.ToArray();
        }
    }
}

// Stand-in for the host (RhinoCommon): the Brep constructors and solid operations, computed on
// planar polygons. Curves enter as their polylines (Curve.Discretize): planar breps fill closed
// planar loops (nested loops make holes); join welds shared edges and reorients faces; lofts are
// ruled (quads between neighbouring profiles, LoftType ignored) and a sweep carries the profile
// along the rail polyline through mitre planes to the plane normal to the rail's end (a circle
// ends as the end circle's own polygon, a closed rail closes the tube; a non-planar quad is split
// in two triangles);
// offsets move each face plane along its normal; booleans clip by the face planes of a convex
// solid. A boolean whose result is not reachable by plane clipping throws NotImplementedException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public partial class Brep
    {
        #region planar breps, join, solid

        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance) =>
            CreatePlanarBreps(new[] { inputLoop }, tolerance);

        /// <summary>One brep per closed planar region: curves are joined into loops, and a loop inside another coplanar loop is a hole.</summary>
        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops, double tolerance)
        {
            if (inputLoops == null) return null;
            var pieces = new List<List<Point3d>>();
            foreach (var c in inputLoops)
            {
                if (c == null) continue;
                var pts = c.Discretize().ToList();
                if (pts.Count >= 2) pieces.Add(pts);
            }
            double size = BrepMath.Size(pieces.SelectMany(p => p));
            double tol = Math.Max(tolerance, 1e-10 * Math.Max(size, 1));
            var loops = new List<Point3d[]>();
            foreach (var raw in JoinPolylines(pieces, tol))
            {
                var loop = new List<Point3d>();
                foreach (var p in raw) if (loop.Count == 0 || BrepMath.Dist(loop[loop.Count - 1], p) > tol) loop.Add(p);
                while (loop.Count > 1 && BrepMath.Dist(loop[0], loop[loop.Count - 1]) <= tol) loop.RemoveAt(loop.Count - 1);
                if (loop.Count < 3 || BrepMath.Area(loop) <= tol * tol) continue;
                if (BrepMath.MaxPlaneDeviation(loop) > tol) continue;
                loops.Add(loop.ToArray());
            }
            if (loops.Count == 0) return null;

            int n = loops.Count;
            var normal = loops.Select(l => BrepMath.Unit(BrepMath.Newell(l))).ToArray();
            var frame = loops.Select(l => BrepMath.FaceFrame(l)).ToArray();
            var area = loops.Select(l => BrepMath.Area(l)).ToArray();
            bool Contains(int j, int i)
            {
                if (i == j || area[j] <= area[i] || Math.Abs(BrepMath.Dot(normal[i], normal[j])) < 1 - 1e-6) return false;
                if (Math.Abs(BrepMath.Dot(BrepMath.Sub(loops[i][0], loops[j][0]), normal[j])) > tol) return false;
                foreach (var p in loops[i])
                    if (BrepMath.Dist(BrepMath.ClosestOnLoop(loops[j], p), p) > tol)
                        return BrepMath.InLoop(frame[j], loops[j], p);
                return false;
            }
            var depth = new int[n];
            for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) if (Contains(j, i)) depth[i]++;

            var result = new List<Brep>();
            for (int j = 0; j < n; j++)
            {
                if (depth[j] % 2 != 0) continue;
                var holes = new List<Point3d[]>();
                for (int i = 0; i < n; i++)
                {
                    if (depth[i] != depth[j] + 1 || !Contains(j, i)) continue;
                    var h = loops[i];
                    holes.Add(BrepMath.Dot(normal[i], normal[j]) > 0 ? BrepMath.Reversed(h) : h);
                }
                var b = FromFaces(new[] { (loops[j], holes) });
                if (b.IsValid) result.Add(b);
            }
            return result.Count > 0 ? result.ToArray() : null;
        }

        /// <summary>Chains open polylines end to end into closed loops (last point not repeated).</summary>
        private static List<List<Point3d>> JoinPolylines(List<List<Point3d>> pieces, double tol)
        {
            var result = new List<List<Point3d>>();
            var used = new bool[pieces.Count];
            for (int s = 0; s < pieces.Count; s++)
            {
                if (used[s]) continue;
                used[s] = true;
                var chain = new List<Point3d>(pieces[s]);
                bool reversed = false;
                while (true)
                {
                    if (chain.Count > 3 && BrepMath.Dist(chain[0], chain[chain.Count - 1]) <= tol)
                    {
                        chain.RemoveAt(chain.Count - 1);
                        if (reversed) chain.Reverse();
                        result.Add(chain);
                        break;
                    }
                    int found = -1;
                    bool flip = false;
                    Point3d end = chain[chain.Count - 1];
                    for (int k = 0; k < pieces.Count && found < 0; k++)
                    {
                        if (used[k]) continue;
                        if (BrepMath.Dist(pieces[k][0], end) <= tol) found = k;
                        else if (BrepMath.Dist(pieces[k][pieces[k].Count - 1], end) <= tol) { found = k; flip = true; }
                    }
                    if (found < 0)
                    {
                        if (reversed) break;
                        chain.Reverse();
                        reversed = true;
                        continue;
                    }
                    used[found] = true;
                    var next = new List<Point3d>(pieces[found]);
                    if (flip) next.Reverse();
                    chain.AddRange(next.Skip(1));
                }
            }
            return result;
        }

        /// <summary>Welds breps that share edges (within tolerance) into one brep each; the others are returned as they are.</summary>
        public static Brep[] JoinBreps(IEnumerable<Brep> brepsToJoin, double tolerance)
        {
            if (brepsToJoin == null) return null;
            var src = brepsToJoin.Where(b => b != null && b._faces.Count > 0).ToList();
            var faces = new List<BrepFace>();
            var owner = new Dictionary<BrepFace, int>();
            for (int i = 0; i < src.Count; i++)
                foreach (var f in src[i]._faces)
                {
                    var c = f.Clone();
                    faces.Add(c);
                    owner[c] = i;
                }
            if (faces.Count == 0) return new Brep[0];
            double size = BrepMath.Size(faces.SelectMany(f => f.Loops).SelectMany(l => l));
            Weld(faces, Math.Max(tolerance, 1e-9 * Math.Max(size, 1)));

            var parent = Enumerable.Range(0, src.Count).ToArray();
            int Find(int x) { while (parent[x] != x) x = parent[x] = parent[parent[x]]; return x; }
            // the sources using each edge; two sources join where the edge is naked in both
            var edgeUsers = new Dictionary<(int, int), List<int>>();
            foreach (var f in faces)
                foreach (var lv in f.LoopVerts)
                    for (int s = 0; s < lv.Length; s++)
                    {
                        var key = (Math.Min(lv[s], lv[(s + 1) % lv.Length]), Math.Max(lv[s], lv[(s + 1) % lv.Length]));
                        if (!edgeUsers.TryGetValue(key, out var users)) edgeUsers[key] = users = new List<int>();
                        users.Add(owner[f]);
                    }
            foreach (var users in edgeUsers.Values)
            {
                var naked = users.GroupBy(o => o).Where(g => g.Count() == 1).Select(g => g.Key).ToList();
                for (int k = 1; k < naked.Count; k++) parent[Find(naked[k])] = Find(naked[0]);
            }
            return faces.GroupBy(f => Find(owner[f]))
                .OrderBy(g => g.Min(f => owner[f]))
                .Select(g => FromBrepFaces(g, true))
                .ToArray();
        }

        /// <summary>The closed solids bounded by the faces of the breps (joined within tolerance).</summary>
        public static Brep[] CreateSolid(IEnumerable<Brep> breps, double tolerance)
        {
            var joined = JoinBreps(breps, tolerance);
            return joined == null ? new Brep[0] : joined.Where(b => b.IsSolid).ToArray();
        }

        #endregion

        #region loft and sweep

        private static void AddQuad(List<Point3d[]> faces, Point3d a, Point3d b, Point3d c, Point3d d)
        {
            var q = new List<Point3d>();
            double size = BrepMath.Size(new[] { a, b, c, d });
            foreach (var p in new[] { a, b, c, d })
                if (q.Count == 0 || BrepMath.Dist(q[q.Count - 1], p) > 1e-12 * Math.Max(size, 1)) q.Add(p);
            if (q.Count > 1 && BrepMath.Dist(q[0], q[q.Count - 1]) <= 1e-12 * Math.Max(size, 1)) q.RemoveAt(q.Count - 1);
            if (q.Count < 3) return;
            if (q.Count == 4 && BrepMath.MaxPlaneDeviation(q) > 1e-9 * size)
            {
                faces.Add(new[] { q[0], q[1], q[2] });
                faces.Add(new[] { q[0], q[2], q[3] });
            }
            else faces.Add(q.ToArray());
        }

        private static Point3d[] Section(Curve c, out bool closed)
        {
            closed = c.IsClosed;
            var pts = c.Discretize().ToList();
            if (closed && pts.Count > 1) pts.RemoveAt(pts.Count - 1);
            return pts.ToArray();
        }

        /// <summary>Normalized arc-length parameters of the vertices of an open or closed (ring) polyline.</summary>
        private static double[] VertexParams(Point3d[] pts, bool ring)
        {
            int m = ring ? pts.Length + 1 : pts.Length;
            var cum = new double[m];
            for (int i = 1; i < m; i++) cum[i] = cum[i - 1] + BrepMath.Dist(pts[i - 1], pts[i % pts.Length]);
            double total = cum[m - 1];
            return cum.Take(pts.Length).Select(c => total > 0 ? c / total : 0).ToArray();
        }

        /// <summary>The polyline sampled at normalized arc-length parameters.</summary>
        private static Point3d[] Resample(Point3d[] pts, bool ring, List<double> ts)
        {
            var par = VertexParams(pts, ring).ToList();
            if (ring) par.Add(1);
            var r = new Point3d[ts.Count];
            int seg = 0;
            for (int k = 0; k < ts.Count; k++)
            {
                double t = ts[k];
                while (seg < par.Count - 2 && par[seg + 1] < t) seg++;
                double span = par[seg + 1] - par[seg];
                double u = span > 0 ? Math.Max(0, Math.Min(1, (t - par[seg]) / span)) : 0;
                r[k] = BrepMath.Lerp(pts[seg], pts[(seg + 1) % pts.Length], u);
            }
            return r;
        }

        /// <summary>
        /// Ruled loft through polyline profiles (quads between neighbours). Profiles with different
        /// point counts are all sampled at the union of their normalized arc-length vertex parameters.
        /// </summary>
        public static Brep[] CreateFromLoft(IEnumerable<Curve> curves, Point3d start, Point3d end, LoftType loftType, bool closed)
        {
            if (curves == null) return null;
            var sections = new List<Point3d[]>();
            var closedFlags = new List<bool>();
            foreach (var c in curves)
            {
                if (c == null) continue;
                var sec = Section(c, out bool cl);
                if (sec.Length < 2) return null;
                sections.Add(sec);
                closedFlags.Add(cl);
            }
            if (sections.Count == 0 || closedFlags.Distinct().Count() > 1) return null;
            bool ring = closedFlags[0];
            if (sections.Any(s => s.Length != sections[0].Length))
            {
                var ts = new List<double>();
                foreach (double t in sections.SelectMany(s => VertexParams(s, ring)).OrderBy(t => t))
                    if (ts.Count == 0 || t - ts[ts.Count - 1] > 1e-9) ts.Add(t);
                if (!ring && ts[ts.Count - 1] < 1 - 1e-9) ts.Add(1);
                sections = sections.Select(s => Resample(s, ring, ts)).ToList();
            }
            int n = sections[0].Length;
            if (start.IsValid) sections.Insert(0, Enumerable.Repeat(start, n).ToArray());
            if (end.IsValid) sections.Add(Enumerable.Repeat(end, n).ToArray());
            if (sections.Count < 2) return null;
            var faces = new List<Point3d[]>();
            int rows = closed && sections.Count > 2 ? sections.Count : sections.Count - 1;
            int segs = ring ? n : n - 1;
            for (int i = 0; i < rows; i++)
            {
                var a = sections[i];
                var b = sections[(i + 1) % sections.Count];
                for (int j = 0; j < segs; j++)
                    AddQuad(faces, a[j], a[(j + 1) % n], b[(j + 1) % n], b[j]);
            }
            var brep = FromPolygons(faces);
            return brep.IsValid ? new[] { brep } : null;
        }

        /// <summary>Sweeps the profile polyline along the rail polyline; at each rail corner the section is projected onto the mitre plane.</summary>
        public static Brep[] CreateFromSweep(Curve rail, Curve shape, bool closed, double tolerance)
        {
            // The tolerance argument is not read here, and the sections follow the rail polyline
            // exactly; RhinoCommon fits the swept surface within that tolerance.
            if (rail == null || shape == null) return null;
            var r = new List<Point3d>();
            foreach (var p in rail.Discretize()) if (r.Count == 0 || BrepMath.Dist(r[r.Count - 1], p) > 1e-12) r.Add(p);
            if (r.Count < 2) return null;
            var first = Section(shape, out bool ring);
            int n = first.Length;
            if (n < 2) return null;
            // Along a closed rail the tube closes on itself: it starts and ends in the mitre plane at the start.
            bool loop = rail.IsClosed && r.Count > 3;
            if (loop)
            {
                Vector3d d0 = BrepMath.Unit(BrepMath.Sub(r[1], r[0]));
                Vector3d m0 = BrepMath.Unit(BrepMath.Plus(d0, BrepMath.Unit(BrepMath.Sub(r[0], r[r.Count - 2]))));
                first = first.Select(p => BrepMath.Move(p, d0, BrepMath.Dot(BrepMath.Sub(r[0], p), m0) / BrepMath.Dot(d0, m0))).ToArray();
            }
            var sections = new List<Point3d[]> { first };
            for (int i = 1; i < r.Count; i++)
            {
                Vector3d dPrev = BrepMath.Unit(BrepMath.Sub(r[i], r[i - 1]));
                Vector3d m = i < r.Count - 1 || !rail.TangentAtEnd.IsValid ? dPrev : BrepMath.Unit(rail.TangentAtEnd);
                if (i < r.Count - 1)
                {
                    Vector3d sum = BrepMath.Plus(dPrev, BrepMath.Unit(BrepMath.Sub(r[i + 1], r[i])));
                    if (BrepMath.Len(sum) > 1e-9) m = BrepMath.Unit(sum);
                }
                double dm = BrepMath.Dot(dPrev, m);
                if (Math.Abs(dm) < 1e-9) { m = dPrev; dm = 1; }
                var prev = sections[i - 1];
                var next = new Point3d[n];
                for (int k = 0; k < n; k++)
                    next[k] = BrepMath.Move(prev[k], dPrev, BrepMath.Dot(BrepMath.Sub(r[i], prev[k]), m) / dm);
                sections.Add(next);
            }
            // A circle stays a circle: along a bent rail its last section is the end circle's own polygon.
            if (loop) sections[sections.Count - 1] = first;
            else if (ring && sections.Count > 2 && shape.TryGetCircle(out Circle circle, 0))
                sections[sections.Count - 1] = CircleLike(sections[sections.Count - 1], circle.Radius, rail.TangentAtEnd);
            var faces = new List<Point3d[]>();
            int segs = ring ? n : n - 1;
            for (int i = 0; i + 1 < sections.Count; i++)
                for (int j = 0; j < segs; j++)
                    AddQuad(faces, sections[i][j], sections[i][(j + 1) % n], sections[i + 1][(j + 1) % n], sections[i + 1][j]);
            var brep = FromPolygons(faces);
            return brep.IsValid ? new[] { brep } : null;
        }

        /// <summary>The polygon of the circle around the centre of pts normal to dir, numbered from the vertex nearest pts[0] in the sense of pts.</summary>
        private static Point3d[] CircleLike(Point3d[] pts, double radius, Vector3d dir)
        {
            var poly = Section(new ArcCurve(new Circle(new Plane(BrepMath.Centroid(pts.ToList()), dir), radius)), out _);
            int n = poly.Length;
            if (n != pts.Length || n < 3) return pts;
            int s = Enumerable.Range(0, n).OrderBy(i => BrepMath.Dist(poly[i], pts[0])).First();
            int step = BrepMath.Dist(poly[(s + 1) % n], pts[1]) <= BrepMath.Dist(poly[(s + n - 1) % n], pts[1]) ? 1 : n - 1;
            return Enumerable.Range(0, n).Select(j => poly[(s + step * j) % n]).ToArray();
        }

        /// <summary>Several shapes: they are ordered along the rail and lofted through (ruled), one shape is swept.</summary>
        public static Brep[] CreateFromSweep(Curve rail, IEnumerable<Curve> crossSections, bool closed, double tolerance)
        {
            if (rail == null || crossSections == null) return null;
            var shapes = crossSections.Where(c => c != null).ToList();
            if (shapes.Count == 0) return null;
            if (shapes.Count == 1) return CreateFromSweep(rail, shapes[0], closed, tolerance);
            var ordered = shapes.Select(c =>
            {
                rail.ClosestPoint(c.PointAtStart, out double t);
                return (t, c);
            }).OrderBy(x => x.t).Select(x => x.c).ToList();
            return CreateFromLoft(ordered, Point3d.Unset, Point3d.Unset, LoftType.Normal, closed && rail.IsClosed);
        }

        #endregion

        #region offsets

        /// <summary>Each vertex moved so that every face plane through it moves by distance along its normal.</summary>
        internal Point3d[] OffsetVertices(double distance)
        {
            var normals = _vertices.Select(_ => new List<Vector3d>()).ToArray();
            foreach (var f in _faces)
            {
                Vector3d n = f.Frame.ZAxis;
                foreach (var lv in f.LoopVerts)
                    foreach (int v in lv)
                        if (!normals[v].Any(m => BrepMath.Dot(m, n) > 1 - 1e-9)) normals[v].Add(n);
            }
            var moved = new Point3d[_vertices.Count];
            for (int v = 0; v < moved.Length; v++)
            {
                var a = new double[3, 3];
                Vector3d rhs = new Vector3d(0, 0, 0);
                foreach (var n in normals[v])
                {
                    double[] c = { n.X, n.Y, n.Z };
                    for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) a[i, j] += c[i] * c[j];
                    rhs = BrepMath.Plus(rhs, BrepMath.Scale(n, distance));
                }
                moved[v] = BrepMath.Move(_vertices[v].Location, BrepMath.Solve3(a, rhs));
            }
            return moved;
        }

        /// <summary>Offsets every face plane by distance (sharp corners); an open brep with solid = true is closed with its original and side walls.</summary>
        public static Brep[] CreateOffsetBrep(Brep brep, double distance, bool solid, bool extend, double tolerance, out Brep[] outBlends, out Brep[] outWalls)
        {
            outBlends = new Brep[0];
            outWalls = new Brep[0];
            if (brep == null || !brep.IsValid) return null;
            // The tolerance and extend arguments are not read in this stub, whereas RhinoCommon
            // builds the offset within the given tolerance.
            var moved = brep.OffsetVertices(distance);
            var faces = brep._faces.Select(f => (f.LoopVerts[0].Select(i => moved[i]).ToArray(),
                f.LoopVerts.Skip(1).Select(l => l.Select(i => moved[i]).ToArray()).ToList())).ToList();
            if (solid && !brep.IsSolid)
            {
                foreach (var f in brep._faces) faces.Add((BrepMath.Reversed(f.Outline), f.Holes.Select(BrepMath.Reversed).ToList()));
                foreach (var e in brep._edges)
                {
                    if (e.Uses.Count != 1) continue;
                    int a = e.Uses[0].Forward ? e.V0 : e.V1, b = e.Uses[0].Forward ? e.V1 : e.V0;
                    faces.Add((new[] { brep._vertices[b].Location, brep._vertices[a].Location, moved[a], moved[b] }, null));
                }
            }
            var result = FromFaces(faces);
            return result.IsValid ? new[] { result } : null;
        }

        /// <summary>The face moved along its normal; with createSolid the slab between the face (or -distance when bothSides) and the offset.</summary>
        public static Brep CreateFromOffsetFace(BrepFace face, double offsetDistance, double offsetTolerance, bool bothSides, bool createSolid)
        {
            // The offsetTolerance argument is not read here, since every vertex moves exactly
            // along the face normal; RhinoCommon uses it as the accuracy of the offset surface.
            if (face == null || !face.IsValid) return null;
            Vector3d n = face.Frame.ZAxis;
            (Point3d[], List<Point3d[]>) At(double d) =>
                (face.Outline.Select(p => BrepMath.Move(p, n, d)).ToArray(),
                 face.Holes.Select(h => h.Select(p => BrepMath.Move(p, n, d)).ToArray()).ToList());
            var faces = new List<(Point3d[], List<Point3d[]>)>();
            double lo = bothSides ? -offsetDistance : 0, hi = offsetDistance;
            if (!createSolid)
            {
                if (bothSides) faces.Add(At(lo));
                faces.Add(At(hi));
            }
            else
            {
                faces.Add(At(lo));
                faces.Add(At(hi));
                foreach (var loop in face.Loops)
                    for (int i = 0; i < loop.Length; i++)
                    {
                        Point3d a = loop[i], b = loop[(i + 1) % loop.Length];
                        faces.Add((new[] { BrepMath.Move(a, n, lo), BrepMath.Move(b, n, lo), BrepMath.Move(b, n, hi), BrepMath.Move(a, n, hi) }, null));
                    }
            }
            var brep = FromFaces(faces);
            return brep.IsValid ? brep : null;
        }

        #endregion

        #region booleans

        private double BooleanTolerance(double tolerance) =>
            Math.Max(tolerance, 1e-9 * Math.Max(1, BrepMath.Size(AllPoints)));

        /// <summary>The distinct face planes (point, outward unit normal).</summary>
        internal List<(Point3d o, Vector3d n)> FacePlanes(double tol)
        {
            var r = new List<(Point3d, Vector3d)>();
            foreach (var f in _faces)
            {
                Vector3d n = f.Frame.ZAxis;
                Point3d o = f.Outline[0];
                if (r.Any(p => BrepMath.Dot(p.Item2, n) > 1 - 1e-9 && Math.Abs(BrepMath.Dot(BrepMath.Sub(o, p.Item1), n)) <= tol)) continue;
                r.Add((o, n));
            }
            return r;
        }

        private double[] Sides(Point3d o, Vector3d n) =>
            _vertices.Select(v => BrepMath.Dot(BrepMath.Sub(v.Location, o), n)).ToArray();

        public static Brep[] CreateBooleanIntersection(Brep firstBrep, Brep secondBrep, double tolerance)
        {
            if (firstBrep == null || secondBrep == null || !firstBrep.IsSolid || !secondBrep.IsSolid) return null;
            double tol = Math.Max(firstBrep.BooleanTolerance(tolerance), secondBrep.BooleanTolerance(tolerance));
            Brep convex, other;
            if (secondBrep.IsConvex(tol)) { convex = secondBrep; other = firstBrep; }
            else if (firstBrep.IsConvex(tol)) { convex = firstBrep; other = secondBrep; }
            else throw new NotImplementedException("stand-in: Brep.CreateBooleanIntersection of two non-convex solids");
            Brep r = other;
            foreach (var (o, n) in convex.FacePlanes(tol))
            {
                r = ClipByPlane(r, o, n, tol);
                if (r == null) return new Brep[0];
            }
            return new[] { r == other ? other.DuplicateBrep() : r };
        }

        public static Brep[] CreateBooleanDifference(Brep firstBrep, Brep secondBrep, double tolerance)
        {
            if (firstBrep == null || secondBrep == null || !firstBrep.IsSolid || !secondBrep.IsSolid) return null;
            double tol = Math.Max(firstBrep.BooleanTolerance(tolerance), secondBrep.BooleanTolerance(tolerance));
            if (!secondBrep.IsConvex(tol))
                throw new NotImplementedException("stand-in: Brep.CreateBooleanDifference with a non-convex cutter");
            var planes = secondBrep.FacePlanes(tol);
            var cands = new List<(Point3d o, Vector3d n)>();
            foreach (var (o, n) in planes)
            {
                var s = firstBrep.Sides(o, n);
                if (s.All(x => x >= -tol)) return new[] { firstBrep.DuplicateBrep() }; // no overlap
                if (s.Any(x => x > tol)) cands.Add((o, n));
            }
            if (cands.Count == 0) return new Brep[0]; // the first brep lies inside the second
            foreach (var (o, n) in cands)
            {
                if (cands.Count > 1)
                {
                    // A - B is A beyond plane k only if the part of A behind plane k lies inside B
                    var inside = ClipByPlane(firstBrep, o, n, tol);
                    if (inside != null && planes.Any(p => inside.Sides(p.o, p.n).Any(x => x > tol))) continue;
                }
                var r = ClipByPlane(firstBrep, o, BrepMath.Scale(n, -1), tol);
                return r == null ? new Brep[0] : new[] { r };
            }
            throw new NotImplementedException("stand-in: Brep.CreateBooleanDifference with a non-convex result");
        }

        /// <summary>
        /// The part of a closed brep on the side n·(x - o) &lt;= 0, closed with cap faces on the plane;
        /// returns the brep itself when nothing is cut, null when nothing is left.
        /// </summary>
        internal static Brep ClipByPlane(Brep a, Point3d o, Vector3d n, double tol)
        {
            n = BrepMath.Unit(n);
            var side = a.Sides(o, n);
            if (side.All(x => x <= tol)) return a;
            if (side.All(x => x >= -tol)) return null;

            var faces = new List<BrepFace>();
            foreach (var f in a._faces)
            {
                var outer = ClipLoop(f.Outline, o, n, tol);
                if (outer == null) continue;
                var holes = new List<Point3d[]>();
                foreach (var h in f.Holes)
                {
                    var s = h.Select(p => BrepMath.Dot(BrepMath.Sub(p, o), n)).ToArray();
                    if (s.All(x => x <= tol)) holes.Add(h);
                    else if (s.Any(x => x < -tol))
                        throw new NotImplementedException("stand-in: Brep boolean cutting through a face hole");
                }
                faces.Add(new BrepFace(outer, holes));
            }
            var cut = FromBrepFaces(faces, false);
            if (cut._faces.Count == 0) return null;

            // cap: the naked edges (all on the plane) run backwards form its loops
            var next = new Dictionary<int, List<int>>();
            foreach (var e in cut._edges)
            {
                if (e.Uses.Count != 1) continue;
                int from = e.Uses[0].Forward ? e.V1 : e.V0, to = e.Uses[0].Forward ? e.V0 : e.V1;
                if (!next.TryGetValue(from, out var list)) next[from] = list = new List<int>();
                list.Add(to);
            }
            var loops = new List<Point3d[]>();
            while (next.Count > 0)
            {
                int start = next.Keys.First(), cur = start;
                var loop = new List<int>();
                while (next.TryGetValue(cur, out var outs))
                {
                    loop.Add(cur);
                    int to = outs[outs.Count - 1];
                    outs.RemoveAt(outs.Count - 1);
                    if (outs.Count == 0) next.Remove(cur);
                    cur = to;
                    if (cur == start) break;
                }
                if (cur == start && loop.Count >= 3) loops.Add(loop.Select(i => cut._vertices[i].Location).ToArray());
            }
            var outers = loops.Where(l => BrepMath.Dot(BrepMath.Newell(l), n) > 0).ToList();
            var inners = loops.Where(l => BrepMath.Dot(BrepMath.Newell(l), n) <= 0).ToList();
            foreach (var outer in outers)
            {
                var frame = BrepMath.FaceFrame(outer);
                var holes = inners.Where(h => BrepMath.InLoop(frame, outer, BrepMath.Centroid(h))).ToList();
                cut._faces.Add(new BrepFace(outer, holes));
            }
            cut.Rebuild();
            return cut;
        }

        /// <summary>Clips a convex planar loop to n·(x - o) &lt;= 0; null when nothing (or only a sliver) is left.</summary>
        private static Point3d[] ClipLoop(Point3d[] loop, Point3d o, Vector3d n, double tol)
        {
            int m = loop.Length;
            var s = loop.Select(p => BrepMath.Dot(BrepMath.Sub(p, o), n)).ToArray();
            if (s.All(x => x <= tol)) return loop;
            if (s.All(x => x >= -tol)) return null;
            var res = new List<Point3d>();
            int exits = 0;
            for (int i = 0; i < m; i++)
            {
                int j = (i + 1) % m;
                bool pin = s[i] <= tol, qin = s[j] <= tol;
                if (pin) res.Add(loop[i]);
                if (pin && !qin)
                {
                    exits++;
                    if (s[i] < -tol) res.Add(Crossing(loop[i], loop[j], s[i], s[j]));
                }
                else if (!pin && qin && s[j] < -tol) res.Add(Crossing(loop[i], loop[j], s[i], s[j]));
            }
            if (exits > 1) throw new NotImplementedException("stand-in: Brep boolean cutting a non-convex face in several pieces");
            return res.Count >= 3 && BrepMath.Area(res) > tol * tol ? res.ToArray() : null;
        }

        /// <summary>Point where segment pq crosses the plane, computed the same way from either end.</summary>
        private static Point3d Crossing(Point3d p, Point3d q, double sp, double sq)
        {
            bool swap = p.X > q.X || (p.X == q.X && (p.Y > q.Y || (p.Y == q.Y && p.Z > q.Z)));
            if (swap) { var t = p; p = q; q = t; var u = sp; sp = sq; sq = u; }
            return BrepMath.Lerp(p, q, sp / (sp - sq));
        }

        #endregion
    }
}

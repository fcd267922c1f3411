// Stand-in for the host (RhinoCommon): Brep as a set of planar polygon faces (an outer polygon,
// optionally with holes) joined along shared edges. Vertices, edges and face adjacency are computed
// from the polygons: points closer than 1e-6 x size are welded, a vertex lying on another face's
// edge splits that edge, and an edge is naked when one face uses it. Closed breps are kept with
// outward normals. No NURBS, no trims beyond the polygons themselves.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public partial class Brep : GeometryBase
    {
        internal List<BrepFace> _faces = new List<BrepFace>();
        internal List<BrepVertex> _vertices = new List<BrepVertex>();
        internal List<BrepEdge> _edges = new List<BrepEdge>();
        internal Dictionary<(int, int), int> _edgeKey = new Dictionary<(int, int), int>();
        private bool _isSolid;

        public Brep() { }

        public BrepFaceList Faces => new BrepFaceList(this);
        public BrepEdgeList Edges => new BrepEdgeList(this);
        public BrepVertexList Vertices => new BrepVertexList(this);

        #region internal builders (contracts used by other parts of the stand-in)

        /// <summary>A Brep whose faces are these planar polygons (last point not repeated), joined along shared edges.</summary>
        internal static Brep FromPolygons(IEnumerable<Point3d[]> outlines) =>
            FromFaces(outlines.Select(o => (o, new List<Point3d[]>())));

        /// <summary>A Brep whose faces are these planar polygons with holes, joined along shared edges.</summary>
        internal static Brep FromFaces(IEnumerable<(Point3d[] outer, List<Point3d[]> holes)> faces)
        {
            var b = new Brep();
            foreach (var f in faces)
                if (f.outer != null && f.outer.Length >= 3)
                    b._faces.Add(new BrepFace(f.outer, f.holes));
            b.Rebuild();
            b.Orient();
            return b;
        }

        internal static Brep FromBrepFaces(IEnumerable<BrepFace> faces, bool orient)
        {
            var b = new Brep();
            b._faces.AddRange(faces);
            b.Rebuild();
            if (orient) b.Orient();
            return b;
        }

        #endregion

        #region topology

        internal double TopologyTolerance()
        {
            double size = BrepMath.Size(_faces.SelectMany(f => f.Loops).SelectMany(l => l));
            return Math.Max(size * 1e-6, 1e-12);
        }

        /// <summary>Recomputes vertices, edges and adjacency from the face polygons.</summary>
        internal void Rebuild()
        {
            var pts = Weld(_faces, TopologyTolerance());
            _vertices = new List<BrepVertex>();
            for (int i = 0; i < pts.Count; i++) _vertices.Add(new BrepVertex(this, i, pts[i]));
            _edges = new List<BrepEdge>();
            _edgeKey = new Dictionary<(int, int), int>();
            for (int f = 0; f < _faces.Count; f++)
            {
                var face = _faces[f];
                face.Owner = this;
                face.Index = f;
                face.FaceEdges = new List<int>();
                for (int l = 0; l < face.LoopVerts.Length; l++)
                {
                    int[] lv = face.LoopVerts[l];
                    for (int s = 0; s < lv.Length; s++)
                    {
                        int a = lv[s], b = lv[(s + 1) % lv.Length];
                        var key = (Math.Min(a, b), Math.Max(a, b));
                        if (!_edgeKey.TryGetValue(key, out int e))
                        {
                            e = _edges.Count;
                            _edgeKey[key] = e;
                            _edges.Add(new BrepEdge(this, e, a, b, pts[a], pts[b]));
                            _vertices[a].EdgeList.Add(e);
                            if (b != a) _vertices[b].EdgeList.Add(e);
                        }
                        _edges[e].Uses.Add(new EdgeUse(f, l, s, _edges[e].V0 == a));
                        face.FaceEdges.Add(e);
                    }
                }
            }
            _isSolid = _faces.Count > 0 && _edges.All(e => e.Uses.Count == 2 && e.Uses[0].Forward != e.Uses[1].Forward);
        }

        /// <summary>
        /// Welds the loops of the faces: merges points within tol, inserts vertices lying on a segment
        /// (T-junctions), removes repeated points and degenerate loops/faces. Fills LoopVerts and
        /// returns the vertex positions (numbered by first use).
        /// </summary>
        internal static List<Point3d> Weld(List<BrepFace> faces, double tol)
        {
            var welder = new PointWelder(tol);
            var raw = new List<List<int>[]>();
            foreach (var f in faces)
            {
                var loops = f.Loops.ToList();
                var arr = new List<int>[loops.Count];
                for (int l = 0; l < loops.Count; l++) arr[l] = loops[l].Select(welder.Add).ToList();
                raw.Add(arr);
            }
            var pts = welder.Points;
            int[] order = Enumerable.Range(0, pts.Count).OrderBy(i => pts[i].X).ToArray();
            double[] xs = order.Select(i => pts[i].X).ToArray();

            var keptFaces = new List<BrepFace>();
            var keptLoops = new List<List<int>[]>();
            for (int fi = 0; fi < faces.Count; fi++)
            {
                var arr = raw[fi];
                var outLoops = new List<int>[arr.Length];
                for (int l = 0; l < arr.Length; l++)
                {
                    var src = RemoveRepeats(arr[l]);
                    var inLoop = new HashSet<int>(src);
                    var res = new List<int>();
                    for (int k = 0; k < src.Count; k++)
                    {
                        int a = src[k], b = src[(k + 1) % src.Count];
                        res.Add(a);
                        if (a == b) continue;
                        Point3d pa = pts[a], pb = pts[b];
                        double lo = Math.Min(pa.X, pb.X) - tol, hi = Math.Max(pa.X, pb.X) + tol;
                        int start = LowerBound(xs, lo);
                        List<(double t, int v)> hits = null;
                        for (int idx = start; idx < xs.Length && xs[idx] <= hi; idx++)
                        {
                            int v = order[idx];
                            if (inLoop.Contains(v)) continue;
                            Point3d c = BrepMath.ClosestOnSegment(pa, pb, pts[v], out double t);
                            if (t <= 0 || t >= 1 || BrepMath.Dist(c, pts[v]) > tol) continue;
                            (hits = hits ?? new List<(double, int)>()).Add((t, v));
                        }
                        if (hits != null) foreach (var h in hits.OrderBy(h => h.t)) res.Add(h.v);
                    }
                    outLoops[l] = RemoveRepeats(res);
                }
                bool outerOk = outLoops[0].Count >= 3 && BrepMath.Area(outLoops[0].Select(i => pts[i]).ToList()) > tol * tol * 1e-6;
                if (!outerOk) continue;
                var loopsKept = new List<List<int>> { outLoops[0] };
                for (int l = 1; l < outLoops.Length; l++)
                    if (outLoops[l].Count >= 3 && BrepMath.Area(outLoops[l].Select(i => pts[i]).ToList()) > tol * tol * 1e-6)
                        loopsKept.Add(outLoops[l]);
                keptFaces.Add(faces[fi]);
                keptLoops.Add(loopsKept.ToArray());
            }

            // renumber the used vertices by first use
            var map = new Dictionary<int, int>();
            var outPts = new List<Point3d>();
            for (int fi = 0; fi < keptFaces.Count; fi++)
            {
                var face = keptFaces[fi];
                var loops = keptLoops[fi];
                face.LoopVerts = new int[loops.Length][];
                for (int l = 0; l < loops.Length; l++)
                {
                    face.LoopVerts[l] = loops[l].Select(i =>
                    {
                        if (!map.TryGetValue(i, out int j)) { j = outPts.Count; map[i] = j; outPts.Add(pts[i]); }
                        return j;
                    }).ToArray();
                }
                face.Outline = face.LoopVerts[0].Select(i => outPts[i]).ToArray();
                face.Holes = face.LoopVerts.Skip(1).Select(lv => lv.Select(i => outPts[i]).ToArray()).ToList();
            }
            faces.Clear();
            faces.AddRange(keptFaces);
            return outPts;
        }

        private static int LowerBound(double[] xs, double value)
        {
            int lo = 0, hi = xs.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (xs[mid] < value) lo = mid + 1; else hi = mid;
            }
            return lo;
        }

        private static List<int> RemoveRepeats(List<int> loop)
        {
            var r = new List<int>();
            foreach (int i in loop) if (r.Count == 0 || r[r.Count - 1] != i) r.Add(i);
            while (r.Count > 1 && r[0] == r[r.Count - 1]) r.RemoveAt(r.Count - 1);
            return r;
        }

        /// <summary>Flips faces so that neighbours agree; a closed result gets outward normals.</summary>
        internal void Orient()
        {
            int n = _faces.Count;
            var flip = Enumerable.Repeat(-1, n).ToArray();
            var queue = new Queue<int>();
            for (int s = 0; s < n; s++)
            {
                if (flip[s] >= 0) continue;
                flip[s] = 0;
                queue.Enqueue(s);
                while (queue.Count > 0)
                {
                    int f = queue.Dequeue();
                    foreach (int e in _faces[f].FaceEdges)
                    {
                        var uses = _edges[e].Uses;
                        if (uses.Count != 2 || uses[0].Face == uses[1].Face) continue;
                        var me = uses[0].Face == f ? uses[0] : uses[1];
                        var other = uses[0].Face == f ? uses[1] : uses[0];
                        int want = flip[f] ^ (me.Forward == other.Forward ? 1 : 0);
                        if (flip[other.Face] < 0) { flip[other.Face] = want; queue.Enqueue(other.Face); }
                    }
                }
            }
            bool any = false;
            for (int i = 0; i < n; i++) if (flip[i] == 1) { _faces[i].Reverse(); any = true; }
            if (any) Rebuild();
            if (_isSolid && SignedVolume() < 0)
            {
                foreach (var f in _faces) f.Reverse();
                Rebuild();
            }
        }

        /// <summary>Volume by the divergence theorem over the oriented face loops.</summary>
        internal double SignedVolume()
        {
            if (_vertices.Count == 0) return 0;
            Point3d c = BrepMath.Centroid(_vertices.Select(v => v.Location).ToList());
            double vol = 0;
            foreach (var f in _faces)
                foreach (var loop in f.Loops)
                    vol += BrepMath.Dot(BrepMath.Newell(loop), BrepMath.Sub(loop[0], c)) / 6.0;
            return vol;
        }

        internal IEnumerable<Point3d> AllPoints => _vertices.Select(v => v.Location);

        #endregion

        #region GeometryBase

        public override bool IsValid => _faces.Count > 0 && _faces.All(f => f.IsValid);

        public override GeometryBase Duplicate() => DuplicateBrep();

        public Brep DuplicateBrep()
        {
            var b = new Brep();
            foreach (var f in _faces) b._faces.Add(f.Clone());
            b.Rebuild();
            return b;
        }

        /// <summary>
        /// The accurate flag is not read here, and the box of the vertices is always the tight one;
        /// RhinoCommon may give a faster, looser estimate when accurate is false.
        /// </summary>
        public override BoundingBox GetBoundingBox(bool accurate) => BrepMath.BBox(AllPoints);

        public override bool Transform(Transform xform)
        {
            bool mirror = BrepMath.Determinant(xform) < 0;
            foreach (var f in _faces) f.TransformPoints(xform, mirror);
            Rebuild();
            return true;
        }

        #endregion

        #region properties and queries

        /// <summary>Closed: every edge is shared by exactly two faces that run it in opposite directions.</summary>
        public bool IsSolid => _isSolid;

        /// <summary>One face whose polygon is its whole (untrimmed) rectangle.</summary>
        public bool IsSurface => _faces.Count == 1 && _faces[0].IsUntrimmed;

        public double GetArea() => _faces.Sum(f => f.Area);

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestPoint(testPoint, out Point3d cp, out _, out _, out _, 0.0, out _);
            return cp;
        }

        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset;
            ci = default(ComponentIndex);
            s = t = double.NaN;
            normal = Vector3d.Unset;
            BrepFace best = null;
            double bd = double.MaxValue;
            foreach (var f in _faces)
            {
                Point3d c = f.ClosestOnRegion(testPoint);
                double d = BrepMath.Dist(c, testPoint);
                if (d < bd) { bd = d; best = f; closestPoint = c; }
            }
            if (best == null || (maximumDistance > 0 && bd > maximumDistance))
            {
                closestPoint = Point3d.Unset;
                return false;
            }
            best.ParametersOf(closestPoint, out s, out t);
            normal = best.Frame.ZAxis;
            ci = new ComponentIndex(ComponentIndexType.BrepFace, best.Index);
            double tiny = 1e-9 * Math.Max(1, BrepMath.Size(AllPoints));
            foreach (int e in best.FaceEdges)
            {
                var edge = _edges[e];
                if (BrepMath.Dist(edge.StartPoint, closestPoint) <= tiny) { ci = new ComponentIndex(ComponentIndexType.BrepVertex, edge.V0); break; }
                if (BrepMath.Dist(edge.EndPoint, closestPoint) <= tiny) { ci = new ComponentIndex(ComponentIndexType.BrepVertex, edge.V1); break; }
                if (BrepMath.Dist(BrepMath.ClosestOnSegment(edge.StartPoint, edge.EndPoint, closestPoint, out _), closestPoint) <= tiny)
                    ci = new ComponentIndex(ComponentIndexType.BrepEdge, e);
            }
            return true;
        }

        /// <summary>Inside test for closed breps: on the surface within tolerance, else the winding number.</summary>
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            // A brep that is not solid always gives false in this stub, whereas RhinoCommon does
            // not check for a closed manifold and returns an answer that then has no meaning.
            if (!_isSolid || !point.IsValid) return false;
            Point3d cp = ClosestPoint(point);
            if (BrepMath.Dist(cp, point) <= tolerance) return !strictlyIn;
            return Math.Abs(WindingNumber(point)) > 0.5;
        }

        internal double WindingNumber(Point3d p)
        {
            double omega = 0;
            foreach (var f in _faces)
                foreach (var loop in f.Loops)
                    for (int i = 1; i + 1 < loop.Length; i++)
                        omega += BrepMath.SolidAngle(p, loop[0], loop[i], loop[i + 1]);
            return omega / (4 * Math.PI);
        }

        public Curve[] DuplicateEdgeCurves() =>
            _edges.Select(e => (Curve)new LineCurve(e.StartPoint, e.EndPoint)).ToArray();

        public Curve[] DuplicateNakedEdgeCurves(bool nakedOuter, bool nakedInner)
        {
            var r = new List<Curve>();
            foreach (var e in _edges)
            {
                if (e.Uses.Count != 1) continue;
                var u = e.Uses[0];
                if ((u.Loop == 0 && !nakedOuter) || (u.Loop > 0 && !nakedInner)) continue;
                r.Add(u.Forward ? new LineCurve(e.StartPoint, e.EndPoint) : new LineCurve(e.EndPoint, e.StartPoint));
            }
            return r.ToArray();
        }

        internal bool IsConvex(double tol)
        {
            foreach (var f in _faces)
            {
                Vector3d n = f.Frame.ZAxis;
                Point3d o = f.Outline[0];
                foreach (var v in _vertices)
                    if (BrepMath.Dot(BrepMath.Sub(v.Location, o), n) > tol) return false;
            }
            return true;
        }

        #endregion
    }

    internal struct EdgeUse
    {
        internal readonly int Face, Loop, Seg;
        internal readonly bool Forward;
        internal EdgeUse(int face, int loop, int seg, bool forward) { Face = face; Loop = loop; Seg = seg; Forward = forward; }
    }
}

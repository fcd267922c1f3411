// Stand-in for the host (RhinoCommon): a polygon mesh held as plain data (Point3f vertices,
// triangle/quad faces, optional per-vertex normals and colours, ngons). Topology (edges and
// topology vertices) is computed from the faces; vertices at exactly the same location share one
// topology vertex. Closest point works on the flat faces (a quad is split along its A-C diagonal)
// and returns the flat face normal; offset moves each vertex against its vertex normal.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public partial class Mesh : GeometryBase
    {
        internal readonly List<Point3f> V = new List<Point3f>();
        internal readonly List<MeshFace> F = new List<MeshFace>();
        internal readonly List<Vector3f> N = new List<Vector3f>();
        internal readonly List<Color> C = new List<Color>();
        internal readonly List<MeshNgon> G = new List<MeshNgon>();
        MeshTopology topology;

        public Mesh() { }

        public MeshVertexList Vertices => new MeshVertexList(this);
        public MeshFaceList Faces => new MeshFaceList(this);
        public MeshVertexNormalList Normals => new MeshVertexNormalList(this);
        public MeshVertexColorList VertexColors => new MeshVertexColorList(this);
        public MeshNgonList Ngons => new MeshNgonList(this);
        public MeshTopologyEdgeList TopologyEdges => new MeshTopologyEdgeList(this);
        public MeshTopologyVertexList TopologyVertices => new MeshTopologyVertexList(this);

        // ---- internal helpers -------------------------------------------------------------

        /// <summary>Drops the cached topology; every change of vertices or faces calls this.</summary>
        internal void Changed() => topology = null;

        internal MeshTopology Topology => topology ?? (topology = new MeshTopology(this));

        internal bool HasNormals => N.Count == V.Count && V.Count > 0;
        internal bool HasColors => C.Count == V.Count && V.Count > 0;

        internal Point3d P(int i) => new Point3d(V[i]);

        internal static Point3f ToF(Point3d p) => new Point3f((float)p.X, (float)p.Y, (float)p.Z);

        /// <summary>The location as a key: equal for identical coordinates (-0 and +0 alike).</summary>
        internal static (float, float, float) Key(Point3f p) => (p.X + 0f, p.Y + 0f, p.Z + 0f);

        /// <summary>Face normal scaled by twice the face area (quad: cross product of the diagonals).</summary>
        internal Vector3d FaceNormal(MeshFace f)
        {
            if (f.IsTriangle) return Vector3d.CrossProduct(P(f.B) - P(f.A), P(f.C) - P(f.A));
            return Vector3d.CrossProduct(P(f.C) - P(f.A), P(f.D) - P(f.B));
        }

        internal static MeshFace Reversed(MeshFace f) =>
            f.IsTriangle ? new MeshFace(f.A, f.C, f.B, f.B) : new MeshFace(f.A, f.D, f.C, f.B);

        /// <summary>
        /// Renumbers the vertices: map[old] is the new index (several old vertices may share one, the
        /// first one keeps its data). Faces and ngons follow; faces must not use dropped vertices.
        /// </summary>
        internal void RenumberVertices(int[] map, int newCount)
        {
            bool hasN = HasNormals, hasC = HasColors;
            var nv = new Point3f[newCount]; var nn = new Vector3f[newCount]; var nc = new Color[newCount];
            var set = new bool[newCount];
            for (int i = 0; i < map.Length; i++)
            {
                int j = map[i];
                if (j < 0 || set[j]) continue;
                set[j] = true; nv[j] = V[i];
                if (hasN) nn[j] = N[i];
                if (hasC) nc[j] = C[i];
            }
            V.Clear(); V.AddRange(nv);
            N.Clear(); if (hasN) N.AddRange(nn);
            C.Clear(); if (hasC) C.AddRange(nc);
            int M(int i) => i >= 0 && i < map.Length ? map[i] : -1;
            for (int f = 0; f < F.Count; f++)
            {
                var x = F[f];
                F[f] = new MeshFace(M(x.A), M(x.B), M(x.C), M(x.D));
            }
            foreach (var g in G)
            {
                var vs = g.Vertices.Select(M).Where(v => v >= 0).Distinct().ToList();
                g.Vertices.Clear(); g.Vertices.AddRange(vs);
            }
            Changed();
        }

        /// <summary>Keeps only the faces for which keep(index) is true; ngons follow (emptied ngons go).</summary>
        internal int RemoveFaces(Func<int, bool> keep)
        {
            var map = new int[F.Count];
            var kept = new List<MeshFace>();
            for (int f = 0; f < F.Count; f++)
            {
                if (keep(f)) { map[f] = kept.Count; kept.Add(F[f]); }
                else map[f] = -1;
            }
            int removed = F.Count - kept.Count;
            if (removed == 0) return 0;
            F.Clear(); F.AddRange(kept);
            foreach (var g in G)
            {
                var fs = g.Faces.Select(x => x >= 0 && x < map.Length ? map[x] : -1).Where(x => x >= 0).ToList();
                g.Faces.Clear(); g.Faces.AddRange(fs);
            }
            G.RemoveAll(g => g.Faces.Count == 0);
            Changed();
            return removed;
        }

        internal int CullUnusedVertices()
        {
            var used = new bool[V.Count];
            foreach (var f in F)
                foreach (int i in f.Corners) if (i >= 0 && i < used.Length) used[i] = true;
            int n = 0;
            var map = new int[V.Count];
            for (int i = 0; i < V.Count; i++) map[i] = used[i] ? n++ : -1;
            int removed = V.Count - n;
            if (removed > 0) RenumberVertices(map, n);
            return removed;
        }

        internal bool ComputeVertexNormals()
        {
            if (V.Count == 0) return false;
            var sum = new Vector3d[V.Count];
            foreach (var f in F)
            {
                if (!FaceInRange(f)) continue;
                var n = FaceNormal(f);
                foreach (int i in f.Corners) sum[i] = sum[i] + n;
            }
            N.Clear();
            for (int i = 0; i < V.Count; i++)
            {
                var n = sum[i];
                if (!n.Unitize()) n = Vector3d.Zero;
                N.Add((Vector3f)n);
            }
            return true;
        }

        internal bool FaceInRange(MeshFace f) => f.Corners.All(i => i >= 0 && i < V.Count);

        // ---- GeometryBase ------------------------------------------------------------------

        public override bool IsValid
        {
            get
            {
                if (V.Count == 0 || F.Count == 0) return false;
                foreach (var v in V)
                    if (float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z) ||
                        float.IsInfinity(v.X) || float.IsInfinity(v.Y) || float.IsInfinity(v.Z)) return false;
                foreach (var f in F) if (!f.IsValid() || !FaceInRange(f)) return false;
                if (N.Count != 0 && N.Count != V.Count) return false;
                if (C.Count != 0 && C.Count != V.Count) return false;
                foreach (var g in G)
                    if (g.Vertices.Any(i => i < 0 || i >= V.Count) || g.Faces.Any(i => i < 0 || i >= F.Count)) return false;
                return true;
            }
        }

        public override GeometryBase Duplicate() => DuplicateMesh();

        public Mesh DuplicateMesh()
        {
            var m = new Mesh();
            m.V.AddRange(V); m.F.AddRange(F); m.N.AddRange(N); m.C.AddRange(C);
            foreach (var g in G) m.G.Add(new MeshNgon(g.Vertices, g.Faces));
            return m;
        }

        public override BoundingBox GetBoundingBox(bool accurate) =>
            new BoundingBox(V.Select(v => new Point3d(v)));

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < V.Count; i++)
            {
                var p = P(i);
                p.Transform(xform);
                V[i] = ToF(p);
            }
            if (N.Count > 0) ComputeVertexNormals();
            Changed();
            return true;
        }

        // ---- properties --------------------------------------------------------------------

        /// <summary>True when every edge has at least two faces.</summary>
        public bool IsClosed => F.Count > 0 && Topology.EdgeFaces.All(fs => fs.Count >= 2);

        /// <summary>Closed, every edge shared by exactly two faces that run along it in opposite directions.</summary>
        public bool IsSolid
        {
            get
            {
                var t = Topology;
                if (F.Count == 0) return false;
                for (int e = 0; e < t.Edges.Count; e++)
                {
                    var fs = t.EdgeFaces[e];
                    if (fs.Count != 2) return false;
                    if (t.Direction(fs[0], e) == t.Direction(fs[1], e)) return false;
                }
                return true;
            }
        }

        // ---- editing -----------------------------------------------------------------------

        public void Append(Mesh other)
        {
            if (other == null || other.V.Count == 0 && other.F.Count == 0) return;
            bool empty = V.Count == 0;
            bool keepN = (empty || HasNormals) && other.HasNormals;
            bool keepC = (empty || HasColors) && other.HasColors;
            int nv = V.Count, nf = F.Count;
            V.AddRange(other.V);
            foreach (var f in other.F) F.Add(new MeshFace(f.A + nv, f.B + nv, f.C + nv, f.D + nv));
            if (keepN) N.AddRange(other.N); else N.Clear();
            if (keepC) C.AddRange(other.C); else C.Clear();
            foreach (var g in other.G)
                G.Add(new MeshNgon(g.Vertices.Select(i => i + nv), g.Faces.Select(i => i + nf)));
            Changed();
        }

        /// <summary>Removes faces with vertex indices out of range, then unused vertices.</summary>
        public bool Compact()
        {
            RemoveFaces(f => FaceInRange(F[f]));
            CullUnusedVertices();
            return true;
        }

        public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
        {
            if (vertexNormals)
                for (int i = 0; i < N.Count; i++) N[i] = (Vector3f)(-new Vector3d(N[i]));
            if (faceOrientation)
            {
                for (int f = 0; f < F.Count; f++) F[f] = Reversed(F[f]);
                Changed();
            }
        }

        /// <summary>
        /// Makes neighbouring faces (across an edge with exactly two faces) run the same way round,
        /// and turns each closed part outwards. Vertex normals are left as they are.
        /// Returns the number of faces reversed.
        /// </summary>
        public int UnifyNormals()
        {
            var t = Topology;
            var flip = new bool[F.Count];
            var seen = new bool[F.Count];
            for (int seed = 0; seed < F.Count; seed++)
            {
                if (seen[seed] || !FaceInRange(F[seed])) continue;
                var part = new List<int> { seed };
                seen[seed] = true;
                bool closed = true;
                for (int k = 0; k < part.Count; k++)
                {
                    int f = part[k];
                    foreach (int e in t.FaceEdges[f])
                    {
                        var fs = t.EdgeFaces[e];
                        if (fs.Count != 2) { if (fs.Count < 2) closed = false; continue; }
                        int g = fs[0] == f ? fs[1] : fs[0];
                        if (g == f || seen[g]) continue;
                        // f (as it will be) and g must run along e in opposite directions
                        bool sameWay = (t.Direction(f, e) ^ flip[f]) == t.Direction(g, e);
                        flip[g] = sameWay;
                        seen[g] = true;
                        part.Add(g);
                    }
                }
                if (closed)
                {
                    double vol = 0;
                    foreach (int f in part)
                    {
                        var x = flip[f] ? Reversed(F[f]) : F[f];
                        vol += SignedVolume(P(x.A), P(x.B), P(x.C));
                        if (x.IsQuad) vol += SignedVolume(P(x.A), P(x.C), P(x.D));
                    }
                    if (vol < 0) foreach (int f in part) flip[f] = !flip[f];
                }
            }
            int count = 0;
            for (int f = 0; f < F.Count; f++)
                if (flip[f]) { F[f] = Reversed(F[f]); count++; }
            if (count > 0) Changed();
            return count;
        }

        static double SignedVolume(Point3d a, Point3d b, Point3d c)
        {
            var va = new Vector3d(a.X, a.Y, a.Z);
            var n = Vector3d.CrossProduct(new Vector3d(b.X, b.Y, b.Z), new Vector3d(c.X, c.Y, c.Z));
            return (va.X * n.X + va.Y * n.Y + va.Z * n.Z) / 6.0;
        }

        /// <summary>
        /// Faces that share an edge keep shared vertices along it when their normals differ by less
        /// than the angle, and get their own vertices otherwise (vertices at the same place are joined
        /// or split accordingly). Unused vertices are dropped.
        /// </summary>
        public void Weld(double angleToleranceRadians)
        {
            RemoveFaces(f => FaceInRange(F[f]));
            var t = Topology;
            var start = new int[F.Count + 1];
            for (int f = 0; f < F.Count; f++) start[f + 1] = start[f] + F[f].Corners.Length;
            var parent = Enumerable.Range(0, start[F.Count]).ToArray();
            int Root(int x) { while (parent[x] != x) x = parent[x] = parent[parent[x]]; return x; }
            var fn = F.Select(f => { var n = FaceNormal(f); n.Unitize(); return n; }).ToArray();
            for (int e = 0; e < t.Edges.Count; e++)
            {
                var fs = t.EdgeFaces[e];
                var (u, w) = t.Edges[e];
                for (int i = 0; i < fs.Count; i++)
                    for (int j = i + 1; j < fs.Count; j++)
                    {
                        int f = fs[i], g = fs[j];
                        if (Vector3d.VectorAngle(fn[f], fn[g]) >= angleToleranceRadians) continue;
                        foreach (int tv in new[] { u, w })
                        {
                            int a = start[f] + t.CornerAt(f, tv), b = start[g] + t.CornerAt(g, tv);
                            parent[Root(a)] = Root(b);
                        }
                    }
            }
            // one new vertex per group of corners, numbered in corner order
            bool hasN = HasNormals, hasC = HasColors;
            var newIndex = new Dictionary<int, int>();
            var nv = new List<Point3f>(); var nc = new List<Color>();
            var faces = new List<MeshFace>();
            var cornerMap = new Dictionary<(int face, int oldVertex), int>();
            for (int f = 0; f < F.Count; f++)
            {
                var cs = F[f].Corners;
                var ns = new int[cs.Length];
                for (int k = 0; k < cs.Length; k++)
                {
                    int r = Root(start[f] + k);
                    if (!newIndex.TryGetValue(r, out int idx))
                    {
                        idx = nv.Count; newIndex[r] = idx;
                        nv.Add(V[cs[k]]);
                        if (hasC) nc.Add(C[cs[k]]);
                    }
                    ns[k] = idx;
                    cornerMap[(f, cs[k])] = idx;
                }
                faces.Add(ns.Length == 3 ? new MeshFace(ns[0], ns[1], ns[2], ns[2]) : new MeshFace(ns[0], ns[1], ns[2], ns[3]));
            }
            foreach (var g in G)
            {
                var vs = new List<int>();
                foreach (int v in g.Vertices)
                    foreach (int f in g.Faces)
                        if (cornerMap.TryGetValue((f, v), out int idx)) { if (!vs.Contains(idx)) vs.Add(idx); break; }
                g.Vertices.Clear(); g.Vertices.AddRange(vs);
            }
            V.Clear(); V.AddRange(nv);
            F.Clear(); F.AddRange(faces);
            C.Clear(); C.AddRange(nc);
            N.Clear();
            Changed();
            if (hasN) ComputeVertexNormals();
        }

        /// <summary>
        /// A copy whose vertices are moved by the distance against their vertex normals (computed when
        /// the mesh has none); faces keep their order. With solidify the copy, the reversed original
        /// and walls along the naked edges make one closed shell.
        /// </summary>
        public Mesh Offset(double distance, bool solidify)
        {
            if (!IsValid) return null;
            var src = DuplicateMesh();
            if (!src.HasNormals) src.ComputeVertexNormals();
            var m = src.DuplicateMesh();
            for (int i = 0; i < m.V.Count; i++)
                m.V[i] = ToF(P(i) - new Vector3d(src.N[i]) * distance);
            m.Changed();
            if (!solidify) return m;

            var t = Topology;
            var back = DuplicateMesh();
            back.Flip(true, true, true);
            int n0 = m.V.Count;
            m.Append(back);
            for (int e = 0; e < t.Edges.Count; e++)
            {
                if (t.EdgeFaces[e].Count != 1) continue;
                int f = t.EdgeFaces[e][0];
                var cs = F[f].Corners;
                int k = t.CornerAt(f, t.Edges[e].Item1), k2 = t.CornerAt(f, t.Edges[e].Item2);
                int a = cs[k], b = cs[k2];
                if ((k + 1) % cs.Length != k2) { int x = a; a = b; b = x; }   // face runs a -> b
                m.F.Add(new MeshFace(b, a, a + n0, b + n0));
            }
            m.N.Clear();
            m.Changed();
            m.UnifyNormals();   // a negative distance would leave the shell inside out
            m.ComputeVertexNormals();
            return m;
        }

        // ---- closest point -----------------------------------------------------------------

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestPoint(testPoint, out Point3d p, out Vector3d _, 0.0);
            return p;
        }

        /// <summary>
        /// Nearest point on the faces and the (flat) normal of the face it lies on. Returns that face's
        /// index, or -1 when the mesh has no faces or no point lies within a positive maxDistance.
        /// </summary>
        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, out Vector3d normalAtPoint, double maxDistance)
        {
            pointOnMesh = Point3d.Unset;
            normalAtPoint = Vector3d.Unset;
            int best = -1;
            double bestD = double.MaxValue;
            for (int f = 0; f < F.Count; f++)
            {
                var x = F[f];
                if (!FaceInRange(x)) continue;
                var q = ClosestOnTriangle(testPoint, P(x.A), P(x.B), P(x.C));
                if (x.IsQuad)
                {
                    var q2 = ClosestOnTriangle(testPoint, P(x.A), P(x.C), P(x.D));
                    if (q2.DistanceTo(testPoint) < q.DistanceTo(testPoint)) q = q2;
                }
                double d = q.DistanceTo(testPoint);
                if (d < bestD) { bestD = d; best = f; pointOnMesh = q; }
            }
            if (best < 0 || maxDistance > 0 && bestD > maxDistance)
            {
                pointOnMesh = Point3d.Unset;
                return -1;
            }
            var n = FaceNormal(F[best]);
            n.Unitize();
            normalAtPoint = n;
            return best;
        }

        internal static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>Nearest point on triangle abc (by regions of the vertices, edges and inside).</summary>
        internal static Point3d ClosestOnTriangle(Point3d p, Point3d a, Point3d b, Point3d c)
        {
            Vector3d ab = b - a, ac = c - a, ap = p - a;
            double d1 = Dot(ab, ap), d2 = Dot(ac, ap);
            if (d1 <= 0 && d2 <= 0) return a;
            Vector3d bp = p - b;
            double d3 = Dot(ab, bp), d4 = Dot(ac, bp);
            if (d3 >= 0 && d4 <= d3) return b;
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            Vector3d cp = p - c;
            double d5 = Dot(ab, cp), d6 = Dot(ac, cp);
            if (d6 >= 0 && d5 <= d6) return c;
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            double denom = va + vb + vc;
            if (denom == 0) return a;   // degenerate triangle
            double v = vb / denom, w = vc / denom;
            return a + ab * v + ac * w;
        }
    }

    public class MeshingParameters
    {
        internal readonly double Density;

        public MeshingParameters(double density) { Density = density; }

        /// <summary>The stand-in meshes planar polygon faces exactly, so the settings change nothing.</summary>
        public static MeshingParameters QualityRenderMesh => new MeshingParameters(1.0);
    }

    /// <summary>A triangle (C == D) or a quad, by vertex index.</summary>
    public struct MeshFace
    {
        internal MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }

        public int A { get; }
        public int B { get; }
        public int C { get; }
        public int D { get; }

        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;

        public static MeshFace Unset => new MeshFace(-1, -1, -1, -1);

        /// <summary>Indices not negative and the corners distinct.</summary>
        public bool IsValid()
        {
            if (A < 0 || B < 0 || C < 0 || D < 0) return false;
            if (A == B || B == C || A == C) return false;
            return IsTriangle || D != A && D != B;
        }

        internal int[] Corners => IsTriangle ? new[] { A, B, C } : new[] { A, B, C, D };

        public static bool operator ==(MeshFace x, MeshFace y) => x.A == y.A && x.B == y.B && x.C == y.C && x.D == y.D;
        public static bool operator !=(MeshFace x, MeshFace y) => !(x == y);
    }

    /// <summary>A group of mesh faces forming one polygon, with its boundary vertices.</summary>
    public class MeshNgon
    {
        internal readonly List<int> Vertices;
        internal readonly List<int> Faces;

        internal MeshNgon(IEnumerable<int> vertices, IEnumerable<int> faces)
        {
            Vertices = vertices.ToList();
            Faces = faces.ToList();
        }

        /// <summary>Null when either list is missing or empty.</summary>
        public static MeshNgon Create(IList<int> meshVertexIndexList, IList<int> meshFaceIndexList)
        {
            if (meshVertexIndexList == null || meshFaceIndexList == null ||
                meshVertexIndexList.Count < 1 || meshFaceIndexList.Count < 1) return null;
            return new MeshNgon(meshVertexIndexList, meshFaceIndexList);
        }
    }
}

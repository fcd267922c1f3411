// Stand-in for the host (RhinoCommon): the list views of a Mesh (vertices, faces, vertex normals,
// vertex colours, ngons) and its topology (topology vertices = mesh vertices at exactly the same
// location, topology edges = the distinct sides of the faces between them). Topology is computed
// from the faces and numbered in order of first appearance (topology vertex i is the i-th distinct
// location in vertex order; edges in face order), so on a mesh whose identical vertices were
// combined, topology vertex i is mesh vertex i.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>The topology of a mesh, computed once from its faces (dropped on any change).</summary>
    internal sealed class MeshTopology
    {
        internal readonly int[] TvOfV;
        internal readonly List<List<int>> VsOfTv = new List<List<int>>();
        internal readonly List<(int, int)> Edges = new List<(int, int)>();
        internal readonly List<List<int>> EdgeFaces = new List<List<int>>();
        internal readonly List<List<int>> TvEdges = new List<List<int>>();
        internal readonly List<int>[] FaceEdges;
        readonly Mesh mesh;

        internal MeshTopology(Mesh m)
        {
            mesh = m;
            TvOfV = new int[m.V.Count];
            var byPlace = new Dictionary<(float, float, float), int>();
            for (int i = 0; i < m.V.Count; i++)
            {
                var key = Mesh.Key(m.V[i]);
                if (!byPlace.TryGetValue(key, out int tv))
                {
                    tv = VsOfTv.Count; byPlace[key] = tv;
                    VsOfTv.Add(new List<int>()); TvEdges.Add(new List<int>());
                }
                TvOfV[i] = tv;
                VsOfTv[tv].Add(i);
            }
            FaceEdges = new List<int>[m.F.Count];
            var edgeOf = new Dictionary<(int, int), int>();
            for (int f = 0; f < m.F.Count; f++)
            {
                FaceEdges[f] = new List<int>();
                if (!m.FaceInRange(m.F[f])) continue;
                var cs = m.F[f].Corners;
                for (int k = 0; k < cs.Length; k++)
                {
                    int a = TvOfV[cs[k]], b = TvOfV[cs[(k + 1) % cs.Length]];
                    if (a == b) continue;
                    var key = a < b ? (a, b) : (b, a);
                    if (!edgeOf.TryGetValue(key, out int e))
                    {
                        e = Edges.Count; edgeOf[key] = e;
                        Edges.Add((a, b)); EdgeFaces.Add(new List<int>());
                        TvEdges[a].Add(e); TvEdges[b].Add(e);
                    }
                    if (!EdgeFaces[e].Contains(f)) EdgeFaces[e].Add(f);
                    if (!FaceEdges[f].Contains(e)) FaceEdges[f].Add(e);
                }
            }
        }

        /// <summary>The corner (0..3) of face f whose vertex lies at topology vertex tv, or -1.</summary>
        internal int CornerAt(int f, int tv)
        {
            var cs = mesh.F[f].Corners;
            for (int k = 0; k < cs.Length; k++) if (TvOfV[cs[k]] == tv) return k;
            return -1;
        }

        /// <summary>True when face f runs along edge e from its first to its second topology vertex.</summary>
        internal bool Direction(int f, int e)
        {
            int n = mesh.F[f].Corners.Length;
            int k = CornerAt(f, Edges[e].Item1);
            return k >= 0 && TvOfV[mesh.F[f].Corners[(k + 1) % n]] == Edges[e].Item2;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList : IEnumerable<Point3f>
    {
        readonly Mesh m;
        internal MeshVertexList(Mesh mesh) { m = mesh; }

        public int Count => m.V.Count;

        public Point3f this[int index]
        {
            get => m.V[index];
            set { m.V[index] = value; m.Changed(); }
        }

        public int Add(Point3d vertex) => Add(Mesh.ToF(vertex));

        public int Add(Point3f vertex)
        {
            m.V.Add(vertex);
            m.Changed();
            return m.V.Count - 1;
        }

        public void AddVertices(IEnumerable<Point3d> vertices)
        {
            foreach (var p in vertices) m.V.Add(Mesh.ToF(p));
            m.Changed();
        }

        /// <summary>
        /// Merges vertices at exactly the same location (and, unless ignored, with the same normal /
        /// colour). Returns true when vertices were merged.
        /// </summary>
        public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
        {
            bool useN = !ignoreNormals && m.HasNormals, useC = !ignoreAdditional && m.HasColors;
            var first = new Dictionary<((float, float, float), (float, float, float), int), int>();
            var map = new int[m.V.Count];
            int n = 0;
            for (int i = 0; i < m.V.Count; i++)
            {
                var nk = useN ? (m.N[i].X + 0f, m.N[i].Y + 0f, m.N[i].Z + 0f) : (0f, 0f, 0f);
                var key = (Mesh.Key(m.V[i]), nk, useC ? m.C[i].ToArgb() : 0);
                if (!first.TryGetValue(key, out int j)) { j = n++; first[key] = j; }
                map[i] = j;
            }
            if (n == m.V.Count) return false;
            m.RenumberVertices(map, n);
            return true;
        }

        /// <summary>Removes vertices that no face uses; returns how many.</summary>
        public int CullUnused() => m.CullUnusedVertices();

        public IEnumerator<Point3f> GetEnumerator() => m.V.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshFaceList : IEnumerable<MeshFace>
    {
        readonly Mesh m;
        internal MeshFaceList(Mesh mesh) { m = mesh; }

        public int Count => m.F.Count;

        public MeshFace this[int index] => m.F[index];

        public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(vertex1, vertex2, vertex3, vertex3);

        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
        {
            m.F.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4));
            m.Changed();
            return m.F.Count - 1;
        }

        /// <summary>The corner points; for a triangle d is c. False for an index or vertex out of range.</summary>
        public bool GetFaceVertices(int faceIndex, out Point3f a, out Point3f b, out Point3f c, out Point3f d)
        {
            a = b = c = d = default(Point3f);
            if (faceIndex < 0 || faceIndex >= m.F.Count || !m.FaceInRange(m.F[faceIndex])) return false;
            var f = m.F[faceIndex];
            a = m.V[f.A]; b = m.V[f.B]; c = m.V[f.C]; d = m.V[f.D];
            return true;
        }

        /// <summary>
        /// Repairs or removes degenerate faces: corners at the same index or location are merged (a
        /// quad with one repeated corner becomes a triangle); faces left with fewer than three
        /// corners, with no area, or with an index out of range are removed. Returns how many faces
        /// were removed or repaired.
        /// </summary>
        public int CullDegenerateFaces()
        {
            int changed = 0;
            var remove = new bool[m.F.Count];
            for (int f = 0; f < m.F.Count; f++)
            {
                var x = m.F[f];
                if (!m.FaceInRange(x)) { remove[f] = true; changed++; continue; }
                var cs = new List<int>();
                foreach (int i in x.Corners)
                    if (cs.Count == 0 || Mesh.Key(m.V[cs[cs.Count - 1]]) != Mesh.Key(m.V[i])) cs.Add(i);
                while (cs.Count > 1 && Mesh.Key(m.V[cs[0]]) == Mesh.Key(m.V[cs[cs.Count - 1]])) cs.RemoveAt(cs.Count - 1);
                bool distinct = cs.Select(i => Mesh.Key(m.V[i])).Distinct().Count() == cs.Count;
                if (cs.Count < 3 || !distinct) { remove[f] = true; changed++; continue; }
                var y = cs.Count == 3 ? new MeshFace(cs[0], cs[1], cs[2], cs[2]) : x;
                if (m.FaceNormal(y).IsZero) { remove[f] = true; changed++; continue; }
                if (y != x) { m.F[f] = y; changed++; m.Changed(); }
            }
            m.RemoveFaces(f => !remove[f]);
            return changed;
        }

        public IEnumerator<MeshFace> GetEnumerator() => m.F.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshVertexNormalList : IEnumerable<Vector3f>
    {
        readonly Mesh m;
        internal MeshVertexNormalList(Mesh mesh) { m = mesh; }

        /// <summary>Each vertex normal is the unit sum of its faces' area-weighted normals.</summary>
        public bool ComputeNormals() => m.ComputeVertexNormals();

        public IEnumerator<Vector3f> GetEnumerator() => m.N.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshVertexColorList : IEnumerable<Color>
    {
        readonly Mesh m;
        internal MeshVertexColorList(Mesh mesh) { m = mesh; }

        public int Add(Color color)
        {
            m.C.Add(color);
            return m.C.Count - 1;
        }

        public void Clear() => m.C.Clear();

        /// <summary>Sets the colour at index, or adds it when index is the current count.</summary>
        public bool SetColor(int index, Color color)
        {
            if (index < 0 || index > m.C.Count) return false;
            if (index == m.C.Count) m.C.Add(color); else m.C[index] = color;
            return true;
        }

        public IEnumerator<Color> GetEnumerator() => m.C.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshNgonList : IEnumerable<MeshNgon>
    {
        readonly Mesh m;
        internal MeshNgonList(Mesh mesh) { m = mesh; }

        public int AddNgon(MeshNgon ngon)
        {
            if (ngon == null) return -1;
            m.G.Add(ngon);
            return m.G.Count - 1;
        }

        public IEnumerator<MeshNgon> GetEnumerator() => m.G.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshTopologyVertexList
    {
        readonly Mesh m;
        internal MeshTopologyVertexList(Mesh mesh) { m = mesh; }

        public int Count => m.Topology.VsOfTv.Count;

        public Point3f this[int topologyVertexIndex] => m.V[m.Topology.VsOfTv[topologyVertexIndex][0]];

        public int[] ConnectedEdges(int topologyVertexIndex) => m.Topology.TvEdges[topologyVertexIndex].ToArray();

        public int[] MeshVertexIndices(int topologyVertexIndex) => m.Topology.VsOfTv[topologyVertexIndex].ToArray();

        public int TopologyVertexIndex(int vertexIndex) => m.Topology.TvOfV[vertexIndex];

        public int[] ConnectedTopologyVertices(int topologyVertexIndex)
        {
            var t = m.Topology;
            return t.TvEdges[topologyVertexIndex]
                .Select(e => t.Edges[e].Item1 == topologyVertexIndex ? t.Edges[e].Item2 : t.Edges[e].Item1)
                .ToArray();
        }
    }

    public class MeshTopologyEdgeList
    {
        readonly Mesh m;
        internal MeshTopologyEdgeList(Mesh mesh) { m = mesh; }

        public int Count => m.Topology.Edges.Count;

        public Line EdgeLine(int topologyEdgeIndex)
        {
            var t = m.Topology;
            var (a, b) = t.Edges[topologyEdgeIndex];
            return new Line(new Point3d(m.V[t.VsOfTv[a][0]]), new Point3d(m.V[t.VsOfTv[b][0]]));
        }

        public int[] GetConnectedFaces(int topologyEdgeIndex) => m.Topology.EdgeFaces[topologyEdgeIndex].ToArray();

        public IndexPair GetTopologyVertices(int topologyEdgeIndex)
        {
            var (a, b) = m.Topology.Edges[topologyEdgeIndex];
            return new IndexPair(a, b);
        }
    }
}

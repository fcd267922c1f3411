// Stand-in for the host (RhinoCommon): a SubD held as its control net only (vertices with tags,
// edges with tags, polygon faces; ids 1, 2, 3 ... in creation order). Simplified: the stand-in does
// not evaluate a limit surface; the SubD's surface IS its control net (a plain polygonal result),
// so SurfacePoint is the control point, an edge's curve is its control line, the face frame sits at
// the control face's centre with its polygon normal, and ToBrep gives the control polygons as
// planar Brep faces. Creating from a mesh tags edges with other than two faces Crease (the rest
// Smooth) and vertices by their crease edges (none Smooth, 1 Dart, 2 Crease, more Corner; a vertex
// of a single face Corner). UpdateAllTagsAndSectorCoefficients re-derives each vertex tag that does
// not fit the vertex's crease edges; other tag changes are kept as set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public enum SubDVertexTag { Unset, Smooth, Crease, Corner, Dart }

    public enum SubDEdgeTag { Unset, Smooth, Crease, SmoothX }

    public abstract class SubDComponent
    {
        public uint Id { get; internal set; }
    }

    public class SubDVertex : SubDComponent
    {
        internal Point3d Point;
        internal readonly List<SubDEdge> EdgeList = new List<SubDEdge>();

        public Point3d ControlNetPoint => Point;
        public SubDVertexTag Tag { get; set; }
        public IEnumerable<SubDEdge> Edges => EdgeList;

        /// <summary>The stand-in's surface is the control net: the control point.</summary>
        public Point3d SurfacePoint() => Point;
    }

    public class SubDEdge : SubDComponent
    {
        internal readonly List<SubDFace> FaceList = new List<SubDFace>();

        public SubDVertex VertexFrom { get; internal set; }
        public SubDVertex VertexTo { get; internal set; }
        public SubDEdgeTag Tag { get; set; }
        public int FaceCount => FaceList.Count;
        public Line ControlNetLine => new Line(VertexFrom.Point, VertexTo.Point);

        /// <summary>The edge's curve; the stand-in's surface is the control net, so its control line.</summary>
        public Curve ToNurbsCurve(bool clampEnds) => new LineCurve(ControlNetLine);
    }

    public class SubDFace : SubDComponent
    {
        internal readonly List<SubDVertex> Corners = new List<SubDVertex>();
        internal readonly List<SubDEdge> EdgeList = new List<SubDEdge>();

        public Point3d ControlNetCenterPoint
        {
            get
            {
                double x = 0, y = 0, z = 0;
                foreach (var v in Corners) { x += v.Point.X; y += v.Point.Y; z += v.Point.Z; }
                return new Point3d(x / Corners.Count, y / Corners.Count, z / Corners.Count);
            }
        }

        /// <summary>At the control face's centre, normal to its polygon, x axis towards its first corner.</summary>
        public Plane SurfaceCenterFrame
        {
            get
            {
                var c = ControlNetCenterPoint;
                var n = PolygonTriangulation.Newell(Corners.Select(v => v.Point).ToList());
                if (!n.Unitize()) return Plane.Unset;
                var x = Corners[0].Point - c;
                x = x - n * Mesh.Dot(x, n);
                if (!x.Unitize()) return new Plane(c, n);
                return new Plane(c, x, Vector3d.CrossProduct(n, x));
            }
        }
    }

    public class SubD : GeometryBase
    {
        internal readonly List<SubDVertex> V = new List<SubDVertex>();
        internal readonly List<SubDEdge> E = new List<SubDEdge>();
        internal readonly List<SubDFace> F = new List<SubDFace>();

        public SubD() { }

        public SubDVertexList Vertices => new SubDVertexList(this);
        public SubDEdgeList Edges => new SubDEdgeList(this);
        public SubDFaceList Faces => new SubDFaceList(this);

        internal SubDVertex AddVertex(Point3d p, SubDVertexTag tag)
        {
            var v = new SubDVertex { Point = p, Tag = tag, Id = (uint)V.Count + 1 };
            V.Add(v);
            return v;
        }

        internal SubDEdge FindOrAddEdge(SubDVertex a, SubDVertex b, SubDEdgeTag tag)
        {
            var e = a.EdgeList.FirstOrDefault(x => x.VertexFrom == b || x.VertexTo == b);
            if (e != null) return e;
            e = new SubDEdge { VertexFrom = a, VertexTo = b, Tag = tag, Id = (uint)E.Count + 1 };
            E.Add(e);
            a.EdgeList.Add(e);
            b.EdgeList.Add(e);
            return e;
        }

        internal SubDFace AddFace(IList<SubDVertex> corners)
        {
            var f = new SubDFace { Id = (uint)F.Count + 1 };
            f.Corners.AddRange(corners);
            for (int i = 0; i < corners.Count; i++)
            {
                var e = FindOrAddEdge(corners[i], corners[(i + 1) % corners.Count], SubDEdgeTag.Unset);
                f.EdgeList.Add(e);
                e.FaceList.Add(f);
            }
            F.Add(f);
            return f;
        }

        /// <summary>
        /// The mesh as control net: one SubD vertex per distinct location used by the faces, one face
        /// per mesh face (faces collapsing onto fewer than 3 places are skipped). Null for no faces.
        /// </summary>
        public static SubD CreateFromMesh(Mesh mesh)
        {
            if (mesh == null || mesh.F.Count == 0) return null;
            var t = mesh.Topology;
            var s = new SubD();
            var byTv = new Dictionary<int, SubDVertex>();
            foreach (var f in mesh.F)
            {
                if (!mesh.FaceInRange(f)) continue;
                var tvs = f.Corners.Select(i => t.TvOfV[i]).ToList();
                if (tvs.Distinct().Count() != tvs.Count) continue;
                var corners = new List<SubDVertex>();
                foreach (int tv in tvs)
                {
                    if (!byTv.TryGetValue(tv, out var v))
                        byTv[tv] = v = s.AddVertex(new Point3d(mesh.V[t.VsOfTv[tv][0]]), SubDVertexTag.Unset);
                    corners.Add(v);
                }
                s.AddFace(corners);
            }
            if (s.F.Count == 0) return null;
            foreach (var e in s.E) e.Tag = e.FaceCount == 2 ? SubDEdgeTag.Smooth : SubDEdgeTag.Crease;
            foreach (var v in s.V)
            {
                int creases = v.EdgeList.Count(e => e.Tag == SubDEdgeTag.Crease);
                int faces = v.EdgeList.SelectMany(e => e.FaceList).Distinct().Count();
                v.Tag = creases == 0 ? SubDVertexTag.Smooth
                      : faces == 1 || creases > 2 ? SubDVertexTag.Corner
                      : creases == 1 ? SubDVertexTag.Dart
                      : SubDVertexTag.Crease;
            }
            return s;
        }

        /// <summary>The control net's faces as planar Brep faces joined along their shared edges.</summary>
        public Brep ToBrep()
        {
            if (F.Count == 0) return null;
            return Brep.FromPolygons(F.Select(f => f.Corners.Select(v => v.Point).ToArray()));
        }

        /// <summary>
        /// Re-derives each vertex tag that does not fit the vertex's crease edges (a value that is no
        /// tag, a Smooth vertex with crease edges, a Dart without exactly one, a Crease without exactly
        /// two): none Smooth, one Dart, two Crease, more Corner. A Corner stays a Corner. The stand-in
        /// keeps no sector coefficients (its surface is the control net).
        /// </summary>
        public void UpdateAllTagsAndSectorCoefficients()
        {
            foreach (var v in V)
            {
                int creases = v.EdgeList.Count(e => e.Tag == SubDEdgeTag.Crease);
                bool fits = v.Tag == SubDVertexTag.Smooth ? creases == 0
                          : v.Tag == SubDVertexTag.Dart ? creases == 1
                          : v.Tag == SubDVertexTag.Crease ? creases == 2
                          : Enum.IsDefined(typeof(SubDVertexTag), v.Tag);
                if (!fits) v.Tag = creases == 0 ? SubDVertexTag.Smooth
                                 : creases == 1 ? SubDVertexTag.Dart
                                 : creases == 2 ? SubDVertexTag.Crease
                                 : SubDVertexTag.Corner;
            }
        }

        /// <summary>The stand-in keeps no evaluation cache (the surface is the control net itself).</summary>
        public void ClearEvaluationCache() { }

        public override bool IsValid =>
            F.Count > 0 && V.All(v => v.Point.IsValid) && F.All(f => f.Corners.Count >= 3);

        public override GeometryBase Duplicate()
        {
            var s = new SubD();
            var map = new Dictionary<SubDVertex, SubDVertex>();
            foreach (var v in V) map[v] = s.AddVertex(v.Point, v.Tag);
            foreach (var e in E) s.FindOrAddEdge(map[e.VertexFrom], map[e.VertexTo], e.Tag);
            foreach (var f in F) s.AddFace(f.Corners.Select(v => map[v]).ToList());
            return s;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(V.Select(v => v.Point));

        public override bool Transform(Transform xform)
        {
            foreach (var v in V) v.Point.Transform(xform);
            return true;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class SubDVertexList : IEnumerable<SubDVertex>
    {
        readonly SubD s;
        internal SubDVertexList(SubD subd) { s = subd; }

        public int Count => s.V.Count;
        public SubDVertex First => s.V.Count > 0 ? s.V[0] : null;

        /// <summary>The vertex with this id, or null.</summary>
        public SubDVertex Find(int id) => id >= 1 && id <= s.V.Count ? s.V[id - 1] : null;

        public IEnumerator<SubDVertex> GetEnumerator() => s.V.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SubDEdgeList : IEnumerable<SubDEdge>
    {
        readonly SubD s;
        internal SubDEdgeList(SubD subd) { s = subd; }

        public int Count => s.E.Count;

        /// <summary>The edge with this id, or null.</summary>
        public SubDEdge Find(int id) => id >= 1 && id <= s.E.Count ? s.E[id - 1] : null;

        public IEnumerator<SubDEdge> GetEnumerator() => s.E.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SubDFaceList : IEnumerable<SubDFace>
    {
        readonly SubD s;
        internal SubDFaceList(SubD subd) { s = subd; }

        public int Count => s.F.Count;

        /// <summary>The face with this id, or null.</summary>
        public SubDFace Find(int id) => id >= 1 && id <= s.F.Count ? s.F[id - 1] : null;

        public IEnumerator<SubDFace> GetEnumerator() => s.F.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

// Stand-in for the host (RhinoCommon): the faces, edges and vertices of the polygon-face Brep and
// their lists. A face is a planar polygon (outer loop plus holes) whose surface is the plane
// rectangle around it; an edge is the straight segment (a curve) between two welded vertices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>
    /// Every face here is a planar polygon, and its surface is the plane rectangle around the
    /// outline. In RhinoCommon a BrepFace wraps a general, possibly curved surface. Edges, vertices
    /// and loops live on the owning Brep, which Transform asks to rebuild.
    /// </summary>
    public class BrepFace : Surface
    {
        /// <summary>
        /// Only ShrinkAllSides exists in this stub, while RhinoCommon's enum also has values that
        /// keep chosen sides from shrinking.
        /// </summary>
        public enum ShrinkDisableSide
        {
            ShrinkAllSides = 0,
        }

        /// <summary>The outer polygon (last point not repeated).</summary>
        internal Point3d[] Outline;
        /// <summary>The inner polygons (may be empty).</summary>
        internal List<Point3d[]> Holes;
        internal int[][] LoopVerts = new int[0][];
        internal List<int> FaceEdges = new List<int>();
        internal Brep Owner;
        internal int Index;

        internal BrepFace(Point3d[] outer, List<Point3d[]> holes)
        {
            Outline = outer.ToArray();
            Holes = holes == null ? new List<Point3d[]>() : holes.Select(h => h.ToArray()).ToList();
            ResetSurface();
        }

        public Brep Brep => Owner;

        internal IEnumerable<Point3d[]> Loops
        {
            get
            {
                yield return Outline;
                foreach (var h in Holes) yield return h;
            }
        }

        internal double Area => Math.Max(0, BrepMath.Area(Outline) - Holes.Sum(h => BrepMath.Area(h)));

        /// <summary>The surface is the plane of the polygon, X along its first edge, sized to its bounding rectangle.</summary>
        internal void ResetSurface()
        {
            Frame = BrepMath.FaceFrame(Outline);
            FitRangesToOutline();
            UDom = URange;
            VDom = VRange;
        }

        private void FitRangesToOutline()
        {
            double x0 = double.MaxValue, x1 = double.MinValue, y0 = double.MaxValue, y1 = double.MinValue;
            foreach (var p in Outline)
            {
                BrepMath.ToLocal(Frame, p, out double x, out double y);
                x0 = Math.Min(x0, x); x1 = Math.Max(x1, x); y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
            }
            URange = new Interval(x0, x1);
            VRange = new Interval(y0, y1);
        }

        internal BrepFace Clone()
        {
            var f = new BrepFace(Outline, Holes);
            f.CopySurfaceFrom(this);
            return f;
        }

        internal void Reverse()
        {
            Outline = BrepMath.Reversed(Outline);
            Holes = Holes.Select(BrepMath.Reversed).ToList();
            ResetSurface();
        }

        internal void TransformPoints(Transform xform, bool mirror)
        {
            Point3d[] Tx(Point3d[] loop)
            {
                var r = new Point3d[loop.Length];
                for (int i = 0; i < loop.Length; i++) { var p = loop[i]; p.Transform(xform); r[i] = p; }
                return mirror ? BrepMath.Reversed(r) : r;
            }
            Outline = Tx(Outline);
            Holes = Holes.Select(Tx).ToList();
            ResetSurface();
        }

        internal bool IsUntrimmed
        {
            get
            {
                if (Holes.Count > 0 || Outline.Length != 4) return false;
                double tol = Math.Max(1e-9, 1e-6 * BrepMath.Size(Outline));
                foreach (var p in Outline)
                {
                    BrepMath.ToLocal(Frame, p, out double x, out double y);
                    bool onU = Math.Abs(x - URange.T0) <= tol || Math.Abs(x - URange.T1) <= tol;
                    bool onV = Math.Abs(y - VRange.T0) <= tol || Math.Abs(y - VRange.T1) <= tol;
                    if (!onU || !onV) return false;
                }
                return true;
            }
        }

        /// <summary>Nearest point of the face region (inside the outer polygon and outside the holes).</summary>
        internal Point3d ClosestOnRegion(Point3d q)
        {
            Vector3d n = Frame.ZAxis;
            Point3d proj = BrepMath.Move(q, n, -BrepMath.Dot(BrepMath.Sub(q, Outline[0]), n));
            if (BrepMath.InLoop(Frame, Outline, proj) && !Holes.Any(h => BrepMath.InLoop(Frame, h, proj)))
                return proj;
            Point3d best = proj;
            double bd = double.MaxValue;
            foreach (var loop in Loops)
            {
                Point3d c = BrepMath.ClosestOnLoop(loop, q);
                double d = BrepMath.Dist(c, q);
                if (d < bd) { bd = d; best = c; }
            }
            return best;
        }

        /// <summary>Closest point on the (untrimmed) face surface, as u,v parameters.</summary>
        public bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            u = v = double.NaN;
            if (!testPoint.IsValid) return false;
            BrepMath.ToLocal(Frame, testPoint, out double x, out double y);
            x = Math.Max(URange.Min, Math.Min(URange.Max, x));
            y = Math.Max(VRange.Min, Math.Min(VRange.Max, y));
            u = ToParam(x, URange, UDom);
            v = ToParam(y, VRange, VDom);
            return true;
        }

        public Vector3d NormalAt(double u, double v) => Frame.ZAxis;

        /// <summary>
        /// The duplicateMeshes argument is ignored in this stub, while RhinoCommon uses it to
        /// decide whether render meshes are copied.
        /// </summary>
        public Brep DuplicateFace(bool duplicateMeshes) => Brep.FromBrepFaces(new[] { Clone() }, false);

        public Surface DuplicateSurface() => new PlanarSurface(this);

        /// <summary>The plane surface of a polygon face is shrunk to the polygon's bounding rectangle.</summary>
        public bool ShrinkFace(ShrinkDisableSide disableSide)
        {
            // disableSide is ignored, so every side is shrunk and the call always returns true.
            // The domain keeps its scale. Example: URange 2..6 on UDom 0..1 gives du 0.25 and u0
            // -0.5, so a refit range 3..5 gives UDom 0.25..0.75.
            double u0 = ToParam(0, URange, UDom), du = UDom.Length / URange.Length;
            double v0 = ToParam(0, VRange, VDom), dv = VDom.Length / VRange.Length;
            FitRangesToOutline();
            UDom = new Interval(u0 + URange.T0 * du, u0 + URange.T1 * du);
            VDom = new Interval(v0 + VRange.T0 * dv, v0 + VRange.T1 * dv);
            return true;
        }

        public override Brep ToBrep() => DuplicateFace(false);

        public override bool IsValid => Outline != null && Outline.Length >= 3 && Area > 0;

        public override GeometryBase Duplicate() => DuplicateFace(false);

        public override BoundingBox GetBoundingBox(bool accurate) => BrepMath.BBox(Outline);

        /// <summary>Moves the face inside its brep (topology is recomputed).</summary>
        public override bool Transform(Transform xform)
        {
            TransformPoints(xform, BrepMath.Determinant(xform) < 0);
            Owner?.Rebuild();
            return true;
        }
    }

    public class BrepEdge : Curve
    {
        internal readonly Brep Owner;
        internal readonly int Index;
        internal readonly int V0, V1;
        internal readonly Point3d StartPoint, EndPoint;
        internal readonly List<EdgeUse> Uses = new List<EdgeUse>();

        internal BrepEdge(Brep owner, int index, int v0, int v1, Point3d a, Point3d b)
        {
            SetLine(a, b);
            Owner = owner;
            Index = index;
            V0 = v0;
            V1 = v1;
            StartPoint = a;
            EndPoint = b;
        }

        /// <summary>Indices of the faces using this edge (one for a naked edge).</summary>
        public int[] AdjacentFaces() => Uses.Select(u => u.Face).ToArray();

        /// <summary>
        /// This is always a new straight LineCurve between the end points, while a RhinoCommon edge
        /// curve can be any curve.
        /// </summary>
        public Curve EdgeCurve => new LineCurve(StartPoint, EndPoint);
    }

    public class BrepVertex : Point
    {
        internal readonly Brep Owner;
        internal readonly int Index;
        internal readonly List<int> EdgeList = new List<int>();

        internal BrepVertex(Brep owner, int index, Point3d location) : base(location)
        {
            Owner = owner;
            Index = index;
        }

        public int[] EdgeIndices() => EdgeList.ToArray();
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        private readonly Brep _brep;
        internal BrepFaceList(Brep brep) { _brep = brep; }
        public int Count => _brep._faces.Count;
        public BrepFace this[int index] => _brep._faces[index];

        /// <summary>A new brep holding a copy of the face (the source brep is left as it is).</summary>
        public Brep ExtractFace(int faceIndex) => _brep._faces[faceIndex].DuplicateFace(false);

        public IEnumerator<BrepFace> GetEnumerator() => _brep._faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepEdgeList : IEnumerable<BrepEdge>
    {
        private readonly Brep _brep;
        internal BrepEdgeList(Brep brep) { _brep = brep; }
        public int Count => _brep._edges.Count;
        public BrepEdge this[int index] => _brep._edges[index];
        public IEnumerator<BrepEdge> GetEnumerator() => _brep._edges.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepVertexList : IEnumerable<BrepVertex>
    {
        private readonly Brep _brep;
        internal BrepVertexList(Brep brep) { _brep = brep; }
        public int Count => _brep._vertices.Count;
        public BrepVertex this[int index] => _brep._vertices[index];
        public IEnumerator<BrepVertex> GetEnumerator() => _brep._vertices.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

/*
 * Exercises the 3D graphic statics components on small force diagrams built here from planar-faced
 * polyhedra. Cells are joined into breps and passed to ConstructorForceD (or ConstructorFormD),
 * then to FormSolver or EndFormSolver, and the resulting GS3D is fed to UpdateForceIntensity, the
 * Extract components, the external-edge setters and SimplifyExternalForces. Each test builds its
 * own diagram through the static helpers, so no test relies on another's state. Expected numbers
 * come from the geometry: face areas, vertex-average centroids and the shared face's normal along
 * (1,1,1). Outputs are compared by position, so they also fix the order in which each component
 * emits faces, edges and nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>
    /// Area E: 3D graphic statics, from force-diagram cells through the constructors and the solvers to the extracted
    /// form diagram. The main diagram is two tetrahedra sharing the face (1,0,0),(0,1,0),(0,0,1); its faces come out
    /// as 0-2 (the outer faces of cell 0 on z=0, y=0, x=0), 3 (the shared face) and 4-6 (the outer faces of cell 1),
    /// its nodes as 0, 1 (the cells) and 2-7 (one per outer face, in face order).
    /// </summary>
    public class GraphicStaticsTests
    {
        /// <summary>
        /// The shared face is the equilateral triangle with side √2, so its area is (√3/4)·2 =
        /// √3/2; R3 keeps that value and the force it scales to exact.
        /// </summary>
        private static readonly double R3 = Math.Sqrt(3);
        /// <summary>
        /// The plane x+y+z=1 through (1,0,0), (0,1,0) and (0,0,1) has its normal along this vector,
        /// which is why the inner edge is checked against it.
        /// </summary>
        private static readonly Vector3d Diagonal = new Vector3d(1, 1, 1);

        private static Point3d P(double x, double y, double z) => new Point3d(x, y, z);

        /// <summary>A closed polyhedron from its vertices and faces (vertex indices), joined from planar surfaces as a user would.</summary>
        private static Brep Cell(Point3d[] v, params int[][] faces) =>
            Brep.JoinBreps(faces.Select(f => Brep.CreatePlanarBreps(new PolylineCurve(f.Select(i => v[i]).Append(v[f[0]])), 1e-6)[0]), 1e-6)[0];

        /// <summary>
        /// The four index triples are every choice of three vertices out of four, so any four
        /// non-coplanar points close into a solid tetrahedron.
        /// </summary>
        private static Brep Tetra(Point3d a, Point3d b, Point3d c, Point3d d) =>
            Cell(new[] { a, b, c, d }, new[] { 0, 1, 2 }, new[] { 0, 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 2, 3 });

        /// <summary>
        /// Apex gives x+y+z = 3.5 &gt; 1, so the second tetrahedron lies across the shared face
        /// from the first and the two cells do not overlap.
        /// </summary>
        private static readonly Point3d O = P(0, 0, 0), X = P(1, 0, 0), Y = P(0, 1, 0), Z = P(0, 0, 1), Apex = P(2, 1, 0.5);

        /// <summary>
        /// A fresh list is built on each call, so tests that insert or replace cells do not affect
        /// other tests.
        /// </summary>
        private static List<Brep> TwoTetra() => new List<Brep> { Tetra(O, X, Y, Z), Tetra(X, Y, Z, Apex) };

        /// <summary>The areas of faces 0-6: three right triangles, the shared face, and the outer faces of cell 1.</summary>
        private static readonly double[] Areas = { 0.5, 0.5, 0.5, R3 / 2, Math.Sqrt(4.5) / 2, Math.Sqrt(17) / 4, Math.Sqrt(33) / 4 };

        /// <summary>
        /// Single() also checks that the constructor produced exactly one diagram.
        /// </summary>
        private static GS3D Direct(List<Brep> cells) => Host.Solve(new ConstructorForceD(), cells, false).Out<GS3D>(0).Single();

        /// <summary>
        /// Returns the component rather than its diagram, so callers can read the iteration count,
        /// angles and remarks as well.
        /// </summary>
        private static FormSolver Solve(List<Brep> cells) => Host.Solve(new FormSolver(), Direct(cells), false, true);

        private static GS3D Solved() => Solve(TwoTetra()).Out<GS3D>(0).Single();

        /// <summary>
        /// VectorAngle returns radians; tests compare in degrees and use &lt; 90 to mean "points
        /// into the same half-space".
        /// </summary>
        private static double Deg(Vector3d a, Vector3d b) => Vector3d.VectorAngle(a, b) * 180 / Math.PI;

        private static void Near(Point3d expected, object actual, double tol = 1e-9) =>
            Assert.True(expected.DistanceTo((Point3d)actual) < tol, $"expected {expected}, got {actual}");

        /// <summary>
        /// Collects only remark-level runtime messages, which is where the solver reports its
        /// state.
        /// </summary>
        private static IList<string> Remarks(GH_Component c) => c.RuntimeMessages(GH_RuntimeMessageLevel.Remark);

        [Fact]
        public void DirectConstructorJoinsTwoCellsByOneInnerEdgeBetweenTheirCentroids()
        {
            var c = Host.Solve(new ConstructorForceD(), TwoTetra(), false);
            var gs = c.Out<GS3D>(0).Single();
            Assert.True(gs.IsValid);
            // Seven faces come from 4 + 4 with the shared face counted once; eight nodes are the 2
            // cells plus one per outer face; there is one edge per face.
            Assert.Equal((2, 7), (gs.ForceDiagram.Polyhedra.Count, gs.ForceDiagram.Faces.Count));
            Assert.Equal((8, 7), (gs.FormDiagram.Nodes.Count, gs.FormDiagram.Edges.Count));
            var lines = c.Out<Line>(1);
            Assert.Equal(7, lines.Count);
            // Cell centroids are vertex averages; the only inner edge runs between them, the others out to face centroids.
            Near(P(0.25, 0.25, 0.25), lines[3].From);
            // Cell 1's vertex average is ((1+0+0+2)/4, (0+1+0+1)/4, (0+0+1+0.5)/4) = (0.75, 0.5,
            // 0.375).
            Near(P(0.75, 0.5, 0.375), lines[3].To);
            // Face 0 is O, X, Y on z=0, so its centroid is (1/3, 1/3, 0); face 6 is Y, Z, Apex
            // with centroid (2/3, 2/3, 0.5).
            Near(P(1 / 3.0, 1 / 3.0, 0), lines[0].To);
            Near(P(2 / 3.0, 2 / 3.0, 0.5), lines[6].To);
            // Only face 3 belongs to two cells, so edge 3 is the only inner edge.
            Assert.Equal(new[] { 3 }, gs.FormDiagram.Edges.Where(e => e.Type == Enumerations.EdgeType.Inner).Select(e => e.Index));
        }

        [Fact]
        public void InverseConstructorCutsTheSolidIntoOneCellPerNode()
        {
            var solid = Tetra(O, P(4, 0, 0), P(0, 4, 0), P(0, 0, 4));
            var nodes = new[] { P(0.5, 0.5, 0.5), P(1.5, 0.5, 0.5), P(0.5, 1.5, 0.5) };
            // The first two nodes come in as the ends of a line and the third as a lone point; all
            // three lie inside the solid of side 4.
            var c = Host.Solve(new ConstructorFormD(), new[] { new Line(nodes[0], nodes[1]) }, new[] { nodes[2] }, solid, false);
            var cells = c.Out<Brep>(1);
            Assert.Equal(3, cells.Count);
            Assert.All(cells, b => Assert.True(b.IsSolid));
            // Each cell must contain exactly one of the three nodes, which ties every cell to one
            // node.
            Assert.All(cells, b => Assert.Single(nodes, n => b.IsPointInside(n, 1e-6, true)));
            // The three cells touch pairwise: 3 inner edges, and one outer edge per face on the solid's boundary.
            var gs = c.Out<GS3D>(0).Single();
            Assert.True(gs.IsValid);
            Assert.Equal(3, gs.FormDiagram.Edges.Count(e => e.Type == Enumerations.EdgeType.Inner));
            // Summing the cells' faces counts each of the 3 shared faces twice, so subtracting 3
            // gives the number of distinct faces, one line each.
            Assert.Equal(cells.Sum(b => b.Faces.Count) - 3, c.Out<Line>(2).Count);
        }

        [Fact]
        public void FormSolverTurnsEveryEdgeParallelToItsFaceNormal()
        {
            var s = Solve(TwoTetra());
            // With these settings the two-tetrahedron diagram converges after 21 iterations;
            // EndFormSolver is checked against the same count.
            Assert.Equal(21, s.Out<int>(2).Single());
            Assert.Contains("Converged", Remarks(s));
            var angles = s.Out<double>(3);
            var domain = s.Out<Interval>(4).Single();
            // The angle domain output is exactly the range of the per-edge angle output.
            Assert.Equal((angles.Min(), angles.Max()), (domain.Min, domain.Max));
            Assert.True(domain.Max < 0.1 && domain.Min >= 0);
            var gs = s.Out<GS3D>(0).Single();
            Assert.Equal(domain, gs.AngleDomain);
            var lines = s.Out<Line>(1);
            // The inner edge lies along the shared face's normal (1,1,1); each outer edge along its face's outward normal.
            Assert.True(Deg(lines[3].Direction, Diagonal) < 0.1);
            foreach (var f in gs.ForceDiagram.Faces.Where(f => f.Type == Enumerations.FaceType.Outer))
                Assert.True(Deg(lines[f.Index].Direction, f.Centroid - f.Connectivity_Polyhedra[0].Centroid) < 90);
            Assert.All(gs.FormDiagram.Edges, e => Assert.True(Deg(e.Line.Direction, e.Connectivity_Face.Normal) < 0.1));
        }

        [Fact]
        public void FormSolverRunsTenIterationsPerSolveWithTriggerAndStopsAtTheLimit()
        {
            var gs = Direct(TwoTetra());
            // With the running input false the solver does no iterations and says so, yet it still
            // outputs 7 lines and 7 angles, one per edge.
            var s = Host.Solve(new FormSolver(), gs, false, false);
            Assert.Equal(0, s.Out<int>(2).Single());
            Assert.Contains("Component is not running", Remarks(s));
            Assert.Equal((7, 7), (s.Out(1).Count, s.Out(3).Count));

            s = Host.Solve(new FormSolver(), gs, false, true, false, true);
            Assert.Equal(10, s.Out<int>(2).Single());
            // The iteration count lives in the component, so a second solve adds 10 to the 10
            // already done.
            s.ComputeData();
            Assert.Equal(20, s.Out<int>(2).Single());
            // An Nth below 1 still runs one iteration a solve.
            Assert.Equal(21, Host.Solve(s, null, null, null, null, null, null, null, null, 0).Out<int>(2).Single());

            // A limit of 5 stops the count at 5 and adds a remark instead of running the full 10.
            s = Host.Solve(new FormSolver(), gs, false, true, false, false, 5);
            Assert.Equal(5, s.Out<int>(2).Single());
            Assert.Contains("Component has reached maximum number of iterations", Remarks(s));
        }

        [Fact]
        public void EndFormSolverReachesTheFormSolversResultInOneSolve()
        {
            // The expected lines come from FormSolver run to convergence; EndFormSolver must match
            // them to 1e-12 within a single solve.
            var expected = Solve(TwoTetra()).Out<Line>(1);
            var c = Host.Solve(new EndFormSolver(), Direct(TwoTetra()), false, true);
            Assert.Equal(21, c.Out<int>(2).Single());
            var lines = c.Out<Line>(1);
            Assert.Equal(7, lines.Count);
            for (int i = 0; i < 7; i++)
                Assert.True(expected[i].From.DistanceTo(lines[i].From) < 1e-12 && expected[i].To.DistanceTo(lines[i].To) < 1e-12);
            Assert.True(c.Out<Interval>(4).Single().Max < 0.1);
        }

        [Fact]
        public void UpdateForceIntensityScalesAllForcesByTheFaceAreas()
        {
            // Face 3 is given 100, so the scale is k = 100/(√3/2) ≈ 115.47 and each small face of
            // area 0.5 gets about 57.74.
            var c = Host.Solve(new UpdateForceIntensity(), Solved(), 3, 100.0);
            double k = 100 / (R3 / 2);
            Assert.Equal(Areas.Select(a => a * k), c.Out<double>(4), new Tol(9));
            Assert.Equal(100, c.Out<double>(4)[3], 9);
            // One mesh per face, 7 in all; none may be empty.
            Assert.Equal(7, c.Out<Mesh>(2).Count);
            Assert.All(c.Out<Mesh>(2), m => Assert.True(m.IsValid && m.Vertices.Count > 0));
            Assert.True(c.Out<Mesh>(1).Single().IsValid);
            Assert.All(c.Out<System.Drawing.Color>(5), col => Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 200, 225), col));
            // Each node's force domain runs over its bars: node 0 meets the three small faces and the shared one.
            var gs = c.Out<GS3D>(0).Single();
            // Node 0 meets faces 0-3, so its domain runs from the small faces' 0.5·k up to the
            // shared face's 100.
            Assert.Equal(new Interval(Areas[0] * k, 100), gs.FormDiagram.Nodes[0].ForceIntensities);
            Assert.Equal(Areas[0] * k, gs.ForcesDomain.Min, 9);
            // Over the whole diagram the smallest area is 0.5 and the largest is face 6's √33/4 ≈
            // 1.436, so those set the diagram's force domain.
            Assert.Equal(Areas[6] * k, gs.ForcesDomain.Max, 9);
        }

        [Fact]
        public void UpdateForceIntensityGivesEqualForcesTheLargestArrowAndColour()
        {
            // Two unit cubes sharing a face: all 11 faces have area 1, so every force is the one given.
            var cubes = new[] { 0, 1 }.Select(x => new Box(Plane.WorldXY, new Interval(x, x + 1), new Interval(0, 1), new Interval(0, 1)).ToBrep()).ToList();
            // Two cubes give 6 + 6 − 1 = 11 distinct faces, all of area 1.
            var solved = Host.Solve(new EndFormSolver(), Direct(cubes), false, true).Out<GS3D>(0).Single();
            var c = Host.Solve(new UpdateForceIntensity(), solved, 0, 10.0, null, 2);
            Assert.Equal(Enumerable.Repeat(10.0, 11), c.Out<double>(4), new Tol(9));
            Assert.Equal(11, c.Out<Mesh>(2).Count);
            Assert.True(c.Out<Mesh>(1).Single().IsValid);
            Assert.Equal(Enumerable.Repeat(System.Drawing.Color.FromArgb(255, 0, 200, 225), 11), c.Out<System.Drawing.Color>(5));
            // Each arrow takes the top of the preview domain, whatever its bottom.
            var other = Host.Solve(new UpdateForceIntensity(), solved, 0, 10.0, new Interval(0.5, 1), 2).Out<Mesh>(2);
            Assert.Equal(c.Out<Mesh>(2).Select(m => m.GetBoundingBox(true).Diagonal.Length), other.Select(m => m.GetBoundingBox(true).Diagonal.Length));
        }

        [Fact]
        public void ExtractEdgeGivesTheInnerEdgeAndItsNeighbours()
        {
            var c = Host.Solve(new ExtractEdge(), Solved(), 3);
            // Outputs 1 to 5 are the edge index, its type, its start and end node indices and its
            // force sense.
            Assert.Equal(new object[] { 3, "internal", 0, 1, "compression" }, new[] { 1, 2, 3, 4, 5 }.Select(i => c.Out(i).Single()));
            Assert.Equal(R3 / 2, c.Out<double>(6).Single(), 12);
            Assert.True(c.Out<double>(7).Single() < 0.1);
            // The neighbouring edges are all others, since edge 3 joins the two cells and every
            // other edge starts at one of them.
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6 }, c.Out<int>(9));
        }

        [Fact]
        public void ExtractEdgesSelectsAllOuterInnerOrIndexedEdges()
        {
            var gs = Solved();
            // The mode input selects all edges (0), outer only (1), inner only (2) or a given list
            // (3).
            var all = Host.Solve(new ExtractEdges(), gs, 0);
            Assert.Equal(Enumerable.Range(0, 7), all.Out<int>(1));
            Assert.Equal(Areas, all.Out<double>(4), new Tol(12));
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6 }, Host.Solve(new ExtractEdges(), gs, 1).Out<int>(1));
            var inner = Host.Solve(new ExtractEdges(), gs, 2);
            Assert.Equal((3, "internal"), (inner.Out<int>(1).Single(), inner.Out<string>(2).Single()));
            // An index that names no edge gives -1 in its place.
            Assert.Equal(new[] { 5, -1 }, Host.Solve(new ExtractEdges(), gs, 3, new[] { 5, 99 }).Out<int>(1));
        }

        [Fact]
        public void ExtractFaceGivesTheSharedFace()
        {
            var c = Host.Solve(new ExtractFace(), Solved(), 3);
            Assert.Equal(3, c.Out<int>(1).Single());
            // The shared face's centroid is the average of its three unit-axis vertices.
            Near(P(1 / 3.0, 1 / 3.0, 1 / 3.0), c.Out(2).Single());
            Assert.True(Deg(c.Out<Vector3d>(3).Single(), Diagonal) < 1e-9);
            Assert.Equal(R3 / 2, c.Out<double>(4).Single(), 12);
            Assert.Equal("internal", c.Out<string>(5).Single());
            // Face 3 is the only face bordered by both cells.
            Assert.Equal(new[] { 0, 1 }, c.Out<int>(6));
        }

        [Fact]
        public void ExtractFacesGivesAreasAndTypes()
        {
            var c = Host.Solve(new ExtractFaces(), Solved(), 0);
            Assert.Equal(7, c.Out<Brep>(0).Count);
            Assert.Equal(Areas, c.Out<double>(4), new Tol(12));
            Assert.Equal(new[] { "external", "external", "external", "internal", "external", "external", "external" }, c.Out<string>(5));
            Assert.Equal(new[] { 3 }, Host.Solve(new ExtractFaces(), Solved(), 2).Out<int>(1));
        }

        [Fact]
        public void ExtractNodeGivesTheFirstCellsNodeAndItsNeighbours()
        {
            var gs = Solved();
            var c = Host.Solve(new ExtractNode(), gs, 0);
            // After solving, node 0 sits at the start of the inner edge, not at the cell centroid
            // it started from.
            Near(gs.FormDiagram.Edges[3].Line.From, c.Out(0).Single(), 1e-12);
            Assert.Equal((0, "internal"), (c.Out<int>(1).Single(), c.Out<string>(2).Single()));
            // Neighbour nodes are the outer nodes of faces 0-2 followed by cell 1's node, in that
            // order.
            Assert.Equal(new[] { 2, 3, 4, 1 }, c.Out<int>(4));
            Assert.Equal(new[] { 0, 1, 2, 3 }, c.Out<int>(6));
            // The unscaled forces at node 0 range from the small faces' 0.5 to the shared face's
            // √3/2.
            Assert.Equal(new Interval(0.5, R3 / 2), c.Out<Interval>(7).Single());
        }

        [Fact]
        public void ExtractNodesSelectsOuterAndInnerNodes()
        {
            var gs = Solved();
            var outer = Host.Solve(new ExtractNodes(), gs, 1);
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, outer.Out<int>(1));
            Assert.All(outer.Out<string>(2), t => Assert.Equal("external", t));
            var inner = Host.Solve(new ExtractNodes(), gs, 2);
            Assert.Equal(new[] { 0, 1 }, inner.Out<int>(1));
            // Each inner node's neighbours come as one underscore-joined string; node 1 lists cell
            // 0 first, then the outer nodes 5, 6, 7.
            Assert.Equal(new[] { "2_3_4_1", "0_5_6_7" }, inner.Out<string>(4));
            Assert.Equal(new[] { "0_1_2_3", "3_4_5_6" }, inner.Out<string>(5));
        }

        [Fact]
        public void ExtractPolyhedronGivesTheSecondCell()
        {
            var c = Host.Solve(new ExtractPolyhedron(), Solved(), 1);
            Assert.True(c.Out<Brep>(0).Single().IsSolid);
            Assert.Equal(1, c.Out<int>(1).Single());
            Near(P(0.75, 0.5, 0.375), c.Out(2).Single());
            // Cell 1 touches outer faces 4-6, so it is reported as external.
            Assert.Equal("external", c.Out<string>(3).Single());
            Assert.Equal(new[] { 0 }, c.Out<int>(4));
            Assert.Equal(new[] { 3, 4, 5, 6 }, c.Out<int>(5));
        }

        [Fact]
        public void ExtractPolyhedraGivesBothCells()
        {
            var c = Host.Solve(new ExtractPolyhedra(), Solved(), 0);
            Assert.Equal(new[] { 0, 1 }, c.Out<int>(1));
            Near(P(0.25, 0.25, 0.25), c.Out(2)[0]);
            // Every cell touches an outer face, so none is internal.
            Assert.Empty(Host.Solve(new ExtractPolyhedra(), Solved(), 2).Out(1));
        }

        [Fact]
        public void ExtractBoundingBoxSpansTheInnerOrAllEdges()
        {
            var gs = Direct(TwoTetra());
            var inner = Host.Solve(new ExtractBoundingBox(), gs);
            // The inner edge runs from (0.25,0.25,0.25) to (0.75,0.5,0.375), spanning 0.5, 0.25
            // and 0.125.
            Assert.Equal(new[] { 0.5, 0.25, 0.125 }, new[] { 1, 2, 3 }.Select(i => inner.Out<double>(i).Single()), new Tol(12));
            var all = Host.Solve(new ExtractBoundingBox(), gs, null, true);
            // Including the outer edges, face centroids set the box: x runs 0 to 1 (faces 2 and
            // 4), y 0 to 2/3, z 0 to 0.5.
            Assert.Equal(new[] { 1, 2 / 3.0, 0.5 }, new[] { 1, 2, 3 }.Select(i => all.Out<double>(i).Single()), new Tol(12));
        }

        [Fact]
        public void SetExternalEdgesBoundingBoxMovesOuterNodesOntoTheGrownBox()
        {
            var gs = Solved();
            var before = gs.FormDiagram.Edges.Select(e => e.Line).ToList();
            var c = Host.Solve(new SetExternalEdgesBoundingBox(), gs);
            // The solved inner edge's box, grown by 0.001 and then by 1 on each side.
            var box = c.Out<Box>(1).Single().BoundingBox;
            Line inner = before[3];
            Near(inner.From - new Vector3d(1.001, 1.001, 1.001), box.Min);
            Near(inner.To + new Vector3d(1.001, 1.001, 1.001), box.Max);
            // Outputs 3 and 4 list the moved outer edges and their outer nodes.
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6 }, c.Out<int>(3));
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, c.Out<int>(4));
            foreach (int i in c.Out<int>(3))
            {
                Line l = c.Out<Line>(2)[i];
                Assert.True(Deg(l.Direction, before[i].Direction) < 1e-9);
                double[] p = { l.To.X, l.To.Y, l.To.Z }, lo = { box.Min.X, box.Min.Y, box.Min.Z }, hi = { box.Max.X, box.Max.Y, box.Max.Z };
                // Each moved edge keeps its direction, and its free end lies on one of the box's
                // six faces to within 1e-6.
                Assert.True(Enumerable.Range(0, 3).Min(a => Math.Min(Math.Abs(p[a] - lo[a]), Math.Abs(p[a] - hi[a]))) < 1e-6);
            }
        }

        [Fact]
        public void SetExternalEdgesLengthGivesOuterEdgesOfThatLength()
        {
            var gs = Solved();
            var inner = gs.FormDiagram.Edges[3].Line;
            var c = Host.Solve(new SetExternalEdgesLength(), gs, 2.0);
            var lines = c.Out<Line>(1);
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6 }, c.Out<int>(2));
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, c.Out<int>(3));
            // Every outer edge takes the given length, while the inner edge is returned unchanged.
            Assert.All(c.Out<int>(2), i => Assert.Equal(2, lines[i].Length, 12));
            Assert.Equal(inner, lines[3]);
        }

        [Fact]
        public void SimplifyExternalForcesSumsEachNodesOuterForcesIntoOneReaction()
        {
            var gs = Solved();
            var c = Host.Solve(new SimplifyExternalForces(), gs, 2.0);
            // One reaction per inner node, identified by the node indices.
            Assert.Equal(new[] { 0, 1 }, c.Out<int>(2));
            // Each cell's outer faces balance its shared face: reactions of √3/2 along -(1,1,1) and +(1,1,1).
            Assert.Equal(new[] { R3 / 2, R3 / 2 }, c.Out<double>(1), new Tol(12));
            var lines = c.Out<Line>(0);
            Assert.True(Deg(lines[0].Direction, -Diagonal) < 0.1 && Deg(lines[1].Direction, Diagonal) < 0.1);
            // A reaction's length is the given 2.0, while its size is output separately as √3/2.
            Assert.Equal(2, lines[0].Length, 12);
            Near(gs.FormDiagram.Nodes[1].LocationUpdated, lines[1].From, 1e-12);
        }

        [Fact]
        public void SimplifyExternalForcesReadsEachInnerNodeByItsIndexOnThreeCells()
        {
            // Cell 0 touches only cell 2, which touches cell 1: the form diagram adds the inner nodes as 0, 2, 1.
            var cells = TwoTetra();
            // Inserting at index 1 shifts the former second cell to index 2; the new cell shares
            // only the face X, Y, Apex with it and just an edge with cell 0.
            cells.Insert(1, Tetra(X, Y, Apex, P(1, 1, -1)));
            var gs = Solve(cells).Out<GS3D>(0).Single();
            Assert.Equal(new[] { 0, 2, 1 }, gs.FormDiagram.Nodes.Take(3).Select(n => n.Index));
            var c = Host.Solve(new SimplifyExternalForces(), gs, 1.0);
            // Output follows node index (0, 1, 2), not FormD's order (0, 2, 1), so each line is
            // matched by Index.
            Assert.Equal(new[] { 0, 1, 2 }, c.Out<int>(2));
            var lines = c.Out<Line>(0);
            for (int i = 0; i < 3; i++)
                Near(gs.FormDiagram.Nodes.Single(n => n.Index == i).LocationUpdated, lines[i].From, 1e-12);
        }

        [Fact]
        public void ForceAndFormDiagramsAreLinkedFaceToEdgeAndCellToNode()
        {
            var gs = Solved();
            var force = gs.ForceDiagram;
            // Cell 0's only neighbour is cell 1.
            Assert.Equal(new[] { 1 }, force.Polyhedra[0].Connectivity_Polyhedra.Select(p => p.Index));
            foreach (var f in force.Faces)
            {
                Edge e = f.Connectivity_Edge;
                // Form edges and force faces share indices, and start nodes are the same objects
                // as the cells' nodes, not copies.
                Assert.Equal(f.Index, e.Index);
                Assert.Equal(f.Connectivity_Polyhedra.Count == 2, f.Type == Enumerations.FaceType.Inner);
                Assert.Same(f.Connectivity_Polyhedra[0].Connectivity_Node, e.StartNode);
                if (f.Type == Enumerations.FaceType.Inner) Assert.Same(f.Connectivity_Polyhedra[1].Connectivity_Node, e.EndNode);
                else Assert.Equal(Enumerations.NodeType.Outer, e.EndNode.Type);
                // After solving, each face normal points from the edge's start cell through the face (outward for outer faces).
                Assert.True(Deg(f.Centroid - f.Connectivity_Polyhedra[0].Centroid, f.Normal) < 90);
            }
        }

        [Fact]
        public void HarmlessMistakesGiveNoDiagramOrTheComponentsOwnMessage()
        {
            // An open cell (a tetrahedron missing a face) makes no diagram and the constructor gives no output.
            var cells = TwoTetra();
            // Dropping the triple {0,1,2} removes the face X, Y, Z, leaving three faces that do
            // not close.
            cells[1] = Cell(new[] { X, Y, Z, Apex }, new[] { 0, 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 2, 3 });
            Assert.False(cells[1].IsSolid);
            var c = Host.Solve(new ConstructorForceD(), cells, false);
            Assert.Empty(c.Out(0));
            Assert.Empty(c.Out(1));
            var gs = new GS3D(cells, 0.001, 0.001, false, out string errorForce, out string errorForm);
            // The force-diagram error names the step that failed; no form diagram is built.
            Assert.Equal((false, "ForceD - step 0", ""), (gs.IsValid, errorForce, errorForm));
            Assert.Null(gs.FormDiagram);

            // The solvers and Update Force Intensity say so on invalid data.
            Assert.Equal("Invalid 3DGS data", Host.Solve(new EndFormSolver(), new GS3D(), false, true).Message);
            Assert.Equal("Invalid 3DGS data", Host.Solve(new UpdateForceIntensity(), new GS3D()).Message);

            // An index past the end picks the last edge; a length of zero extends nothing.
            Assert.Equal(100, Host.Solve(new UpdateForceIntensity(), Solved(), 99, 100.0).Out<double>(4)[6], 9);
            var same = Host.Solve(new SetExternalEdgesLength(), Solved(), 0.0);
            // A length of zero leaves both the lines output and the index output empty.
            Assert.Empty(same.Out(1));
            Assert.Empty(same.Out(2));

            // Extraction of an index the diagram lacks gives -1 and no type.
            var solved = Solved();
            Assert.Equal(new object[] { -1, "unset" }, Host.Solve(new ExtractEdge(), solved, 99).Out(1).Concat(Host.Solve(new ExtractEdge(), solved, 99).Out(2)));
            Assert.Equal(-1, Host.Solve(new ExtractFace(), solved, 99).Out<int>(1).Single());
            Assert.Equal(-1, Host.Solve(new ExtractPolyhedron(), solved, 99).Out<int>(1).Single());
            Assert.Equal(new[] { -1 }, Host.Solve(new ExtractFaces(), solved, 3, 99).Out<int>(1));
            Assert.Equal(new[] { -1 }, Host.Solve(new ExtractPolyhedra(), solved, 3, 99).Out<int>(1));
            Assert.Equal(-1, Host.Solve(new ExtractNode(), solved, 99).Out<int>(1).Single());
            Assert.Equal(new[] { 1, -1 }, Host.Solve(new ExtractNodes(), solved, 3, new[] { 1, 99 }).Out<int>(1));
        }

        /// <summary>
        /// Compares doubles within 10^-digits, so whole sequences of computed values can be checked
        /// in one Assert.Equal.
        /// </summary>
        private class Tol : IEqualityComparer<double>
        {
            private readonly double eps;
            public Tol(int digits) { eps = Math.Pow(10, -digits); }
            public bool Equals(double x, double y) => Math.Abs(x - y) < eps;
            /// <summary>
            /// A constant hash keeps near-equal values hashing alike, which tolerance-based
            /// equality needs.
            /// </summary>
            public int GetHashCode(double x) => 0;
        }
    }
}

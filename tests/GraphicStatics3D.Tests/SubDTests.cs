using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area H: the SubD components (form as SubD, offset, edge and vertex tags, pull points, display) and the AA_SubD rules they rest on.</summary>
    public class SubDTests
    {
        /// <summary>A cube of edge 2·h round (cx, 0, 0), as a SubD made from its box mesh. Vertex ids 1-4 lie on x = -h, 5-8 on x = +h.</summary>
        private static SubD Cube(double h = 2, double cx = 0)
        {
            var box = new Box(new BoundingBox(new Point3d(cx - h, -h, -h), new Point3d(cx + h, h, h)));
            return SubD.CreateFromMesh(Mesh.CreateFromBox(box, 1, 1, 1));
        }

        /// <summary>Tags by id: U Unset, S Smooth, C Crease, K Corner, D Dart (edges: X SmoothX), ? any other value.</summary>
        private static string VertexTags(SubD s) => string.Concat(s.Vertices.Select(v => (int)v.Tag < 5 ? "USCKD"[(int)v.Tag] : '?'));
        private static string EdgeTags(SubD s) => string.Concat(s.Edges.Select(e => (int)e.Tag < 4 ? "USCX"[(int)e.Tag] : '?'));

        private static void Near(double x, double y, double z, Point3d actual, double tol = 1e-9) =>
            Assert.True(new Point3d(x, y, z).DistanceTo(actual) < tol, $"expected {x},{y},{z}, got {actual}");

        /// <summary>The host's preview: both draw passes into one recording pipeline.</summary>
        private static Brep Cell(double x0, double x1) => new BoundingBox(new Point3d(x0, 0, 0), new Point3d(x1, 2, 2)).ToBrep();

        [Fact]
        public void SetSubDEdgesCreasesTheGivenEdgesOfACopyAndLeavesTheOthers()
        {
            // Edge 1 joins vertices 1-2, edge 2 vertices 2-3. The first crease at an inner vertex
            // makes it a Dart; the second ORs Crease into that tag, which the update re-derives as
            // Crease from its two crease edges. One flag serves every id.
            var cube = Cube();
            var c = Host.Solve(new SetSubDEdges(), new List<SubD> { cube, Cube(1, 5) }, new List<int> { 1, 2 }, true);
            var outs = c.Out<SubD>(0);
            Assert.Equal(2, outs.Count);
            Assert.All(outs, s => Assert.Equal(("DCDSSSSS", "CCSSSSSSSSSS"), (VertexTags(s), EdgeTags(s))));
            Assert.Equal(("SSSSSSSS", "SSSSSSSSSSSS"), (VertexTags(cube), EdgeTags(cube)));

            // No ids: the SubD passes through with a remark. Ids all out of range: a warning, no output.
            var none = Host.Solve(new SetSubDEdges(), cube, null, true);
            Assert.Same(cube, none.Out<SubD>(0).Single());
            Assert.Equal(new[] { "Invalid input - Identifiers" }, none.RuntimeMessages(GH_RuntimeMessageLevel.Remark));
            var outside = Host.Solve(new SetSubDEdges(), cube, new List<int> { 0, 13 }, true);
            Assert.Equal(new[] { "Invalid operation: Not enough valid edge indices" }, outside.Warnings());
            Assert.Empty(outside.Out(0));
        }

        [Fact]
        public void SetSubDVerticesMakesTheGivenVerticesCornersOrSmooth()
        {
            // Vertex 8 (edges 7, 8, 10) becomes a Corner and creases its edges; vertex 7 then goes
            // Smooth and smooths its edges 6, 7, 11, undoing edge 7. The update makes the Smooth
            // far ends of the creased edges 8 and 10 (vertices 2 and 5) Darts.
            var c = Host.Solve(new SetSubDVertices(), new List<SubD> { Cube(), Cube(1, 5) }, new List<int> { 8, 7 }, new List<bool> { true, false });
            var outs = c.Out<SubD>(0);
            Assert.Equal(2, outs.Count);
            Assert.All(outs, s => Assert.Equal(("SDSSDSSK", "SSSSSSSCSCSS"), (VertexTags(s), EdgeTags(s))));

            var outside = Host.Solve(new SetSubDVertices(), Cube(), new List<int> { 9 }, true);
            Assert.Equal(new[] { "Invalid operation: Not enough valid vertex indices" }, outside.Warnings());
            Assert.Empty(outside.Out(0));
        }

        [Fact]
        public void OffsetSubDMovesTheControlNetAndKeepsTheTags()
        {
            // The last vertex made a Corner first (edges 7, 8, 10 creased, their far ends 2, 5, 7 Darts), as a user would wire it.
            var tagged = Host.Solve(new SetSubDVertices(), new List<SubD> { Cube(), Cube(2, 10) }, 8, true).Out<SubD>(0);
            var c = Host.Solve(new OffsetSubD(), tagged);
            var outs = c.Out<SubD>(0);
            Assert.Equal(2, outs.Count);
            // A positive distance goes along the outward normals; the 50 default iterations bring
            // every face to 1 from its plane: a cube of edge 6 (float vertices).
            for (int k = 0; k < 2; k++)
            {
                var s = outs[k];
                Assert.Equal((8, 12, 6), (s.Vertices.Count, s.Edges.Count, s.Faces.Count));
                var original = tagged[k].Vertices.ToList();
                for (int i = 0; i < 8; i++)
                {
                    var p = original[i].ControlNetPoint;
                    var cx = 10 * k;
                    Near(cx + 3 * Math.Sign(p.X - cx), 3 * Math.Sign(p.Y), 3 * Math.Sign(p.Z), s.Vertices.Find(i + 1).ControlNetPoint, 1e-5);
                }
                Assert.Equal(("SDSSDSDK", "SSSSSSCCSCSS"), (VertexTags(s), EdgeTags(s)));
            }

            var nan = Host.Solve(new OffsetSubD(), Cube(), double.NaN);
            Assert.Equal(new[] { "Invalid input - Offset" }, nan.Warnings());
            Assert.Empty(nan.Out(0));
        }

        [Fact]
        public void PullPointsToSubDsGivesTheNearestPointDistanceIndexAndNormal()
        {
            // Cubes of edge 2 round the origin and round (5, 0, 0).
            var subds = new List<SubD> { Cube(1), Cube(1, 5) };
            var pts = new List<Point3d> { new Point3d(0, 0, 3), new Point3d(7, 0, 0.5), new Point3d(3, 0.2, 0) };
            var c = Host.Solve(new PullPointsToSubDs(), pts, subds);
            var on = c.Out<Point3d>(0);
            Near(0, 0, 1, on[0]);
            Near(6, 0, 0.5, on[1]);
            Near(4, 0.2, 0, on[2]);
            Assert.Equal(new[] { 2.0, 1, 1 }, c.Out<double>(1).Select(d => Math.Round(d, 9)));
            Assert.Equal(new[] { 0, 1, 1 }, c.Out<int>(2));
            Assert.Equal(new[] { new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), new Vector3d(-1, 0, 0) }, c.Out<Vector3d>(3));

            // An empty SubD in the list: a warning and no output.
            var bad = Host.Solve(new PullPointsToSubDs(), pts, new List<SubD> { Cube(1), new SubD() });
            Assert.Equal(new[] { "Invalid input - an item in the list of SubDs" }, bad.Warnings());
            Assert.Empty(bad.Out(0));
        }

        [Fact]
        public void DisplaySubdElementsDrawsTheFacesEdgesVerticesAndTheirLabels()
        {
            // The cube of edge 4 with the three edges at vertex 8 (7, 8, 10) creased: vertex 8 is a Corner, their far ends Darts.
            var cube = Host.Solve(new SetSubDEdges(), Cube(), new List<int> { 7, 8, 10 }, true).Out<SubD>(0)[0];
            Assert.Equal(("SDSSDSDK", "SSSSSSCCSCSS"), (VertexTags(cube), EdgeTags(cube)));
            var c = Host.Solve(new DisplaySubdElements(), cube, null, 0.5);
            // The clipping box grows by a fifth of the diagonal 4√3 on every side.
            double g = 2 + 0.8 * Math.Sqrt(3);
            Near(-g, -g, -g, c.ClippingBox.Min);
            Near(g, g, g, c.ClippingBox.Max);

            var drawn = Host.Draw(c);
            Assert.Equal("DrawMeshFalseColors" + string.Concat(Enumerable.Repeat(" DrawPoint", 8)) + string.Concat(Enumerable.Repeat(" DrawCurve", 12))
                + string.Concat(Enumerable.Repeat(" Draw3dText", 26)), string.Join(" ", drawn.Select(d => d.Kind)));
            var mesh = (Mesh)drawn[0].Args[0];
            Assert.Equal((8, 6), (mesh.Vertices.Count, mesh.Faces.Count));
            Assert.All(mesh.VertexColors, col => Assert.Equal(Color.FromArgb(100, 207, 226, 230), col));

            // Points: the smooth ones size 5, the corners 8, each in its tag's colour.
            var points = drawn.Skip(1).Take(8).Select(d => d.Args).ToList();
            Assert.Equal(new[] { 5, 8, 5, 5, 8, 5, 8, 8 }, points.Select(a => (int)a[2]));
            Assert.Equal(Color.FromArgb(48, 191, 167), points[0][3]);
            Assert.Equal(Color.FromArgb(48, 120, 191), points[7][3]);
            Near(2, -2, 2, (Point3d)points[7][0]);
            // Curves: one pixel over the default for smooth edges (yellow), two for creases (red).
            var curves = drawn.Skip(9).Take(12).Select(d => d.Args).ToList();
            Assert.Equal(new[] { 2, 2, 2, 2, 2, 2, 3, 3, 2, 3, 2, 2 }, curves.Select(a => (int)a[2]));
            Assert.Equal(Color.FromArgb(191, 167, 48), curves[0][1]);
            Assert.Equal(Color.FromArgb(191, 48, 48), curves[6][1]);
            var e10 = (Curve)curves[9][0];
            Near(2, -2, 2, e10.PointAtStart);
            Near(-2, -2, 2, e10.PointAtEnd);

            // Labels: faces at their centres (height 0.5), then edges at their midpoints, then vertices.
            var texts = drawn.Skip(21).Select(d => d.Args).ToList();
            Assert.Equal(new[] { "F: 1", "F: 2" }, texts.Take(2).Select(a => (string)a[0]));
            Near(-2, 0, 0, ((Plane)texts[0][2]).Origin);
            Assert.Equal(0.5, (double)texts[0][3]);
            Assert.Equal("E: 10, Crease", texts[15][0]);
            Near(0, -2, 2, ((Plane)texts[15][2]).Origin);
            Assert.Equal(0.25, (double)texts[15][3]);
            Assert.Equal(new[] { "  V: 1, Smooth", "  V: 8, Corner" }, new[] { texts[18][0], texts[25][0] });

            // Only the vertices asked for: no mesh, no curves, 8 labels.
            var onlyV = Host.Draw(Host.Solve(new DisplaySubdElements(), cube, false, null, false));
            Assert.Equal(16, onlyV.Count);
            Assert.Equal(8, onlyV.Count(d => d.Kind == "DrawPoint"));

            // A size that is not a number stops the solve with a warning and draws nothing, also
            // where the component drew a SubD before.
            foreach (var p in c.Params.Input) p.ClearData();
            var nan = Host.Solve(c, cube, null, null, null, double.NaN);
            Assert.Equal(new[] { "Invalid input - SizeE" }, nan.Warnings());
            Assert.Empty(Host.Draw(nan));
        }

        /// <summary>The cube without its top (z = +h): the same ids, the rim (vertices 2, 3, 7, 8; edges 2, 7, 10, 11) naked.</summary>
        private static SubD OpenCube()
        {
            var box = Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(-2, -2, -2), new Point3d(2, 2, 2))), 1, 1, 1);
            var open = new Mesh();
            foreach (var v in box.Vertices) open.Vertices.Add(v);
            foreach (var f in box.Faces.Take(5)) open.Faces.AddFace(f.A, f.B, f.C, f.D);
            return SubD.CreateFromMesh(open);
        }

        [Fact]
        public void SetSubDEdgeTagsTheEndsByNakednessAndTheirCreases()
        {
            var s = OpenCube();
            Assert.Equal(("SCCSSSCC", "SCSSSSCSSCCS"), (VertexTags(s), EdgeTags(s)));
            Assert.Equal(new[] { 2, 7, 10, 11 }, Enumerable.Range(1, 12).Where(i => AA_SubD.SubDEdge_IsNaked(s, i)));
            Assert.Equal(new[] { 2, 3, 7, 8 }, Enumerable.Range(1, 8).Where(i => AA_SubD.SubDVertex_IsNaked(s, i)));

            // Edge 2 smoothed: vertices 2 and 3 go Smooth, and the update makes them Darts, as edges
            // 10 and 11 stay creased. Edge 1 creased: vertex 1 (now one crease) a Dart, the naked
            // vertex 2 (now two) a Crease OR-ed into its Dart tag, which the update re-derives as
            // Crease. Edge 6 creased: vertex 6 a Dart, and vertex 7 (three creases now) a Corner.
            Assert.True(AA_SubD.SetSubDEdge(ref s, new List<int> { 2, 1, 6 }, new List<bool> { false, true, true }, out string msg));
            Assert.Equal(("DCDSSDKC", "CSSSSCCSSCCS"), (VertexTags(s), EdgeTags(s)));

            // Ids out of range are dropped from the caller's list; the flags must then match it.
            var ids = new List<int> { 0, 3, 13 };
            Assert.False(AA_SubD.SetSubDEdge(ref s, ids, new List<bool> { true, true, true }, out msg));
            Assert.Equal(new[] { 3 }, ids);
            Assert.Equal("The number of elements in two lists don't match - identifiers and edge creases", msg);
        }

        [Fact]
        public void SetSubDComponentsPadOrTrimTheFlagsToTheIds()
        {
            // Surplus flags are dropped: only edge 1's false counts, which smooths a creased edge 1.
            var creased = Host.Solve(new SetSubDEdges(), Cube(), 1, true).Out<SubD>(0)[0];
            var c = Host.Solve(new SetSubDEdges(), creased, 1, new List<bool> { false, true, true });
            Assert.Equal(("SSSSSSSS", "SSSSSSSSSSSS"), (VertexTags(c.Out<SubD>(0)[0]), EdgeTags(c.Out<SubD>(0)[0])));

            // One flag is repeated for every id, before ids out of range are dropped: so an id out of
            // range leaves one flag too many.
            var v = Host.Solve(new SetSubDVertices(), Cube(), new List<int> { 1, 20 }, true);
            Assert.Equal(new[] { "Invalid operation: The number of elements in two lists don't match - identifiers and vertex creases" }, v.Warnings());
            Assert.Empty(v.Out(0));
        }

        [Fact]
        public void OffsetSubDCopiesATinyOffsetAndTakesIterationsAsTheirSize()
        {
            var cube = Cube();
            Assert.True(AA_SubD.OffsetSubD(cube, 1e-7, 50, out SubD copy, out _));
            Assert.NotSame(cube, copy);
            Near(2, -2, 2, copy.Vertices.Find(8).ControlNetPoint);

            // No iteration: each vertex moves 1 along its (diagonal) normal, outwards; each one then
            // takes a third of its three faces' way to their planes at 3: a third less error.
            double a0 = 2 + 1 / Math.Sqrt(3);
            foreach (var (iterations, a) in new[] { (0, a0), (-1, 3 + (a0 - 3) * 2 / 3), (50, 3.0) })
            {
                Assert.True(AA_SubD.OffsetSubD(cube, 1, iterations, out SubD offset, out _));
                Near(a, -a, a, offset.Vertices.Find(8).ControlNetPoint, 1e-6);
            }
        }

        [Fact]
        public void GenerateForm3DSubDJoinsTheNodeAndEdgeMeshesOfASolvedDiagramIntoOneSubD()
        {
            // Two box cells sharing a face: 2 inner nodes and 11 form edges (1 inner, 10 outer);
            // serial, so that the nodes keep their order.
            var gs = Host.Solve(new ConstructorForceD(), new List<Brep> { Cell(0, 2), Cell(2, 5) }, false).Out(0);
            var solved = Host.Solve(new FormSolver(), gs, null, true).Out(0);
            var c = Host.Solve(new GenerateForm3DSubD(), solved);
            Assert.Equal("", c.Message);

            // One node mesh per node branch: a box-shaped knot of 48 quads open where its 6 edges meet it.
            var pos = c.Out<Point3d>(3);
            Near(1, 1, 1, pos[0]);
            Near(3.5, 1, 1, pos[1]);
            var nodes = c.Out<Mesh>(1);
            Assert.All(nodes, m => Assert.Equal((56, 48), (m.Vertices.Count, m.Faces.Count)));
            Assert.Equal(new[] { "{0}", "{1}" }, c.Params.Output[1].VolatileData.Paths.Select(p => p.ToString()));
            // One open tube of 4 quads per edge branch.
            Assert.Equal(11, c.Params.Output[2].VolatileData.PathCount);
            Assert.All(c.Out<Mesh>(2), m => Assert.Equal((8, 4), (m.Vertices.Count, m.Faces.Count)));

            // The SubD welds the 12 tube ends that meet a node: 200 - 48 vertices; the 10 outer tube
            // ends stay open, 40 naked edges tagged Crease.
            var form = c.Out<SubD>(0).Single();
            Assert.Equal((152, 300, 140), (form.Vertices.Count, form.Edges.Count, form.Faces.Count));
            Assert.Equal(40, form.Edges.Count(e => e.Tag == SubDEdgeTag.Crease && e.FaceCount == 1));

            // A diagram that is not a solved 3DGS object gives no form, only the message.
            var bad = Host.Solve(new GenerateForm3DSubD(), new GS3D());
            Assert.Equal("Invalid computation", bad.Message);
            Assert.Empty(bad.Out(0));
        }
    }
}

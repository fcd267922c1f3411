using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area J: offset, smooth, repair of meshes, points pulled to meshes and geometry, the display of mesh and brep elements, and the AA_Meshes rules they rest on.</summary>
    public class MeshesTests
    {
        private static Box CubeBox(double a, double b) =>
            new Box(Plane.WorldXY, new Interval(a, b), new Interval(a, b), new Interval(a, b));

        /// <summary>A closed quad mesh of the cube [a, b]³, normals outwards.</summary>
        private static Mesh Cube(double a, double b) => Mesh.CreateFromBox(CubeBox(a, b), 1, 1, 1);

        /// <summary>A flat nx × ny grid of unit quads (vertex j·(nx+1)+i at (i, j, z(i, j))), normals up.</summary>
        private static Mesh Grid(int nx, int ny, Func<int, int, double> z = null)
        {
            var m = new Mesh();
            for (int j = 0; j <= ny; j++)
                for (int i = 0; i <= nx; i++) m.Vertices.Add(new Point3d(i, j, z == null ? 0 : z(i, j)));
            for (int j = 0; j < ny; j++)
                for (int i = 0; i < nx; i++) { int a = j * (nx + 1) + i; m.Faces.AddFace(a, a + 1, a + nx + 2, a + nx + 1); }
            return m;
        }

        private static void Near(double x, double y, double z, Point3d actual, double tol = 1e-9) =>
            Assert.True(new Point3d(x, y, z).DistanceTo(actual) < tol, $"expected {x},{y},{z}, got {actual}");

        private static List<object[]> Of(List<(string Kind, object[] Args)> drawn, string kind) =>
            drawn.Where(d => d.Kind == kind).Select(d => d.Args).ToList();

        /// <summary>The 3D texts drawn: text, location, height, alignments.</summary>
        private static List<(string Text, Point3d At, double Size, TextHorizontalAlignment H, TextVerticalAlignment V)> Texts(List<(string Kind, object[] Args)> drawn) =>
            Of(drawn, "Draw3dText").Select(a => ((string)a[0], ((Plane)a[2]).Origin, (double)a[3], (TextHorizontalAlignment)a[7], (TextVerticalAlignment)a[8])).ToList();

        [Fact]
        public void OffsetMeshMovesEachFacePlaneOutAndSolidJoinsBothShells()
        {
            // A closed cube (Solid is ignored) and an open flat 2×2 grid, both offset by 1.
            var c = Host.Solve(new OffsetMesh(), new[] { Cube(0, 2), Grid(2, 2) }, 1.0, true, 50);
            var outs = c.Out<Mesh>(0);
            Assert.Equal(2, outs.Count);

            var cube = outs[0];
            Assert.True(cube.IsSolid);
            Assert.Equal((8, 6), (cube.Vertices.Count, cube.Faces.Count));
            foreach (var v in cube.Vertices)
                foreach (double x in new[] { v.X, v.Y, v.Z }) Assert.True(Math.Abs(x + 1) < 1e-5 || Math.Abs(x - 3) < 1e-5, $"{v}");

            // The grid's skin at z = 1, its flipped original at z = 0 and 8 walls make one closed shell.
            var shell = outs[1];
            Assert.True(shell.IsSolid);
            Assert.Equal((18, 16), (shell.Vertices.Count, shell.Faces.Count));
            Assert.Equal(9, shell.Vertices.Count(v => Math.Abs(v.Z - 1) < 1e-6));
            Assert.Equal(9, shell.Vertices.Count(v => v.Z == 0));

            // Two unit quads that do not share their vertices: the walls join the right corners too.
            var loose = new Mesh();
            loose.Vertices.AddVertices(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0),
                new Point3d(1, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 1, 0), new Point3d(1, 1, 0) });
            loose.Faces.AddFace(0, 1, 2, 3);
            loose.Faces.AddFace(4, 5, 6, 7);
            Assert.True(Host.Solve(new OffsetMesh(), loose, 1.0, true, 50).Out<Mesh>(0).Single().IsSolid);

            Assert.Equal(new[] { "Invalid input - Mesh" }, Host.Solve(new OffsetMesh()).Warnings());
        }

        [Fact]
        public void MeshSmoothMovesInnerVerticesToTheirNeighboursAverageAndKeepsNakedOnesWhenAsked()
        {
            // A 2×2 grid whose middle vertex (4) is raised to z = 4; one pass at full strength, off the mesh.
            Func<int, int, double> tent = (i, j) => i == 1 && j == 1 ? 4 : 0;
            var c = Host.Solve(new MeshSmooth(), new[] { Grid(2, 2, tent), Grid(2, 2, tent) }, 1, 1.0, false, new[] { true, false });
            var outs = c.Out<Mesh>(0);
            Assert.Equal(2, outs.Count);

            Near(1, 1, 0, new Point3d(outs[0].Vertices[4]), 1e-6);
            Assert.Equal(Grid(2, 2).Vertices.Where((v, i) => i != 4), outs[0].Vertices.Where((v, i) => i != 4));

            // Naked vertices move too: corner 0 to the middle of (1, 0, 0) and (0, 1, 0), side 1 to
            // the average of (0, 0, 0), (2, 0, 0) and (1, 1, 4).
            Near(1, 1, 0, new Point3d(outs[1].Vertices[4]), 1e-6);
            Near(0.5, 0.5, 0, new Point3d(outs[1].Vertices[0]), 1e-6);
            Near(1, 1 / 3.0, 4 / 3.0, new Point3d(outs[1].Vertices[1]), 1e-6);

            Assert.Equal(new[] { "Invalid input - Mesh" }, Host.Solve(new MeshSmooth()).Warnings());
        }

        /// <summary>The unit square as two triangles that do not share their vertices, plus a face with a repeated corner.</summary>
        private static Mesh Broken(bool degenerate = true)
        {
            var m = new Mesh();
            foreach (var p in new[] { (0, 0), (1, 0), (1, 1), (0, 0), (1, 1), (0, 1) }) m.Vertices.Add(new Point3d(p.Item1, p.Item2, 0));
            m.Faces.AddFace(0, 1, 2);
            m.Faces.AddFace(3, 4, 5);
            if (degenerate) m.Faces.AddFace(0, 1, 1);
            return m;
        }

        [Fact]
        public void FixInvalidMeshesDropsTheDegenerateFaceAndCombinesDuplicateVertices()
        {
            Assert.False(Broken().IsValid);
            var c = Host.Solve(new FixInvalidMeshes(), new[] { Broken(), Broken() }, new[] { true, false });
            var outs = c.Out<Mesh>(0);
            Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Remark));

            // Combined: one square of 4 vertices whose diagonal is an interior edge.
            Assert.True(outs[0].IsValid);
            Assert.Equal((4, 2, 5), (outs[0].Vertices.Count, outs[0].Faces.Count, outs[0].TopologyEdges.Count));
            Assert.Equal(1, Enumerable.Range(0, 5).Count(e => outs[0].TopologyEdges.GetConnectedFaces(e).Length == 2));
            // Not combined: still valid, the 6 vertices kept.
            Assert.True(outs[1].IsValid);
            Assert.Equal((6, 2), (outs[1].Vertices.Count, outs[1].Faces.Count));

            Assert.Equal(new[] { "Invalid input - Mesh is null" }, Host.Solve(new FixInvalidMeshes()).Warnings());
        }

        [Fact]
        public void PullPointsToMeshesGivesTheNearestPointDistanceIndexAndNormal()
        {
            var c = Host.Solve(new PullPointsToMeshes(), new[] { new Point3d(1, 1, 5), new Point3d(13, 11, 11) }, new[] { Cube(0, 2), Cube(10, 12) });
            var pts = c.Out<Point3d>(0);
            Near(1, 1, 2, pts[0]);
            Near(12, 11, 11, pts[1]);
            Assert.Equal(new[] { 3.0, 1.0 }, c.Out<double>(1));
            Assert.Equal(new[] { 0, 1 }, c.Out<int>(2));
            Assert.Equal(new[] { Vector3d.ZAxis, Vector3d.XAxis }, c.Out<Vector3d>(3));

            c = Host.Solve(new PullPointsToMeshes(), new Point3d(0, 0, 0), new[] { Cube(0, 2), new Mesh() });
            Assert.Equal(new[] { "Invalid input - an item in the list of meshes" }, c.Warnings());
            Assert.Empty(c.Out(0));
        }

        [Fact]
        public void PullPointsToGeometryFindsTheNearestOfCurvesBrepsMeshesAndSubDs()
        {
            var geometry = new GeometryBase[]
            {
                new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 0, 0)),
                CubeBox(20, 22).ToBrep(),
                Cube(40, 42),
                SubD.CreateFromMesh(Cube(60, 62)),
                Extrusion.Create(new Polyline(new[] { new Point3d(80, 80, 0), new Point3d(82, 80, 0), new Point3d(82, 82, 0), new Point3d(80, 82, 0), new Point3d(80, 80, 0) }).ToPolylineCurve(), 2, true),
                CubeBox(100, 102).ToBrep().Faces[0],
            };
            var points = new[] { new Point3d(5, 3, 0), new Point3d(21, 21, 25), new Point3d(41, 41, 39), new Point3d(63, 61, 61), new Point3d(81, 85, 0), new Point3d(101, 101, 101) };
            var c = Host.Solve(new PullPointsToGeometry(), points, geometry);
            var pts = c.Out<Point3d>(0);
            Near(5, 0, 0, pts[0]);
            Near(21, 21, 22, pts[1]);
            Near(41, 41, 40, pts[2]);
            Near(62, 61, 61, pts[3]);
            Near(81, 82, 0, pts[4]);
            // A Brep face is pulled to as a surface: from the cube's centre, 1 away.
            Assert.Equal(new[] { 3.0, 3, 1, 1, 3, 1 }, c.Out<double>(1));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, c.Out<int>(2));

            // Points are geometry too, but none it can pull to.
            c = Host.Solve(new PullPointsToGeometry(), points, new Point3d(0, 0, 0));
            Assert.Equal(new[] { "Invalid input - geometries: you need to have at least one Curve, Surface, Exrtusion, Brep, Mesh, or SubD" }, c.Warnings());
            Assert.Empty(c.Out(0));
            // Beside a curve, a point is skipped even where it is nearer.
            c = Host.Solve(new PullPointsToGeometry(), new Point3d(0, 0, 1), new object[] { new Point3d(0, 0, 0), new LineCurve(new Point3d(0, 0, 3), new Point3d(1, 0, 3)) });
            Assert.Equal((1, 2.0), (c.Out<int>(2).Single(), c.Out<double>(1).Single()));
        }

        [Fact]
        public void DisplayMeshElementsDrawsALabelPerFaceEdgeAndVertex()
        {
            // Two unit quads side by side: 2 faces, 7 edges (the middle one interior), 6 naked vertices.
            var c = Host.Solve(new DisplayMeshElements(), Grid(2, 1), true, 0.5, true, 0.3, true, -0.2);
            Assert.Empty(c.Warnings());
            var drawn = Host.Draw(c);

            var mesh = (Mesh)Of(drawn, "DrawMeshFalseColors").Single()[0];
            Assert.Equal(Enumerable.Repeat(Color.FromArgb(100, 207, 226, 230), 6), mesh.VertexColors);

            var texts = Texts(drawn);
            Assert.Equal(15, texts.Count);
            Assert.Equal(("F: 0", new Point3d(0.5, 0.5, 0), 0.5, TextHorizontalAlignment.Center, TextVerticalAlignment.Middle), texts[0]);
            Assert.Equal(("F: 1", new Point3d(1.5, 0.5, 0), 0.5, TextHorizontalAlignment.Center, TextVerticalAlignment.Middle), texts[1]);
            Assert.Equal(("E: 1, Interior Edge", new Point3d(1, 0.5, 0), 0.3, TextHorizontalAlignment.Left, TextVerticalAlignment.Top), texts[3]);
            Assert.Equal(6, texts.Count(t => t.Text.EndsWith("Naked Edge")));
            Assert.Equal(("  V: 4, Naked Vertex", new Point3d(1, 1, 0), 0.2, TextHorizontalAlignment.Left, TextVerticalAlignment.Middle), texts[13]);

            // Naked edges 2 pixels over the default thickness, interior ones 1; vertices as points of size 8.
            var curves = Of(drawn, "DrawCurve");
            Assert.Equal(new[] { 3, 2, 3, 3, 3, 3, 3 }, curves.Select(a => (int)a[2]));
            Assert.Equal(Color.FromArgb(204, 163, 82), curves[1][1]);
            var points = Of(drawn, "DrawPoint");
            Assert.Equal(Grid(2, 1).Vertices.Select(v => new Point3d(v)), points.Select(a => (Point3d)a[0]));
            Assert.All(points, a => Assert.Equal(8, a[2]));

            // Clipped to the mesh's box grown by a fifth of its diagonal (√5) on every side.
            double m = Math.Sqrt(5) * 0.2;
            Near(-m, -m, -m, c.ClippingBox.Min);
            Near(2 + m, 1 + m, m, c.ClippingBox.Max);

            // An empty mesh stops the solve with a warning, and nothing of the last mesh is drawn.
            foreach (var p in c.Params.Input) p.ClearData();
            Assert.Equal(new[] { "Invalid input - Mesh" }, Host.Solve(c, new Mesh()).Warnings());
            Assert.Empty(Host.Draw(c));

            // A mesh with colours of its own is shaded in the preview colour alone, and keeps its colours.
            var input = Grid(2, 1);
            for (int i = 0; i < 6; i++) input.VertexColors.Add(Color.Red);
            c = Host.Solve(new DisplayMeshElements(), input, true, 0.5, false, 0.3, false, -0.2);
            Assert.Equal(Enumerable.Repeat(Color.FromArgb(100, 207, 226, 230), 6), ((Mesh)Of(Host.Draw(c), "DrawMeshFalseColors").Single()[0]).VertexColors);
            Assert.Equal(Enumerable.Repeat(Color.Red, 6), input.VertexColors);
        }

        [Fact]
        public void DisplayBrepElementsDrawsALabelPerFaceEdgeAndVertex()
        {
            var cube = CubeBox(0, 2).ToBrep();
            var c = Host.Solve(new DisplayBrepElements(), cube, true, 0.5, true, 0.3, true, 0.2);
            var drawn = Host.Draw(c);
            var texts = Texts(drawn);

            var faces = texts.Where(t => t.Text.StartsWith("F: ")).ToList();
            Assert.Equal(Enumerable.Range(0, 6).Select(i => "F: " + i), faces.Select(t => t.Text));
            Assert.All(faces, f => Assert.Equal(1, new[] { f.At.X, f.At.Y, f.At.Z }.Count(x => x != 1)));
            Assert.All(faces, f => Assert.Equal(cube.Faces[int.Parse(f.Text.Substring(3))].GetBoundingBox(true).Center, f.At));

            var edges = texts.Where(t => t.Text.StartsWith("E: ")).ToList();
            Assert.Equal(Enumerable.Range(0, 12).Select(i => $"E: {i}, Interior Edge"), edges.Select(t => t.Text));
            Assert.All(edges, e => Assert.Equal(cube.Edges[int.Parse(e.Text.Split(' ', ',')[1])].PointAtNormalizedLength(0.5), e.At));

            var vertices = texts.Where(t => t.Text.StartsWith("  V: ")).ToList();
            Assert.Equal(Enumerable.Range(0, 8).Select(i => $"  V: {i}, Interior Vertex"), vertices.Select(t => t.Text));
            Assert.Equal(cube.Vertices.Select(v => v.Location), vertices.Select(t => t.At));
            Assert.Equal(new[] { 0.5, 0.3, 0.2 }, new[] { faces, edges, vertices }.Select(l => l.Select(t => t.Size).Distinct().Single()));

            // One translucent mesh of the six faces, every edge 1 pixel over the default, every vertex of size 5.
            var mesh = (Mesh)Of(drawn, "DrawMeshFalseColors").Single()[0];
            Assert.Equal((6, 24), (mesh.Faces.Count, mesh.VertexColors.Count()));
            Assert.All(Of(drawn, "DrawCurve"), a => Assert.Equal(2, a[2]));
            Assert.All(Of(drawn, "DrawPoint"), a => Assert.Equal(5, a[2]));
            Assert.Equal((12, 8), (Of(drawn, "DrawCurve").Count, Of(drawn, "DrawPoint").Count));

            // A size that is not a number stops the solve with a warning, and nothing of the last brep is drawn.
            foreach (var p in c.Params.Input) p.ClearData();
            Assert.Equal(new[] { "Invalid input - SizeE" }, Host.Solve(c, cube, null, null, null, double.NaN).Warnings());
            Assert.Empty(Host.Draw(c));
        }
    
        [Fact]
        public void DisplayBrepElementsMeshesAFaceWithSeveralHolesToItsArea()
        {
            // A 4 × 3 face with a hole of radius 0.5 at (1, 1) (a 64-gon) and a square hole [2.5, 3.5] × [1, 2].
            Curve Loop(params double[] xy) => new PolylineCurve(Enumerable.Range(0, xy.Length / 2 + 1).Select(i => new Point3d(xy[2 * i % xy.Length], xy[(2 * i + 1) % xy.Length], 0)));
            var loops = new[] { Loop(0, 0, 4, 0, 4, 3, 0, 3), new ArcCurve(new Circle(new Plane(new Point3d(1, 1, 0), Vector3d.ZAxis), 0.5)), Loop(2.5, 1, 3.5, 1, 3.5, 2, 2.5, 2) };
            var face = Brep.CreatePlanarBreps(loops, 1e-6).Single();
            var mesh = (Mesh)Of(Host.Draw(Host.Solve(new DisplayBrepElements(), face)), "DrawMeshFalseColors").Single()[0];
            double Triangle(int a, int b, int c) => Vector3d.CrossProduct(mesh.Vertices[b] - (Point3d)mesh.Vertices[a], mesh.Vertices[c] - (Point3d)mesh.Vertices[a]).Length / 2;
            double area = mesh.Faces.Sum(f => Triangle(f.A, f.B, f.C) + (f.IsQuad ? Triangle(f.A, f.C, f.D) : 0));
            Assert.Equal(12 - 0.25 * 32 * Math.Sin(2 * Math.PI / 64) - 1, area, 5);
        }

        [Fact]
        public void MeshElementTagsFollowTheNumberOfFacesOnEachEdgeAndFaceLabelsSitAtTheCornerAverage()
        {
            // Three quads on the edge from 0 to 1 and a triangle beside the first quad (across the edge 2-3).
            var m = new Mesh();
            m.Vertices.AddVertices(new[] { new Point3d(0, 0, 0), new Point3d(0, 1, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(-1, 0, 0),
                new Point3d(-1, 1, 0), new Point3d(0, 0, 1), new Point3d(0, 1, 1), new Point3d(2, 0.5, 0) });
            m.Faces.AddFace(0, 2, 3, 1);
            m.Faces.AddFace(0, 1, 5, 4);
            m.Faces.AddFace(0, 1, 7, 6);
            m.Faces.AddFace(2, 8, 3);

            Assert.True(AA_Meshes.DisplayMeshEdges(m, out var curves, out var mids, out var indices, out var tags, out var colours, out string msg));
            var expected = Enumerable.Repeat("Naked Edge", 12).ToArray();
            expected[1] = "Interior Edge";
            expected[3] = "Manifold-3";
            Assert.Equal(expected, tags);
            Assert.Equal(Enumerable.Range(0, 12), indices);
            Assert.Equal(new[] { Color.FromArgb(191, 48, 48), Color.FromArgb(204, 163, 82), Color.FromArgb(76, 76, 76) }, new[] { colours[0], colours[1], colours[3] });
            Near(0, 0.5, 0, mids[3]);

            Assert.True(AA_Meshes.DisplayMeshFaces(m, out var centres, out indices, out colours, out msg));
            Near(0.5, 0.5, 0, centres[0]);
            Near(4 / 3.0, 0.5, 0, centres[3]);

            // Every vertex of the fan lies on a naked edge; none of the closed cube does.
            Assert.True(AA_Meshes.DisplayMeshVertices(m, out var pts, out indices, out tags, out colours, out msg));
            Assert.Equal(Enumerable.Repeat("Naked Vertex", 9), tags);
            Assert.True(AA_Meshes.DisplayMeshVertices(Cube(0, 2), out pts, out indices, out tags, out colours, out msg));
            Assert.Equal(Enumerable.Repeat("Interior Vertex", 8), tags);
            Assert.Equal(Enumerable.Repeat(Color.FromArgb(48, 191, 167), 8), colours);

            Assert.False(AA_Meshes.DisplayMeshEdges(new Mesh(), out curves, out mids, out indices, out tags, out colours, out msg));
            Assert.Equal("Invalid input mesh", msg);
        }

        [Fact]
        public void FixInvalidMeshLeavesValidMeshesAloneAndRemarksWhatItCannotMend()
        {
            // Valid, though its triangles share no vertex: left as it is.
            var m = Broken(false);
            Assert.True(AA_Meshes.FixInvalidMesh(ref m, true, true, true, true));
            Assert.Equal(6, m.Vertices.Count);
            m = null;
            Assert.False(AA_Meshes.FixInvalidMesh(ref m, true, true, true, true));

            // Only a degenerate face: nothing valid is left, and the component still outputs the mesh.
            var line = new Mesh();
            line.Vertices.AddVertices(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0) });
            line.Faces.AddFace(0, 1, 1);
            var c = Host.Solve(new FixInvalidMeshes(), line);
            Assert.Equal(new[] { "Unable to fix invalid mesh" }, c.RuntimeMessages(GH_RuntimeMessageLevel.Remark));
            Assert.Equal(0, c.Out<Mesh>(0).Single().Faces.Count);
        }

        [Fact]
        public void OffsetMeshWithoutIterationsMovesTheVerticesAlongTheirNormalsAndANegativeOffsetGoesIn()
        {
            double a = 1 / Math.Sqrt(3);
            var cube = Host.Solve(new OffsetMesh(), Cube(0, 2), 1.0, true, 0).Out<Mesh>(0).Single();
            foreach (var v in cube.Vertices)
                foreach (double x in new[] { v.X, v.Y, v.Z }) Assert.True(Math.Abs(x + a) < 1e-6 || Math.Abs(x - 2 - a) < 1e-6, $"{v}");

            // A negative offset goes inwards, and the iterations bring the face planes in by 0.5 (not out).
            cube = Host.Solve(new OffsetMesh(), Cube(0, 2), -0.5).Out<Mesh>(0).Single();
            foreach (var v in cube.Vertices)
                foreach (double x in new[] { v.X, v.Y, v.Z }) Assert.True(Math.Abs(x - 0.5) < 1e-5 || Math.Abs(x - 1.5) < 1e-5, $"{v}");

            Assert.Equal(new[] { "Invalid input - Offset" }, Host.Solve(new OffsetMesh(), Cube(0, 2), double.NaN).Warnings());
        }

        [Theory]
        [InlineData(0.0, 1, false, 3.96)]    // strength raised to 0.01
        [InlineData(5.0, 1, false, 0)]       // strength lowered to 1
        [InlineData(1.0, -3, false, 4)]      // no iterations
        [InlineData(0.5, 1, true, 2)]        // (1, 1, 2) pulled back up onto the tent
        public void MeshSmoothClampsStrengthAndIterationsAndCanKeepVerticesOnTheMesh(double strength, int iterations, bool onMesh, double z)
        {
            var tent = Grid(2, 2, (i, j) => i == 1 && j == 1 ? 4 : 0);
            var p = new Point3d(Host.Solve(new MeshSmooth(), tent, iterations, strength, onMesh, true).Out<Mesh>(0).Single().Vertices[4]);
            if (onMesh) Assert.True(p.Z > z && tent.ClosestPoint(p).DistanceTo(p) < 1e-6, $"{p}");
            else Assert.Equal((1.0, 1.0, z), (p.X, p.Y, Math.Round(p.Z, 5)));
        }
    }
}

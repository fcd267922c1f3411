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
        /// <summary>A cube of edge 2·h round c, as a SubD made from its box mesh. Vertex ids 1-4 lie on x = -h, 5-8 on x = +h.</summary>
        private static SubD Cube(double h = 2, double cx = 0)
        {
            var box = new Box(new BoundingBox(new Point3d(cx - h, -h, -h), new Point3d(cx + h, h, h)));
            return SubD.CreateFromMesh(Mesh.CreateFromBox(box, 1, 1, 1));
        }

        private static string VertexTags(SubD s) => string.Concat(s.Vertices.Select(v => v.Tag.ToString()[0]));
        private static string EdgeTags(SubD s) => string.Concat(s.Edges.Select(e => e.Tag.ToString()[0]));

        private static void Near(double x, double y, double z, Point3d actual, double tol = 1e-9) =>
            Assert.True(new Point3d(x, y, z).DistanceTo(actual) < tol, $"expected {x},{y},{z}, got {actual}");

        /// <summary>The host's preview: both draw passes into one recording pipeline.</summary>
        private class Preview : IGH_PreviewArgs
        {
            public DisplayPipeline Display { get; } = new DisplayPipeline();
        }

        private static List<(string Kind, object[] Args)> Draw(GH_Component c)
        {
            var args = new Preview();
            c.DrawViewportMeshes(args);
            c.DrawViewportWires(args);
            return args.Display.Drawn;
        }

        private static Brep Cell(double x0, double x1) => new BoundingBox(new Point3d(x0, 0, 0), new Point3d(x1, 2, 2)).ToBrep();

        [Fact]
        public void GenerateForm3DSubDJoinsTheNodeAndEdgeMeshesOfASolvedDiagramIntoOneSubD()
        {
            // Two box cells sharing a face: 2 inner nodes and 11 form edges (1 inner, 10 outer).
            var gs = Host.Solve(new ConstructorForceD(), new List<Brep> { Cell(0, 2), Cell(2, 5) }).Out(0);
            var solved = Host.Solve(new FormSolver(), gs, null, true).Out(0);
            var c = Host.Solve(new GenerateForm3DSubD(), solved);
            Assert.Equal("", c.Message);

            // One node mesh per node branch: a box-shaped knot of 48 quads open where its 6 edges meet it.
            var pos = c.Out<Point3d>(3);
            Near(3.5, 1, 1, pos[0]);
            Near(1, 1, 1, pos[1]);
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

using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>
    /// Area G: the structural elements made from a solved form diagram (Data - Node 3D / Edge 3D / Cross
    /// Section, Generate 3D Elements - 3DGS / Curves, Generate Form3D: Bended) and the rules they rest on.
    /// </summary>
    public class ElementsTests
    {
        private static Brep Cell(double x0, double x1) =>
            new Box(Plane.WorldXY, new Interval(x0, x1), new Interval(0, 1), new Interval(0, 1)).ToBrep();

        /// <summary>
        /// Three boxes in a row, wired as a user would: Constructor (DIRECT) → Form Solver (Run) → Update
        /// Force Intensity (face 0 carries 100). Cell 0 is x -2..0, cell 1 x 1..3, cell 2 the unit cube
        /// between them, so FormD lists the inner nodes as 0, 2, 1: at x -1, 0.5, 2. Faces of area 2 carry
        /// 100, of area 1 carry 50; the middle node meets only forces of 50.
        /// </summary>
        private static GS3D Diagram()
        {
            var constructor = Host.Solve(new ConstructorForceD(), new[] { Cell(-2, 0), Cell(1, 3), Cell(0, 1) }, false);
            var solver = Host.Solve(new FormSolver(), constructor.Out(0)[0], false, true);
            return (GS3D)Host.Solve(new UpdateForceIntensity(), solver.Out(0)[0]).Out(0)[0];
        }

        private static readonly Point3d[] Centres = { new Point3d(-1, 0.5, 0.5), new Point3d(0.5, 0.5, 0.5), new Point3d(2, 0.5, 0.5) };

        /// <summary>Square sections of radius 0.1 (force 50) to 0.3 (force 100), no fillet, twist or narrowing.</summary>
        private static object SquareEdges() =>
            Host.Solve(new DataEdge3D(), 4, new Interval(0.1, 0.3), new Interval(0, 0), new Interval(1, 1), 0.0, new Interval(0, 0)).Out(0)[0];

        /// <summary>Ten times the plug-in's test tolerance (1e-6): the least radius and scaling of a section.</summary>
        private const double Ten = 1e-6 * 10;

        private static void Near(Point3d expected, Point3d actual, double tol = 1e-9) =>
            Assert.True(expected.DistanceTo(actual) < tol, $"expected {expected}, got {actual}");

        private static double MaxDistance(Brep b, Line axis) => b.Vertices.Max(v => axis.DistanceTo(v.Location, false));

        [Fact]
        public void DataNode3DCarriesItsValuesClamped()
        {
            var cases = new (object[] inputs, double rMin, double rMax, Enumerations.Node3DType type, double k)[]
            {
                (new object[] { 0.1, 0.3, 0, 2.0 }, 0.1, 0.3, Enumerations.Node3DType.Sphere, 2),
                (new object[0], 0.25, 0.5, Enumerations.Node3DType.Polyhedron, 1),
                // Negative radii turn positive and Rmax rises to Rmin; a type past 1 is a polyhedron;
                // the scaling is at least 0.001.
                (new object[] { -0.4, 0.2, -5, 0.0 }, 0.4, 0.4, Enumerations.Node3DType.Polyhedron, 0.001),
            };
            foreach (var c in cases)
            {
                var n = (Node3DInfo)Host.Solve(new DataNode3D(), c.inputs).Out(0).Single();
                Assert.Equal((c.rMin, c.rMax, c.type, c.k), (n.RadiusMin, n.RadiusMax, n.Type, n.Scaling));
            }
        }

        [Fact]
        public void DataEdge3DCarriesItsValuesClamped()
        {
            var e = (Edge3DInfo)Host.Solve(new DataEdge3D(), 6, new Interval(0.1, 0.3), new Interval(0.01, 0.02),
                new Interval(0.5, 1), 15.0, new Interval(0, 90), 45).Out(0).Single();
            Assert.Equal((6, new Interval(0.1, 0.3), new Interval(0.01, 0.02), new Interval(0.5, 1), 15.0, new Interval(0, 90), 45),
                (e.Sides, e.Radius, e.Fillet, e.Scaling, e.Rotation, e.Twist, e.TwistSnap));

            // Sides are clamped to 3..24; radius and scaling ends turn positive and are at least ten
            // tolerances; the snap turns positive; fillet and twist pass as given.
            foreach (var (sides, expected) in new[] { (30, 24), (1, 3), (-2, 3) })
            {
                e = (Edge3DInfo)Host.Solve(new DataEdge3D(), sides, new Interval(-0.2, 0), new Interval(-1, 1),
                    new Interval(0, -0.5), -10.0, new Interval(-90, 0), -30).Out(0).Single();
                Assert.Equal((expected, new Interval(0.2, Ten), new Interval(-1, 1), new Interval(Ten, 0.5), -10.0, new Interval(-90, 0), 30),
                    (e.Sides, e.Radius, e.Fillet, e.Scaling, e.Rotation, e.Twist, e.TwistSnap));
            }
        }

        [Fact]
        public void DataCrossSectionCarriesItsValuesClamped()
        {
            var c = (CrossSection)Host.Solve(new DataCrossSection(), 5, 0.2, 0.03, 0.6, 10.0, 30.0, 15).Out(0).Single();
            Assert.Equal((5, 0.2, 0.03, 0.6, 10.0, 30.0, 15), (c.Sides, c.Radius, c.Fillet, c.Scaling, c.Rotation, c.Twist, c.TwistSnap));
            c = (CrossSection)Host.Solve(new DataCrossSection()).Out(0).Single();
            Assert.Equal((3, 0.25, 0.0, 0.75, 0.0, 0.0, 90), (c.Sides, c.Radius, c.Fillet, c.Scaling, c.Rotation, c.Twist, c.TwistSnap));

            foreach (var (sides, expected) in new[] { (40, 24), (2, 3), (-2, 3) })
            {
                c = (CrossSection)Host.Solve(new DataCrossSection(), sides, -0.3, -0.01, 0.0, -5.0, -45.0, -90).Out(0).Single();
                Assert.Equal((expected, 0.3, -0.01, Ten, -5.0, -45.0, 90), (c.Sides, c.Radius, c.Fillet, c.Scaling, c.Rotation, c.Twist, c.TwistSnap));
            }
        }

        [Fact]
        public void GenerateElementsGivesAClosedBrepPerEdgeAndInnerNodeSizedByForce()
        {
            var gs = Diagram();
            var nodes3D = Host.Solve(new DataNode3D(), 0.05, 0.15).Out(0)[0];
            var c = Host.Solve(new GenerateElements(), gs, SquareEdges(), nodes3D, null, null, null, false);
            var edges = c.Out<Brep>(0);
            Assert.Equal(16, edges.Count);
            Assert.Empty(c.Out(2));
            Assert.Empty(c.Out(3));
            // In edge order (serial): the section radius follows the force, 50 → 0.1, 100 → 0.3.
            Assert.Equal(new[] { 50.0, 100.0 }, gs.FormDiagram.Edges.Select(e => e.ForceIntensity).Distinct().OrderBy(f => f));
            for (int i = 0; i < 16; i++)
            {
                var edge = gs.FormDiagram.Edges[i];
                Assert.True(edges[i].IsSolid);
                Assert.Equal(edge.ForceIntensity == 100 ? 0.3 : 0.1, MaxDistance(edges[i], edge.Line), 9);
            }
            // The inner edge from the left node (force 100, radius 0.15) to the middle one (50, 0.05) is
            // cut back by both node radii.
            var box = edges[3].GetBoundingBox(true);
            Near(new Point3d(-0.85, 0.4, 0.4), box.Min);
            Near(new Point3d(0.45, 0.6, 0.6), box.Max);

            // One polyhedron per inner node, in FormD's node order, reaching the node radius along each edge.
            var nodes = c.Out<Brep>(1);
            Assert.Equal(3, nodes.Count);
            var radii = new[] { 0.15, 0.05, 0.15 };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(nodes[i].IsSolid);
                var r = new Vector3d(radii[i], radii[i], radii[i]);
                Near(Centres[i] - r, nodes[i].GetBoundingBox(true).Min, 1e-9);
                Near(Centres[i] + r, nodes[i].GetBoundingBox(true).Max, 1e-9);
            }

            // Parallel (the default) gives the same elements, in any order.
            var p = Host.Solve(new GenerateElements(), gs, SquareEdges(), nodes3D);
            Assert.Equal((16, 3), (p.Out(0).Count, p.Out(1).Count));
        }

        [Fact]
        public void GenerateElementsReportsAFailedNodeByItsOwnIndex()
        {
            // Node radius 0 for the least force: the middle node (index 2, listed second by FormD) gets
            // no sphere and is reported as 2; the other two get spheres of radius 0.2 about their places.
            var gs = Diagram();
            var c = Host.Solve(new GenerateElements(), gs, SquareEdges(), Host.Solve(new DataNode3D(), 0.0, 0.2, 0).Out(0)[0], null, null, null, false);
            Assert.Equal(new[] { 2 }, c.Out<int>(3));
            var spheres = c.Out<Brep>(1);
            Assert.Equal(2, spheres.Count);
            Assert.All(spheres[0].Vertices, v => Assert.Equal(0.2, v.Location.DistanceTo(Centres[0]), 9));
            Assert.All(spheres[1].Vertices, v => Assert.Equal(0.2, v.Location.DistanceTo(Centres[2]), 9));
        }

        [Theory]
        // Resolution made positive and clamped to 4..64: square sections give 4 sides per span plus 2 caps.
        [InlineData(-2, true, true, 14, -0.85)]
        [InlineData(100, true, true, 254, -0.85)]
        [InlineData(5, true, false, 18, -0.85)]
        // No cut: the member runs from node to node; no cap: an open tube.
        [InlineData(5, false, true, 18, -1)]
        public void GenerateElementsClampsResolutionAndCutsAndCaps(int resolution, bool cut, bool cap, int faces, double start)
        {
            var c = Host.Solve(new GenerateElements(), Diagram(), SquareEdges(), Host.Solve(new DataNode3D(), 0.05, 0.15).Out(0)[0],
                resolution, cut, cap, false);
            var edge = c.Out<Brep>(0)[3];
            Assert.Equal(cap ? faces : faces - 2, edge.Faces.Count);
            Assert.Equal(cap, edge.IsSolid);
            Assert.Equal(start, edge.GetBoundingBox(true).Min.X, 9);
        }

        private static readonly Curve[] Rails =
        {
            new LineCurve(new Point3d(0, 0, 0), new Point3d(4, 0, 0)),
            new ArcCurve(new Arc(new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(2, 0, 0))),
        };

        [Fact]
        public void GenerateElementsManualSweepsOrLoftsTheSectionAlongEachCurve()
        {
            var section = Host.Solve(new DataCrossSection(), 4, 0.2, 0.0, 1.0).Out(0)[0];
            for (int method = 0; method < 2; method++)
            {
                // One section and one resolution serve both rails.
                var c = Host.Solve(new GenerateElementsManual(), Rails, section, method, 5, null, false);
                var breps = c.Out<Brep>(0);
                Assert.Equal(2, breps.Count);
                Assert.Empty(c.Out(1));
                Assert.Empty(c.Out(2));
                Assert.All(breps, b => Assert.True(b.IsSolid));
                Near(new Point3d(0, -0.2, -0.2), breps[0].GetBoundingBox(true).Min);
                Near(new Point3d(4, 0.2, 0.2), breps[0].GetBoundingBox(true).Max);
                Assert.Equal(4 * 4 + 2, breps[0].Faces.Count);
                // Every corner of the arc's tube is 0.2 off the arc (the arc of radius 1 about (1,0,0)).
                Assert.All(breps[1].Vertices, v =>
                {
                    var p = v.Location;
                    Assert.Equal(0.2 * 0.2, Math.Pow(Math.Sqrt((p.X - 1) * (p.X - 1) + p.Y * p.Y) - 1, 2) + p.Z * p.Z, 9);
                });
            }
            // A resolution below 4 is raised to it; a method past 1 lofts.
            var low = Host.Solve(new GenerateElementsManual(), Rails, section, 9, -2, null, false);
            Assert.Equal(4 * 3 + 2, low.Out<Brep>(0)[0].Faces.Count);
            // In parallel (the default) the i-th element is still the i-th rail's.
            var rails = Enumerable.Range(1, 40).Select(i => new LineCurve(Point3d.Origin, new Point3d(i, 0, 0))).ToArray();
            var parallel = Host.Solve(new GenerateElementsManual(), rails, section, 0, 4).Out<Brep>(0);
            Assert.Equal(Enumerable.Range(1, 40).Select(i => (double)i), parallel.Select(b => Math.Round(b.GetBoundingBox(true).Max.X, 9)));
        }

        [Theory]
        // The section narrows (k < 1) or widens (k > 1) along a parabola to k at mid-rail; rotation turns
        // every section, twist turns them linearly to the full angle at the end, snapped to its multiple.
        [InlineData(0.5, 0.0, 0.0, 0, 0.2, 0.125, 0.1, 0.2)]
        [InlineData(1.5, 0.0, 0.0, 0, 0.2, 0.275, 0.3, 0.2)]
        [InlineData(1.0, 45.0, 0.0, 0, 0.14142135623731, 0.14142135623731, 0.14142135623731, 0.14142135623731)]
        [InlineData(1.0, -45.0, 0.0, 0, 0.2, 0.2, 0.2, 0.2)]
        [InlineData(1.0, 0.0, 90.0, 0, 0.2, 0.18477590650226, 0.14142135623731, 0.2)]
        [InlineData(1.0, 0.0, 50.0, 0, 0.2, 0.19525920142399, 0.18126155740733, 0.15320888862380)]
        [InlineData(1.0, 0.0, 50.0, 45, 0.2, 0.19615705608065, 0.18477590650226, 0.14142135623731)]
        public void CrossSectionsScaleRotateAndTwistAlongTheRail(double k, double rotation, double twist, int snap,
            double at0, double at1, double at2, double at4)
        {
            var section = Host.Solve(new DataCrossSection(), 4, 0.2, 0.0, k, rotation, twist, snap).Out(0)[0];
            var brep = Host.Solve(new GenerateElementsManual(), Rails[0], section, 1, 5, null, false).Out<Brep>(0).Single();
            // The largest |y| of the corners at each station x = 0, 1, 2, 4 (the square starts with corners on y and z).
            double[] at = { at0, at1, at2, at4 };
            double[] xs = { 0, 1, 2, 4 };
            for (int i = 0; i < 4; i++)
                Assert.Equal(at[i], brep.Vertices.Where(v => Math.Abs(v.Location.X - xs[i]) < 1e-9).Max(v => Math.Abs(v.Location.Y)), 9);
        }

        [Fact]
        public void GenerateForm3DBendedGivesNodeAndEdgeBrepsAndConnectionsPerElement()
        {
            var c = Host.Solve(new GenerateForm3DBended(), Diagram(), 0.1, 0.3);
            Assert.Equal("", c.Message);
            var nodes = c.Params.Output[0].VolatileData.Branches;
            var edges = c.Params.Output[1].VolatileData.Branches;
            var connections = c.Params.Output[2].VolatileData.Branches;
            // One branch per inner node: a piece for each of its cell's 12 edges; one per form edge: a
            // strip per side of its 4-sided face, and the two end polygons.
            Assert.Equal(new[] { 12, 12, 12 }, nodes.Select(b => b.Count));
            Assert.Equal(Enumerable.Repeat(4, 16), edges.Select(b => b.Count));
            Assert.Equal(Enumerable.Repeat(2, 16), connections.Select(b => b.Count));
            Assert.All(c.Out<Brep>(0).Concat(c.Out<Brep>(1)), b => Assert.True(b.IsValid));
            var positions = c.Out<Point3d>(3);
            Assert.Equal(3, positions.Count);
            for (int i = 0; i < 3; i++) Near(Centres[i], positions[i]);

            // A mistake it checks for: no diagram on the input.
            var wrong = Host.Solve(new GenerateForm3DBended(), 5.0);
            Assert.Equal("Invalid computation", wrong.Message);
            Assert.Empty(wrong.Out(0));
        }

        [Theory]
        // Node sizes 0.3 (left) and 0.1 (middle) set the ends of the inner edge back from the nodes;
        // the default sizes 2.4 and 0.8 are capped at 0.45 of its length 1.5. The face's square of
        // circumradius 0.25 (the least force) is pushed out by the offset.
        [InlineData(0.1, 0.3, 0.05, -0.7, 0.4, 9, 0.25 / 1.4142135623731 + 0.05)]
        [InlineData(0.8, 2.4, 0.05, -0.325, -0.175, 9, 0.25 / 1.4142135623731 + 0.05)]
        [InlineData(0.1, 0.3, 0.0, -0.7, 0.4, 5, 0.25 / 1.4142135623731)]
        public void Form3DBendedSetsEdgeEndsBackByNodeSizeAndOffsetsTheirSides(double n0, double n1, double offset,
            double xStart, double xEnd, int points, double half)
        {
            var c = Host.Solve(new GenerateForm3DBended(), Diagram(), n0, n1, null, null, offset);
            var ends = c.Params.Output[2].VolatileData.Branches[3].Select(g => (Curve)g.ScriptVariable()).ToList();
            for (int i = 0; i < 2; i++)
            {
                Assert.True(ends[i].TryGetPolyline(out Polyline end));
                Assert.Equal(points, end.Count);
                Assert.All(end, p => Assert.Equal(i == 0 ? xStart : xEnd, p.X, 9));
                Assert.Equal(half, end.Max(p => Math.Max(Math.Abs(p.Y - 0.5), Math.Abs(p.Z - 0.5))), 9);
            }
        }
    }
}

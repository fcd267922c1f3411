using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area D: the solids (Platonic, Archimedean, prism, pyramid, spheres, custom polyhedron), points pulled to breps, and the AA_Breps rules they rest on.</summary>
    public class SolidsTests
    {
        private static readonly double R2 = Math.Sqrt(2), R3 = Math.Sqrt(3), R5 = Math.Sqrt(5);

        /// <summary>Closed and valid, with these counts and this volume (to a relative tolerance).</summary>
        private static void Solid(Brep b, int faces, int edges, int vertices, double volume, double rel = 1e-10)
        {
            Assert.True(b.IsSolid && b.IsValid);
            Assert.Equal((faces, edges, vertices), (b.Faces.Count, b.Edges.Count, b.Vertices.Count));
            Assert.Equal(volume, Host.Volume(b), volume * rel);
        }

        private static void Near(double x, double y, double z, Point3d actual, double tol = 1e-9) =>
            Assert.True(new Point3d(x, y, z).DistanceTo(actual) < tol, $"expected {x},{y},{z}, got {actual}");

        private static IEnumerable<double> Radii(Brep b, Point3d c) => b.Vertices.Select(v => v.Location.DistanceTo(c));

        private static Line Dir(double x, double y, double z) => new Line(Point3d.Origin, new Point3d(x, y, z));

        private static readonly Line[] Axes = { Dir(1, 0, 0), Dir(-1, 0, 0), Dir(0, 1, 0), Dir(0, -1, 0), Dir(0, 0, 1), Dir(0, 0, -1) };

        [Fact]
        public void PlatonicSolidsOfEdgeTwoAreClosedWithTheirCountsAndVolumes()
        {
            var expected = new (string name, int f, int e, int v, double vol, double rOut)[]
            {
                ("Tetrahedron", 4, 6, 4, 2 * R2 / 3, Math.Sqrt(1.5)),
                ("Hexahedron", 6, 12, 8, 8, R3),
                ("Octahedron", 8, 12, 6, 8 * R2 / 3, R2),
                ("Dodecahedron", 12, 30, 20, 2 * (15 + 7 * R5), R3 * (1 + R5) / 2),
                ("Icosahedron", 20, 30, 12, 10 * (3 + R5) / 3, Math.Sqrt(10 + 2 * R5) / 2),
            };
            for (int t = 0; t < 5; t++)
            {
                var c = Host.Solve(new BrepPlatonic(), null, t, 2, 2.0);
                var x = expected[t];
                Assert.Equal(x.name, c.Out<string>(0).Single());
                var b = c.Out<Brep>(1).Single();
                // The dodecahedron tilts its faces by a constant of 7 significant digits (atan ½ = 0.46364761).
                Solid(b, x.f, x.e, x.v, x.vol, 1e-8);
                Assert.All(b.Edges, edge => Assert.Equal(2, edge.GetLength(), 1e-6));
                Assert.All(Radii(b, Point3d.Origin), r => Assert.Equal(x.rOut, r, 1e-6));
                var mesh = c.Out<Mesh>(2).Single();
                Assert.True(mesh.IsClosed);
                Assert.Equal(x.v, mesh.Vertices.Count);
                Assert.Equal(new[] { x.rOut, 2.0 }, new[] { c.Out<double>(3)[0], c.Out<double>(5)[0] }, new Tol(9));
            }

            // By outer radius 3 the octahedron has volume 4/3·27; by inner radius 1 the cube has edge 2.
            Assert.Equal(36, Host.Volume(Host.Solve(new BrepPlatonic(), null, 2, 0, 3.0).Out<Brep>(1)[0]), 9);
            var cube = Host.Solve(new BrepPlatonic(), null, 1, 1, 1.0);
            Assert.Equal(8, Host.Volume(cube.Out<Brep>(1)[0]), 9);
            Assert.Equal(2, cube.Out<double>(5)[0], 12);

            // A type past the end is the last (Icosahedron), a method of -3 the outer radius, and a
            // zero value is raised to 250 × the tolerance 1e-6.
            var tiny = Host.Solve(new BrepPlatonic(), null, 9, -3, 0.0);
            Assert.Equal("Icosahedron", tiny.Out<string>(0)[0]);
            Assert.Equal(0.00025, tiny.Out<double>(3)[0], 15);
            Assert.Equal(20, tiny.Out<Brep>(1)[0].Faces.Count);
            Assert.All(Radii(tiny.Out<Brep>(1)[0], Point3d.Origin), r => Assert.Equal(0.00025, r, 12));
        }

        [Fact]
        public void ArchimedeanSolidsOfEdgeOneAreClosedWithTheirCounts()
        {
            var expected = new (string name, int f, int e, int v)[]
            {
                ("Truncated_Tetrahedron", 8, 18, 12), ("Cuboctahedron", 14, 24, 12), ("Truncated_Cube", 14, 36, 24),
                ("Truncated_Octahedron", 14, 36, 24), ("Rhombicuboctahedron", 26, 48, 24), ("Truncated_Cuboctahedron", 26, 72, 48),
                ("Snub_Cube", 38, 60, 24), ("Icosidodecahedron", 32, 60, 30), ("Truncated_Dodecahedron", 32, 90, 60),
                ("Truncated_Icosahedron", 32, 90, 60), ("Rhombicosidodecahedron", 62, 120, 60), ("Truncated_Icosidodecahedron", 62, 180, 120),
                ("Snub_Dodecahedron", 92, 150, 60),
            };
            for (int t = 0; t < 13; t++)
            {
                var c = Host.Solve(new BrepArchimedean(), null, t, 2, 1.0);
                var x = expected[t];
                Assert.Equal(x.name, c.Out<string>(0).Single());
                var b = c.Out<Brep>(1).Single();
                Assert.True(b.IsSolid, x.name);
                Assert.Equal((x.f, x.e, x.v), (b.Faces.Count, b.Edges.Count, b.Vertices.Count));
                // Uniform: every edge is the given one, every vertex on the reported outer sphere (some
                // builders use constants of 7 to 9 significant digits).
                Assert.All(b.Edges, edge => Assert.Equal(1, edge.GetLength(), 1e-6));
                double rOut = c.Out<double>(3)[0];
                Assert.All(Radii(b, Point3d.Origin), r => Assert.Equal(rOut, r, 1e-6));
                Assert.Equal(x.v, c.Out<Mesh>(2)[0].Vertices.Count);
            }
            // The Rhombicuboctahedron's closed form: (12 + 10√2)/3 for edge 1.
            Assert.Equal((12 + 10 * R2) / 3, Host.Volume(Host.Solve(new BrepArchimedean(), null, 4, 2, 1.0).Out<Brep>(1)[0]), 1e-9);

            // A type past the end is the last one; a negative one is mirrored and, past 12, falls to the first.
            Assert.Equal("Snub_Dodecahedron", Host.Solve(new BrepArchimedean(), null, 20, 2, 1.0).Out<string>(0)[0]);
            Assert.Equal("Truncated_Tetrahedron", Host.Solve(new BrepArchimedean(), null, -20, 2, 1.0).Out<string>(0)[0]);
        }

        [Fact]
        public void PrismOfFourSidesIsABox()
        {
            var c = Host.Solve(new BrepPrism(), new Plane(new Point3d(1, 1, 1), Vector3d.ZAxis), 4, 2.0, new Interval(0, 3));
            var b = c.Out<Brep>(0).Single();
            Solid(b, 6, 12, 8, 12);
            Assert.Equal(R2, c.Out<double>(2)[0], 12);
            Assert.Equal(new[] { 1.0, 4.0 }, b.Vertices.Select(v => v.Location.Z).Distinct(new Tol(9)).OrderBy(z => z), new Tol(9));
            Assert.All(b.Vertices, v => Assert.Equal(R2, new Point3d(1, 1, v.Location.Z).DistanceTo(v.Location), 9));
            Assert.Equal(8, c.Out<Mesh>(1)[0].Vertices.Count);

            // One side becomes three, a zero edge ten times the tolerance, a reversed height runs low to high.
            var bad = Host.Solve(new BrepPrism(), null, 1, 0.0, new Interval(3, 0));
            Solid(bad.Out<Brep>(0)[0], 5, 9, 6, R3 / 4 * 1e-10 * 3, 1e-9);
            Assert.Equal(1e-5 / R3, bad.Out<double>(2)[0], 15);
        }

        [Fact]
        public void PyramidInvertedPyramidAndFrustum()
        {
            var h = new Vector3d(0, 0, 3);
            var pyr = Host.Solve(new BrepPyramid(), null, 4, 2.0, null, h);
            Solid(pyr.Out<Brep>(0)[0], 5, 8, 5, 4);
            Assert.Equal(new[] { R2, 0 }, new[] { pyr.Out<double>(2)[0], pyr.Out<double>(3)[0] }, new Tol(12));
            Assert.Contains(pyr.Out<Brep>(0)[0].Vertices, v => v.Location.DistanceTo(new Point3d(0, 0, 3)) < 1e-9);

            // Only a top edge: the base sits at the top and the apex on the base plane.
            var inv = Host.Solve(new BrepPyramid(), null, 4, 0.0, 2.0, h);
            var invB = inv.Out<Brep>(0)[0];
            Solid(invB, 5, 8, 5, 4);
            Assert.Equal(new[] { 0, R2 }, new[] { inv.Out<double>(2)[0], inv.Out<double>(3)[0] }, new Tol(12));
            Assert.Single(invB.Vertices, v => v.Location.Z < 1e-9);
            Assert.Contains(invB.Vertices, v => v.Location.DistanceTo(Point3d.Origin) < 1e-9);

            // Frustum: h/3·(A1 + A2 + √(A1·A2)) = 4 + 1 + 2.
            var fr = Host.Solve(new BrepPyramid(), null, 4, 2.0, 1.0, h);
            Solid(fr.Out<Brep>(0)[0], 6, 12, 8, 7);
            Assert.Equal(new[] { R2, R2 / 2 }, new[] { fr.Out<double>(2)[0], fr.Out<double>(3)[0] }, new Tol(12));
            Assert.Equal(8, fr.Out<Mesh>(1)[0].Vertices.Count);

            // Negative sizes are mirrored and two sides become three: a triangular frustum.
            var neg = Host.Solve(new BrepPyramid(), null, -2, -2.0, -1.0, h);
            Solid(neg.Out<Brep>(0)[0], 5, 9, 6, (R3 + R3 / 4 + R3 / 2));

            // No edge at all gives no solid and no mesh.
            var none = Host.Solve(new BrepPyramid(), null, 4, 0.0, 0.0, h);
            Assert.Equal(new object[] { null }, none.Out(0));
            Assert.Equal(new object[] { null }, none.Out(1));
            Assert.Equal(new[] { 0.0, 0.0 }, new[] { none.Out<double>(2)[0], none.Out<double>(3)[0] });
        }

        [Fact]
        public void SphereIcoStartsFromTheIcosahedron()
        {
            // The mesh vertices are single precision, so figures hold to about 1e-7.
            double a = 4 / Math.Sqrt(10 + 2 * R5);
            var c = Host.Solve(new BrepSphereICO(), new Plane(new Point3d(1, 2, 3), Vector3d.ZAxis), 1.0, 0);
            var b = c.Out<Brep>(0).Single();
            Solid(b, 20, 30, 12, 5 * (3 + R5) / 12 * a * a * a, 1e-6);
            Assert.Equal(20, c.Out<int>(2)[0]);
            var dom = c.Out<Interval>(3)[0];
            Assert.Equal(new[] { a, a }, new[] { dom.Min, dom.Max }, new Tol(6));
            Assert.All(Radii(b, new Point3d(1, 2, 3)), r => Assert.Equal(1, r, 6));

            var one = Host.Solve(new BrepSphereICO(), null, 1.0, 1).Out<Brep>(0)[0];
            Assert.Equal((80, 120, 42), (one.Faces.Count, one.Edges.Count, one.Vertices.Count));
            Assert.True(one.IsSolid);

            // A zero radius becomes ten times the tolerance, a level of -2 is mirrored to 2.
            var tiny = Host.Solve(new BrepSphereICO(), null, 0.0, -2);
            Assert.Equal(320, tiny.Out<int>(2)[0]);
            Assert.All(Radii(tiny.Out<Brep>(0)[0], Point3d.Origin), r => Assert.Equal(1e-5, r, 11));
        }

        [Fact]
        public void SphereUVOfFourByTwoIsAnOctahedron()
        {
            var c = Host.Solve(new BrepSphereUV(), null, 1.0, 4, 2);
            Solid(c.Out<Brep>(0)[0], 8, 12, 6, 4.0 / 3, 1e-6);
            Assert.Equal(8, c.Out<int>(2)[0]);
            var dom = c.Out<Interval>(3)[0];
            Assert.Equal(new[] { R2, R2 }, new[] { dom.Min, dom.Max }, new Tol(6));
            Assert.Equal(6, c.Out<Mesh>(1)[0].Vertices.Count);

            // Eight by eight: two fans of triangles and six rings of quads.
            var b = Host.Solve(new BrepSphereUV(), null, 1.0, 8, 8).Out<Brep>(0)[0];
            Assert.Equal((64, 120, 58), (b.Faces.Count, b.Edges.Count, b.Vertices.Count));

            // U below 3 and V below 2 are raised, a negative radius mirrored: a triangular bipyramid of radius 2.
            var low = Host.Solve(new BrepSphereUV(), null, -2.0, 1, 1);
            Solid(low.Out<Brep>(0)[0], 6, 9, 5, 4 * R3, 1e-6);
        }

        [Fact]
        public void CustomPolyhedronCutsAPlanePerEdgeDirection()
        {
            // Six axis directions (anywhere, any length) at scale 1 around (1, 2, 3): the cube of edge 2.
            var lines = Axes.Select(l => new Line(l.From + new Vector3d(5, 5, 5), l.From + new Vector3d(5, 5, 5) + 3 * l.Direction)).ToArray();
            var c = Host.Solve(new CustomPolyhedron(), new Point3d(1, 2, 3), lines, 1.0);
            var b = c.Out<Brep>(0).Single();
            Solid(b, 6, 12, 8, 8);
            Assert.All(Radii(b, new Point3d(1, 2, 3)), r => Assert.Equal(R3, r, 9));
            Assert.Equal(8, c.Out<Mesh>(1)[0].Vertices.Count);

            // Four tetrahedral directions at scale -1 (taken as 1): the tetrahedron of inradius 1, volume 8√3.
            var tet = new[] { Dir(1, 1, 1), Dir(1, -1, -1), Dir(-1, 1, -1), Dir(-1, -1, 1) };
            Solid(Host.Solve(new CustomPolyhedron(), null, tet, -1.0).Out<Brep>(0)[0], 4, 6, 4, 8 * R3);

            // Three directions enclose nothing.
            var open = Host.Solve(new CustomPolyhedron(), null, Axes.Take(3).ToList(), 1.0);
            Assert.Equal(new object[] { null }, open.Out(0));
            Assert.Equal(new object[] { null }, open.Out(1));
        }

        [Fact]
        public void PullPointsToBrepsLandsOnTheNearestFace()
        {
            var box = new Box(Plane.WorldXY, new Interval(0, 2), new Interval(0, 2), new Interval(0, 2)).ToBrep();
            var far = new Box(Plane.WorldXY, new Interval(5, 6), new Interval(5, 6), new Interval(5, 6)).ToBrep();
            var pts = new[] { new Point3d(1, 0.5, 5), new Point3d(3, 1, 1), new Point3d(7, 5.5, 5.5) };
            var c = Host.Solve(new PullPointsToBreps(), pts, new[] { box, far });
            var on = c.Out<Point3d>(0);
            Near(1, 0.5, 2, on[0]);
            Near(2, 1, 1, on[1]);
            Near(6, 5.5, 5.5, on[2]);
            Assert.Equal(new[] { 3.0, 1, 1 }, c.Out<double>(1), new Tol(12));
            Assert.Equal(new[] { 0, 0, 1 }, c.Out<int>(2));
            var n = c.Out<Vector3d>(3);
            Assert.Equal(new[] { 0, 0, 1.0, 1, 0, 0, 1, 0, 0 }, n.SelectMany(v => new[] { v.X, v.Y, v.Z }), new Tol(12));

            var bad = Host.Solve(new PullPointsToBreps(), new[] { Point3d.Unset }, box);
            Assert.Equal(new[] { "Invalid input - an item in the list of points" }, bad.Warnings());
            Assert.Empty(bad.Out(0));
        }

        [Fact]
        public void PullPointsToBrepsChecksItsInputsAndKeepsTheFirstOfEqualBreps()
        {
            var box = new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)).ToBrep();
            var pts = new List<Point3d> { new Point3d(0.5, 0.5, 2) };
            Assert.False(AA_Points.PullPointsToBreps(new List<Point3d>(), new List<Brep> { box }, out string msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - list of points", msg);
            Assert.False(AA_Points.PullPointsToBreps(pts, new List<Brep>(), out msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - list of breps", msg);
            Assert.False(AA_Points.PullPointsToBreps(pts, new List<Brep> { box, new Brep() }, out msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - an item in the list of breps", msg);

            // The same box twice: the point keeps the first.
            Assert.True(AA_Points.PullPointsToBreps(pts, new List<Brep> { box, box.DuplicateBrep() }, out _, out var on, out var d, out var idx, out _));
            Near(0.5, 0.5, 1, on[0]);
            Assert.Equal(new[] { 1.0 }, d);
            Assert.Equal(new[] { 0 }, idx);
        }

        [Fact]
        public void PolyhedronCellRules()
        {
            var o = new Point3d(1, 2, 3);
            List<Plane> Planes(IEnumerable<Line> dirs, bool inward) =>
                dirs.Select(l => new Plane(o + l.Direction, inward ? -l.Direction : l.Direction)).ToList();

            // Each plane is turned to face away from the origin first, so inward normals give the same cube.
            Assert.True(AA_Breps.PolyhedronCell_Optimized(o, Planes(Axes, true), 1e-6, false, out Brep cube));
            Solid(cube, 6, 12, 8, 8);
            // Each plane three times (18, the parallel path): the faces join into no solid, so the cell
            // is cut from a sphere instead, and that is the same cube.
            Assert.True(AA_Breps.PolyhedronCell_Optimized(o, Planes(Axes.Concat(Axes), false).Concat(Planes(Axes, false)).ToList(), 1e-6, true, out Brep twice));
            Solid(twice, 6, 12, 8, 8);

            // Fewer than four planes or an unset origin: nothing.
            Assert.False(AA_Breps.PolyhedronCell_Optimized(o, Planes(Axes.Take(3), false), 1e-6, false, out Brep none));
            Assert.Null(none);
            Assert.False(AA_Breps.PolyhedronCell_Optimized(Point3d.Unset, Planes(Axes, false), 1e-6, false, out none));

            // Planes that close nothing: the cell is cut from a sphere 100000 times the farthest plane away.
            var open = Planes(new[] { Dir(1, 0, 0), Dir(0, 1, 0), Dir(0, 0, 1), Dir(1, 1, 1) }, false);
            Assert.True(AA_Breps.PolyhedronCell_Optimized(o, open, 1e-6, false, out Brep big));
            Assert.True(big.IsSolid);
            Assert.True(big.IsPointInside(o, 1e-6, true));
            Assert.Equal(1, big.ClosestPoint(o).DistanceTo(o), 6);
            Assert.Equal(1e5 * R3, Radii(big, o).Max(), 1e-6);
        }

        [Fact]
        public void PlanarFacesFromPointsAndMeshesFromPolyhedra()
        {
            Point3d p0 = new Point3d(0, 0, 0), p1 = new Point3d(2, 0, 0), p2 = new Point3d(2, 1, 0), p3 = new Point3d(0, 1, 0);
            Assert.Equal(1, AA_Breps.PlanarBrepFromThreePts(p0, p1, p2, 1e-6).GetArea(), 12);
            Assert.Equal(2, AA_Breps.PlanarBrepFromFourPts(p0, p1, p2, p3, 1e-6).GetArea(), 12);
            // Collinear corners or a corner off the plane make no face.
            Assert.Null(AA_Breps.PlanarBrepFromThreePts(p0, p1, new Point3d(5, 0, 0), 1e-6));
            Assert.Null(AA_Breps.PlanarBrepFromFourPts(p0, p1, p2, new Point3d(0, 1, 0.1), 1e-6));

            // A dodecahedron meshes into 20 welded vertices and 36 triangles, grouped into 12 pentagon ngons with ngons on.
            Assert.True(AA_Platonic.Dodecahedron(out Brep dodeca, Plane.WorldXY, 2, 1e-6));
            Assert.True(AA_Meshes.PolyhedronToMesh(dodeca, true, 1e-6, 2e-5, out Mesh ngons));
            Assert.Equal((20, 36, 12), (ngons.Vertices.Count, ngons.Faces.Count, ngons.Ngons.Count()));
            Assert.True(ngons.IsClosed);
            Assert.True(AA_Meshes.PolyhedronToMesh(dodeca, false, 1e-6, 2e-5, out Mesh plain));
            Assert.Empty(plain.Ngons);
            Assert.False(AA_Meshes.PolyhedronToMesh(null, true, 1e-6, 2e-5, out Mesh nothing));
            Assert.Null(nothing);

            // The Platonic builder on an unset plane reports itself invalid, with no geometry and counts of -1.
            var bad = new AA_Platonic(AA_Platonic.PlatonicType.Hexahedron, Plane.Unset, AA_Platonic.ConstructorType.EdgeLength, 2, 1e-6);
            Assert.False(bad.IsValid);
            Assert.Null(bad.Brep);
            Assert.Null(bad.Mesh);
            Assert.Equal((-1, -1, -1), (bad.FaceCount, bad.EdgeCount, bad.VerticesCount));
            Assert.Equal(Guid.Empty, bad.ID);
        }

        private class Tol : IEqualityComparer<double>
        {
            private readonly double eps;
            public Tol(int digits) { eps = Math.Pow(10, -digits); }
            public bool Equals(double x, double y) => Math.Abs(x - y) < eps;
            public int GetHashCode(double x) => 0;
        }
    }
}

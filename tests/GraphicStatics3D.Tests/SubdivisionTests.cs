using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area F: selection and subdivision of force diagrams, the area-controlled polyhedron, and the SubDiv and Subdivision rules they rest on.</summary>
    public class SubdivisionTests
    {
        private const double Tol = 1e-6; // GlobalParameters.GetTestDistanceTolerance()

        private static Brep Box(double x0, double y0, double z0, double x1, double y1, double z1) =>
            new BoundingBox(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)).ToBrep();

        /// <summary>Two unit boxes side by side along X, sharing the face x = 1: 11 unique faces, the shared one inner.</summary>
        private static List<Brep> TwoBoxes() => new List<Brep> { Box(0, 0, 0, 1, 1, 1), Box(1, 0, 0, 2, 1, 1) };

        private static Point3d Mid(Brep b) => b.GetBoundingBox(true).Center;

        private static void Near(double x, double y, double z, Point3d actual) =>
            Assert.True(new Point3d(x, y, z).DistanceTo(actual) < 1e-9, $"expected {x},{y},{z}, got {actual}");

        /// <summary>Every cell closed and valid, with these volumes (as a sorted multiset, to 1e-9).</summary>
        private static void Cells(IEnumerable<Brep> cells, params (int count, double volume)[] expected)
        {
            var list = cells.ToList();
            Assert.All(list, b => Assert.True(b.IsValid && b.IsSolid));
            var want = expected.SelectMany(e => Enumerable.Repeat(e.volume, e.count)).OrderBy(v => v).ToList();
            var got = list.Select(Host.Volume).OrderBy(v => v).ToList();
            Assert.Equal(want.Count, got.Count);
            for (int i = 0; i < want.Count; i++) Assert.Equal(want[i], got[i], 9);
        }

        private static IList<string> Errors(Grasshopper.Kernel.GH_Component c) => c.RuntimeMessages(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error);

        // ---- one test per component ----------------------------------------------------------

        [Fact]
        public void SelectFacesGivesTheTenOuterFacesOfTwoBoxesAndTheSharedOneAsInner()
        {
            var inner = Host.Solve(new SelectFaces(), TwoBoxes(), 2);
            int k = inner.Out<int>(1).Single();
            Near(1, 0.5, 0.5, Mid(inner.Out<Brep>(0).Single()));

            var outer = Host.Solve(new SelectFaces(), TwoBoxes(), 1);
            Assert.Equal(Enumerable.Range(0, 11).Where(i => i != k), outer.Out<int>(1));
            var faces = outer.Out<Brep>(0);
            Assert.Equal(10, faces.Count);
            Assert.All(faces, f => Assert.True(Mid(f).DistanceTo(new Point3d(1, 0.5, 0.5)) > 0.1));
            Assert.Equal(10, faces.Sum(f => f.GetArea()), 9);
            Assert.Equal(Enumerable.Range(0, 11).Select(i => i != k), outer.Out<bool>(2));

            // All (M = 0) gives the 11 unique faces; a negative method is mirrored (-2 is internal).
            Assert.Equal(Enumerable.Range(0, 11), Host.Solve(new SelectFaces(), TwoBoxes(), 0).Out<int>(1));
            Assert.Equal(new[] { k }, Host.Solve(new SelectFaces(), TwoBoxes(), -2).Out<int>(1));
        }

        [Fact]
        public void SelectPolyhedraFindsTheCoreCellOfAShellAsTheOnlyInnerOne()
        {
            // Subdivide With Thickness with a centre cell: six outer cells around a core cube.
            var cells = Host.Solve(new SubdivideWithThickness(), Box(0, 0, 0, 2, 2, 2), 1, true, false).Out<Brep>(0);
            var inner = Host.Solve(new SelectPolyhedra(), cells, 2);
            Assert.Equal(new[] { 6 }, inner.Out<int>(1));
            Assert.Equal(0.125, Host.Volume(inner.Out<Brep>(0).Single()), 9);
            Assert.Equal(new[] { false, false, false, false, false, false, true }, inner.Out<bool>(2));
            var outer = Host.Solve(new SelectPolyhedra(), cells, 1);
            Assert.Equal(Enumerable.Range(0, 6), outer.Out<int>(1));
            Cells(outer.Out<Brep>(0), (6, 1.3125));
            Assert.Equal(Enumerable.Range(0, 7), Host.Solve(new SelectPolyhedra(), cells, 0).Out<int>(1));
        }

        [Fact]
        public void SubdivideFacesFansTheChosenFacesAndSplitsTheirCellsToTheCentroid()
        {
            // Face 0 (an outer face of the first box) at level 1 fans into 4 triangles, the shared
            // face 3 at level 2 into 12; the first box gives 4 + 12 + its 4 other faces = 20
            // pyramids, the second 12 + 5.
            var c = Host.Solve(new SubdivideFaces(), TwoBoxes(), new List<int> { 0, 3 }, new List<int> { 1, 2 }, false);
            Cells(c.Out<Brep>(0), (4, 1 / 24.0), (24, 1 / 72.0), (9, 1 / 6.0));
            Assert.Equal(new[] { 0, 3 }, c.Out<int>(1));
            Assert.Equal(new[] { 1, 2 }, c.Out<int>(2));

            // Level 0 leaves every cell whole.
            Cells(Host.Solve(new SubdivideFaces(), TwoBoxes(), new List<int> { 0, 3 }, 0, true).Out<Brep>(0), (2, 1));
        }

        [Fact]
        public void SubdividePolyhedraSplitsChosenCubesIntoPyramidsAndPassesTheOthers()
        {
            // Cubes of edge 2; the indices are sorted and keep their levels: cube 0 gets level 2, cube 2 level 1.
            var cubes = new List<Brep> { Box(0, 0, 0, 2, 2, 2), Box(3, 0, 0, 5, 2, 2), Box(6, 0, 0, 8, 2, 2) };
            var c = Host.Solve(new SubdividePolyhedra(), cubes, new List<int> { 2, 0 }, new List<int> { 1, 2 }, false);
            var cells = c.Out<Brep>(0);
            Cells(cells.Take(1), (1, 8));
            Near(3, 0, 0, cells[0].GetBoundingBox(true).Min);
            // Level 1: one square pyramid per face (6 × 8/6). Level 2: each of those 5-faced
            // pyramids splits again per face, 6 × 5 = 30 cells of 8/30.
            Cells(cells.Skip(1).Take(30), (30, 8 / 30.0));
            Assert.All(cells.Skip(1).Take(30), b => Assert.True(b.GetBoundingBox(true).Max.X <= 2 + 1e-9));
            Cells(cells.Skip(31), (6, 8 / 6.0));
            Assert.All(cells.Skip(31), b => Assert.True(b.GetBoundingBox(true).Min.X >= 6 - 1e-9));
            Assert.Equal(new[] { 0, 2 }, c.Out<int>(1));
            Assert.Equal(new[] { 2, 1 }, c.Out<int>(2));
            // In parallel (the default) the cells come in the same order.
            var parallel = Host.Solve(new SubdividePolyhedra(), cubes, new List<int> { 2, 0 }, new List<int> { 1, 2 }).Out<Brep>(0);
            Assert.Equal(cells.Select(b => b.GetBoundingBox(true).Min), parallel.Select(b => b.GetBoundingBox(true).Min));
        }

        [Fact]
        public void SubdivideWithPointsSplitsABoxIntoOneCellPerInsidePoint()
        {
            var box = Box(0, 0, 0, 2, 1, 1);
            var pts = new List<Point3d> { new Point3d(1.5, 0.5, 0.5), new Point3d(0.5, 0.5, 0.5), new Point3d(5, 5, 5) };
            var cells = Host.Solve(new SubdivideWithPoints(), box, pts, false).Out<Brep>(0);
            Cells(cells, (2, 1));
            Assert.Equal(new[] { 1.0, 0.0 }, cells.Select(b => b.GetBoundingBox(true).Min.X), new Close());
            Assert.Equal(new[] { 2.0, 1.0 }, cells.Select(b => b.GetBoundingBox(true).Max.X), new Close());

            // One point inside cannot split: the box comes back whole.
            var one = Host.Solve(new SubdivideWithPoints(), box, pts.Skip(1).ToList(), true).Out<Brep>(0);
            Cells(one, (1, 2));
            Assert.Equal(6, one[0].Faces.Count);
        }

        [Fact]
        public void SubdivideWithThicknessMakesOneLayerOfCellsAroundACore()
        {
            // Seeds halfway from each face's centre to the body's, plus the centre: the core is the
            // cube [0.75, 1.25]³ and the six cells around it share the rest.
            var cells = Host.Solve(new SubdivideWithThickness(), Box(0, 0, 0, 2, 2, 2), 1, true, true).Out<Brep>(0);
            Cells(cells, (6, 1.3125), (1, 0.125));
            var core = cells.Single(b => Math.Abs(Host.Volume(b) - 0.125) < 1e-9).GetBoundingBox(true);
            Near(0.75, 0.75, 0.75, core.Min);
            Near(1.25, 1.25, 1.25, core.Max);

            // Level 0 gives the polyhedron whole.
            Cells(Host.Solve(new SubdivideWithThickness(), Box(0, 0, 0, 2, 2, 2), 0, true, true).Out<Brep>(0), (1, 8));
        }

        [Fact]
        public void AreaControlledPolyhedronReachesTheTargetAreasWithinItsTolerance()
        {
            var dirs = new List<Vector3d> { new Vector3d(1, 1, 1), new Vector3d(-1, -1, 1), new Vector3d(-1, 1, -1), new Vector3d(1, -1, -1) };
            // Four fixed normals only close with four equal areas, so the normals are let adjust (xN).
            var c = Host.Solve(new AreaControlledPolyhedron(), null, dirs, new List<int> { 3, 0 }, new List<double> { 2.0, 1.0 }, 95.0, null, null, null, true);
            Assert.Empty(Errors(c));
            var final = c.Out<Brep>(0).Single();
            Assert.True(final.IsSolid);
            Assert.Equal(4, final.Faces.Count);
            // The unit polyhedron is the regular tetrahedron whose faces touch the unit sphere.
            Assert.Equal(8 * Math.Sqrt(3), Host.Volume(c.Out<Brep>(1).Single()), 9);

            var areas = c.Out<double>(2);
            var success = c.Out<double>(3);
            Assert.InRange(c.Out<int>(4).Single(), 1, 99);
            // Each index keeps its target: face 3 aims at 2, face 0 at 1; the others keep 100 %.
            var target = new[] { 1.0, -1, -1, 2.0 };
            for (int i = 0; i < 4; i++)
            {
                if (target[i] < 0) { Assert.Equal(100, success[i]); continue; }
                Assert.Equal(Math.Round(100 * (1 - Math.Abs(areas[i] - target[i]) / target[i]), 2), success[i], 9);
                Assert.True(success[i] >= 95, $"face {i}: {success[i]} %");
            }
            Assert.Equal(areas.OrderBy(a => a), final.Faces.Select(f => f.Area).OrderBy(a => a), new Close(1e-6));
        }

        // ---- rules, branches and error paths ---------------------------------------------------

        [Fact]
        public void AreaControlledPolyhedronFallsBackOnTooFewVectorsAndStopsWithoutTargets()
        {
            // Fewer than 4 vectors: an error, then a default set of 5 directions is used.
            var few = Host.Solve(new AreaControlledPolyhedron(), null, new List<Vector3d> { Vector3d.XAxis, Vector3d.YAxis }, 0, 2.0);
            Assert.Equal(new[] { "You need at least 4 vectors" }, Errors(few));
            Assert.Equal(5, few.Out<Brep>(1).Single().Faces.Count);
            Assert.Equal(5, few.Out<double>(2).Count);

            // No indices or targets: only the unit polyhedron (a cube of edge 2 for the six axes).
            var axes = new List<Vector3d> { Vector3d.XAxis, -Vector3d.XAxis, Vector3d.YAxis, -Vector3d.YAxis, Vector3d.ZAxis, -Vector3d.ZAxis };
            var none = Host.Solve(new AreaControlledPolyhedron(), null, axes);
            Assert.Equal(2, Errors(none).Count);
            Assert.Equal(8, Host.Volume(none.Out<Brep>(1).Single()), 9);
            Assert.Equal(0, none.Out<Brep>(0).Single().Faces.Count);
            Assert.Empty(none.Out(2));
            Assert.Equal(0, none.Out<int>(4).Single());

            // A welding of 0 sets no floor under the zero targets of the faces added to adjust the
            // normals (an octahedron's 8 gain the cube's 6); the solve still runs its iterations.
            var corners = new List<Vector3d>();
            foreach (int x in new[] { 1, -1 }) foreach (int y in new[] { 1, -1 }) foreach (int z in new[] { 1, -1 }) corners.Add(new Vector3d(x, y, z));
            var unwelded = Host.Solve(new AreaControlledPolyhedron(), null, corners, new List<int> { 0, 5 }, new List<double> { 5.0, 0.5 }, 99.0, 3, null, 0.0, true);
            Assert.Empty(Errors(unwelded));
            Assert.Equal((3, 14), (unwelded.Out<int>(4).Single(), unwelded.Out<double>(3).Count));
        }

        [Fact]
        public void SubDivChecksItsInputAndTypesFacesAndCellsByTheirNeighbours()
        {
            var s = new SubDiv(TwoBoxes(), Tol, false);
            Assert.True(s.IsValid);
            Assert.Equal(2, s.Polyhedra.Count);
            Assert.Equal(11, s.Faces.Count);
            Assert.Equal(10, s.Faces.Count(f => f.Type == Enumerations.FaceType.Outer));
            Near(1, 0.5, 0.5, s.Faces.Single(f => f.Type == Enumerations.FaceType.Inner).Centroid);
            Assert.All(s.Polyhedra, p => Assert.Equal(Enumerations.PolyhedronType.Outer, p.Type));

            // An open brep, an empty list or a NaN tolerance: invalid, with no lists at all.
            var open = new List<Brep> { TwoBoxes()[0], TwoBoxes()[1].Faces[0].DuplicateFace(false) };
            foreach (var bad in new[] { new SubDiv(open, Tol, false), new SubDiv(new List<Brep>(), Tol, false), new SubDiv(TwoBoxes(), double.NaN, false) })
            {
                Assert.False(bad.IsValid);
                Assert.Null(bad.Polyhedra);
                Assert.Null(bad.Faces);
            }
        }

        [Fact]
        public void SubDivSelectorsWrapIndicesAndTestPlanes()
        {
            var s = new SubDiv(TwoBoxes(), Tol, false);
            int inner = s.Faces.FindIndex(f => f.Type == Enumerations.FaceType.Inner);
            List<int> idx; List<Brep> got;

            // By indices: mirrored, wrapped by the count, sorted and without duplicates; none gives null.
            SubDiv.GetFacesByIndices(s, new List<int> { 13, -2, 2, 25 }, out idx, out got);
            Assert.Equal(new[] { 2, 3 }, idx);
            Assert.Same(s.Faces[3].Brep, got[1]);
            SubDiv.GetFacesByIndices(s, new List<int>(), out idx, out got);
            Assert.Null(idx);
            // ... but for polyhedra an empty list gives empty outputs.
            SubDiv.GetPolyByIndices(s, new List<int>(), out idx, out got);
            Assert.Empty(idx);
            SubDiv.GetPolyByIndices(s, new List<int> { -3, 4 }, out idx, out got);
            Assert.Equal(new[] { 0, 1 }, idx);

            // Parallel: a normal either way along any plane's Z axis (the planes are a union).
            var yz = new Plane(Point3d.Origin, -Vector3d.XAxis);
            SubDiv.GetFacesParallelToPlanes(s, new List<Plane> { yz }, out idx, out got);
            Assert.Equal(new[] { 0.0, 1, 2 }, got.Select(f => Mid(f).X).OrderBy(x => x), new Close());
            SubDiv.GetFacesParallelToPlanes(s, new List<Plane> { yz, Plane.WorldXY }, out idx, out got);
            Assert.Equal(7, idx.Count);

            // Above: on or above every plane (an intersection); on the plane counts.
            var x1 = new Plane(new Point3d(1, 0, 0), Vector3d.XAxis);
            var yHalf = new Plane(new Point3d(0, 0.5, 0), Vector3d.YAxis);
            SubDiv.GetFacesAbovePlanes(s, new List<Plane> { x1, yHalf }, out idx, out got);
            Assert.Equal(5, idx.Count);
            Assert.Contains(inner, idx);
            Assert.All(got, f => Assert.True(Mid(f).X >= 1 && Mid(f).Y >= 0.5));
            SubDiv.GetPolyAbovePlanes(s, new List<Plane> { x1 }, out idx, out got);
            Assert.Equal(new[] { 1 }, idx);

            // No planes, or no subdivision: null outputs.
            SubDiv.GetFacesAbovePlanes(s, new List<Plane>(), out idx, out got);
            Assert.Null(got);
            SubDiv.GetExternalPolyIndices(null, out idx, out got);
            Assert.Null(idx);
        }

        [Fact]
        public void SelectComponentsFoldTheirMethodIntoRange()
        {
            // Faces: 9 is capped to 5 (above planes); polyhedra: 7 to 4 (above plane), -3 to 3 (by index).
            var x1 = new List<Plane> { new Plane(new Point3d(1.2, 0, 0), Vector3d.XAxis) };
            var faces = Host.Solve(new SelectFaces(), TwoBoxes(), 9, null, x1);
            Assert.Equal(new[] { 2.0, 1.5, 1.5, 1.5, 1.5 }, faces.Out<Brep>(0).Select(f => Mid(f).X).OrderByDescending(x => x), new Close());
            Assert.Equal(11, faces.Out<bool>(2).Count);
            Assert.Equal(new[] { 1 }, Host.Solve(new SelectPolyhedra(), TwoBoxes(), 7, null, x1).Out<int>(1));
            var byIndex = Host.Solve(new SelectPolyhedra(), TwoBoxes(), -3, new List<int> { 5 });
            Assert.Equal(new[] { 1 }, byIndex.Out<int>(1));
            Assert.Equal(new[] { false, true }, byIndex.Out<bool>(2));

            // Two boxes have no inner cell: the selection and the pattern are empty.
            var none = Host.Solve(new SelectPolyhedra(), TwoBoxes(), 2);
            Assert.Empty(none.Out(1));
            Assert.Empty(none.Out(2));
        }

        [Fact]
        public void SubdividePolyhedronRepeatsThePyramidSplitPerLevel()
        {
            var cube = Box(0, 0, 0, 2, 2, 2);
            // Level 0 or less gives the input itself.
            Assert.Same(cube, Subdivision.SubdividePolyhedron(cube, 0, Tol).Single());
            Assert.Same(cube, Subdivision.SubdividePolyhedron(cube, -1, Tol).Single());
            // Level 3: the 6 square pyramids of level 2 give 5 cells each, the 24 tetrahedra 4 each.
            var l3 = Subdivision.SubdividePolyhedron(cube, 3, Tol);
            Assert.Equal(6 * 5 + 24 * 4, l3.Count);
            Assert.All(l3, b => Assert.True(b.IsSolid));
            Assert.Equal(8, l3.Sum(Host.Volume), 9);

            // A tetrahedron splits into 4 equal tetrahedra per level.
            var tet = Host.Solve(new BrepPlatonic(), null, 0, 2, 2.0).Out<Brep>(1)[0];
            double v = Host.Volume(tet);
            Cells(Subdivision.SubdividePolyhedron(tet, 2, Tol), (16, v / 16));
        }

        [Fact]
        public void SubdividePolyhedronWithPointsMergesNearPointsAndKeepsInnerCellsWhole()
        {
            var cube = Box(0, 0, 0, 2, 2, 2);
            // A 3 × 3 × 3 grid of seeds: the centre cell lies inside the cube and is kept as cut
            // by its bisector planes alone, the others are clipped by the cube.
            var grid = new Point3dList();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++) grid.Add(new Point3d(0.5 + i * 0.5, 0.5 + j * 0.5, 0.5 + k * 0.5));
            foreach (bool parallel in new[] { false, true })
            {
                var cells = Subdivision.SubdividePolyhedronWithPoints(cube, grid, Tol, parallel);
                Cells(cells, (8, 0.421875), (12, 0.28125), (6, 0.1875), (1, 0.125));
            }

            // Points closer than 50 × tolerance are one seed: two seeds, two halves.
            var near = new Point3dList { new Point3d(0.5, 1, 1), new Point3d(0.5, 1, 1 + 20 * Tol), new Point3d(1.5, 1, 1) };
            Cells(Subdivision.SubdividePolyhedronWithPoints(cube, near, Tol, false), (2, 4));
        }

        [Fact]
        public void SubdivideFacesBranches()
        {
            // One face at level 1: the cells touching it become pyramids to that face's centre
            // (4 side pyramids of 1/6 and the far face's of 1/3 per box). Index 14 wraps to 3.
            var one = Host.Solve(new SubdivideFaces(), TwoBoxes(), 14, 1, false);
            Cells(one.Out<Brep>(0), (8, 1 / 6.0), (2, 1 / 3.0));
            Assert.Equal(new[] { 14 }, one.Out<int>(1));

            // The same face at level -5 (mirrored, capped to 3): fans of 4 × 3 × 3 = 36 triangles,
            // each cell as 36 + 5 pyramids to the cell's centre.
            var three = Host.Solve(new SubdivideFaces(), TwoBoxes(), 3, -5, true);
            Assert.Equal(new[] { 3 }, three.Out<int>(2));
            Cells(three.Out<Brep>(0), (72, 1 / 216.0), (10, 1 / 6.0));

            // Levels keep their indices through the sort: [3, 0] with [2, 1] gives face 0 level 1, face 3 level 2.
            var swapped = Host.Solve(new SubdivideFaces(), TwoBoxes(), new List<int> { 3, 0 }, new List<int> { 2, 1 }, false);
            Assert.Equal(new[] { 0, 3 }, swapped.Out<int>(1));
            Assert.Equal(new[] { 1, 2 }, swapped.Out<int>(2));
            Cells(swapped.Out<Brep>(0), (4, 1 / 24.0), (24, 1 / 72.0), (9, 1 / 6.0));
        }

        [Fact]
        public void SubdivideWithThicknessPlacesSeedsPerLevel()
        {
            // Level 2 of a cube: seeds at 1/4 and 3/4 of the way from each face centre to the
            // body's, no core: 6 slabs of 1/6 and 6 pyramid frusta of 7/6.
            var l2 = Subdivision.SubdividePolyhedronWithThickness(Box(0, 0, 0, 2, 2, 2), 2, 10, false, Tol, false);
            Cells(l2, (6, 1 / 6.0), (6, 7 / 6.0));
            // A negative level is mirrored, a level past the maximum capped (to 1 here).
            Cells(Subdivision.SubdividePolyhedronWithThickness(Box(0, 0, 0, 2, 2, 2), -4, 1, false, Tol, false), (6, 8 / 6.0));
        }

        private class Close : IEqualityComparer<double>
        {
            private readonly double eps;
            public Close(double eps = 1e-9) { this.eps = eps; }
            public bool Equals(double x, double y) => Math.Abs(x - y) < eps;
            public int GetHashCode(double x) => 0;
        }
    }
}

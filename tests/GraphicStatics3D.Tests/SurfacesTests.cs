using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area I: surfaces, extrusions and sweeps, and the AA_Breps and PresetSweep rules they rest on.</summary>
    public class SurfacesTests
    {
        /// <summary>Area of the 64-gon that stands for a circle of radius 1.</summary>
        private static readonly double Circle64 = 32 * Math.Sin(2 * Math.PI / 64);

        /// <summary>A closed solid of this volume whose bounding box runs from z0 to z1.</summary>
        private static void Solid(Brep b, double volume, double z0, double z1, double tol = 1e-9)
        {
            Assert.True(b.IsSolid && b.IsValid);
            Assert.Equal(volume, Host.Volume(b), tol);
            var bb = b.GetBoundingBox(true);
            Assert.Equal(new[] { z0, z1 }, new[] { bb.Min.Z, bb.Max.Z }, new Tol(1e-9));
        }

        /// <summary>The closed polyline through the corners (x0,y0)-(x1,y1) at z, counter-clockwise.</summary>
        private static Curve Rect(double x0, double y0, double x1, double y1, double z = 0) =>
            new Polyline(new[] { new Point3d(x0, y0, z), new Point3d(x1, y0, z), new Point3d(x1, y1, z), new Point3d(x0, y1, z), new Point3d(x0, y0, z) }).ToPolylineCurve();

        private static Brep Face(double x, double y) => Brep.CreatePlanarBreps(Rect(0, 0, x, y), 1e-6)[0];

        /// <summary>A 4 by 3 face with a 1 by 1 hole: area 11.</summary>
        private static Brep Holed() => Brep.CreatePlanarBreps(new[] { Rect(0, 0, 4, 3), Rect(1, 1, 2, 2) }, 1e-6)[0];

        private static readonly Plane YZ = new Plane(Point3d.Origin, new Vector3d(0, 1, 0), new Vector3d(0, 0, 1));

        private static Line Rail(double x, double y, double z, double length) => new Line(new Point3d(x, y, z), new Point3d(x, y, z + length));

        [Fact]
        public void ExtendBoxGrowsEachSideByItsAmount()
        {
            var boxes = new[] { new Box(Plane.WorldXY, new Interval(0, 2), new Interval(0, 3), new Interval(0, 4)),
                                new Box(YZ, new Interval(1, 2), new Interval(1, 2), new Interval(1, 2)) };
            var c = Host.Solve(new ExtendBox(), boxes, 1.0, 2.0, 0.5, -0.5, 0.0, 1.0);
            var b = c.Out<Box>(0);
            Assert.Equal((new Interval(-1, 4), new Interval(-0.5, 2.5), new Interval(0, 5)), (b[0].X, b[0].Y, b[0].Z));
            Assert.Equal((new Interval(0, 4), new Interval(0.5, 1.5), new Interval(1, 3)), (b[1].X, b[1].Y, b[1].Z));
            Assert.Equal(YZ.ZAxis, b[1].Plane.ZAxis);

            // A flat box and a NaN amount are refused with their own messages.
            var flat = Host.Solve(new ExtendBox(), new Box(Plane.WorldXY, new Interval(0, 2), new Interval(0, 3), new Interval(1, 1)));
            Assert.Equal("Invalid input rectangle", flat.Warnings().Single());
            Assert.Empty(flat.Out(0));
            Assert.Equal("Invalid value for the Z1", Host.Solve(new ExtendBox(), boxes[0], null, null, null, null, null, double.NaN).Warnings().Single());
        }

        [Fact]
        public void ExtendSurfaceGrowsTheFaceByTheAmounts()
        {
            var c = Host.Solve(new ExtendSurface(), new[] { Face(2, 3), Face(1, 1) }, 1.0, 2.0, 0.5, -4.0, false);
            var s = c.Out<Brep>(0);
            // U runs along X and V along Y; a negative amount leaves its side as it is.
            var bb = s[0].GetBoundingBox(true);
            Assert.Equal((new Point3d(-1, -0.5, 0), new Point3d(4, 3, 0)), (bb.Min, bb.Max));
            Assert.Equal(17.5, s[0].GetArea(), 12);
            Assert.Equal(4 * 1.5, s[1].GetArea(), 12);
            Assert.Equal("Invalid value for the V0", Host.Solve(new ExtendSurface(), Face(2, 3), null, null, double.NaN).Warnings().Single());
        }

        [Fact]
        public void ExtendExtrusionLengthensThePathAtBothEnds()
        {
            var holed = Extrusion.Create(Rect(0, 0, 4, 3), 1, true);
            holed.AddInnerProfile(Rect(1, 1, 2, 2));
            var e = new[] { Extrusion.Create(Rect(0, 0, 2, 3), 4, true), Extrusion.Create(Rect(0, 0, 1, 1, 5), -2, true), holed };
            var c = Host.Solve(new ExtendExtrusion(), e, 1.0, 2.0);
            var x = c.Out<Extrusion>(0);
            Solid(x[0].ToBrep(), 2 * 3 * 7, -1, 6);
            Solid(x[1].ToBrep(), 5, 2, 7);
            // The hole goes along: 11 × 4.
            Solid(x[2].ToBrep(), 44, -1, 3);
            Assert.Equal("Invalid value for the end", Host.Solve(new ExtendExtrusion(), e[0], null, double.NaN).Warnings().Single());
        }

        [Fact]
        public void OffsetBrepOfABoxByOneIsTheLargerBox()
        {
            var boxes = new[] { new Box(Plane.WorldXY, new Interval(0, 2), new Interval(0, 3), new Interval(0, 4)).ToBrep(),
                                new Box(Plane.WorldXY, new Interval(0, 4), new Interval(0, 4), new Interval(0, 4)).ToBrep() };
            var c = Host.Solve(new OffsetBrep(), boxes, 1.0);
            var b = c.Out<Brep>(0);
            Assert.Equal(2, b.Count);
            Solid(b[0], 4 * 5 * 6, -1, 5);
            Solid(b[1], 6 * 6 * 6, -1, 5);
            // An open face offset as a solid is the slab between the face and its offset.
            Solid(Host.Solve(new OffsetBrep(), Face(2, 3), 2.0, true, true).Out<Brep>(0).Single(), 12, 0, 2);
            Assert.Equal("Invalid input - Offset", Host.Solve(new OffsetBrep(), boxes[0], double.NaN).Warnings().Single());
        }

        [Fact]
        public void OffsetSurfaceGivesAFacePerDistanceOrTheSlabsBetweenThem()
        {
            var faces = Host.Solve(new OffsetSurface(), Face(2, 3), new[] { 2.0, 1.0, 1.0 }, false).Out<Brep>(0);
            Assert.Equal(new[] { 1.0, 2.0 }, faces.Select(f => f.GetBoundingBox(true).Min.Z));
            Assert.All(faces, f => Assert.Equal(6, f.GetArea(), 12));

            var slabs = Host.Solve(new OffsetSurface(), Face(2, 3), new[] { 3.0, 1.0, -1.0 }, true).Out<Brep>(0);
            Assert.Equal(2, slabs.Count);
            Solid(slabs[0], 12, -1, 1);
            Solid(slabs[1], 12, 1, 3);
            // One distance with Solid makes the slab from the face itself.
            Solid(Host.Solve(new OffsetSurface(), Holed(), 2.0, true).Out<Brep>(0).Single(), 22, 0, 2);
            Assert.Equal("Unable to perfrom operation. Check input parameters.", Host.Solve(new OffsetSurface(), Face(2, 3), double.NaN).Warnings().Single());
        }

        [Fact]
        public void SurfaceDomainReadsAndSetsTheIntervals()
        {
            var c = Host.Solve(new SurfaceDomain(), new[] { Face(2, 3), Face(4, 1) }, null);
            var d = c.Out<UVInterval>(1);
            Assert.Equal((new Interval(0, 2), new Interval(0, 3)), (d[0].U, d[0].V));
            Assert.Equal((new Interval(0, 4), new Interval(0, 1)), (d[1].U, d[1].V));

            var set = Host.Solve(new SurfaceDomain(), Face(2, 3), new UVInterval(new Interval(0, 1), new Interval(5, 6)));
            var f = set.Out<Brep>(0).Single().Faces[0];
            Assert.Equal((new Interval(0, 1), new Interval(5, 6)), (f.Domain(0), f.Domain(1)));
            // The domain output is the one read before the change.
            Assert.Equal(new Interval(0, 2), set.Out<UVInterval>(1).Single().U);
        }

        [Fact]
        public void CreateExtrusionIsTheProfileMinusHolesTimesTheRange()
        {
            var c = Host.Solve(new CreateExtrusion(), new[] { Rect(0, 0, 4, 3), Rect(0, 0, 3, 3) }, new[] { Rect(1, 1, 2, 2) }, new Interval(1, 3));
            var e = c.Out<Extrusion>(0);
            Solid(e[0].ToBrep(), 11 * 2, 1, 3);
            Solid(e[1].ToBrep(), 8 * 2, 1, 3);
            Assert.Equal("Input boundary curve is not closed",
                Host.Solve(new CreateExtrusion(), new Polyline(new[] { Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0) }).ToPolylineCurve()).Warnings().Single());
        }
    

        [Fact]
        public void ExtrudeBrepPosNegAndRangeGiveSolidsOfAreaTimesHeight()
        {
            var pn = Host.Solve(new ExtrudeBrep_MinMax(), new[] { Face(2, 3), Holed() }, 1.0, -2.0);
            var e = pn.Out<Extrusion>(0);
            Solid(e[0].ToBrep(), 18, -2, 1);
            Solid(e[1].ToBrep(), 33, -2, 1);
            Assert.Equal(new[] { true, true }, pn.Out<bool>(1));
            var r = Host.Solve(new ExtrudeBrep_Range(), new[] { Face(2, 3), Holed() }, new Interval(1, 3)).Out<Extrusion>(0);
            Solid(r[0].ToBrep(), 12, 1, 3);
            Solid(r[1].ToBrep(), 22, 1, 3);

            var none = Host.Solve(new ExtrudeBrep_MinMax(), Face(2, 3), 0.0, 0.0);
            Assert.Equal("Unable to perform extrusion: Extrusion length is too small", none.Warnings().Single());
            Assert.Equal(new[] { false }, none.Out<bool>(1));
            var box = Host.Solve(new ExtrudeBrep_Range(), new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)).ToBrep(), new Interval(0, 1));
            Assert.Equal("Unable to perform extrusion: Unsuccessfull extraction of curves from the brep", box.Warnings().Single());
        }

        [Fact]
        public void ExtrudeCurvePosNegAndRangeGiveSolidsOfAreaTimesHeight()
        {
            // The extrusion moves its input curve, so each solve gets its own.
            Curve[] Curves() => new Curve[] { Rect(0, 0, 2, 3), new ArcCurve(new Circle(new Plane(new Point3d(0, 0, 1), Vector3d.ZAxis), 1)) };
            var e = Host.Solve(new ExtrudeCurve_MinMax(), Curves(), 1.0, 2.0).Out<Extrusion>(0);
            Solid(e[0].ToBrep(), 18, -2, 1);
            Solid(e[1].ToBrep(), 3 * Circle64, -1, 2);
            var r = Host.Solve(new ExtrudeCurve_Range(), Curves(), new Interval(-1, 1)).Out<Extrusion>(0);
            Solid(r[0].ToBrep(), 12, -1, 1);
            Solid(r[1].ToBrep(), 2 * Circle64, 0, 2);

            var open = new Polyline(new[] { Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0) }).ToPolylineCurve();
            var bad = Host.Solve(new ExtrudeCurve_MinMax(), open);
            Assert.Equal("Unable to perform extrusion: Invalid input curve", bad.Warnings().Single());
            Assert.Equal(new[] { false }, bad.Out<bool>(1));
            Assert.Equal("Unable to perform extrusion: Extrusion length is too small",
                Host.Solve(new ExtrudeCurve_Range(), Rect(0, 0, 2, 3), new Interval(2, 2)).Warnings().Single());
        }

        [Fact]
        public void SweepCircleGivesAClosedPipePerRail()
        {
            var rails = new[] { Rail(0, 0, 0, 5), Rail(3, 0, 0, 2) };
            var b = Host.Solve(new SweepCircle(), rails, new[] { 1.0, 0.5 }, new[] { 0.0, 10.0 }, true, false).Out<Brep>(0);
            Assert.Equal(2, b.Count);
            Solid(b[0], 5 * Circle64, 0, 5);
            Solid(b[1], 2 * 0.25 * Circle64, 0, 2);
        }

        [Fact]
        public void SweepIPNGivesAClosedBeamPerRail()
        {
            var rails = new[] { Rail(0, 0, 0, 5), Rail(3, 0, 0, 2) };
            // No fillets: two flanges 0.12 × 0.008 and a rib 0.012 × 0.284.
            var b = Host.Solve(new SweepIPN(), rails, null, null, null, null, 0.0, 0.0, null, true, false).Out<Brep>(0);
            Assert.Equal(2, b.Count);
            Solid(b[0], 5 * 0.005328, 0, 5, 1e-12);
            Solid(b[1], 2 * 0.005328, 0, 2, 1e-12);
            Assert.Equal(12 + 2, b[0].Faces.Count);
            // Equal fillets add at the rib what they take at the flange tips.
            var f = Host.Solve(new SweepIPN(), rails[0]).Out<Brep>(0).Single();
            Solid(f, 5 * 0.005328, 0, 5, 1e-9);
        }

        [Fact]
        public void SweepPolygonGivesAClosedPrismPerRail()
        {
            var rails = new[] { Rail(0, 0, 0, 5), Rail(3, 0, 0, 2) };
            var b = Host.Solve(new SweepPolygon(), rails, new[] { 4, 6 }, null, null, null, true, false).Out<Brep>(0);
            Solid(b[0], 5 * 2, 0, 5);
            Solid(b[1], 2 * 1.5 * Math.Sqrt(3), 0, 2);
        }

        [Fact]
        public void SweepRectangleGivesAClosedBarPerRail()
        {
            var rails = new[] { Rail(0, 0, 0, 5), Rail(3, 0, 0, 2) };
            var b = Host.Solve(new SweepRectangle(), rails, new[] { 1.0, 2.0 }, 0.5, null, null, true, false).Out<Brep>(0);
            Solid(b[0], 5 * 2, 0, 5);
            Solid(b[1], 2 * 4, 0, 2);
        }

        [Fact]
        public void SweepsInParallelKeepTheRailOrder()
        {
            // Parallel is the default; rail i is i long, so the i-th output must be too.
            var rails = Enumerable.Range(1, 40).Select(i => Rail(0, 0, 0, i)).ToArray();
            var lengths = Enumerable.Range(1, 40).Select(i => (double)i);
            foreach (GH_Component c in new GH_Component[] { new SweepCircle(), new SweepIPN(), new SweepPolygon(), new SweepRectangle() })
                Assert.Equal(lengths, Host.Solve(c, rails).Out<Brep>(0).Select(b => Math.Round(b.GetBoundingBox(true).Max.Z, 9)));
        }

        [Fact]
        public void SweepsFollowBentAndClosedRails()
        {
            Curve Poly(params double[] c) => new Polyline(Enumerable.Range(0, c.Length / 3).Select(i => new Point3d(c[3 * i], c[3 * i + 1], c[3 * i + 2]))).ToPolylineCurve();
            Curve[] Rails() => new[] { Poly(0, 0, 0, 0, 0, 3, 4, 0, 3), Poly(0, 0, 0, 1, 2, 3, 4, 1, 3) };
            double skew = Math.Sqrt(14) + Math.Sqrt(10);
            // Mitred corners keep the volume at area × rail length; a turned circle still meets its end cap.
            var c = Host.Solve(new SweepCircle(), Rails(), 0.2, 7.0, true, false).Out<Brep>(0);
            Solid(c[0], 0.04 * Circle64 * 7, 0, 3.2);
            Assert.True(c[1].IsSolid);
            Assert.Equal(0.04 * Circle64 * skew, Host.Volume(c[1]), 1e-3 * Host.Volume(c[1]));
            var r = Host.Solve(new SweepRectangle(), Rails(), 0.2, 0.1, null, null, true, false).Out<Brep>(0);
            Solid(r[0], 0.08 * 7, 0, 3.2);
            Assert.True(r[1].IsSolid);
            Assert.Equal(0.08 * skew, Host.Volume(r[1]), 1e-12);

            // A closed rail closes the tube on itself: no caps.
            Curve Ring() => Poly(0, 0, 0, 4, 0, 0, 4, 4, 0, 0, 0, 0);
            var ring = Host.Solve(new SweepCircle(), Ring(), 0.2).Out<Brep>(0).Single();
            Assert.True(ring.IsSolid);
            Assert.Equal(64 * 3, ring.Faces.Count);
            Assert.Equal(4 * 3, Host.Solve(new SweepRectangle(), Ring(), 0.2, 0.1).Out<Brep>(0).Single().Faces.Count);

            // Without caps the sweep stays open.
            var open = Host.Solve(new SweepPolygon(), Rail(0, 0, 0, 2), null, null, null, null, false).Out<Brep>(0).Single();
            Assert.False(open.IsSolid);
            Assert.Equal(4, open.Faces.Count);
            Assert.Equal(64, Host.Solve(new SweepCircle(), Rail(0, 0, 0, 2), null, null, false).Out<Brep>(0).Single().Faces.Count);
        }

        [Fact]
        public void SweepSectionsClampTheirMeasures()
        {
            double Area(GH_Component c) => Host.Volume(c.Out<Brep>(0).Single());
            var rail = Rail(0, 0, 0, 1);
            double apothem = Math.Sqrt(0.5) * 0.75;
            var cases = new (GH_Component c, double area)[]
            {
                // Polygon: fewer than 3 sides make 3, negative sides and radius count by size, radius 0 is 1e-4.
                (Host.Solve(new SweepPolygon(), rail, 2, 1.0), 0.75 * Math.Sqrt(3)),
                (Host.Solve(new SweepPolygon(), rail, -6, -1.0), 1.5 * Math.Sqrt(3)),
                (Host.Solve(new SweepPolygon(), rail, 4, 0.0), 2e-8),
                // Rounded corners of 0.2, and a fillet past 0.75 of the apothem clamped to it.
                (Host.Solve(new SweepPolygon(), rail, 4, 1.0, 0.2), 2 - 0.04 * (4 - Circle64)),
                (Host.Solve(new SweepPolygon(), rail, 4, 1.0, 1.0), 2 - apothem * apothem * (4 - Circle64)),
                // Notches: a quarter circle cut from each corner.
                (Host.Solve(new SweepPolygon(), rail, 4, 1.0, -0.2), 2 - 0.04 * Circle64),
                // Rectangle: half sides 1 and 0.5; a fillet or notch past 0.4 of the smaller is clamped to it.
                (Host.Solve(new SweepRectangle(), rail, 1.0, 0.5, 0.3), 2 - 0.04 * (4 - Circle64)),
                (Host.Solve(new SweepRectangle(), rail, 1.0, 0.5, -0.3), 2 - 0.04 * Circle64),
                // Circle: a negative radius counts by size, 0 is 1e-4.
                (Host.Solve(new SweepCircle(), rail, -2.0), 4 * Circle64),
                (Host.Solve(new SweepCircle(), rail, 0.0), 1e-8 * Circle64),
                // IPN: s clamped to b/8 and t to b/4.
                (Host.Solve(new SweepIPN(), rail, 0.12, 0.3, 0.05, 0.05, 0.0, 0.0), 2 * 0.12 * 0.03 + 0.015 * 0.24),
            };
            for (int i = 0; i < cases.Length; i++)
                Assert.True(Math.Abs(cases[i].area - Area(cases[i].c)) <= 1e-9 * cases[i].area, $"case {i}: {cases[i].area} != {Area(cases[i].c)}");
            // r1 clamped to b/4 - s/2 (adds at the rib), r2 to t (takes at the flange tips); the
            // three-point arcs' mid points are rounded (0.292893), so about.
            var ipn = Host.Solve(new SweepIPN(), rail, 0.12, 0.3, 0.012, 0.008, 1.0, 1.0);
            Assert.Equal(0.005328 + (0.024 * 0.024 - 0.008 * 0.008) * (4 - Circle64), Area(ipn), 1e-6);
        }

        [Fact]
        public void ExtrusionAndOffsetRules()
        {
            // Invalid holes are dropped with a remark; an open extrusion has no caps and stays open when extended.
            var open = Host.Solve(new CreateExtrusion(), Rect(0, 0, 4, 3), new Curve[] { Rect(1, 1, 2, 2), new LineCurve(new Point3d(3, 2, 0), new Point3d(3.5, 2, 0)) }, new Interval(0, 2), false);
            Assert.Equal("Some holes were invalid (null, open or not planar) and therefore removed from the list", open.RuntimeMessages(GH_RuntimeMessageLevel.Remark).Single());
            var e = open.Out<Extrusion>(0).Single();
            Assert.False(e.IsSolid);
            Assert.Equal(4 + 4, e.ToBrep().Faces.Count);
            var longer = Host.Solve(new ExtendExtrusion(), e, 1.0, 1.0).Out<Extrusion>(0).Single();
            Assert.False(longer.IsSolid);
            Assert.Equal(-1, longer.GetBoundingBox(true).Min.Z, 12);
            Assert.Equal("Unable to perform extrusion: Extrusion range is too small",
                Host.Solve(new CreateExtrusion(), Rect(0, 0, 4, 3), null, new Interval(1, 1)).Warnings().Single());

            // A negative offset shrinks the box; NaN and repeated distances are dropped.
            Solid(Host.Solve(new OffsetBrep(), new Box(Plane.WorldXY, new Interval(0, 4), new Interval(0, 4), new Interval(0, 4)).ToBrep(), -1.0).Out<Brep>(0).Single(), 8, 1, 3);
            Assert.Equal(new[] { -1.0, 1.0 }, Host.Solve(new OffsetSurface(), Face(2, 3), new[] { 1.0, double.NaN, -1.0, 1.0 + 1e-7 }).Out<Brep>(0).Select(f => f.GetBoundingBox(true).Min.Z));

            // NaN leaves a side of the box as it is; a decreasing domain is refused.
            var box = AA_Breps.ExtendBox(new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)), double.NaN, 1, 1, double.NaN, 0, 0);
            Assert.Equal((new Interval(0, 2), new Interval(-1, 1)), (box.X, box.Y));
            Assert.Equal("Unable to set surface domain",
                Host.Solve(new SurfaceDomain(), Face(2, 3), new UVInterval(new Interval(1, 0), new Interval(0, 1))).Warnings().Single());
        }

        private class Tol : IEqualityComparer<double>
        {
            private readonly double eps;
            public Tol(double eps) { this.eps = eps; }
            public bool Equals(double a, double b) => Math.Abs(a - b) <= eps;
            public int GetHashCode(double a) => 0;
        }
    }
}

/*
 * Checks the point and curve components by solving them through Host.Solve, and calls the
 * AA_Points and AA_Curves rules directly, using small hand-worked geometry. Component tests read
 * each output by its index and read the warnings from the solved component. Rule tests check the
 * boolean result and the out parameters of the static methods. Near compares points to within
 * 1e-9, and Tol does the same for sequences of doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area C: the point and curve components, and the AA_Points and AA_Curves rules they rest on.</summary>
    public class PointsAndCurvesTests
    {
        /// <summary>
        /// Fails when the two points are 1e-9 or more apart, and the message shows both points so a
        /// near miss can be read off.
        /// </summary>
        private static void Near(Point3d expected, Point3d actual) =>
            Assert.True(expected.DistanceTo(actual) < 1e-9, $"expected {expected}, got {actual}");

        /// <summary>
        /// Same check, with the expected point given as coordinates.
        /// </summary>
        private static void Near(double x, double y, double z, Point3d actual) => Near(new Point3d(x, y, z), actual);

        [Fact]
        public void RemoveDuplicatePointsKeepsTheFirstOfEachCluster()
        {
            // With tolerance 0.01, (0,0,0.0001) lies 0.0001 from the origin and (1.005,0,0) lies
            // 0.005 from (1,0,0), so both are duplicates of earlier points.
            var pts = new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 0, 0.0001), new Point3d(1.005, 0, 0) };
            // Inputs are the points and then the tolerance; outputs are the kept points, their
            // indices and the removed indices.
            var c = Host.Solve(new RemoveDuplicatePoints(), pts, 0.01);
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0) }, c.Out<Point3d>(0));
            Assert.Equal(new[] { 0, 1 }, c.Out<int>(1));
            Assert.Equal(new[] { 2, 3 }, c.Out<int>(2));

            // An unwired point list gives a single warning and an empty first output.
            var none = Host.Solve(new RemoveDuplicatePoints(), null, 0.01);
            Assert.Single(none.Warnings());
            Assert.Empty(none.Out(0));
        }

        [Fact]
        public void PullPointsToCurvesFindsTheNearestCurve()
        {
            // A Line wired into the Curve input arrives as a curve, a Circle as an arc curve.
            var curves = new object[] { new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), new Circle(new Plane(new Point3d(5, 5, 0), Vector3d.ZAxis), 1) };
            // (3,2) is 2 from the line but about 2.6 from the circle. (5,7) is 1 from the circle
            // and 7 from the line. (12,0,1) is √5 from the line's end at (10,0,0).
            var pts = new[] { new Point3d(3, 2, 0), new Point3d(5, 7, 0), new Point3d(12, 0, 1) };
            var c = Host.Solve(new PullPointsToCurves(), pts, curves);
            var onCurve = c.Out<Point3d>(0);
            Near(3, 0, 0, onCurve[0]);
            Near(5, 6, 0, onCurve[1]);
            Near(10, 0, 0, onCurve[2]);
            // Output 1 holds the distances, output 2 the index of the chosen curve and output 3
            // the unit tangent at each pulled point.
            var d = c.Out<double>(1);
            Assert.Equal(2, d[0], 12);
            Assert.Equal(1, d[1], 12);
            Assert.Equal(Math.Sqrt(5), d[2], 12);
            Assert.Equal(new[] { 0, 1, 0 }, c.Out<int>(2));
            var t = c.Out<Vector3d>(3);
            // The line runs along +X. The circle turns counterclockwise about Z, so at its top
            // point (5,6) its tangent is -X.
            Assert.Equal(new[] { 1.0, -1.0, 1.0 }, t.Select(v => v.X), new Tol());
            Assert.All(t, v => Assert.Equal(1, v.Length, 12));

            // A zero-length line counts as a bad curve item, so the component warns and outputs
            // nothing.
            var bad = Host.Solve(new PullPointsToCurves(), pts, new Line(new Point3d(1, 1, 1), new Point3d(1, 1, 1)));
            Assert.Equal(new[] { "Invalid input - an item in the list of curves" }, bad.Warnings());
            Assert.Empty(bad.Out(0));
        }

        [Fact]
        public void PullPointsToCurvesChecksItsInputsAndKeepsTheFirstOfEqualCurves()
        {
            var line = new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
            var pts = new List<Point3d> { new Point3d(0.5, 1, 0) };
            // The checks run in this order: the point list, each point, the curve list, then each
            // curve. Each failure names its own input.
            Assert.False(AA_Points.PullPointsToCurves(new List<Point3d>(), new List<Curve> { line }, out string msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - list of points", msg);
            Assert.False(AA_Points.PullPointsToCurves(new List<Point3d> { Point3d.Unset }, new List<Curve> { line }, out msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - an item in the list of points", msg);
            Assert.False(AA_Points.PullPointsToCurves(pts, new List<Curve>(), out msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - list of curves", msg);
            Assert.False(AA_Points.PullPointsToCurves(pts, new List<Curve> { line, null }, out msg, out _, out _, out _, out _));
            Assert.Equal("Invalid input - an item in the list of curves", msg);

            // A point as far from two curves keeps the first one.
            var twin = new LineCurve(new Point3d(0, 2, 0), new Point3d(1, 2, 0));
            // Both lines are exactly 1 from (0.5,1,0); the tie goes to the earlier curve, index 0.
            Assert.True(AA_Points.PullPointsToCurves(pts, new List<Curve> { line, twin }, out _, out var ptsX, out var dist, out var idx, out _));
            Near(0.5, 0, 0, ptsX[0]);
            Assert.Equal(new[] { 1.0 }, dist);
            Assert.Equal(new[] { 0 }, idx);
        }

        [Fact]
        public void ExtendArcAddsTheLengthsAtBothEnds()
        {
            // Radius 2, quarter turn: 1 more at the start is 0.5 rad, π more at the end is π/2 rad.
            var c = Host.Solve(new ExtendArc(), new Arc(Plane.WorldXY, 2, Math.PI / 2), 1.0, Math.PI);
            // Length is π for the quarter turn, plus 1 plus π, which gives 2π+1. The angle is π/2
            // + 0.5 + π/2.
            var arc = c.Out<Arc>(0).Single();
            Assert.Equal(2 * Math.PI + 1, arc.Length, 12);
            Assert.Equal(Math.PI + 0.5, arc.Angle, 12);
            var crv = new ArcCurve(arc);
            // The start turns back 0.5 rad from (2,0), and the end reaches angle π at (-2,0).
            Near(2 * Math.Cos(0.5), -2 * Math.Sin(0.5), 0, crv.PointAtStart);
            Near(-2, 0, 0, crv.PointAtEnd);

            // Unwired ends take their default of 1.
            Assert.Equal(Math.PI + 2, Host.Solve(new ExtendArc(), new Arc(Plane.WorldXY, 2, Math.PI / 2)).Out<Arc>(0)[0].Length, 12);

            // A zero radius makes the arc invalid.
            var zero = Host.Solve(new ExtendArc(), new Arc(Plane.WorldXY, 0, 1), 1.0, 1.0);
            Assert.Equal(new[] { "Invalid input arc" }, zero.Warnings());
            Assert.Empty(zero.Out(0));
            // The component rejects a NaN length with a warning, whereas the AA_Curves rule below
            // treats NaN as leaving that end unchanged.
            var nan = Host.Solve(new ExtendArc(), new Arc(Plane.WorldXY, 1, 1), 1.0, double.NaN);
            Assert.Equal(new[] { "Invalid value for the end" }, nan.Warnings());
        }

        [Fact]
        public void ExtendArcRules()
        {
            // Unit half circle from (1,0) to (-1,0).
            var arc = new Arc(Plane.WorldXY, 1, Math.PI);
            // A negative value shrinks, NaN leaves that end, the sweep stops at a full circle.
            Arc shrunk = AA_Curves.ExtendArc(arc, -Math.PI / 4, double.NaN);
            // On radius 1 a length of -π/4 is -π/4 rad, so the sweep is π - π/4 and the start
            // moves to 45°.
            Assert.Equal(0.75 * Math.PI, shrunk.Angle, 12);
            Near(Math.Cos(Math.PI / 4), Math.Sin(Math.PI / 4), 0, new ArcCurve(shrunk).PointAtStart);
            Near(-1, 0, 0, new ArcCurve(shrunk).PointAtEnd);
            // π + 3 + 3 exceeds 2π, so the sweep is held at a full circle.
            Assert.Equal(2 * Math.PI, AA_Curves.ExtendArc(arc, 3, 3).Angle, 12);
            // The out overload returns false for an unset arc and sets its result to Arc.Unset.
            Assert.False(AA_Curves.ExtendArc(Arc.Unset, 1, 1, out Arc none));
            Assert.True(none == Arc.Unset);
        }

        [Fact]
        public void ExtendRectangleMovesEachSideInItsPlane()
        {
            // Plane at z = 1 turned a quarter: plane (x, y) lies at world (-y, x, 1).
            var plane = new Plane(new Point3d(0, 0, 1), new Vector3d(0, 1, 0), new Vector3d(-1, 0, 0));
            // The four values extend X0, X1, Y0 and Y1 in that order, and a positive value moves a
            // side outward. X becomes 0-1..4+2, and Y becomes 0-0.5..2-1.
            var c = Host.Solve(new ExtendRectangle(), new Rectangle3d(plane, new Interval(0, 4), new Interval(0, 2)), 1.0, 2.0, 0.5, -1.0);
            var r = c.Out<Rectangle3d>(0).Single();
            Assert.Equal(new Interval(-1, 6), r.X);
            Assert.Equal(new Interval(-0.5, 1), r.Y);
            // Plane corner (-1,-0.5) maps to world (0.5,-1,1); the far corner (6,1) maps to
            // (-1,6,1).
            Near(0.5, -1, 1, r.Plane.PointAt(r.X.T0, r.Y.T0, 0));
            Near(-1, 6, 1, r.Plane.PointAt(r.X.T1, r.Y.T1, 0));

            // With only the rectangle wired, each side moves out by 1.
            var byDefault = Host.Solve(new ExtendRectangle(), new Rectangle3d(Plane.WorldXY, new Interval(0, 4), new Interval(0, 2))).Out<Rectangle3d>(0)[0];
            Assert.Equal(new Interval(-1, 5), byDefault.X);
            Assert.Equal(new Interval(-1, 3), byDefault.Y);

            // A Y interval of zero width makes the rectangle invalid.
            var flat = Host.Solve(new ExtendRectangle(), new Rectangle3d(Plane.WorldXY, new Interval(0, 4), new Interval(1, 1)));
            Assert.Equal(new[] { "Invalid input rectangle" }, flat.Warnings());
            Assert.Empty(flat.Out(0));
            // As with the arc component, a NaN value produces a warning that names the side.
            var nan = Host.Solve(new ExtendRectangle(), new Rectangle3d(Plane.WorldXY, new Interval(0, 4), new Interval(0, 2)), 1.0, 1.0, 1.0, double.NaN);
            Assert.Equal(new[] { "Invalid value for the Y1" }, nan.Warnings());
        }

        [Fact]
        public void ExtendRectangleRules()
        {
            var rec = new Rectangle3d(Plane.WorldXY, new Interval(0, 4), new Interval(0, 2));
            // NaN leaves X0 at 0 and Y1 at 2. X1 becomes 4-1 = 3, and Y0 becomes 0-2 = -2.
            Rectangle3d r = AA_Curves.ExtendRectangle(rec, double.NaN, -1, 2, double.NaN);
            Assert.Equal(new Interval(0, 3), r.X);
            Assert.Equal(new Interval(-2, 2), r.Y);
            // On failure the out rectangle comes back unset.
            Assert.False(AA_Curves.ExtendRectangle(Rectangle3d.Unset, 1, 1, 1, 1, out Rectangle3d none));
            Assert.Equal(Interval.Unset, none.X);
        }

        [Fact]
        public void SplitCurveWithPointsCutsAPolylineAtThePointsOnIt()
        {
            // The polyline is 7 long. (4,1) lies on its second leg, (1,0) on its first, and
            // (10,10) is off the curve.
            var crv = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0) });
            var pts = new[] { new Point3d(4, 1, 0), new Point3d(1, 0, 0), new Point3d(10, 10, 0) };
            var segs = Host.Solve(new SplitCurveWithPoints(), crv, pts).Out<Curve>(0);
            // The segments follow the curve, not the order of the points: 1, then 3+1 around the
            // corner, then 2.
            Assert.Equal(new[] { 1.0, 4.0, 2.0 }, segs.Select(s => Math.Round(s.GetLength(), 12)));
            Near(1, 0, 0, segs[0].PointAtEnd);
            Near(4, 1, 0, segs[1].PointAtEnd);
            Near(4, 3, 0, segs[2].PointAtEnd);

            // A zero-length line cannot be split, so the component warns and outputs nothing.
            var bad = Host.Solve(new SplitCurveWithPoints(), new Line(new Point3d(1, 0, 0), new Point3d(1, 0, 0)), pts);
            Assert.Equal(new[] { "Invalid operation. Check input geometry" }, bad.Warnings());
            Assert.Empty(bad.Out(0));
        }

        [Fact]
        public void SplitCurvesWithPointsCutsEachCurveAndPassesTheOthersWhole()
        {
            // The line is 2 long. The arc is a unit half circle centred at (0,5), running from
            // (1,5) to (-1,5) through (0,6). The last line is 3 long.
            var curves = new object[]
            {
                new Line(new Point3d(0, 0, 0), new Point3d(2, 0, 0)),
                new Arc(new Plane(new Point3d(0, 5, 0), Vector3d.ZAxis), 1, Math.PI),
                new Line(new Point3d(0, 10, 0), new Point3d(3, 10, 0)),
            };
            var pts = new[] { new Point3d(1, 0, 0), new Point3d(0, 6, 0) };
            // Inputs are the curves, the points and the distance. Segments come out as one flat
            // list in curve order.
            var segs = Host.Solve(new SplitCurvesWithPoints(), curves, pts, 0.01).Out<Curve>(0);
            Assert.Equal(new[] { 1, 1, Math.PI / 2, Math.PI / 2, 3 }, segs.Select(s => s.GetLength()), new Tol());
            // (0,6,0) is the arc's midpoint, so it splits the arc into two quarter arcs.
            Near(0, 6, 0, segs[2].PointAtEnd);
            Near(-1, 5, 0, segs[3].PointAtEnd);

            // A NaN distance fails the whole operation.
            var nan = Host.Solve(new SplitCurvesWithPoints(), curves, pts, double.NaN);
            Assert.Equal(new[] { "Invalid operation. Check input geometry" }, nan.Warnings());
            Assert.Empty(nan.Out(0));
        }

        [Fact]
        public void SplitCurveRules()
        {
            var line = new LineCurve(new Point3d(0, 0, 0), new Point3d(2, 0, 0));
            // Points farther than the distance, or unset, are ignored: the curve comes back whole.
            Assert.True(AA_Curves.SplitCurve(line, new List<Point3d> { new Point3d(1, 0.1, 0), Point3d.Unset }, 0.05, out var segs));
            Assert.Equal(2, segs.Single().GetLength(), 12);
            // At a distance of 0.2 the same point is close enough, and the line is cut in two.
            Assert.True(AA_Curves.SplitCurve(line, new List<Point3d> { new Point3d(1, 0.1, 0) }, 0.2, out segs));
            Assert.Equal(2, segs.Count);
            // A null curve or an empty point list returns false; the second case leaves the
            // segment list null.
            Assert.False(AA_Curves.SplitCurve(null, new List<Point3d> { new Point3d(1, 0, 0) }, 0.1, out segs));
            Assert.False(AA_Curves.SplitCurve(line, new List<Point3d>(), 0.1, out segs));
            Assert.Null(segs);
            // A curve that cannot be split is dropped from the list, which still succeeds.
            var dot = new LineCurve(new Point3d(5, 5, 5), new Point3d(5, 5, 5));
            // The zero-length curve gives no segments but does not stop the line from being cut at
            // 1.5.
            Assert.True(AA_Curves.SplitCurves(new List<Curve> { dot, line }, new List<Point3d> { new Point3d(1.5, 0, 0) }, 0.1, out segs));
            Assert.Equal(new[] { 1.5, 0.5 }, segs.Select(s => s.GetLength()), new Tol());
            // An empty curve list returns false.
            Assert.False(AA_Curves.SplitCurves(new List<Curve>(), new List<Point3d> { new Point3d(1, 0, 0) }, 0.1, out segs));
        }

        [Fact]
        public void RemoveDuplicatePtsUsingRTreeRules()
        {
            // Spacing 0.8 with tolerance 1: A removes B, but B, once removed, does not remove C.
            var chain = new Point3dList { new Point3d(0, 0, 0), new Point3d(0.8, 0, 0), new Point3d(1.6, 0, 0) };
            // Outputs are the kept points, the kept indices and the removed indices. C is 1.6 from
            // A, so it stays even though it is only 0.8 from B.
            Assert.True(AA_Points.RemoveDuplicatePtsUsingRTree(chain, 1.0, out var kept, out var plus, out var minus));
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(1.6, 0, 0) }, kept);
            Assert.Equal(new[] { 0, 2 }, plus);
            Assert.Equal(new[] { 1 }, minus);

            // A point near two kept points is removed once, and the input list is left as it was.
            var shared = new Point3dList { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(3, 5, 0), new Point3d(1, 0, 0) };
            // (1,0,0) is 1 from both (0,0,0) and (2,0,0), and those two are 2 apart, so both stay.
            Assert.True(AA_Points.RemoveDuplicatePtsUsingRTree(shared, 1.5, out kept, out plus, out minus));
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(3, 5, 0) }, kept);
            Assert.Equal(new[] { 0, 1, 2 }, plus);
            Assert.Equal(new[] { 3 }, minus);
            Assert.Equal(4, shared.Count);

            // An empty list returns false and leaves the kept points null.
            Assert.False(AA_Points.RemoveDuplicatePtsUsingRTree(new Point3dList(), 1.0, out kept, out plus, out minus));
            Assert.Null(kept);
        }

        /// <summary>
        /// Compares doubles to within 1e-9 for the sequence assertions.
        /// </summary>
        private class Tol : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            /// <summary>
            /// A constant hash sends every value to one bucket, so only Equals decides a match.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}

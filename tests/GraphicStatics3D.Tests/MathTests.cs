/*
 * Each test runs a component through Host.Solve, passing its inputs in order, and reads output
 * lists by index with Out<T>, Out and Warnings. Some tests call the AA_Numbers and AA_Booleans
 * static methods directly instead. For the rounding components, output 0 is the nearest value,
 * output 1 the value above and output 2 the value below.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using Xunit;

namespace GraphicStatics3D.Tests
{
    /// <summary>Area A: the math and logic components, and the AA_Numbers and AA_Booleans rules they rest on.</summary>
    public class MathTests
    {
        [Fact]
        public void RoundToIntegerGivesClosestUpAndDown()
        {
            var c = Host.Solve(new RoundToInteger(), new[] { 1.4, 2.5, -1.5 });
            // 2.5 gives 2 and -1.5 gives -2, so halves go to the even neighbour in output 0, while
            // outputs 1 and 2 round up and down.
            Assert.Equal(new[] { 1, 2, -2 }, c.Out<int>(0));
            Assert.Equal(new[] { 2, 3, -1 }, c.Out<int>(1));
            Assert.Equal(new[] { 1, 2, -2 }, c.Out<int>(2));
        }

        [Fact]
        public void RoundToNDecimalsRoundsHalvesToEven()
        {
            var c = Host.Solve(new RoundToNDecimals(), new[] { 1.234, 0.125 }, 2);
            // 0.125 is an exact binary half, and at two decimals it goes to the even 0.12 rather
            // than 0.13.
            Assert.Equal(new[] { 1.23, 0.12 }, c.Out<double>(0));
            Assert.Equal(new[] { 1.24, 0.13 }, c.Out<double>(1));
            Assert.Equal(new[] { 1.23, 0.12 }, c.Out<double>(2));
        }

        [Fact]
        public void RoundToDivisibleIntegerUsesTheStep()
        {
            var c = Host.Solve(new RoundToDivisibleInteger(), new[] { 17.0, 23.0 }, 5);
            // With step 5, 17 lies between 15 and 20 and is nearer 15, while 23 lies between 20
            // and 25 and is nearer 25.
            Assert.Equal(new[] { 15, 25 }, c.Out<int>(0));
            Assert.Equal(new[] { 20, 25 }, c.Out<int>(1));
            Assert.Equal(new[] { 15, 20 }, c.Out<int>(2));
        }

        [Fact]
        public void RoundToDivisibleIntegerTakesANegativeStepAsPositive()
        {
            var c = Host.Solve(new RoundToDivisibleInteger(), new[] { 17.0 }, -5);
            // A step of -5 gives the same 15 that a step of 5 gives.
            Assert.Equal(new[] { 15 }, c.Out<int>(0));
        }

        [Fact]
        public void RoundToDivisibleNumberUsesTheStep()
        {
            var c = Host.Solve(new RoundToDivisibleNumber(), new[] { 1.3, 0.7 }, 0.25);
            // 1.3 lies between 1.25 and 1.5 and is nearer 1.25, while 0.7 lies between 0.5 and
            // 0.75 and is nearer 0.75.
            Assert.Equal(new[] { 1.25, 0.75 }, c.Out<double>(0));
            Assert.Equal(new[] { 1.5, 0.75 }, c.Out<double>(1));
            Assert.Equal(new[] { 1.25, 0.5 }, c.Out<double>(2));
        }

        [Fact]
        public void RoundToDivisibleNumberRaisesAZeroStepToTheDocumentTolerance()
        {
            var c = Host.Solve(new RoundToDivisibleNumber(), new[] { 0.0034 }, 0.0);
            // The expected 0.003 and 0.004 mean the zero step became 0.001; the values are
            // compared to 12 decimals because multiples of it are inexact in floating point.
            Assert.Equal(0.003, c.Out<double>(0)[0], 12);
            Assert.Equal(0.004, c.Out<double>(1)[0], 12);
        }

        [Fact]
        public void SortAndRemoveDuplicateIntegersReportsKeptAndDroppedIndices()
        {
            var c = Host.Solve(new SortAndRemoveDuplicateIntegers(), new[] { 5, 3, 5, 1 }, true, true);
            // From 5, 3, 5, 1, the unique sorted values are 1, 3 and 5.
            Assert.Equal(new[] { 1, 3, 5 }, c.Out<int>(0));
            // Output 1 gives the input index of each kept value: 1 at 3, 3 at 1, and 5 at its
            // first place, 0.
            Assert.Equal(new[] { 3, 1, 0 }, c.Out<int>(1));
            // Output 2 lists dropped indices, here the second 5.
            Assert.Equal(new[] { 2 }, c.Out<int>(2));
        }

        [Fact]
        public void SortAndRemoveDuplicateIntegersEachOptionAlone()
        {
            var sortOnly = Host.Solve(new SortAndRemoveDuplicateIntegers(), new[] { 3, 1, 2 }, true, false);
            Assert.Equal(new[] { 1, 2, 3 }, sortOnly.Out<int>(0));
            // With sorting alone, output 1 is the source index of each sorted value, and nothing
            // is dropped.
            Assert.Equal(new[] { 1, 2, 0 }, sortOnly.Out<int>(1));

            var removeOnly = Host.Solve(new SortAndRemoveDuplicateIntegers(), new[] { 4, 2, 4, 2, 7 }, false, true);
            Assert.Equal(new[] { 4, 2, 7 }, removeOnly.Out<int>(0));
            // Without sorting, the first occurrences keep their input order.
            Assert.Equal(new[] { 0, 1, 4 }, removeOnly.Out<int>(1));
            // The later copies of 4 and 2 at indices 2 and 3 are dropped.
            Assert.Equal(new[] { 2, 3 }, removeOnly.Out<int>(2));

            var neither = Host.Solve(new SortAndRemoveDuplicateIntegers(), new[] { 4, 4 }, false, false);
            Assert.Equal(new[] { 4, 4 }, neither.Out<int>(0));
            // With both options off, the list passes through unchanged with indices 0 to n-1.
            Assert.Equal(new[] { 0, 1 }, neither.Out<int>(1));
        }

        [Fact]
        public void SortAndRemoveDuplicateNumbersWithinTolerance()
        {
            // 2.05 lies within the 0.1 tolerance of 2.0, so it counts as a duplicate and is
            // dropped.
            var c = Host.Solve(new SortAndRemoveDuplicateNubers(), new[] { 2.0, 1.0, 2.05, 0.5 }, true, true, 0.1);
            Assert.Equal(new[] { 0.5, 1.0, 2.0 }, c.Out<double>(0));
            Assert.Equal(new[] { 3, 1, 0 }, c.Out<int>(1));
            Assert.Equal(new[] { 2 }, c.Out<int>(2));
        }

        [Fact]
        public void SortNumbersPairsEqualValuesWithTheirOwnIndices()
        {
            Assert.True(AA_Numbers.SortNumbers(new List<double> { 2, 1, 2, 1 }, 1e-9, out var sorted, out var order));
            Assert.Equal(new double[] { 1, 1, 2, 2 }, sorted);
            // Equal values keep their input order: the 1s from indices 1 and 3, then the 2s from 0
            // and 2.
            Assert.Equal(new[] { 1, 3, 0, 2 }, order);
            // A larger value within the tolerance, placed first, is not taken for the minimum.
            Assert.True(AA_Numbers.SortNumbers(new List<double> { 1.05, 1 }, 0.1, out sorted, out order));
            Assert.Equal(new[] { 1, 1.05 }, sorted);
            Assert.Equal(new[] { 1, 0 }, order);
            // An empty list returns false.
            Assert.False(AA_Numbers.SortNumbers(new List<double>(), 1e-9, out sorted, out order));
            // The empty list also leaves the sorted output null.
            Assert.Null(sorted);
        }

        [Fact]
        public void BooleanToIntegerSplitsIndicesByValue()
        {
            var c = Host.Solve(new BooleanToInteger(), new[] { true, false, true });
            // Output 0 holds the indices of true items, and output 1 those of false items.
            Assert.Equal(new[] { 0, 2 }, c.Out<int>(0));
            Assert.Equal(new[] { 1 }, c.Out<int>(1));
        }

        [Fact]
        public void MultipleGates()
        {
            // The mixed list has two true items and one false item.
            var mixed = new[] { true, false, true };
            Assert.Equal(new[] { false }, Host.Solve(new MultipleGateAND(), mixed).Out<bool>(0));
            Assert.Equal(new[] { true }, Host.Solve(new MultipleGateAND(), new[] { true, true }).Out<bool>(0));
            Assert.Equal(new[] { true }, Host.Solve(new MultipleGateOR(), mixed).Out<bool>(0));
            Assert.Equal(new[] { false }, Host.Solve(new MultipleGateOR(), new[] { false, false }).Out<bool>(0));
            Assert.Equal(new[] { false }, Host.Solve(new MultipleGateNOR(), mixed).Out<bool>(0));
            Assert.Equal(new[] { true }, Host.Solve(new MultipleGateNOR(), new[] { false, false }).Out<bool>(0));
            Assert.Equal(new[] { true }, Host.Solve(new MultipleGateXOR(), mixed).Out<bool>(0));
            Assert.Equal(new[] { false }, Host.Solve(new MultipleGateXOR(), new[] { true, true, true }).Out<bool>(0));
            Assert.Equal(new[] { true }, Host.Solve(new MultipleGateMAJORITY(), mixed).Out<bool>(0));
            Assert.Equal(new[] { false }, Host.Solve(new MultipleGateMAJORITY(), new[] { false, false, true }).Out<bool>(0));
        }

        [Fact]
        public void MultipleGatesGiveNothingForAnEmptyList()
        {
            // No input list is given here.
            var c = Host.Solve(new MultipleGateXOR());
            Assert.Empty(c.Out(0));
            // An empty list yields no output and no warning.
            Assert.Empty(c.Warnings());
        }

        [Fact]
        public void MajorityPassesAnExactHalf()
        {
            // Two true items out of four count as a majority.
            Assert.True(AA_Booleans.Gate_Multiple_Majority(new List<bool> { true, true, false, false }));
            // Two true items out of five do not.
            Assert.False(AA_Booleans.Gate_Multiple_Majority(new List<bool> { true, true, false, false, false }));
        }

        [Fact]
        public void ExtendDomainMovesBothEnds()
        {
            // The start moves down by 1 and the end up by 2, so [0, 1] becomes [-1, 3].
            var c = Host.Solve(new ExtendDomain(), new Interval(0, 1), 1.0, 2.0);
            Assert.Equal(new Interval(-1, 3), c.Out<Interval>(0)[0]);
        }

        [Fact]
        public void ExtendDomainLeavesANaNEndAndWarns()
        {
            // A NaN amount leaves its end where it is, so only the start moves.
            Assert.Equal(new Interval(-1, 1), AA_Numbers.ExtendInterval(new Interval(0, 1), 1, double.NaN));
            var c = Host.Solve(new ExtendDomain(), new Interval(0, 1), double.NaN, 2.0);
            // Through the component, a NaN start is reported as a warning.
            Assert.Equal(new[] { "Invalid value for the start" }, c.Warnings());
            // After that warning, no interval is output.
            Assert.Empty(c.Out(0));
        }

        [Fact]
        public void ExtendDomain2MovesTheFourEnds()
        {
            // The amounts are U start, U end, V start and V end, in that order.
            var c = Host.Solve(new ExtendDomain2(), new UVInterval(new Interval(0, 1), new Interval(0, 2)), 1.0, 2.0, 0.5, 0.0);
            var d = c.Out<UVInterval>(0)[0];
            Assert.Equal(new Interval(-1, 3), d.U);
            // V [0, 2] with 0.5 at the start and 0 at the end becomes [-0.5, 2].
            Assert.Equal(new Interval(-0.5, 2), d.V);
        }
    }
}

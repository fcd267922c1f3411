/*
 * Static helpers for lists of ints and doubles. They average, sort while tracking input positions,
 * drop duplicates or repeated runs within a tolerance, compare values against a number or
 * interval, search, round, remap ranges, wrap values for Grasshopper and widen Rhino intervals.
 * Most methods return a bool that is false for null or empty input, and their out values then stay
 * null, NaN, 0 or -1, so callers must read the bool before using the outputs. The
 * sort-and-deduplicate overloads call the deduplicate method, then the tracking sort, and chain
 * the two index lists so each result maps back to its input position. The comparison methods call
 * TestNumberNaN first and refuse any input containing NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;

using Rhino;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GH_IO;
using GH_IO.Serialization;

using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Canvas.Interaction;
using Grasshopper.Documentation;

namespace GraphicStatics3D
{
    /// <summary>
    /// Holds only static methods and no fields, so no call can affect another; the public
    /// constructor does nothing.
    /// </summary>
    public class AA_Numbers
    {

        #region Methods

        // The calculations numbers are actually imprecise!
        // Comparisons of numbers must be always be done within tolerances!

        // indices, duplicates

        public static bool AverageInteger(List<int> integers, out int average)
        {
            // first check
            average = 0;
            // A null or empty list leaves average at 0 and returns false; since 0 is also a legal
            // average, only the bool tells the two apart.
            if (integers == null || integers.Count < 1) return false;

            // start
            int counter = 0;
            // total and counter are ints, so the final division truncates toward zero: [1, 2]
            // averages to 3 / 2 = 1 and [-1, -2] to -1.
            int total = 0;
            for (int i = 0; i < integers.Count; i++)
            {
                // An int converted to double is never NaN, so the test always passes and every
                // element is counted, exactly as if there were no check.
                double test = Convert.ToDouble(integers[i]);
                TestNumberNaN(test, out bool isNaN);
                if (!isNaN)
                {
                    // The running sum is an int, so a total beyond int range wraps silently in the
                    // default unchecked context before the division.
                    total = total + integers[i];
                    counter = counter + 1;
                }
            }

            // test
            if (counter < 1) return false;
            
            // get average
            average = total / counter;
            return true;
        }

        /// <summary>
        /// Sorts the caller's list in place in ascending order; the only other output is the
        /// success flag, false and untouched for a null or empty list.
        /// </summary>
        public static bool SortIntegers(List<int> integers)
        {
            // first test
            if (integers == null || integers.Count < 1) return false;

            // sort
            integers.Sort();

            // finished
            return true;
        }

        /// <summary>
        /// Sorts a copy, so the caller's list keeps its order; sortedIntegers stays null on null or
        /// empty input.
        /// </summary>
        public static bool SortIntegers(List<int> originalIntegers, out List<int> sortedIntegers)
        {
            // first check and output
            sortedIntegers = null;
            if (originalIntegers == null || originalIntegers.Count < 1) return false;

            // duplicate to new list
            sortedIntegers = new List<int>();
            foreach (var integer in originalIntegers) sortedIntegers.Add(integer);

            // sort new list
            sortedIntegers.Sort();

            // finished
            return true;
        }

        /// <summary>
        /// Selection sort that also reports, for each sorted position, the index the value had in
        /// the input. Each pass takes the smallest remaining value, finds the first unused input
        /// slot holding it, marks that slot NaN in a parallel double list and removes one copy from
        /// the remaining list. Example: [5, 3, 5] gives sorted [3, 5, 5] and newOrder [1, 0, 2], so
        /// equal values keep their input order.
        /// </summary>
        public static bool SortIntegers(List<int> integers, out List<int> sortedNumbers, out List<int> newOrder)
        {
            // first check and output
            newOrder = null;
            sortedNumbers = null;
            if (integers == null || integers.Count < 1) return false;

            // tolerance
            double tolerance = 0.1;

            // prepare
            newOrder = new List<int>();
            // remainingIntegers supplies each pass's minimum and loses exactly one entry per pass,
            // so it shrinks to empty after Count passes.
            List<int> remainingIntegers = new List<int>();
            foreach (var integer in integers) remainingIntegers.Add(integer);
            List<int> sortedIntegers = new List<int>();
            // The slot list is double, not int, so a used slot can be overwritten with NaN; NaN
            // fails both range comparisons below and is never matched again.
            List<double> newIntegers = new List<double>();
            for (int i = 0; i < integers.Count; i++) newIntegers.Add(integers[i]);

            // loop
            for (int i = 0; i < integers.Count; i++)
            {
                // test
                if (remainingIntegers.Count < 1) break;

                // find min integer
                int minInteger = remainingIntegers.Min();
                // Values are appended in the order they are taken as minimums, which makes
                // sortedIntegers ascending.
                sortedIntegers.Add(minInteger);
                int foundIndex = -1;

                // get min index
                for (int j = 0; j < newIntegers.Count; j++)
                {
                    if (newIntegers[j] == double.NaN) continue;

                    double test = newIntegers[j];
                    // Unused slots never hold anything smaller than the current minimum, so
                    // scanning from index 0 finds the earliest unused occurrence of that value.
                    if (minInteger > (test - tolerance) && minInteger < (test + tolerance))
                    {
                        foundIndex = j;

                        // remove found from sorted
                        newIntegers.RemoveAt(foundIndex);

                        // empty the one that needs to stay
                        newIntegers.Insert(foundIndex, double.NaN);

                        // add to index list
                        newOrder.Add(foundIndex);
                        // Stopping at the first match leaves later copies of the same value for
                        // later passes, which is what keeps equal values in input order.
                        break;
                    }
                }

                // adjust index count
                int shift = 0;
                // The flag computed here is true for every real number and false only for NaN, so
                // shift counts the NaN slots, the already used positions, before foundIndex.
                for (int k = 0; k < foundIndex; k++)
                {
                    bool isNaN = newIntegers[k] > 0 || newIntegers[k] < 1;
                    if (!isNaN) shift = shift + 1;
                }
                // Every used slot before foundIndex has already been removed from
                // remainingIntegers, so subtracting them gives this value's position there. In the
                // [5, 3, 5] example the third pass finds index 2 with two used slots before it, so
                // it removes index 0 of remainingIntegers, its last entry.
                int newIndex = foundIndex - shift;

                // subtract
                remainingIntegers.RemoveAt(newIndex);
            }

            // test and output
            if (integers.Count == sortedIntegers.Count && integers.Count == newOrder.Count)
            {
                // Reached only when each input produced one sorted value and one index; the
                // working list is copied into the out list.
                sortedNumbers = new List<int>();
                foreach (var item in sortedIntegers) sortedNumbers.Add(item);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Keeps the first occurrence of each value in input order and records which input
        /// positions were kept (indicesIn) and which were dropped (indicesOut). Example: [4, 2, 4,
        /// 2, 7] gives removed [4, 2, 7], indicesIn [0, 1, 4] and indicesOut [2, 3].
        /// </summary>
        public static bool RemoveDuplicateIntegers(List<int> integers, out List<int> removed, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            removed = null;
            indicesIn =null;
            indicesOut = null;
            if (integers == null || integers.Count < 1) return false;

            // tolerance
            double tolerance = 0.1;

            // prepare
            removed = new List<int>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();
            List<int> remainingIntegers = new List<int>();
            foreach (var integer in integers) remainingIntegers.Add(integer);

            // add first
            removed.Add(remainingIntegers[0]);
            // The first element is always kept, so the loop starts at 1 and each later value is
            // tested only against values already kept.
            indicesIn.Add(0);

            // loop
            for (int i = 1; i < remainingIntegers.Count; i++)
            {
                // break
                if (remainingIntegers.Count < 1) break;

                // test with existing ones
                int test = remainingIntegers[i];
                bool isIn = false;

                // The scan covers the kept values, not every earlier input; with ints and the 0.1
                // band a match means equality, and the scan makes the pass quadratic in the number
                // of distinct values.
                for (int j = 0; j < removed.Count; j++)
                {
                    if (test > removed[j] - tolerance && test < removed[j] + tolerance)
                    {
                        isIn = true;
                        break;
                    }
                }

                // record
                if (isIn)
                {
                    // only index
                    indicesOut.Add(i);
                }
                else
                {
                    removed.Add(test);
                    // Each index lands in exactly one of the two lists, so together they cover 0
                    // to Count - 1 once, which the final check confirms.
                    indicesIn.Add(i);
                }
            }

            // test and output
            if (removed.Count == indicesIn.Count && integers.Count == indicesIn.Count + indicesOut.Count) return true;
            else return false;
        }

        /// <summary>
        /// The same first-occurrence filter without index output; the result keeps input order, so
        /// [3, 1, 3] yields [3, 1]. It returns true for any non-empty list.
        /// </summary>
        public static bool RemoveDuplicateIntegers(List<int> integers, out List<int> removed)
        {
            // first check and output
            removed = null;
            if (integers == null || integers.Count < 1) return false;

            // tolerance
            double tolerance = 0.1;

            // prepare
            removed = new List<int>();
            List<int> remainingIntegers = new List<int>();
            foreach (var integer in integers) remainingIntegers.Add(integer);

            // add first
            removed.Add(remainingIntegers[0]);

            // loop
            for (int i = 1; i < remainingIntegers.Count; i++)
            {
                // break
                if (remainingIntegers.Count < 1) break;

                // test with existing ones
                int test = remainingIntegers[i];
                bool isIn = false;

                // Values are compared with the kept list only, so the order of the input decides
                // which copy survives.
                for (int j = 0; j < removed.Count; j++)
                {
                    if (test > removed[j] - tolerance && test < removed[j] + tolerance)
                    {
                        isIn = true;
                        break;
                    }
                }

                // record
                if (!isIn)
                {
                    removed.Add(test);
                }
            }

            // output
            return true;
        }

        /// <summary>
        /// Sorts the caller's list in place, then replaces its contents with the deduplicated copy,
        /// so the list ends up ascending and distinct: [3, 1, 3, 2] becomes [1, 2, 3].
        /// </summary>
        public static bool SortAndRemoveDuplicateIntegers(List<int> integers)
        {
            // first test
            if (integers == null || integers.Count < 1) return false;

            // sorting
            integers.Sort();

            // convert
            bool result = RemoveDuplicateIntegers(integers, out List<int> output);
            if (!result) return false;

            // output
            integers.Clear();
            // Clearing and refilling keeps the same list instance, so every other reference to it
            // sees the new contents.
            foreach (var item in output) integers.Add(item);
            return true;
        }

        /// <summary>
        /// Builds three views of the input at once: a sorted copy with duplicates, the distinct
        /// values in first-appearance order, and the distinct values sorted. Example: [3, 1, 3]
        /// gives [1, 3, 3], [3, 1] and [1, 3]. Unlike most overloads, the outputs are empty lists
        /// rather than null on null or empty input, and the input list is the last parameter.
        /// </summary>
        public static void SortAndRemoveDuplicateIntegers(out List<int> onlySorted, out List<int> onlyRemoved, out List<int> sortedAndRemoved, List<int> inputIntegers)
        {
            // first check and output
            onlySorted = new List<int>();
            onlyRemoved = new List<int>();
            sortedAndRemoved = new List<int>();
            if (inputIntegers == null || inputIntegers.Count < 1) return;

            // A single value is already sorted and distinct, so it is copied into all three
            // outputs and the method returns.
            if (inputIntegers.Count < 2)
            {
                onlySorted.Add(inputIntegers[0]);
                onlyRemoved.Add(inputIntegers[0]);
                sortedAndRemoved.Add(inputIntegers[0]);
                return;
            }

            // first step
            foreach (var item in inputIntegers) onlySorted.Add(item);
            onlySorted.Sort();

            onlyRemoved.Add(inputIntegers[0]);
            sortedAndRemoved.Add(inputIntegers[0]);
            // onlyRemoved and sortedAndRemoved are filled in step and hold the same values until
            // the final sort reorders only sortedAndRemoved.
            for (int i = 1; i < inputIntegers.Count; i++)
            {
                // Contains compares exact values with a linear scan, so this pass is quadratic in
                // the number of distinct values.
                if (!onlyRemoved.Contains(inputIntegers[i]))
                {
                    onlyRemoved.Add(inputIntegers[i]);
                    sortedAndRemoved.Add(inputIntegers[i]);
                }
            }
            sortedAndRemoved.Sort();
        }

        /// <summary>
        /// Deduplicates first, then sorts the kept values with index tracking, and chains the two
        /// index lists so indicesIn[i] is the input position of result[i]. Example: [4, 2, 4, 7, 2]
        /// keeps [4, 2, 7] at preSortIn [0, 1, 3]; sorting gives [2, 4, 7] with newOrder [1, 0, 2],
        /// so indicesIn is [1, 0, 3], while indicesOut stays [2, 4] in input order.
        /// </summary>
        public static bool SortAndRemoveDuplicateIntegers(List<int> integers, out List<int> result, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            result = null;
            indicesIn = null;
            indicesOut = null;
            if (integers == null || integers.Count < 1) return false;

            // remove duplicates
            bool test1 = RemoveDuplicateIntegers(integers, out List<int> removed, out List<int> preSortIn, out List<int> preSortOut);
            // The order of steps matters: sorting after deduplication makes newOrder index into
            // removed, which lines up position for position with preSortIn.
            if (!test1) return false;

            // sort
            bool test2 = SortIntegers(removed, out List<int> sorted, out List<int> newOrder);
            if (!test2) return false;

            // output
            result = new List<int>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();
            foreach (var integer in sorted) result.Add(integer);
            // newOrder[i] is a position in removed, and preSortIn at that position is the original
            // input index of that value.
            for (int i = 0; i < newOrder.Count; i++) indicesIn.Add(preSortIn[newOrder[i]]);
            foreach (var integer in preSortOut) indicesOut.Add(integer);
            return true;
        }

        /// <summary>
        /// Removes every element equal to testValue from the caller's list in place; it returns
        /// true for any non-empty list, even when nothing matched.
        /// </summary>
        public static bool RemoveCertainInteger(List<int> integers, int testValue)
        {
            // first test and output
            if (integers == null || integers.Count < 1) return false;

            // remove
            for (int i = 0; i < integers.Count; i++)
            {
                if (testValue == integers[i])
                {
                    integers.RemoveAt(i);
                    // Stepping i back re-tests the same position, which now holds the element that
                    // shifted down; without it, adjacent matches such as [2, 2] would leave one
                    // behind.
                    i = i - 1;
                }
            }

            // output
            return true;
        }

        /// <summary>
        /// Collapses runs of equal adjacent values but keeps repeats separated by other values.
        /// Example: [1, 1, 2, 2, 1] gives [1, 2, 1] with indicesIn [0, 2, 4] and indicesOut [1, 3].
        /// </summary>
        public static bool RemoveConsecutiveIntegers(List<int> integers, out List<int> result, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            result = null;
            indicesIn = null;
            indicesOut = null;
            if (integers == null || integers.Count < 1) return false;

            // prepare
            result = new List<int>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();

            // add first
            result.Add(integers[0]);
            indicesIn.Add(0);

            // second check
            if (integers.Count < 2)
            {
                // A single element has no run to collapse, so the output is just that element with
                // index 0.
                return true;
            }

            // loop
            for (int i = 1; i < integers.Count; i++)
            {
                // Each element is compared with its input predecessor, whether or not that
                // predecessor was kept; with exact int equality the two amount to the same thing.
                if (integers[i] == integers[i - 1])
                {
                    indicesOut.Add(i);
                    continue;
                }
                else
                {
                    result.Add(integers[i]);
                    indicesIn.Add(i);
                    continue;

                }
            }

            // test and output
            if (integers.Count == indicesIn.Count + indicesOut.Count && result.Count == indicesIn.Count) return true;
            else return false;
        }

        /// <summary>
        /// Sums every element: any int is greater than 0 or less than 1, so the test passes for
        /// each value. The int sum wraps silently on overflow in the default unchecked context.
        /// </summary>
        public static bool AdditionMultipleIntegers (List<int> integers, out int result)
        {
            // first check and output
            result = 0;
            // result is 0 both after a failed call and for a list that sums to zero, so only the
            // bool tells them apart.
            if (integers == null || integers.Count < 1) return false;

            // math
            result = 0;
            for (int i = 0; i < integers.Count; i++)
            {
                if (integers[i] > 0 || integers[i] < 1) result = result + integers[i];
            }
            return true;
        }

        // numbers, duplicates

        public static bool AverageNumber(List<double> numbers, out double average)
        {
            // first check
            average = double.NaN;
            // average stays NaN on failure, so a skipped bool check shows up as NaN in later
            // arithmetic.
            if (numbers == null || numbers.Count < 1) return false;

            // start
            int counter = 0;
            // When every entry is NaN, counter stays 0 and the call returns false before dividing,
            // leaving average at NaN.
            double total = 0;
            for (int i = 0; i < numbers.Count; i++)
            {
                // NaN entries are skipped rather than spoiling the sum: [2, NaN, 4] averages to 6
                // / 2 = 3. Infinities pass the test and are summed.
                TestNumberNaN(numbers[i], out bool isNaN);
                if (!isNaN)
                {
                    total = total + numbers[i];
                    counter = counter + 1;
                }
            }

            // test
            if (counter < 1) return false;

            // get average
            average = total / counter;
            return true;
        }

        /// <summary>
        /// Sorts the caller's list in place; List&lt;double&gt;.Sort places NaN before every other
        /// value.
        /// </summary>
        public static bool SortNumbers(List<double> numbers)
        {
            // first test
            if (numbers == null || numbers.Count < 1) return false;

            // sort
            numbers.Sort();

            // finished
            return true;
        }

        /// <summary>
        /// Sorts a copy, so the caller's list keeps its order.
        /// </summary>
        public static bool SortNumbers(List<double> originalNumbers, out List<double> sortedNumbers)
        {
            // first check and output
            sortedNumbers = null;
            if (originalNumbers == null || originalNumbers.Count < 1) return false;

            // duplicate to new list
            sortedNumbers = new List<double>();           
            foreach (var number in originalNumbers) sortedNumbers.Add(number);
       
            // sort new list
            sortedNumbers.Sort();

            // finished
            return true;
        }

        /// <summary>
        /// Like the int version, but the caller sets the tolerance. The minimum is matched only to
        /// a slot holding it, so a neighbour within the tolerance keeps its own index.
        /// </summary>
        public static bool SortNumbers(List<double> numbers, double tolerance, out List<double> sortedNumbers, out List<int> newOrder)
        {
            // first check and output
            newOrder = null;
            sortedNumbers = null;
            if (numbers == null || numbers.Count < 1) return false;

            // prepare
            newOrder = new List<int>();
            // Works like the int overload: remainingNumbers supplies each pass's minimum and loses
            // one entry per pass, while newDoubles keeps every input position and marks used ones
            // with NaN.
            List<double> remainingNumbers = new List<double>();
            foreach (var number in numbers) remainingNumbers.Add(number);
            List<double> sortedIntegers = new List<double>();
            List<double> newDoubles = new List<double>();
            for (int i = 0; i < numbers.Count; i++) newDoubles.Add(numbers[i]);


            // loop
            for (int i = 0; i < numbers.Count; i++)
            {
                // break
                if (remainingNumbers.Count < 1) break;

                // find min number
                double minInteger = remainingNumbers.Min();
                // Each pass appends the current minimum, so the collected values come out
                // ascending.
                sortedIntegers.Add(minInteger);
                int foundIndex = -1;

                // get min index
                for (int j = 0; j < newDoubles.Count; j++)
                {
                    if (newDoubles[j] == double.NaN) continue;

                    double test = newDoubles[j];
                    // The first unused slot holding the current minimum gives the source index.
                    // Unused slots hold nothing smaller, so a larger neighbour within the
                    // tolerance is passed over.
                    if (minInteger >= test && minInteger < (test + tolerance))
                    {
                        foundIndex = j;

                        // remove found from sorted
                        newDoubles.RemoveAt(foundIndex);

                        // empty the one that needs to stay
                        newDoubles.Insert(foundIndex, double.NaN);

                        // add to index list
                        newOrder.Add(foundIndex);
                        // Stopping at the first match leaves later equal values for later passes,
                        // so ties keep their input order.
                        break;
                    }
                }

                // adjust index count
                int shift = 0;
                for (int k = 0; k < foundIndex; k++)
                {
                    // True for every real number and false only for NaN, so shift counts the used
                    // slots before foundIndex.
                    bool isNaN = newDoubles[k] > 0 || newDoubles[k] < 1;
                    if (!isNaN) shift = shift + 1;
                }
                // Example with tolerance 0.1: [0.5, 0.52, 0.1] first finds 0.1 at index 2 with no
                // used slots before it; then 0.5 at index 0, since 0.52 is not at or below 0.5;
                // then 0.52 at index 1 with one used slot before it, which maps to index 0 of
                // remainingNumbers. newOrder is [2, 0, 1].
                int newIndex = foundIndex - shift;

                // subtract
                remainingNumbers.RemoveAt(newIndex);
            }

            // test and output
            if (numbers.Count == sortedIntegers.Count && numbers.Count == newOrder.Count)
            {
                // Reached only when each input produced one value and one index; the working list
                // is copied out.
                sortedNumbers = new List<double>();
                foreach (var item in sortedIntegers) sortedNumbers.Add(item);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Tolerance version of the first-occurrence filter: a value is dropped when it lies
        /// strictly within tolerance of any value already kept. Only kept values are compared, so
        /// chains are not merged: [0, 0.08, 0.16] with tolerance 0.1 keeps 0, drops 0.08 and keeps
        /// 0.16.
        /// </summary>
        public static bool RemoveDuplicateNumbers(List<double> numbers, double tolerance, out List<double> removed, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            removed = null;
            indicesIn = null;
            indicesOut = null;
            if (numbers == null || numbers.Count < 1) return false;

            // prepare
            removed = new List<double>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();
            List<double> remainingNumbers = new List<double> ();
            foreach (var number in numbers) remainingNumbers.Add(number);

            // add first
            removed.Add(remainingNumbers[0]);
            indicesIn.Add(0);

            // loop
            for (int i = 1; i < remainingNumbers.Count; i++)
            {
                // break
                if (remainingNumbers.Count < 1) break;

                // test with existing ones
                double test = remainingNumbers[i];
                bool isIn = false;

                for (int j = 0; j < removed.Count; j++)
                {
                    // NaN fails both comparisons, so a NaN is never taken as a duplicate and every
                    // NaN is kept; a tolerance of zero or less makes the open band empty, so every
                    // value is kept.
                    if (test > removed[j] - tolerance && test < removed[j] + tolerance)
                    {
                        isIn = true;
                        break;
                    }
                }

                // record
                if (isIn)
                {
                    // only index
                    indicesOut.Add(i);
                }
                else
                {
                    // A kept value becomes a reference for all later elements, so which copy of a
                    // cluster survives depends on input order.
                    removed.Add(test);
                    indicesIn.Add(i);
                }
            }

            // test and output
            if (removed.Count == indicesIn.Count && numbers.Count == indicesIn.Count + indicesOut.Count) return true;
            else return false;
        }

        /// <summary>
        /// The same filter without index output; it returns true for any non-empty list.
        /// </summary>
        public static bool RemoveDuplicateNumbers(List<double> numbers, double tolerance, out List<double> removed)
        {
            // first check and output
            removed = null;
            if (numbers == null || numbers.Count < 1) return false;

            // prepare
            removed = new List<double>();
            List<double> remainingIntegers = new List<double>();
            foreach (var integer in numbers) remainingIntegers.Add(integer);

            // add first
            removed.Add(remainingIntegers[0]);

            // loop
            for (int i = 1; i < remainingIntegers.Count; i++)
            {
                // break
                if (remainingIntegers.Count < 1) break;

                // test with existing ones
                double test = remainingIntegers[i];
                bool isIn = false;

                for (int j = 0; j < removed.Count; j++)
                {
                    // The band is open: a value exactly tolerance away is kept, so with tolerance
                    // 1 a value of 3 survives next to a kept 2.
                    if (test > removed[j] - tolerance && test < removed[j] + tolerance)
                    {
                        isIn = true;
                        break;
                    }
                }

                // record
                if (!isIn)
                {
                    removed.Add(test);
                }
            }

            // output
            return true;
        }

        /// <summary>
        /// Sorts the caller's list in place, then replaces it with the filtered copy. After
        /// sorting, each kept value is the smallest of its cluster: [0.3, 0.05, 0, 0.12] with
        /// tolerance 0.1 sorts to [0, 0.05, 0.12, 0.3] and keeps [0, 0.12, 0.3].
        /// </summary>
        public static bool SortAndRemoveDuplicateNumbers(List<double> numbers, double tolerance)
        {
            // first test
            if (numbers == null || numbers.Count < 1) return false;

            // sorting
            numbers.Sort();

            // convert
            bool result = RemoveDuplicateNumbers(numbers, tolerance, out List<double> output);
            if (!result) return false;

            // output
            numbers.Clear();
            // Refilling instead of reassigning keeps the caller's list instance.
            foreach (var item in output) numbers.Add(item);
            return true;
        }

        /// <summary>
        /// Double counterpart of the three-view overload, with the input list as the first
        /// parameter. Distinctness here is exact equality through Contains, with no tolerance, so
        /// 0.1 and 0.1000001 both count as distinct.
        /// </summary>
        public static void SortAndRemoveDuplicateNumbers(List<double> inputNumbers, out List<double> onlySorted, out List<double> onlyRemoved, out List<double> sortedAndRemoved)
        {
            // first check and output
            onlySorted = new List<double> ();
            onlyRemoved = new List<double> ();
            sortedAndRemoved = new List<double> ();
            if (inputNumbers == null || inputNumbers.Count < 1) return;

            // A single value is copied into all three outputs.
            if (inputNumbers.Count < 2)
            {
                if (inputNumbers[0] != double.NaN)
                {
                    onlySorted.Add(inputNumbers[0]);
                    onlyRemoved.Add(inputNumbers[0]);
                    sortedAndRemoved.Add(inputNumbers[0]);
                }
                return;
            }

            // first step
            foreach (var item in inputNumbers) if(item != double.NaN) onlySorted.Add(item);
            // onlySorted keeps duplicates and is sorted on its own, apart from the distinct lists.
            onlySorted.Sort();

            // Both distinct lists are seeded with the first input and grow in first-appearance
            // order; only sortedAndRemoved is sorted at the end.
            onlyRemoved.Add(inputNumbers[0]);
            sortedAndRemoved.Add(inputNumbers[0]);
            for (int i = 1; i < inputNumbers.Count; i++)
            {
                // List.Contains scans linearly and compares with double.Equals, so only identical
                // values count as already present.
                if (!onlyRemoved.Contains(inputNumbers[i]))
                {
                    onlyRemoved.Add(inputNumbers[i]);
                    sortedAndRemoved.Add(inputNumbers[i]);
                }
            }
            sortedAndRemoved.Sort();
        }

        /// <summary>
        /// Tolerance version of the dedupe-then-sort chain. Example with tolerance 0.1: [0.5, 0.2,
        /// 0.52, 0.05] keeps [0.5, 0.2, 0.05] at [0, 1, 3] and drops index 2; sorting gives [0.05,
        /// 0.2, 0.5] with newOrder [2, 1, 0], so indicesIn is [3, 1, 0] and indicesOut is [2].
        /// </summary>
        public static bool SortAndRemoveDuplicateNumbers(List<double> numbers, double tolerance, out List<double> result, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            result = null;
            indicesIn = null;
            indicesOut = null;
            if (numbers == null || numbers.Count < 1) return false;

            // remove duplicates
            bool test1 = RemoveDuplicateNumbers(numbers, tolerance, out List<double> removed, out List<int> preSortIn, out List<int> preSortOut);
            if (!test1) return false;

            // sort
            bool test2 = SortNumbers(removed, tolerance, out List<double> sorted, out List<int> newOrder);
            if (!test2) return false;

            // output
            result = new List<double>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();
            foreach (var number in sorted) result.Add(number);
            // newOrder[i] is a position in removed, and preSortIn at that position is the original
            // input index.
            for (int i = 0; i < newOrder.Count; i++) indicesIn.Add(preSortIn[newOrder[i]]);
            foreach (var integer in preSortOut) indicesOut.Add(integer);
            return true;
        }

        /// <summary>
        /// Removes in place every value strictly within tolerance of testValue: with testValue 2
        /// and tolerance 0.5, [1.5, 2.4, 2.5, 3] becomes [1.5, 2.5, 3], because both band ends are
        /// excluded.
        /// </summary>
        public static bool RemoveCertainNumber(List<double> numbers, double testValue, double tolerance)
        {
            // first test and output
            if (numbers == null || numbers.Count < 1) return false;

            // remove
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] > testValue - tolerance && numbers[i] < testValue + tolerance)
                {
                    numbers.RemoveAt(i);
                    // Stepping back re-tests the index that the next element has just shifted
                    // into.
                    i = i - 1;
                }
            }

            // output
            return true;
        }

        /// <summary>
        /// Drops each value lying strictly within tolerance of its input predecessor, whether or
        /// not that predecessor was kept. Slow drift therefore collapses: [0, 0.08, 0.16, 0.24]
        /// with tolerance 0.1 keeps only 0, since each step is 0.08.
        /// </summary>
        public static bool RemoveConsecutiveNumbers(List<double> numbers, double tolerance, out List<double> result, out List<int> indicesIn, out List<int> indicesOut)
        {
            // first check and output
            result = null;
            indicesIn = null;
            indicesOut = null;
            if (numbers == null || numbers.Count < 1) return false;

            // prepare
            result = new List<double>();
            indicesIn = new List<int>();
            indicesOut = new List<int>();

            // add first
            result.Add(numbers[0]);
            indicesIn.Add(0);

            // second check
            if(numbers.Count < 2)
            {
                return true;
            }
            
            // loop
            for (int i = 1; i < numbers.Count; i++)
            {
                // NaN fails both comparisons, so a NaN and the element right after it are always
                // kept.
                if (numbers[i] > numbers[i - 1] - tolerance && numbers[i] < numbers[i - 1] + tolerance)
                {
                    indicesOut.Add(i);
                    continue;
                }
                else
                {
                    result.Add(numbers[i]);
                    indicesIn.Add(i);
                    continue;

                }
            }

            // test and output
            if (numbers.Count == indicesIn.Count + indicesOut.Count && result.Count == indicesIn.Count) return true;
            else return false;
        }

        /// <summary>
        /// Sums the entries but skips NaN, because the test is false only for NaN; infinities are
        /// added. [1, NaN, 2] sums to 3.
        /// </summary>
        public static bool AdditionMultipleNumbers(List<double> numbers, out double result)
        {
            // first check and output
            result = 0;
            // A list of only NaN entries returns true with result 0, the same output as a failed
            // call except for the bool.
            if (numbers == null || numbers.Count < 1) return false;

            // math
            result = 0;
            for(int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] > 0 || numbers[i] < 1) result = result + numbers[i];
            }
            return true;
        }

        // range, rebouding

        public static double RemapNumber(double inputNumber, Interval source, Interval target)
        {
            // The offset from source T0 is scaled by the ratio of target length to source length
            // and then shifted to target T0. Example: 5 from [0, 10] to [100, 200] gives 5 * 100 /
            // 10 + 100 = 150. Reversed intervals flip the direction, values outside the source
            // extrapolate, and a zero-length source divides by zero, giving infinity or NaN.
            double result = ((inputNumber - source[0]) * (target[1] - target[0]) / (source[1] - source[0])) + target[0];
            return result;
        }

        /// <summary>
        /// Same formula as the overload above, but a NaN input is refused with result NaN and
        /// false; every other input returns true.
        /// </summary>
        public static bool RemapNumber(double inputNumber, Interval source, Interval target, out double result)
        {
            // first test and output
            result = double.NaN;
            // True for every real number and false only for NaN.
            bool test = inputNumber > 0 || inputNumber < 1;
            if (!test) return false;

            // remap
            double remap = ((inputNumber - source[0]) * (target[1] - target[0]) / (source[1] - source[0])) + target[0];
            result = remap;
            return true;
        }

        /// <summary>
        /// Maps each value through RemapNumber and skips NaN entries. The result can therefore be
        /// shorter than the input, with later values moved to earlier positions; the call then
        /// returns false, but result still holds the mapped values.
        /// </summary>
        public static bool RemapNumbers(List<double> numbers, Interval source, Interval target, out List<double> result)
        {
            // first test and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            result = new List<double>();
            foreach (var num in numbers)
            {
                bool test = RemapNumber(num, source, target, out double remap);
                if (test) result.Add(remap);
            }

            // test and output
            if (numbers.Count == result.Count) return true;
            else return false;
        }

        /// <summary>
        /// Uses the list's own range as the source, so the smallest value maps to target T0 and the
        /// largest to T1: [2, 4, 6] onto [0, 1] gives [0, 0.5, 1]. When all values are equal the
        /// source has zero length and each result is 0 / 0, which is NaN, yet the call still
        /// returns true.
        /// </summary>
        public static bool RemapNumbers( List<double> numbers, Interval target, out List<double> result)
        {
            // first test and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;           

            // start
            result = new List<double>();
            // Built from Min to Max, the source is never decreasing, so the mapping keeps the
            // input order when the target is increasing.
            Interval source = new Interval(numbers.Min(), numbers.Max());
            foreach (var num in numbers)
            {
                bool test = RemapNumber(num, source, target, out double remap);
                if (test) result.Add(remap);
            }

            // test and output
            if (numbers.Count == result.Count) return true;
            else return false;
        }

        // smaller, equal, larger

        public static bool SmallerEqualLargerIntegers(List<int> integers, int testValue, out int smaller, out int equal, out int larger)
        {
            // first check and output
            smaller = 0;
            equal = 0;
            larger = 0;
            // For ints the three comparisons together cover every value, so invalids stays 0 and
            // any non-empty list returns true.
            var invalids = 0;
            if (integers == null || integers.Count < 1) return false;

            // count
            foreach (var item in integers)
            {
                // Comparisons are exact: [1, 3, 3, 5] against 3 gives smaller 1, equal 2 and
                // larger 1.
                var num = Convert.ToDouble(item);
                if (num < testValue) smaller = smaller + 1;
                else if (num == testValue) equal = equal + 1;
                else if (num > testValue) larger = larger + 1;
                else invalids++;
            }

            // test
            if (invalids > 0) return false;
            else return true;
        }

        public static bool SmallerEqualLargerNumbers(List<double> numbers, double testValue, double tolerance, out int smaller, out int equal, out int larger)
        {
            // first check and output
            smaller = 0;
            equal = 0;
            larger = 0;
            // invalids counts values that match none of the three tests, which happens only for
            // NaN; one NaN makes the call return false, after all counts have been taken.
            var invalids = 0;
            if (numbers == null || numbers.Count < 1) return false;

            // count
            foreach (var num in numbers)
            {
                // The smaller test runs first and uses no tolerance, so only values from testValue
                // up to just below testValue + tolerance count as equal. With testValue 5 and
                // tolerance 0.1, 4.95 is smaller, 5 and 5.05 are equal and 5.2 is larger.
                if (num < testValue) smaller = smaller + 1;
                else if (num > testValue - tolerance && num < testValue + tolerance) equal = equal + 1;
                else if (num > testValue) larger = larger + 1;
                else invalids++;
            }

            // test
            if (invalids > 0) return false;
            else return true;
        }

        /// <summary>
        /// Every real number, the infinities included, is greater than 0 or less than 1, and every
        /// comparison with NaN is false, so the test fails only for NaN.
        /// </summary>
        public static void TestNumberNaN(double number, out bool isNaN)
        {
            // first test
            bool test = number > 0 || number < 1;
            if (!test) isNaN = true;
            else isNaN = false;

            return;
        }

        /// <summary>
        /// Returns false only for null or empty input; the answer itself comes through hasNaN,
        /// which the comparison methods read after their own empty-list guard.
        /// </summary>
        public static bool TestNumberNaN(List<double> numbers, out bool hasNaN)
        {
            // first check and output
            hasNaN = false;
            if (numbers == null || numbers.Count < 1) return false;

            // test
            int count = 0;
            for (int i = 0; i < numbers.Count; i++)
            {
                bool test = numbers[i] > 0 || numbers[i] < 1;
                if (!test) count++;
            }

            // output
            if (count > 0) hasNaN = true;
            else hasNaN = false;
            return true;
        }

        /// <summary>
        /// Also records the positions of NaN entries; indicesNaN is an empty list, not null, when a
        /// non-empty list has none.
        /// </summary>
        public static bool TestNumberNaN(List<double> numbers, out bool hasNaN, out List<int> indicesNaN)
        {
            // first check and output
            hasNaN = false;
            indicesNaN = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test
            int count = 0;
            indicesNaN = new List<int>();
            for (int i = 0; i < numbers.Count; i++)
            {
                bool test = numbers[i] > 0 || numbers[i] < 1;
                if (!test)
                {
                    count++;
                    indicesNaN.Add(i);
                }
            }

            // output
            if (count > 0) hasNaN = true;
            else hasNaN = false;
            return true;
        }

        /// <summary>
        /// Produces one flag per input, in input order. A NaN test value or any NaN in the list
        /// refuses the whole call and leaves result null.
        /// </summary>
        public static bool SmallerThan(List<double> numbers, double testNum, out List<bool> result)
        {
            // first check and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            // Only hasNaN is read here; the bool return needs no check because null and empty
            // lists were already refused above.
            if (test2) return false;

            // test
            result = new List<bool>();
            foreach (var num in numbers)
            {
                // Strict comparison: a value equal to testNum gets false.
                if (num < testNum) result.Add(true);
                else result.Add(false);
            }
            return true;
        }

        /// <summary>
        /// Splits the input indices in two; together the lists cover every index once, in ascending
        /// order. With [1, 5, 3] and testNum 3, smaller is [0] and notSmaller is [1, 2].
        /// </summary>
        public static bool SmallerThan(List<double> numbers, double testNum, out List<int> smaller, out List<int> notSmaller)
        {
            // first check
            smaller = null;
            notSmaller = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            if (test2) return false;

            // start
            smaller = new List<int>();
            notSmaller = new List<int>();
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] < testNum) smaller.Add(i);
                else notSmaller.Add(i);
            }
            return true;
        }

        /// <summary>
        /// Mirror of SmallerThan with a strict greater-than, so a value equal to testNum gets
        /// false.
        /// </summary>
        public static bool LargerThan(List<double> numbers, double testNum, out List<bool> result)
        {
            // first check and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            if (test2) return false;

            // test
            result = new List<bool>();
            foreach (var num in numbers)
            {
                if (num > testNum) result.Add(true);
                else result.Add(false);
            }
            return true;
        }

        /// <summary>
        /// smaller receives the indices of values strictly greater than testNum and notSmaller
        /// receives the rest: [1, 5, 3] against 3 gives [1] and [0, 2].
        /// </summary>
        public static bool LargerThan(List<double> numbers, double testNum, out List<int> smaller, out List<int> notSmaller)
        {
            // first check and output
            smaller = null;
            notSmaller = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            if (test2) return false;

            // start
            smaller = new List<int>();
            notSmaller = new List<int>();
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] > testNum) smaller.Add(i);
                else notSmaller.Add(i);
            }
            return true;
        }

        /// <summary>
        /// Equality within an open band: a value exactly tolerance away gets false, and a tolerance
        /// of zero or less marks every value false.
        /// </summary>
        public static bool EqualTo(List<double> numbers, double testNum, double tolerance, out List<bool> result)
        {
            // first check and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            if (test2) return false;

            // test
            result = new List<bool>();
            foreach (var num in numbers)
            {
                // With testNum 2.5 and tolerance 0.5, values of 2 and 3 both fall outside, because
                // both band ends are excluded.
                if (num > testNum - tolerance && num < testNum + tolerance) result.Add(true);
                else result.Add(false);
            }
            return true;
        }

        /// <summary>
        /// smaller receives the indices inside the band and notSmaller the rest: [2, 2.5, 3]
        /// against 2.5 with tolerance 0.5 gives [1] and [0, 2].
        /// </summary>
        public static bool EqualTo(List<double> numbers, double testNum, double tolerance, out List<int> smaller, out List<int> notSmaller)
        {
            // first check and output
            smaller = null;
            notSmaller = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test number
            TestNumberNaN(testNum, out bool test1);
            if (test1) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test2);
            if (test2) return false;

            // start
            smaller = new List<int>();
            notSmaller = new List<int>();
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] > testNum - tolerance && numbers[i] < testNum + tolerance) smaller.Add(i);
                else notSmaller.Add(i);
            }
            return true;
        }

        /// <summary>
        /// Reversed intervals are accepted, since Min and Max are used and the length check takes
        /// the absolute value; intervals shorter than 1e-12 are refused. Each bound is widened by
        /// tolerance and compared strictly, so with [2, 5] and tolerance 0.5, 1.6 and 5.4 count as
        /// inside while 5.5 does not.
        /// </summary>
        public static bool WithinInterval(List<double> numbers, Interval testIntv, double tolerance, out List<bool> result)
        {
            // first check and output
            result = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test interval
            if (double.IsNaN(testIntv.T0) || double.IsNaN(testIntv.T1) || Math.Abs(testIntv.Length) < 1e-12) return false;

            // test min and max
            TestNumberNaN(testIntv.Min, out bool test1);
            TestNumberNaN(testIntv.Max, out bool test2);

            // test if any number NaN
            TestNumberNaN(numbers, out bool test3);
            if (test1 || test2 || test3) return false;

            // start
            result = new List<bool>();
            foreach (var num in numbers)
            {
                if (num > testIntv.Min - tolerance && num < testIntv.Max + tolerance) result.Add(true);
                else result.Add(false);
            }
            return true;
        }

        /// <summary>
        /// Index version of the same band test: inside and notInside together list every index
        /// once, in ascending order.
        /// </summary>
        public static bool WithinInterval(List<double> numbers, Interval testIntv, double tolerance, out List<int> inside, out List<int> notInside)
        {
            // first check and output
            inside = null;
            notInside = null;
            if (numbers == null || numbers.Count < 1) return false;

            // test interval
            if (double.IsNaN(testIntv.T0) || double.IsNaN(testIntv.T1) || Math.Abs(testIntv.Length) < 1e-12) return false;

            // test min and max
            TestNumberNaN(testIntv.Min, out bool test1);
            TestNumberNaN(testIntv.Max, out bool test2);

            // test if any number NaN
            TestNumberNaN(numbers, out bool test3);
            if (test1 || test2 || test3) return false;

            // test if any number NaN
            TestNumberNaN(numbers, out bool test4);
            if (test4) return false;

            // start
            inside = new List<int>();
            notInside = new List<int>();
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] > testIntv.Min - tolerance && numbers[i] < testIntv.Max + tolerance) inside.Add(i);
                else notInside.Add(i);
            }
            return true;
        }

        // search

        public static bool IntegerInList(List<int> integers, int testValue, out List<int> indices)
        {
            // first test
            indices = null;
            if (integers == null || integers.Count < 1) return false;

            // start
            indices = new List<int>();
            // Collects every position that holds testValue, in ascending order.
            for (int i = 0; i < integers.Count; i++) if (testValue == integers[i]) indices.Add(i);

            // output
            if (indices.Count < 1)
            {
                // Reset to null, so a false result never carries an empty list.
                indices = null;
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Stops at the first match; firstIndex stays -1 and the call returns false when the value
        /// is absent or the list is null or empty.
        /// </summary>
        public static bool IntegerInList(List<int> integers, int testValue, out int firstIndex)
        {
            // first test
            firstIndex = -1;
            if (integers == null || integers.Count < 1) return false;

            // start
            for (int i = 0; i < integers.Count; i++) if (testValue == integers[i])
                {
                    firstIndex = i;
                    break;
                }

            // output
            if (firstIndex < 0) return false;
            else return true;
        }

        /// <summary>
        /// testValue matches an element lying strictly within tolerance of it, so with tolerance
        /// 0.5 the value 2 matches 1.6 and 2.4 but not 2.5; a NaN on either side never matches.
        /// </summary>
        public static bool NumberInList(List<double> numbers, double testValue, double tolerance, out List<int> indices)
        {
            // first test
            indices = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            indices = new List<int>();
            for (int i = 0; i < numbers.Count; i++) if (testValue > numbers[i] - tolerance && testValue < numbers[i] + tolerance) indices.Add(i);

            // output
            if (indices.Count < 1)
            {
                // Reset to null, so a false result never carries an empty list.
                indices = null;
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Returns the lowest index in the band, which need not be the closest value: with
        /// tolerance 0.5, searching [2.4, 2.0] for 2 gives 0.
        /// </summary>
        public static bool NumberInList(List<double> numbers, double testValue, double tolerance, out int firstIndex)
        {
            // first test
            firstIndex = -1;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            for (int i = 0; i < numbers.Count; i++) if (testValue > numbers[i] - tolerance && testValue < numbers[i] + tolerance)
                {
                    firstIndex = i;
                    break;
                }

            // output
            if (firstIndex < 0) return false;
            else return true;
        }

        // rounding

        public static void RoundToInteger(double number, out int numberClosest, out int numberUp, out int numberDn)
        {
            // to nearest integer
            numberClosest = Convert.ToInt32(number);

            // round up
            numberUp = Convert.ToInt32(Math.Ceiling(number));

            // round down
            numberDn = Convert.ToInt32(Math.Floor(number));
        }

        /// <summary>
        /// Convert.ToInt32 on a double rounds half to even, so 2.5 gives 2 and 3.5 gives 4, while
        /// Ceiling and Floor give the neighbours: -2.5 yields closest -2, up -2 and down -3. A NaN
        /// or a value beyond int range makes Convert.ToInt32 throw OverflowException, which ends
        /// the whole call.
        /// </summary>
        public static bool RoundToInteger(List<double> numbers, out List<int> numbersClosest, out List<int> numbersUp, out List<int> numbersDn)
        {
            // first check and output
            numbersClosest = null;
            numbersUp = null;
            numbersDn = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            numbersClosest = new List<int>();
            numbersUp = new List<int>();
            numbersDn = new List<int>();
            foreach (var num in numbers)
            {
                // to nearest integer
                int numClosest = Convert.ToInt32(num);

                // round up
                int numUp = Convert.ToInt32(Math.Ceiling(num));

                // round down
                int numDn = Convert.ToInt32(Math.Floor(num));

                // The three lists stay parallel to the input, with one entry per value.
                numbersClosest.Add(numClosest);
                numbersUp.Add(numUp);
                numbersDn.Add(numDn);
            }            
            return true;
        }

        /// <summary>
        /// Scales by ten to the power of decimals, rounds in three ways, then scales back. Example:
        /// 0.125 with 2 decimals scales to 12.5; Convert.ToInt64 rounds half to even to 12, so
        /// closest is 0.12, up 0.13 and down 0.12. A decimal tie that binary doubles cannot store
        /// exactly follows the stored value instead.
        /// </summary>
        public static void RoundToDecimals(double number, int decimals, out double numberClosest, out double numberUp, out double numberDn)
        {
            // test
            if (decimals < 0) decimals = 0;
            // The loop sets 1 on its first pass and multiplies by 10 on each of the remaining
            // passes, one per decimal, so 2 decimals gives 100; beyond 9 decimals the int product
            // leaves int range and wraps in the default unchecked context.
            int multiplyer = 1;
            for (int i = 0; i < decimals + 1; i++)
            {
                if (i == 0) multiplyer = 1;
                else multiplyer = multiplyer * 10;
            }
            double numTest = number * multiplyer;

            // to nearest integer
            numberClosest = Convert.ToInt64(numTest);

            // round up
            numberUp = Math.Ceiling(numTest);

            // round down
            numberDn = Math.Floor(numTest);

            // numberClosest holds the Int64 result widened to double, so this division is
            // floating-point, not integer.
            numberClosest = numberClosest / multiplyer;
            numberUp = numberUp / multiplyer;
            numberDn = numberDn / multiplyer;
        }

        /// <summary>
        /// List version of the same rounding. It does not clamp decimals, but a negative count
        /// gives the loop no passes, so the multiplier stays 1 and acts like 0 decimals.
        /// </summary>
        public static bool RoundToDecimals(List<double> numbers, int decimals, out List<double> numbersClosest, out List<double> numbersUp, out List<double> numbersDn)
        {
            // first check and output
            numbersClosest = null;
            numbersUp = null;
            numbersDn = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            numbersClosest = new List<double>();
            numbersUp = new List<double>();
            numbersDn = new List<double>();
            int multiplyer = 1;
            for (int i = 0; i < decimals + 1; i++)
            {
                if (i == 0) multiplyer = 1;
                else multiplyer = multiplyer * 10;
            }
            foreach (var num in numbers)
            {
                // test
                double numberClosest = double.NaN;
                double numberUp = double.NaN;
                double numberDn = double.NaN;
                // Convert.ToInt64 throws for NaN or a scaled value beyond long range, so one such
                // value ends the whole call.
                double numTest = num * multiplyer;

                // to nearest integer
                numberClosest = Convert.ToInt64(numTest);

                // round up
                numberUp = Math.Ceiling(numTest);

                // round down
                numberDn = Math.Floor(numTest);

                numberClosest = numberClosest / multiplyer;
                numberUp = numberUp / multiplyer;
                numberDn = numberDn / multiplyer;

                numbersClosest.Add(numberClosest);
                numbersUp.Add(numberUp);
                numbersDn.Add(numberDn);
            }
            return true;
        }

        /// <summary>
        /// Rounds to multiples of divInteger by dividing, rounding to whole numbers and multiplying
        /// back. Example: 17 with divisor 5 gives 3.4, so closest 15, up 20 and down 15; 12.5 gives
        /// 2.5, which rounds half to even to 2, so closest is 10. A divisor of 0 becomes 1 and a
        /// negative one is made positive.
        /// </summary>
        public static void RoundToDivisibleInteger(double number, int divInteger, out int numberClosest, out int numberUp, out int numberDn)
        {
            // test
            if (divInteger < 0) divInteger = Math.Abs(divInteger);
            if (divInteger < 1) divInteger = 1;

            // divide
            double divided = number / divInteger;         

            // round
            RoundToInteger(divided, out int numClosestNew, out int numUpNew, out int numDnNew);

            // multiply
            numberClosest = numClosestNew * divInteger;
            numberUp = numUpNew * divInteger;
            numberDn = numDnNew * divInteger;
        }

        /// <summary>
        /// List version: the divisor is normalized once before the loop, and each value goes
        /// through RoundToInteger as in the single-value overload.
        /// </summary>
        public static bool RoundToDivisibleInteger(List<double> numbers, int divInteger, out List<int> numbersClosest, out List<int> numbersUp, out List<int> numbersDn)
        {
            // first check and output
            numbersClosest = null;
            numbersUp = null; 
            numbersDn = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            numbersClosest = new List<int>();
            numbersUp = new List<int>();
            numbersDn = new List<int>();

            if (divInteger < 0) divInteger = Math.Abs(divInteger);
            if (divInteger < 1) divInteger = 1;
            foreach (var num in numbers)
            {
                // divide
                double divided = num / divInteger;

                // round
                RoundToInteger(divided, out int numClosestNew, out int numUpNew, out int numDnNew);

                // multiply
                int numberClosest = numClosestNew * divInteger;
                int numberUp = numUpNew * divInteger;
                int numberDn = numDnNew * divInteger;

                numbersClosest.Add(numberClosest);
                numbersUp.Add(numberUp);
                numbersDn.Add(numberDn);
            }
            return true;
        }

        /// <summary>
        /// Double-divisor version: a negative divisor is made positive and one below the active
        /// document's absolute tolerance is raised to it. Example: 0.7 with divisor 0.25 gives 2.8,
        /// so closest 0.75, up 0.75 and down 0.5.
        /// </summary>
        public static void RoundToDivisibleNumber(double number, double divNumber, out double numberClosest, out double numberUp, out double numberDn)
        {
            // test
            if (divNumber < 0) divNumber = Math.Abs(divNumber);
            // The minimum comes from RhinoDoc.ActiveDoc, so the result depends on which document
            // is active at the time of the call.
            if (divNumber < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) divNumber = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;

            // divide
            double divided = number / divNumber;

            // round
            RoundToInteger(divided, out int numClosestNew, out int numUpNew, out int numDnNew);

            // multiply
            numberClosest = divNumber * Convert.ToDouble(numClosestNew);
            numberUp = divNumber * Convert.ToDouble(numUpNew);
            numberDn = divNumber * Convert.ToDouble(numDnNew);
        }

        /// <summary>
        /// List version: the divisor is normalized once against the active document's tolerance
        /// before the loop.
        /// </summary>
        public static bool RoundToDivisibleNumber(List<double> numbers, double divNumber, out List<double> numbersClosest, out List<double> numbersUp, out List<double> numbersDn)
        {
            // first check and output
            numbersClosest = null;
            numbersUp = null;
            numbersDn = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            numbersClosest = new List<double>();
            numbersUp = new List<double>();
            numbersDn = new List<double>();

            if (divNumber < 0) divNumber = Math.Abs(divNumber);
            if (divNumber < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) divNumber = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            foreach (var num in numbers)
            {
                // divide
                double divided = num / divNumber;

                // round
                RoundToInteger(divided, out int numClosestNew, out int numUpNew, out int numDnNew);

                // multiply
                double numberClosest = divNumber * Convert.ToDouble(numClosestNew);
                double numberUp = divNumber * Convert.ToDouble(numUpNew);
                double numberDn = divNumber * Convert.ToDouble(numDnNew);

                numbersClosest.Add(numberClosest);
                numbersUp.Add(numberUp);
                numbersDn.Add(numberDn);
            }
            return true;
        }

        /// <summary>
        /// Converts a list of standard integers to list of Grasshopper integers.<para></para>
        /// 
        /// Input:<para></para>
        /// List of standard integers.<para></para>
        /// 
        /// Output:<para></para>
        /// List of Grasshopper integers
        /// Returns false if there was an error.<para></para>
        /// </summary>
        public static bool ConvertToGHIntegers(List<int> integers, out List<GH_Integer> ghIntegers)
        {
            // first check and output
            ghIntegers = null;
            if (integers == null || integers.Count < 1) return false;

            // start
            ghIntegers = new List<GH_Integer>();
            // Each value is wrapped in a new GH_Integer in order, so output index i matches input
            // index i.
            foreach (var integer in integers) ghIntegers.Add(new GH_Integer(integer));

            // test and output
            if (integers.Count == ghIntegers.Count) return true;
            else return false;
        }

        /// <summary>
        /// Converts a list of standard numbers to list of Grasshopper Numbers.<para></para>
        /// 
        /// Input:<para></para>
        /// List of standard numbers.<para></para>
        /// 
        /// Output:<para></para>
        /// List of Grasshopper Numbers
        /// Returns false if there was an error.<para></para>
        /// </summary>
        public static bool ConvertToGHNumbers(List<double> numbers, out List<GH_Number> ghNumbers)
        {
            // first check and output
            ghNumbers = null;
            if (numbers == null || numbers.Count < 1) return false;

            // start
            ghNumbers = new List<GH_Number>();
            // Each value is wrapped in a new GH_Number in order, so output index i matches input
            // index i.
            foreach (var number in numbers) ghNumbers.Add(new GH_Number(number));

            // test and output
            if (numbers.Count == ghNumbers.Count) return true;
            else return false;
        }

        /// <summary>
        /// Extends start and end of an exsiting domain by additive factors.<para></para>
        /// 
        /// Input:<para></para>
        /// [Interval] interval: Original domain.<para></para>
        /// [double] start: Offset to start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] end: Offset to end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// </summary>
        public static Interval ExtendInterval(Interval interval, double start, double end)
        {
            // first test and output
            if (!interval.IsValid || interval == Interval.Unset)
            {
                // An invalid or unset interval returns Interval.Unset rather than a partly
                // extended copy.
                return Interval.Unset;
            }

            // start
            Interval neInterval = new Interval(interval);
            // Interval is a struct, so neInterval is an independent copy and the caller's interval
            // stays as it was. Example: [0, 10] with start 2 and end 3 gives [-2, 13]; for a
            // decreasing interval such as [10, 0] the same start moves T0 to 8, toward T1.
            if (!double.IsNaN(start))
            {
                neInterval.T0 = neInterval.T0 - start;
            }
            if (!double.IsNaN(end))
            {
                neInterval.T1 = neInterval.T1 + end;
            }

            // output
            return neInterval;
        }

        /// <summary>
        /// Extends start and end of an exsiting domain by additive factors.<para></para>
        /// 
        /// Input:<para></para>
        /// [Interval] interval: Original domain.<para></para>
        /// [double] start: Offset to start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] end: Offset to end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [Interval] newInterval: New extended domain.<para></para>
        /// </summary>		
        public static bool ExtendInterval(Interval interval, double start, double end, out Interval newInterval)
        {
            // first test and output
            newInterval = Interval.Unset;
            if (!interval.IsValid || interval == Interval.Unset)
            {
                return false;
            }

            // start
            newInterval = new Interval(interval);
            // Each end is adjusted as stored, T0 by subtraction and T1 by addition, so the
            // direction of the interval decides whether a positive offset lengthens or shortens
            // it.
            if (!double.IsNaN(start))
            {
                newInterval.T0 = newInterval.T0 - start;
            }
            if (!double.IsNaN(end))
            {
                newInterval.T1 = newInterval.T1 + end;
            }

            // output
            return true;
        }

        /// <summary>
        /// Extends start and end of an exsiting UV domain by additive factors.<para></para>
        /// 
        /// Input:<para></para>
        /// [UVInterval] uvInterval: Original domain.<para></para>
        /// [double] uStart: Offset to U start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] uEnd: Offset to U end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] vStart: Offset to V start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] vEnd: Offset to V end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// 
        /// Output:<para></para>
        /// [UVInterval] Extended UV interval.<para></para>
        /// </summary>	
        public static UVInterval ExtendIntervalUV(UVInterval uvInterval, double uStart, double uEnd, double vStart, double vEnd)
        {
            // first test and output
            if (!uvInterval.IsValid || uvInterval.U == Interval.Unset || !uvInterval.U.IsValid
                || uvInterval.V == Interval.Unset || !uvInterval.V.IsValid )
            {
                // Any invalid or unset component yields a pair of unset intervals instead of a
                // partial result.
                return new UVInterval(Interval.Unset, Interval.Unset);
            }

            // start
            UVInterval newUVInterval = new UVInterval(uvInterval.U, uvInterval.V);
            // Each of the four ends moves on its own, U0 and V0 by subtraction and U1 and V1 by
            // addition: with U of [0, 1], a uStart and uEnd of 0.5 give [-0.5, 1.5].
            if (!double.IsNaN(uStart))
            {
                newUVInterval.U0 = newUVInterval.U0 - uStart;
            }
            if (!double.IsNaN(uEnd))
            {
                newUVInterval.U1 = newUVInterval.U1 + uEnd;
            }
            if (!double.IsNaN(vStart))
            {
                newUVInterval.V0 = newUVInterval.V0 - vStart;
            }
            if (!double.IsNaN(vEnd))
            {
                newUVInterval.V1 = newUVInterval.V1 + vEnd;
            }

            // output
            return  newUVInterval;
        }

        /// <summary>
        /// Extends start and end of an exsiting UV domain by additive factors.<para></para>
        /// 
        /// Input:<para></para>
        /// [UVInterval] uvInterval: Original domain.<para></para>
        /// [double] uStart: Offset to U start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] uEnd: Offset to U end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] vStart: Offset to V start of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>
        /// [double] vEnd: Offset to V end of domain.<para></para>
        /// Input positive value to offset outwards.<para></para>
        /// Input negative value to offset inwards.<para></para>
        /// Set NaN to leave unchanged.<para></para>	
        /// 
        /// Output:<para></para>
        /// [UVInterval] newUVInterval: Extended UV interval.<para></para>
        /// </summary>	
        public static bool ExtendIntervalUV(UVInterval uvInterval, double uStart, double uEnd, double vStart, double vEnd, out UVInterval newUVInterval)
        {
            // first test and output
            newUVInterval = new UVInterval(Interval.Unset, Interval.Unset);
            if (!uvInterval.IsValid || uvInterval.U == Interval.Unset || !uvInterval.U.IsValid
                || uvInterval.V == Interval.Unset || !uvInterval.V.IsValid )
            {
                // On failure the out value stays a pair of unset intervals, so a caller that skips
                // the bool still gets unset domains.
                return false;
            }

            // start
            newUVInterval = new UVInterval(uvInterval.U, uvInterval.V);
            // The result is built from the input's U and V and then changed, so the input
            // UVInterval stays as it was passed in.
            if (!double.IsNaN(uStart))
            {
                newUVInterval.U0 = newUVInterval.U0 - uStart;
            }
            if (!double.IsNaN(uEnd))
            {
                newUVInterval.U1 = newUVInterval.U1 + uEnd;
            }
            if (!double.IsNaN(vStart))
            {
                newUVInterval.V0 = newUVInterval.V0 - vStart;
            }
            if (!double.IsNaN(vEnd))
            {
                newUVInterval.V1 = newUVInterval.V1 + vEnd;
            }

            // output
            return true;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public AA_Numbers()
        {
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Math
{
    /// <summary>
    /// Statistical functions
    /// </summary>
    public class ExcelFunctions
    {
        /// <summary>
        /// Returns a list of tuples of the form (value, serial number, percentile)
        /// </summary>
        /// <param name="list">List of values on which to compute the percentile</param>
        /// <returns>List of 3-vals (value, serial number, percentile) in order of increasing percentile (decreasing serial number)</returns>
        public static List<PersistableTuple<double, int, double>> PercentileRank(List<double> list)
        {
            // This sorts the caller's list in place.
            list.Sort();

            List<PersistableTuple<double, int, double>> rank = new List<PersistableTuple<double, int, double>>();
            int serialNumber = list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                // Serial numbers count down from Count, so the smallest value gets Count and the
                // largest gets 1. The list is already sorted here, so Percentile is told not to
                // sort it again.
                rank.Add(new PersistableTuple<double,int,double>(list[i], serialNumber--, Percentile(list, list[i], false)));
            }
            // Reordering by serial number puts the largest value first.
            rank.Sort(delegate(PersistableTuple<double, int, double> a, PersistableTuple<double, int, double> b)
                      { return System.Math.Sign(a.Item2 - b.Item2); });

            return rank;
        }

        /// <summary>
        /// Returns a list of tuples of the form (percentile, value)
        /// </summary>
        /// <param name="list">List of values on which to compute hte percentile</param>
        /// <returns>List of (percentile, value) tuples in order of increasing percentile</returns>
        public static List< PersistableTuple<double, double> > Percentile(List<double> list)
        {
            // This sorts the caller's list in place as well.
            list.Sort();

            List<PersistableTuple<double, double>> rank = new List<PersistableTuple<double, double>>();
            for (int i = 0; i < list.Count; i++)
            {
                rank.Add(new PersistableTuple<double, double>(Percentile(list, list[i],false),list[i]));
            }
            // The comparer orders by value (Item2). Because values were added in sorted order, the
            // percentile order is unchanged.
            rank.Sort(delegate(PersistableTuple<double, double> a, PersistableTuple<double, double> b)
            { return System.Math.Sign(a.Item2 - b.Item2); });

            return rank;
        }
       
        /// <summary>
        /// Returns a list of tuples of the form (value, serial number, percentile)
        /// </summary>
        /// <param name="list">List of values on which to compute the percentile</param>
        /// <returns>List of sorted tuples of (value, serial number, percentile) tuples in order of increasing percentile (decreasing serial number)</returns>
        public static PersistableTuple<double, int>[] Rank(List<double> list)
        {
            PersistableTuple<double, int>[] rank = new PersistableTuple<double, int>[list.Count];
            // The sort and the reverse together give descending order, so rank 1 is the largest
            // value. Equal values still get distinct consecutive ranks.
            list.Sort();
            list.Reverse();
            int nextRank = 1;
            for (int x = 0; x < list.Count; x++)
            {
                rank[x] = new PersistableTuple<double, int>(list[x], nextRank++);
            }
            return rank;
        }

        /// <summary>
        /// Estimates the percentile that the value val lies at within the data set identified by (data)
        /// </summary>
        /// <param name="data">List of values on which to estimate the percentile</param>
        /// <param name="val">Value whose percentile to estimate</param>
        public static double Percentile(List<double> data, double val, bool sort = true)
        {
            // Leave the sort on unless data is already ascending, because Bounds relies on sorted
            // order.
            if (sort)
            {
                data.Sort();
            }

            // Count - 1 is the divisor below, so data must hold at least two values. An empty list
            // throws here on data[0].
            if (val < data[0])
                return 0;

            if (val > data[data.Count - 1])
                return 1;

            // Values equal to the minimum or maximum also reach here, because the checks above are
            // strict.
            int[] bounds = Bounds(data, 0, data.Count - 1, val);

            int lower_index = bounds[0];
            int upper_index = bounds[1];

            if (val == data[lower_index])
            {
                // The rank is scaled to 0..1 by Count - 1. Example: for {1,3,5}, the value 3 sits
                // at index 1, giving 0.5.
                return (double)lower_index / (double)(data.Count - 1);
            }
            if (val == data[upper_index])
            {
                return (lower_index + 1) / (double)(data.Count - 1);
            }

            // This interpolates linearly between the neighbours. Example: for {1,3,5} and the
            // value 4, the bounds are [1,2], giving (1 + 0.5) / 2 = 0.75.
            return (lower_index + (val - data[lower_index]) / (data[upper_index] - data[lower_index])) / (data.Count - 1);
        }

        /// <summary>
        /// Recursive function which finds adjacent integer boundaries between which the value val lies
        /// </summary>
        /// <param name="data">A sorted list of values.</param>
        /// <param name="val">Value for which to search</param>
        /// <returns>An integer array of size 2.  [0] is the index with a value just lower than val and [1] is the index with a value just greater than val</returns>
        static int[] Bounds(List<double> data, int lower, int upper, double val)
        {
            // Stops when the two indices are adjacent or equal. The search keeps data[lower] < val <=
            // data[upper] for values strictly inside the range.
            if (upper <= lower + 1)
                return new int[] { lower, upper };

            // Ties go to the lower half, so the upper index is the first element that is at least
            // val.
            int mid = (int)((lower + upper) / 2);

            if (val <= data[mid])
                return Bounds(data, lower, mid, val);
            else
                return Bounds(data, mid, upper, val);
        }
    }
}

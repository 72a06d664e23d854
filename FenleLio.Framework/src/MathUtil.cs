namespace FenleLio.Framework
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a utility class of math helpers and extention methods for IEnumerable.
    /// </summary>
    public static class MathUtil
    {
        #region Extension methods via IEnumerable

        /// <summary>
        /// Extension method that provides the ability to slice an IEnumberable . . .
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="starti"></param>
        /// <param name="endi"></param>
        /// <returns></returns>
        public static IEnumerable<T> Slice<T>(this IEnumerable<T> x, int starti, int endi)
        {
            if (x == null)
            {
                // The generator body starts only on first enumeration, so these argument checks
                // throw then, not when Slice is called.
                throw new NullReferenceException("x argument must not be null");
            }

            if (starti < 0)
            {
                throw new IndexOutOfRangeException("Slice start index must be greater than or equal to zero.");
            }

            if (endi < starti)
            {
                throw new ArgumentException("End slice index must be greater than or equal to start slice index", "endi");
            }

            int position = 0;
            var iter = x.GetEnumerator();

            while (iter.MoveNext())
            {
                if (starti <= position && position <= endi)
                {
                    yield return iter.Current;
                }

                position++;
            }

            // After the loop, position is the last valid index; for an empty source it is -1.
            position--;

            // The range checks run after all items in range have been yielded. A caller sees
            // partial output before the exception, and a caller that stops early never triggers
            // these checks.
            if (starti > position)
            {
                throw new IndexOutOfRangeException("Start slice index specified is out of range");
            }

            if (endi > position)
            {
                throw new IndexOutOfRangeException("End slice index specified is out of range");
            }
        }//public static IEnumerable<T> Slice

        /// <summary>
        /// Provides the ability to manipulate every item in a list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public static IEnumerable<double> ManipList(IEnumerable<double> list, RealValuedFunction func)
        {
            List<double> result = new List<double>();
            foreach (double val in list)
            {
                result.Add(func(val));
            }
            return result;
        }//public static IEnumerable<double> ManipList

        #endregion
                

        /// <summary>
        /// An effective zero for double variables.
        /// </summary>
        private static double _effZero = 1E-12;
        private static double _negEffZero = -1E-12;

        /// <summary>
        /// Determines if the number is close enough to zero to be treated
        /// as zero.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool IsZero(this double d)
        {
            // The tolerance is absolute (plus or minus 1E-12), so it does not scale with the
            // magnitude of the values being compared.
            return (d <= _effZero && d >= _negEffZero);
        }//public static bool IsZero

        /// <summary>
        /// Determines if the number is far enough from zero not to be treated
        /// as zero.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool IsNotZero(this double d)
        {
            return (d > _effZero || d < _negEffZero);
        }//public static bool IsNotZero


        /// <summary>
        /// Returns the value that may be use used to determine if a value
        /// may be considered as zero.
        /// </summary>
        public static double EffZero { get { return _effZero; } }

        /// <summary>
        /// Pi, and two Pi (one turn in radians).
        /// </summary>
        public const double PI = Math.PI;
        public const double TwoPi = 2.0 * Math.PI;

        /// <summary>
        /// Converts the degrees to radians.
        /// </summary>
        /// <remarks>
        /// Converts the incoming value in units of degrees to a value in units
        /// of radians.
        /// </remarks>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static double DegreesToRadians(this double degrees)
        {
            return degrees * Math.PI / 180.0;
        }//public static double DegreesToRadians
        /// <summary>
        /// Converts the radians to degrees.
        /// </summary>
        /// <remarks>
        /// Converts the incoming value in units of radians to a value in units
        /// of degrees.
        /// </remarks>
        /// <param name="radians"></param>
        /// <returns></returns>
        public static double RadiansToDegrees(this double radians)
        {
            return 180.0 * radians / Math.PI;
        }//public static double RadiansToDegrees

        /// <summary>
        /// Converts a list of degree values to radians.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IList<double> DegreesToRadians(IList<double> data)
        {
            IList<double> ret = new List<double>();
            foreach (double value in data)
            {
                ret.Add(DegreesToRadians(value));
            }
            return ret;
        }//public static void DegreesToRadians

        /// <summary>
        /// Converts a list of radian values to degrees.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IList<double> RadiansToDegrees(IList<double> data)
        {
            IList<double> ret = new List<double>();
            foreach (double value in data)
            {
                ret.Add(RadiansToDegrees(value));
            }
            return ret;
        }//public static void RadiansToDegrees
        
        
        /// <summary>
        /// Fits a value to a range that repeats in a circular fashion.
        /// </summary>
        /// <param name="value">The value to fit to the cyclic range.</param>
        /// <param name="min">The minimum value of the range.</param>
        /// <param name="max">The maximum value of the range.</param>
        /// <returns></returns>
        public static double FitToCircularRange(double value, double min, double max)
        {
            double scale = max - min;
            if (scale < 0.0)
                throw new ArgumentOutOfRangeException("The max must be less than the min.");
            // A value equal to both bounds, which only happens when min and max are effectively
            // equal, is returned before the loops. Otherwise, with a zero scale, the single point
            // min is returned.
            if (IsZero(max - value) && IsZero(min - value))
                return value;
            if (scale == 0.0)
                return min;

            // The interval is closed at both ends, so min and max are each left unchanged.
            // Correcting a far-away value takes one step per period.
            while (value < min)
                value += scale;
            while (value > max)
                value -= scale;

            return value;
        }//public static double FitToCircularRange

        /// <summary>
        /// Normalizes the value to the range of [minValue, minValue + 2*PI).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <returns></returns>
        public static double NormalizeToCircularRange(this double value, double minValue)
        {
            // The interval is half-open, so minValue + 2*PI maps to minValue.
            double maxValue = minValue + (2.0 * Math.PI);

            while (value < minValue)
                value += (2.0 * Math.PI);

            while (value >= maxValue)
                value -= (2.0 * Math.PI);

            return value;
        }//public static double NormalizeToCircularRange


        /// <summary>
        /// Calculates the next power of two that is greater than or equal to the passed value.
        /// </summary>
        /// <returns></returns>
        public static int NextPowerOfTwo(int v)
        {
            // Smears the highest set bit into every lower bit, then adds one. For example, 37
            // becomes 36, then 63, then 64, and 64 stays 64. Inputs above 2^30 overflow to
            // int.MinValue. Negative inputs other than int.MinValue give 0, while int.MinValue
            // gives int.MinValue.
            if (v == 0) return 1;

            // Decrement by 1
            v--;
            // Do some math
            v |= v >> 1;
            v |= v >> 2;
            v |= v >> 4;
            v |= v >> 8;
            v |= v >> 16;
            // Increment by 1
            v++;

            return v;
        }//public static int NextPowerOfTwo

        /// <summary>
        /// Finds the maximum value in the incoming set of numbers.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Max(IEnumerable<double> x)
        {
            // An empty sequence returns double.MinValue rather than throwing, and NaN items are
            // never selected.
            double ret = double.MinValue;
            foreach (double item in x)
            {
                if (item > ret)
                {
                    ret = item;
                }
            }
            return ret;
        }//public static double Max

        /// <summary>
        /// Finds the maximum absolute value in the incoming set of numbers.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double MaxAbs(IEnumerable<double> x)
        {
            // An empty sequence returns 0.
            double ret = 0.0;
            foreach (double item in x)
            {
                if (Math.Abs(item) > ret)
                {
                    ret = Math.Abs(item);
                }
            }
            return ret;
        }//public static double MaxAbs

        /// <summary>
        /// Calculates the maximum value in the incoming list.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Max(IList<double> x)
        {
            int index = 0;
            return Max(x, out index);
        }//public static double Max

        /// <summary>
        /// Calculates the maxium value in the incoming list.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="index">The index of the maximum value.</param>
        /// <returns></returns>
        public static double Max(IList<double> x, out int index)
        {
            if (x == null || x.Count == 0)
            {
                throw new ArgumentException("The list is empty");
            }

            double ret = x[0];
            index = 0;
            // The first maximum wins on ties, because the comparison is strict.
            for (int i = 0; i < x.Count; i++)
            {
                if (x[i] > ret)
                {
                    ret = x[i];
                    index = i;
                }
            }
            return ret;
        }//public static double Max


        public static double Min(IList<double> x, out int index)
        {
            if (x == null || x.Count == 0)
            {
                throw new ArgumentException("The list is empty");
            }

            double ret = x[0];
            index = 0;
            for (int i = 0; i < x.Count; i++)
            {
                if (x[i] < ret)
                {
                    ret = x[i];
                    index = i;
                }
            }
            return ret;
        }//public static double Min

        /// <summary>
        /// Maximum of the values, its index given back through index (the first on ties).
        /// </summary>
        public static double Max(IEnumerable<double> x, ref int index)
        {
            IList<double> list = x as IList<double> ?? new List<double>(x);
            return Max(list, out index);
        }//public static double Max

        /// <summary>
        /// Minimum of the values, its index given back through index (the first on ties).
        /// </summary>
        public static double Min(IEnumerable<double> x, ref int index)
        {
            IList<double> list = x as IList<double> ?? new List<double>(x);
            return Min(list, out index);
        }//public static double Min


        /// <summary>
        /// Finds the index of the nearest item to x in the incoming list.
        /// </summary>
        /// <param name="xList"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static int ClosestIndex(IList<double> xList, double x)
        {
            if (xList == null || xList.Count == 0)
            {
                throw new ArgumentException("The list is empty");
            }

            double minDiff = double.MaxValue;
            // The nearest item wins, with the earlier index winning ties. If every difference is
            // NaN, the result stays -1.
            int index = -1;
            for (int i = 0; i < xList.Count; i++)
            {
                double currDiff = Math.Abs(xList[i] - x);
                if (currDiff < minDiff)
                {
                    index = i;
                    minDiff = currDiff;
                }
            }
            return index;

        }//public static int ClosestIndex


        /// <summary>
        /// Converts a value in meters per second to knots.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double MPStoKnots(double x)
        {
            // 1 knot is exactly 1852 m per 3600 s; this factor is 3600/1852.
            return x * 1.9438444924406046;
        }//public static double MPStoKnots

        /// <summary>
        /// Converts a value in knots to meters per second.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double KnotsToMPS(double x)
        {
            // This factor is 1852/3600, the inverse of MPStoKnots.
            return x * 0.5144444444444445;
        }//public static double KnotsToMPS

        /// <summary>
        /// Create a linear space between a real valued start and end location. 
        /// Include start and end points.
        /// </summary>
        /// <remarks>
        /// Creates a set of N numbers that linearly go from start to end, including start and end.
        /// </remarks>
        /// <param name="start">Where the linear space should start.</param>
        /// <param name="end">Where the linear space should end.</param>
        /// <param name="N">How many values the linear space should include, where N>=2.</param>
        /// <returns>The linear space between start and end.</returns>
        public static double[] LinearSpace(double start, double end, int N)
        {
            if (N <= 1)
            {
                throw new ArgumentException("N must be greater than 1");
            }

            double diff = end - start;
            int sign = diff > 0 ? 1 : diff < 0 ? -1 : 0;

            if (sign == 0)
            {
                throw new ArgumentException("Start and end are equal");
            }

            double[] vals = new double[N];
            double step = Math.Abs(diff) / (N - 1);

            for (int i = 0; i < N; i++)
            {
                // Each point is computed from i directly rather than by accumulating steps, so
                // rounding does not build up. The last point can still differ from end by
                // rounding.
                vals[i] = start + step * sign * i;
            }

            return vals;
        }//public static double[] LinearSpace()

        /// <summary>
        /// Compares two IList<double> objects.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ArraysEqual(IList<double> a, IList<double> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                // Uses exact equality, with no tolerance, and NaN is never equal to NaN. Null
                // lists throw.
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }//public static bool ArraysEqual

        /// <summary>
        /// Calculates the factorial for a non-negative number.
        /// </summary>
        /// <param name="n">(int) The number to use for the calculation.</param>
        /// <returns>(double) The result of the calculation as a double.</returns>
        public static double Factorial(int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("The factorial operation can only be applied to non-negative numbers.");
            }
            // 170! is the largest factorial that fits in a double; 171! overflows to infinity.
            if (n > 170)
            {
                throw new ArgumentOutOfRangeException("Factorial can only operate on numbers less than 171. " +
                    "The factorial of integers greater than 170 is too large for memory to hold.");
            }
            double result = 1;
            while (n > 1)
            {
                result *= n;
                n--;
            }
            return result;
        }// public static double Factorial(int n)

        /// <summary>
        /// Calculates the factorial for a non-negative number.
        /// </summary>
        /// <param name="n">(int) The number to use for the calculation.</param>
        /// <returns>(ulong) The result of the calculation as an unsigned long.</returns>
        public static ulong IntegerFactorial(int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("The factorial operation can only be applied to non-negative numbers.");
            }
            // 20! is the largest factorial that fits in a ulong, so n = 20 is accepted despite
            // what the message says.
            if (n > 20)
            {
                throw new ArgumentOutOfRangeException("Integer factorial can only operate on numbers less than 20. " +
                    "The factorial of integers greater than 20 is too large for memory to hold.");
            }
            ulong result = 1;
            while (n > 1)
            {
                result *= ((uint)n);
                n--;
            }
            return result;
        }// public static ulong IntegerFactorial(int n)

        /// <summary>
        /// Calculates the possible combinations of a certain sample size from a given set size.
        /// </summary>
        /// <param name="setSize">(int) Specifies the size of the set from which to select.</param>
        /// <param name="sampleSize">(int) Specifies the size of the sample to select.</param>
        /// <returns>(int) the number of unique combinations of a certain sample size that can be selected from a larger set</returns>
        public static int Combinations(int setSize, int sampleSize)
        {
            // Negative inputs are not rejected here. IntegerFactorial throws for a negative
            // difference.
            if (sampleSize > setSize)
            {
                throw new ArgumentException("Set size must be greater than or equal to the sample size.");
            }
            // The internal workings of this function will be transparent to the user.
            // If the sample size is greater than half the set size, calculate the
            // combinations of the smaller sample size (set size - sample size). This
            // helps keep the factorial calculations smaller.
            int smallDelta = setSize - sampleSize;
            int largeDelta = sampleSize;
            ulong denominator;
            // The larger of k and n-k cancels against the top of n!, leaving a short product over
            // the smaller one. For example, C(10,3) is (10*9*8)/3! = 120.
            if (smallDelta > sampleSize)
            {
                largeDelta = smallDelta;
                denominator = IntegerFactorial(sampleSize);
            }
            else
            {
                largeDelta = sampleSize;
                denominator = IntegerFactorial(smallDelta);
            }

            // Calculate the numerator by multiplying until reaching largeDelta
            ulong numerator = 1;
            // Each step divides by the count of factors so far, which is exact and keeps the
            // running value at a binomial coefficient. Very large setSize can still exceed the
            // range of ulong without any error. The cast to int also truncates results above
            // int.MaxValue.
            for (int i = setSize; i > largeDelta; i--)
            {
                numerator = numerator * ((uint)i) / ((uint)(setSize - i + 1));
            }
            return ((int)numerator);
        }// public static int Combinations

        /// <summary>
        /// Returns the distinct union of two IList<double> collections.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static IEnumerable<double> DistinctUnion(IEnumerable<double> a, IEnumerable<double> b)
        {
            List<double> ret = new List<double>(a);
            foreach (double val in b)
            {
                // Duplicates already present in a are kept; only items from b are deduplicated.
                // Contains makes this quadratic.
                if (!ret.Contains(val))
                {
                    ret.Add(val);
                }
            }
            return ret;
        }//public static IList<double> DistinctUnion

        /// <summary>
        /// Determines whether a double value is set to the equivalent
        /// of positive infinity.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsMaxDouble(double val)
        {
            return val == double.MaxValue;
        }

        /// <summary>
        /// Determines whether a double value is set to the equivalent
        /// of negative infinity.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsMinDouble(double val)
        {
            return val == double.MinValue;
        }

        /// <summary>
        /// Determines whether a double value is set to the equivalent
        /// of positive or negative infinity.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsMinOrMaxDouble(double val)
        {
            return val == double.MaxValue || val == double.MinValue;
        }

    }
}

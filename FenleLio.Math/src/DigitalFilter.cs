using System;
using System.Collections.Generic;
using FenleLio.Framework;
using ProtoBuf;

namespace FenleLio.Math
{
    /// <summary>
    /// A digital filter
    /// </summary>
    public class DigitalFilter : IDigitalFilter
    {
        /// <summary>
        /// Feedback coefficients
        /// </summary>
        protected double[] _a;
        /// <summary>
        /// Feedforward coefficients
        /// </summary>
        protected double[] _b;

        /// <summary>
        /// Creates a DigitalFilter with the supplied coefficients
        /// </summary>
        /// <param name="b">Feedforward coefficients, {ordered increasing in index number}.</param>
        /// <param name="a">Feedback coefficients, {ordered by increasing index number}</param>
        public DigitalFilter(double[] b, double[] a)
        {
            // The coefficients are copied, so later edits to the caller's arrays do not change
            // this filter.
            _b = new double[b.Length];
            _a = new double[a.Length];
            b.CopyTo(_b, 0);
            a.CopyTo(_a, 0);
        }

        /// <summary>
        /// Copy constructor.  New instance is completely independent of original instance.
        /// </summary>
        /// <param name="other">Other instance</param>
        public DigitalFilter(DigitalFilter other)
        {
            // The coefficients are copied again, so the two instances share no arrays.
            _a = new double[other._a.Length];
            _b = new double[other._b.Length];
            other._b.CopyTo(_b, 0);
            other._a.CopyTo(_a, 0);
        }

        public IList<double> Filter(IList<double> x)
        {
            return Filter(_b, _a, x);
        }

        /// <summary>
        /// Filters the supplied time SERIES x using the supplied proportionality gains (used for feedback and feedforward terms).
        /// Uses the algorithm y[n] = 1/a0 * (b0 * x[n] + b1 * x[n-1] + b2 * x[n-2] + ... + -a1 * y[n-1] + -a2 * y[n-2] + ...)
        /// </summary>
        /// <param name="b">Feedforward coefficients, {ordered increasing in index number}.</param>
        /// <param name="a">Feedback coefficients, {ordered by increasing index number}</param>
        /// <param name="x">time series to filter</param>
        /// <returns>Filtered time series (IList). Length is the same as x</returns>
        public static IList<double> Filter(double[] b, double[] a, IList<double> x)
        {
            // Output starts at zero, and samples before index 0 are treated as zero. Both input
            // and output history start empty.
            List<double> y = new List<double>(new double[x.Count]);
            for (int i = 0; i < x.Count; i++)
            {
                // the first thing is to do the pair-wise multiplications of the b_j coefficients and
                // x_j input signals
                for (int j = 0; j < b.Length; j++)
                {
                    if (i - j >= 0)
                    {
                        y[i] += b[j] * x[i - j];
                    }
                }
                // then we have to subtract the previous pair-wise multiplications of the a_j coefficients
                // and y_j output values
                for (int j = 1; j < a.Length; j++)
                {
                    // This uses earlier outputs that were already divided by a[0], as the
                    // recurrence requires.
                    if (i - j >= 0)
                        y[i] -= a[j] * y[i - j];
                }

                // A zero a[0] yields infinity or NaN. Example: b = {1}, a = {1,-0.5} and x =
                // {1,0,0} give y = {1,0.5,0.25}.
                y[i] /= a[0];
            }
            return y;
        }
    }
}

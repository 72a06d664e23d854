using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// This is a comparison class for doubles which determines equality
    /// based on a tolerance.  If two doubles are within tolerance they are
    /// equal.
    /// </summary>
    public class ToleranceComparer : IEqualityComparer<double>, IComparer<double>
    {
        /// <summary>
        /// Equality is a strict less-than on the absolute difference, so two values exactly one
        /// tolerance apart are not equal.
        /// </summary>
        private double _tolerance;
        /// <summary>
        /// Defaults to a tolerance of 1.0e-5
        /// </summary>
        public ToleranceComparer()
        {
            _tolerance = 1.0e-5;
        }

        public ToleranceComparer(double tolerance)
        {
            _tolerance = tolerance;
        }

        /// <summary>
        /// Lets compare them
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool Equals(double x, double y)
        {
            if (System.Math.Abs(y - x) < _tolerance) return true;
            return false;
        }

        // Interface methods
        bool IEqualityComparer<double>.Equals(double x, double y) { return Equals(x, y); }

        /// <summary>
        /// The hashing function returns a constant, because tolerance equality is not
        /// transitive and no finer hash keeps every pair of equal values in the same bucket.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        int IEqualityComparer<double>.GetHashCode(double obj)
        {
            // All values share one hash so that values Equals treats as equal always land
            // in the same bucket of a hashed collection.
            return 0;
        }

        public int Compare(double x, double y)
        {
            // Values within tolerance compare as 0, which is not transitive: 0 and 0.6e-5 are
            // equal, 0.6e-5 and 1.2e-5 are equal, but 0 and 1.2e-5 are not.
            if (Equals(x, y)) return 0;
            else if (x - y > 0.0) return 1;
            else return -1;
        }
    }
}

using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Utility finite-difference approximation using relatively recent past history.  The 1st order approximations are identical 
    /// to the backward difference approximations.  The higher order approximations use off-step data ot the point at which the
    /// approximation is applied.  Uses 1st-3rd orders.  Relatively accurate though not as accurate as frequency domain methods (FFTs) or methods using
    /// redundant historical data (e.g. central-difference approaximations).
    /// </summary>
    public class UpwindDifference
    {
        /// <summary>
        /// Coefficients of the computation
        /// </summary>
        private double[] _coeff;

        /// <summary>
        /// Constructor which initializes the method for a specific delta in the derivative.  Supports derivatives of order 1-3.
        /// </summary>
        /// <param name="dx">Delta</param>
        /// <param name="order">Order of approximation.  Supports orders 1 (identical to backward difference), 2, and 3.</param>
        public UpwindDifference(double dx, int order)
        {
            if (dx == 0)
            {
                throw new ArgumentException("delta cannot be zero");
            }
            if (order == 1)
            {
                // Evaluate pairs fVals[i] with _coeff[i]. Passing more values than there are
                // coefficients throws IndexOutOfRangeException, and fewer values give a partial
                // sum. Example: with dx = 1 and order 1, {2,5} gives -2 + 5 = 3.
                _coeff = new double[] { -1.0/ dx, 1.0 / dx };
            }
            else if (order == 2)
            {
                double temp = 1.0 / (2.0 * dx);
                // The weights are 1, -4 and 3, all over 2*dx.
                _coeff = new double[] { temp, -4.0 * temp, 3.0 * temp };
            }
            else if (order == 3)
            {
                double temp = 1.0 / (6 * dx);
                // The weights are 1, -6, 3 and 2, all over 6*dx. These order-3 weights sum to
                // zero, so a constant series gives 0.
                _coeff = new double[] { temp, -6 * temp, 3 * temp, 2 * temp };
            }
            else
            {
                throw new ArgumentException("Invalid order for upwind differencing method");
            }
        }

        /// <summary>
        /// Evaluates the approximation in terms of the provided samples
        /// </summary>
        /// <param name="fVals">time-ordered sample values with element 0 closest to current time and last element larger to time history</param>
        /// <returns>The derivative approximation evaluated to the number of significant figures allocated to the specified derivative</returns>
        public double Evaluate(IEnumerable<double> fVals)
        {
            int i = 0;
            double sum = 0;
            foreach (double val in fVals)
            {
                sum += val * _coeff[i++];
            }
            return sum;
        }
    }
}

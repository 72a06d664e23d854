using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Central differencing algorithm for second derivatives, etc.
    /// </summary>
    public class CentralDifference
    {
        private double[] _coeff;
        public CentralDifference(double dx, int order)
        {
            if (dx == 0.0)
                throw new ArgumentException("delta cannot be zero");
            // For order 2 the three weights apply to f(x-dx), f(x), f(x+dx). For example, f = x²
            // sampled at 1, 2, 3 with dx = 1 gives -0.5·1 + 0.5·9 = 4, which is f'(2).
            if(order == 2)
            {
                // Second order errors
                _coeff = new double[] { -0.5 / dx, 0, 0.5 / dx };
            }
            else if(order == 4)
            {
                // Order 4 uses five samples, from x-2dx to x+2dx, scaled by 1/(12dx).
                double d = 1.0 / (12.0 * dx);
                _coeff = new double[] { d, -8*d, 0, 8 * d, -d};
            }
            else
                throw new ArgumentException("Invalid order for central differencing method");
        }
        /// <summary>
        /// First Derivative evaluation at the "center" of the function evaluations
        /// </summary>
        public double Evaluate(IEnumerable<double> fVals)
        {
            int i = 0;
            double dFdx = 0;
            // Values must come in ascending x order, one per weight: 3 for order 2, 5 for order 4.
            // Supplying more than that throws IndexOutOfRangeException.
            foreach (double fVal in fVals)
                dFdx += fVal * _coeff[i++];

            return dFdx;
        }
    }
}

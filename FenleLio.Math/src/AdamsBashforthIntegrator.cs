/*
 * Supplies the explicit Adams–Bashforth weights for orders 1 to 6 to MultiStepIntegratorBase,
 * which receives the order and does the stepping with the _coeffs table filled here.
 */
using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class AdamsBashforthIntegrator : MultiStepIntegratorBase
    {
        public AdamsBashforthIntegrator(int order) : base(order)
        {
            if (order < 1)
            {
                throw new ArgumentOutOfRangeException("Order can't be less than 1.");
            }

            if (order > 6)
            {
                throw new ArgumentOutOfRangeException("Order can't be greater than 6.");
            }

            // Row k holds the k+1 weights for order k+1, newest rate first, and each row sums to
            // 1; order 2, for example, uses 3/2 and -1/2.
            _coeffs = new double[6][];
            _coeffs[0] = new double[1] { 1.0 };
            _coeffs[1] = new double[2] { 3.0 / 2, -1.0 / 2 };
            _coeffs[2] = new double[3] { 23.0 / 12, -16.0 / 12, 5.0 / 12 };
            _coeffs[3] = new double[4] { 55.0 / 24, -59.0 / 24, 37.0 / 24, -9.0 / 24 };
            _coeffs[4] = new double[5] { 1901.0 / 720, -2774.0 / 720, 2616.0 / 720, -1274.0 / 720, 251.0 / 720 };
            _coeffs[5] = new double[6] { 4277.0 / 1440, -7923.0 / 1440, 9982.0 / 1440, -7298.0 / 1440, 2877.0 / 1440, -475.0 / 1440 };
        }
    }
}

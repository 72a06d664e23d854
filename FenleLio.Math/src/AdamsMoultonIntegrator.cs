using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class AdamsMoultonIntegrator : MultiStepIntegratorBase
    {
        public AdamsMoultonIntegrator(int order) : base(order)
        {
            if (order < 1)
            {
                throw new ArgumentOutOfRangeException("Order can't be less than 1.");
            }

            if (order > 6)
            {
                throw new ArgumentOutOfRangeException("Order can't be greater than 6.");
            }

            // Row k holds the k+1 weights for order k+1, the first applying to the rate at the new
            // point, as AdamsBashforthMoultonSolver uses it; each row sums to 1.
            _coeffs = new double[6][];
            _coeffs[0] = new double[1] { 1.0 };
            _coeffs[1] = new double[2] { 1.0 / 2, 1.0 / 2 };
            _coeffs[2] = new double[3] { 5.0 / 12, 8.0 / 12, -1.0 / 12 };
            _coeffs[3] = new double[4] { 9.0 / 24, 19.0 / 24, -5.0 / 24, 1.0 / 24 };
            _coeffs[4] = new double[5] { 251.0 / 720, 646.0 / 720, -264.0 / 720, 106.0 / 720, -19.0 / 720 };
            _coeffs[5] = new double[6] { 475.0 / 1440, 1427.0 / 1440, -798.0 / 1440, 482.0 / 1440, -173.0 / 1440, 27.0 / 1440 };
        }

        public override IList<double> Step(IList<double> state, IList<double> rate, double step)
        {
            return base.Step(state, rate, step);
        }
    }
}

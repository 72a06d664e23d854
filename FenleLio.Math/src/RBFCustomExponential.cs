/*
 * Generalised exponential basis φ(r) = exp(-(r/R)^p) with radius R and power p fixed at
 * construction. The coordinate-pair overload measures the distance with RBFLinearSpline.ModX and
 * returns either φ or its derivative along one target coordinate.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Math
{
    public class RBFCustomExponential : IRadialBasisFunction
    {
        private double _rInfluence;
        private double _power;
        private double _coeff;

        public RBFCustomExponential(double rInfluence, double power)
        {
            _rInfluence = rInfluence;
            _power = power;
            // Folds R^(-p) and the minus sign into one factor; with R = 2 and p = 2 it is -0.25,
            // so r = 2 gives exp(-1).
            _coeff = -System.Math.Pow(_rInfluence, -_power);
        }

        public double SphereOfInfluence
        {
            get { return _rInfluence; }
        }

        public double BasisFunction(double modX)
        {
            return System.Math.Exp(_coeff * System.Math.Pow(modX, _power));
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            double modX = RBFLinearSpline.ModX(source, target);

            if (mode < 0 || mode > source.Count)
            {
                throw new System.ArgumentException("Mode is not in range.");
            }

            if (mode == 0)
            {
                return this.BasisFunction(modX);
            }

            if (modX < MathUtil.EffZero)
            {
                return 0.0;
            }

            // Chain rule: dφ/dt_k = c·p·r^(p-1)·(t_k - s_k)/r·φ, with the 1/r merged into the
            // power p - 2.
            return _coeff * _power * System.Math.Pow(modX, _power - 2.0) * (target[mode - 1] - source[mode - 1]) * this.BasisFunction(modX);
        }
    }
}

/*
 * Exponential basis φ(r) = exp(-r/R); the coordinate-pair overload returns φ for mode 0, or for
 * mode k from 1 to the dimension count its derivative along target coordinate k.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Math
{
    public class RBFExponential : IRadialBasisFunction
    {
        private double _rInfluence;

        public RBFExponential(double rInfluence)
        {
            _rInfluence = rInfluence;
        }

        public double SphereOfInfluence
        {
            get { return _rInfluence; }
        }

        public double BasisFunction(double modX)
        {
            // Example: r = R gives e^-1, and r = 0 gives 1.
            return System.Math.Exp( -modX / _rInfluence);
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

            // dφ/dt_k = -(1/R)·(t_k - s_k)/r·φ; the zero guard above keeps r out of the
            // denominator when the points coincide.
            return -1.0 / (_rInfluence * modX) * (target[mode - 1] - source[mode - 1]) * this.BasisFunction(modX);
        }
    }
}

/*
 * Gaussian basis φ(r) = exp(-r²/R²) for radius R, whose coordinate-pair overload gives φ for mode
 * 0 or its derivative along one target coordinate otherwise.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFGaussian : IRadialBasisFunction
    {
        private double _rInfluence;
        private double _coeff;

        public RBFGaussian(double rInfluence)
        {
            _rInfluence = rInfluence;
            // Example: R = 2 gives -0.25, so r = 2 yields exp(-1).
            _coeff = -1.0 /(rInfluence * rInfluence);
        }

        public double SphereOfInfluence
        {
            get { return _rInfluence; }
        }

        public double BasisFunction(double modX)
        {
            return System.Math.Exp(_coeff * modX * modX);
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

            // dφ/dt_k = -2(t_k - s_k)/R²·φ; no distance appears in a denominator, so coincident
            // points need no guard and give 0.
            return _coeff * 2.0 * (target[mode - 1] - source[mode - 1]) * this.BasisFunction(modX);
        }
    }
}

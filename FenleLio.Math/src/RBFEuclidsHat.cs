/*
 * Euclid's hat basis π(r³/12 - R²r + 4R³/3) for radius R, with the three polynomial coefficients
 * precomputed; only the distance overload is implemented.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFEuclidsHat : IRadialBasisFunction
    {
        private double _rInfluence;
        private double _c1;
        private double _c2;
        private double _c3;

        public RBFEuclidsHat(double rInfluence)
        {
            _rInfluence = rInfluence;
            _c1 = 1.0 / 12.0;
            _c2 = rInfluence * rInfluence;
            _c3 = (4.0 / 3.0) * rInfluence * _c2;
        }

        public double SphereOfInfluence
        {
            get { return _rInfluence; }
        }

        public double BasisFunction(double modX)
        {
            // At r = 0 this is 4πR³/3; at r = 2R the terms cancel, e.g. R = 1 gives π(8/12 - 2 +
            // 4/3) = 0.
            return System.Math.PI * (_c1 * modX * modX * modX - _c2 * modX + _c3); 
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

/*
 * Hardy multiquadric basis φ(r) = √(R² + r²), growing with distance; the coordinate-pair overload
 * throws NotImplementedException.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFHardyMultiquadric : IRadialBasisFunction
    {
        private double _rInfluence;

        public RBFHardyMultiquadric(double rInfluence)
        {
            _rInfluence = rInfluence;
        }

        public double SphereOfInfluence
        {
            get { return _rInfluence; }
        }

        public double BasisFunction(double modX)
        {
            // Example: R = 3 and r = 4 give 5, and r = 0 gives R.
            return System.Math.Pow(_rInfluence * _rInfluence + modX * modX, 0.5);
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

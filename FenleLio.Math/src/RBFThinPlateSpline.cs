/*
 * Thin plate spline basis φ(r) = r² ln r without finite support; only the distance overload is
 * implemented.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFThinPlateSpline : IRadialBasisFunction
    {
        public double SphereOfInfluence
        {
            get { throw new NotImplementedException("This basis function does not have a sphere of influence."); }
        }

        public double BasisFunction(double modX)
        {
            // Log(0) is negative infinity and 0 times it is NaN, so r = 0 returns the limit 0
            // directly.
            if (modX == 0.0) return 0.0;
            return modX * modX * System.Math.Log(modX);
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

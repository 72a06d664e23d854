/*
 * Cubic radial basis φ(r) = r³ with no finite support; only the distance overload is usable, while
 * SphereOfInfluence and the coordinate-pair overload throw NotImplementedException.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFCubicSpline : IRadialBasisFunction
    {
        public RBFCubicSpline()
        {

        }

        public double SphereOfInfluence
        {
            get { throw new NotImplementedException("This basis function does not have a sphere of influence."); }
        }

        public double BasisFunction(double modX)
        {
            // Example: a distance of 2 gives 8.
            return modX * modX * modX;
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

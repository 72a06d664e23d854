/*
 * Wendland C0 basis φ(r) = (1 - r)² evaluated directly on the given distance; only the distance
 * overload is implemented.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFWendlandC0 : IRadialBasisFunction
    {
        public RBFWendlandC0()
        {

        }

        public double SphereOfInfluence
        {
            get { throw new NotImplementedException("This basis function does not have a sphere of influence."); }
        }

        public double BasisFunction(double modX)
        {
            // Example: r = 0 gives 1, r = 0.5 gives 0.25, r = 1 gives 0.
            return  (1.0 - modX) * (1.0 - modX);
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

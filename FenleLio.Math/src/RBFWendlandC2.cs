/*
 * Wendland C2 basis φ(r) = (1 - r)⁴(4r + 1) evaluated directly on the given distance;
 * SphereOfInfluence and the coordinate-pair overload throw.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    public class RBFWendlandC2 : IRadialBasisFunction
    {
        public RBFWendlandC2()
        {

        }

        public double SphereOfInfluence
        {
            get { throw new NotImplementedException("This basis function does not have a sphere of influence."); }
        }

        public double BasisFunction(double modX)
        {
            // Example: r = 0 gives 1, and r = 0.5 gives 0.0625 · 3 = 0.1875.
            return System.Math.Pow(1.0 - modX, 4.0) * (4.0 * modX + 1.0);
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            throw new NotImplementedException("Not yet implemented");
        }
    }
}

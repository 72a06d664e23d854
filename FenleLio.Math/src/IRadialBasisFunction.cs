using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A Radial Basis Function is a vector valued function such that F(x - xc) = ||x - xc||, from C^n domain to C^n range.
    /// </summary>
    public interface IRadialBasisFunction
    {
        /// <summary>
        /// Sphere of influence value for this radial basis function object.
        /// </summary>
        double SphereOfInfluence { get;}
        /// <summary>
        /// Normal computation of the radial basis function.
        /// </summary>
        /// <param name="modX">X value offest from 0.</param>
        /// <returns>Result of computation = ||x - xc||.</returns>
        double BasisFunction(double modX);
        /// <summary>
        /// A generic description of a radial basis function as adapted to 1-D and 2-D+ meshes.
        /// </summary>
        /// <param name="source">Source value enumeration to affect this basis function.</param>
        /// <param name="target">Target coordinate value enumeration to affect.</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        double BasisFunction(IList<double> source, IList<double> target, int mode);
    }
}

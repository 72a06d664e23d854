using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a result that contains specific values associated with a righting arm computation.
    /// </summary>
    public interface IRightingArmResult : IStabilityResult
    {
        /// <summary>Gets the equilibrium hydrostatics result.</summary>
        IHydrostatics EquilibriumHydrostatics { get; }

        /// <summary>Gets the collection of righting arm hydrostatics result.</summary>
        IEnumerable<IHydrostatics> RightingArmHydrostatics { get; }

        /// <summary>Gets the set of property values along the righting arm curve.</summary>
        IEnumerable<Point2DVal> GetRightingArmValues(string propertyName);
    }
}

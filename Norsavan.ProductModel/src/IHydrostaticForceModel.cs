using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A force model designed to be the simplest of computations.  It operates solely based on the displaced geometry,
    /// the free-surface normal (or vertical), and the last gravitational acceleration vector.
    /// </summary>
    public interface IHydrostaticForceModel : IStaticForceModel
    {
        /// <summary>
        /// Last body force computed, in body coordinates.
        /// </summary>
        Vector3DVal LastBodyCF { get; }
    }
}

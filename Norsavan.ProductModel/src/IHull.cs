using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines a surface body that can emerge and submerge.  Typical uses would be a ship hull or submarine pressure
    /// hull, but the API doesn't come specifically labeled to just those concept classes.
    /// </summary>
    public interface IHull : IDisplacer
    {
        #region Properties

        /// <summary>
        /// Bounding box of the hull geometry.
        /// </summary>
        Extent3d Extents { get; }

        #endregion Properties
    }
}

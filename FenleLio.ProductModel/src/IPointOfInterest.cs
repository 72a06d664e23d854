using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a point of interest (for evaluation or application of forces and/or moments, usually).
    /// </summary>
    public interface IPointOfInterest : IGeometry, IAttributedPersistable, IEquatable<IPointOfInterest?>
    {
        /// <summary>
        /// Gets or sets the name of the point.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the location of this point.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        Point3DVal Location { get; set; }
    }
}

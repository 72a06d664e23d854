using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a gravitational field, which includes the direction of the gravity (a vector) and the
    /// magnitude of its acceleration.
    /// </summary>
    public interface IGravitationalFieldEnvironment : IEnvironment
    {
        /// <summary>
        /// Computes the vector representing the gravitational acceleration, corrected for the radial distance of the
        /// position (RPT).
        /// </summary>
        /// <param name="position">The position relative to the center of gravity at which to compute the vector.</param>
        /// <returns>A vector representing the acceleration of gravity.</returns>
        Vector3DVal EvaluateCorrectedGravity(Point3DVal position);
    }
}

/*
 * A mutable 2D vector with length, unitizing, dot product, angle, parallel and perpendicular
 * tests, and arithmetic.
 */
namespace FenleLio.Geometry
{
    public interface IVector2d : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Length { get; }
        void SetCanonical(double x, double y);
        bool IsParallel(IVector2d other);
        bool IsPerpendicular(IVector2d other);
        IVector2d ScalarMultiply(double scale);
        IVector2d Add(IVector2d other);
        /// <summary>
        /// An argument of static type Vector2d selects this overload at compile time. Any other
        /// IVector2d uses the next one.
        /// </summary>
        IVector2d Subtract(Vector2d other);
        IVector2d Subtract(IVector2d other);
        void Unitize();
        double DotProduct(IVector2d other);
        double AngleBetween(IVector2d other);
    }
}

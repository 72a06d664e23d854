/*
 * A 2D point held as radius and angle that converts to a Cartesian 2D point.
 */
namespace FenleLio.Geometry
{
    public interface IPointPolar : IGeometry
    {
        double Radius { get; set; }
        double Angle { get; set; }
        void SetCanonical(double radius, double angle);

        IPoint2d ToCartesian();
    }
}

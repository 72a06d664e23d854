/*
 * A point held as radius, angle and height that converts to a Cartesian 3D point.
 */
namespace FenleLio.Geometry
{
    public interface IPointCylindrical : IGeometry
    {
        double Radius { get; set; }
        double Angle { get; set; }
        double Height { get; set; }
        void SetCanonical(double radius, double angle, double height);

        IPoint3d ToCartesian();
    }
}

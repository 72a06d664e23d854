/*
 * A point held as radius, angle and azimuth that converts to a Cartesian 3D point.
 */
namespace FenleLio.Geometry
{
    public interface IPointSpherical : IGeometry
    {
        double Radius { get; set; }
        double Angle { get; set; }
        double Azimuth { get; set; }
        void SetCanonical(double radius, double angle, double azimuth);

        IPoint3d ToCartesian();
    }
}

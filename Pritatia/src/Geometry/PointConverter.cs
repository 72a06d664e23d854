using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia
{
    /// <summary>Turns the framework's points and vectors into host points.</summary>
    public static class PointConverter
    {
        public static On3dPoint ToOnPoint(IPoint3d point)
        {
            return new On3dPoint(point.X, point.Y, point.Z);
        }

        public static On3dPoint ToOnPoint(Vector3d vector)
        {
            return new On3dPoint(vector.X, vector.Y, vector.Z);
        }
    }
}

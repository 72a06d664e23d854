using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia
{
    /// <summary>Turns the framework's points and vectors into host points.</summary>
    public static class GeometryConverter
    {
        public static On3dPoint ToOn3dPoint(IPoint3d point)
        {
            return new On3dPoint(point.X, point.Y, point.Z);
        }

        public static On3dPoint ToOn3dPoint(Vector3d vector)
        {
            return new On3dPoint(vector.X, vector.Y, vector.Z);
        }
    }
}

using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Conversions from the product model's geometry to the host's.
    /// </summary>
    public static class GeometryConversion
    {
        /// <summary>The host point at the same coordinates (the origin for null).</summary>
        public static On3dPoint ToOn3dPoint(IPoint3d point)
        {
            return point == null ? new On3dPoint(0, 0, 0) : new On3dPoint(point.X, point.Y, point.Z);
        }

        /// <summary>The host point at the same coordinates.</summary>
        public static On3dPoint ToOn3dPoint(Point3DVal point)
        {
            return new On3dPoint(point.X, point.Y, point.Z);
        }
    }
}

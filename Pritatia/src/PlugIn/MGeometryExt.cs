using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.PlugIn
{
    /// <summary>Conversions from the framework's geometry to host geometry.</summary>
    public static class MGeometryExt
    {
        public static On3dPoint ToOn3dPoint(IPoint3d point)
        {
            return new On3dPoint(point.X, point.Y, point.Z);
        }
    }
}

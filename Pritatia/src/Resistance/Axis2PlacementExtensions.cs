using FenleLio.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// Setting an axis placement from vectors, as the NavCad export does.
    /// </summary>
    public static class Axis2PlacementExtensions
    {
        /// <summary>Sets the placement from an origin given as a position vector and two axis vectors.</summary>
        public static void SetCanonical(this IAxis2Placement placement, IVector3d origin, IVector3d xAxis, IVector3d yAxis)
        {
            placement.SetCanonical(new Point3DVal(origin.X, origin.Y, origin.Z), new Vector3DVal(xAxis.X, xAxis.Y, xAxis.Z), new Vector3DVal(yAxis.X, yAxis.Y, yAxis.Z));
        }

        /// <summary>Maps a position vector from the placement's local frame to the world.</summary>
        public static IPoint3d TransformPoint(this IAxis2Placement placement, IVector3d point)
        {
            return new Point3d(placement.TransformPoint(new Point3DVal(point.X, point.Y, point.Z)));
        }

        public static void SetCanonical(this IAxis2Placement placement, IVector3d origin, Vector3DVal xAxis, Vector3DVal yAxis)
        {
            placement.SetCanonical(new Point3DVal(origin.X, origin.Y, origin.Z), xAxis, yAxis);
        }
    }
}

using FenleLio.Geometry;
using Rhino.Geometry;

namespace Pritatia
{
    /// <summary>
    /// Conversion of a geometry-library axis placement to a host transform.
    /// </summary>
    public static class AxisPlacementTransform
    {
        /// <summary>The transform from the placement's local frame to the world (axes as columns, origin as translation).</summary>
        public static Transform ToTransform(IAxis2Placement placement)
        {
            Transform transform = Transform.Identity;
            if (placement == null)
                return transform;
            Point3DVal origin = placement.Origin;
            Vector3DVal x = placement.XAxis, y = placement.YAxis, z = placement.ZAxis;
            transform.M00 = x.X; transform.M10 = x.Y; transform.M20 = x.Z;
            transform.M01 = y.X; transform.M11 = y.Y; transform.M21 = y.Z;
            transform.M02 = z.X; transform.M12 = z.Y; transform.M22 = z.Z;
            transform.M03 = origin.X; transform.M13 = origin.Y; transform.M23 = origin.Z;
            return transform;
        }
    }
}

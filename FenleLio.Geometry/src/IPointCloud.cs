/*
 * A read-only indexed point set with extents. Slice takes a bounding extent and returns another
 * point cloud.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IPointCloud : IGeometry
    {
        int Count { get; }
        Point3DVal this[int index] { get; }
        IExtent3d Extents { get; }
        IPointCloud Slice(IExtent3d bounds);
    }
}

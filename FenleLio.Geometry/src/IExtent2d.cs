using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Axis-aligned box given by Min and Max corners.
    /// </summary>
    public interface IExtent2d
    {
        Point2DVal Min { get; set; }
        Point2DVal Max { get; set; }

        /// <summary>
        /// Checks if a given point lies within the extent.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="tolerance">If set to a double, this constrains the extent on all sides by this amount</param>
        /// <returns></returns>
        bool ContainsPoint(Point2DVal point, double? tolerance = null);

        /// <summary>
        /// Enlarges the extent to include the given point.
        /// </summary>
        void IncludePoint(Point2DVal point);

        /// <summary>
        /// If the specified point is outside of the extent region, the closest point within
        /// the region is returned.  Otherwise a copy of the specified point is returned.
        /// </summary>
        Point2DVal ClampPoint(Point2DVal point);

        /// <summary>
        /// Expands this extent to enclose another
        /// </summary>
        IExtent2d Union(IExtent2d extent);

        /// <summary>
        /// Shrinks this extent to boundaries of the intersection of this and another.
        /// </summary>
        IExtent2d Intersection(IExtent2d extent);
    }
}

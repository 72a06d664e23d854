using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Axis-aligned box; IsValid tells whether Min and Max describe a box at all.
    /// </summary>
    public interface IExtent3d
    {
        Point3DVal Min { get; set; }
        Point3DVal Max { get; set; }
        Point3DVal Center { get; }
        bool IsValid { get; }
        void IncludePoint(Point3DVal point);

        /// <summary>
        /// Checks if a given point lies within the extent.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="tolerance">If set to a double, this constrains the extent on all sides by this amount</param>
        /// <returns></returns>
        bool ContainsPoint(Point3DVal point, double? tolerance = null);
        /// <summary>
        /// Grows this box to cover the other one.
        /// </summary>
        void IncludeExtent(IExtent3d ext);
    }
}

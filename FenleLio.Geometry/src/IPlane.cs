using System.Diagnostics.CodeAnalysis;
using System.Linq;

using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// A plane with normal (a, b, c) and constant d, which can be bounded by a 2D extent.
    /// </summary>
    public interface IPlane : ISurface
    {
        #region Properties

        Vector3DVal Normal { get; }
        double PlaneConstant { get; }

        #endregion Properties

        /// <summary>
        /// Splits the plane into its four equation components.
        /// </summary>
        /// <remarks>
        /// a, b, and c are the components of the Normal vector,
        /// and d is the PlaneConstant.
        /// </remarks>
        void Equation(out double a, out double b, out double c, out double d);
  
        /// <summary>
        /// Projects an arbitrary point to the nearest point
        /// within the bounds of this plane.
        /// </summary>
        Point3DVal ClosestPointTo(Point3DVal point);

        /// <summary>
        /// Returns the shortest distance from  a point to the
        /// bounds of this plane.
        /// </summary>
        double DistanceTo(Point3DVal point);
        /// <summary>
        /// Same as the point overload, taking the coordinates separately.
        /// </summary>
        double DistanceTo(double x, double y, double z);
        bool IsParallel(IPlane other);
        bool IsPerpendicular(IPlane other);
        /// <summary>
        /// Returns a line along which the two planes meet.
        /// </summary>
        ILine FindIntersection(IPlane other);
        IAxis2Placement GetPlacement();

        /// <summary>
        /// Bounds within the plane, which limit ClosestPointTo and DistanceTo.
        /// </summary>
        IExtent2d GetBoundedExtent();
        void SetBoundedExtent(IExtent2d extent);
    }
}

using System.Linq;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// A straight segment between Start and End.
    /// </summary>
    public interface ILine : ICurve, IAreaProperties
    {
        /// <summary>
        /// Sets the start and end points of this line.
        /// </summary>
        void SetCanonical(Point3DVal start, Point3DVal end);

        /// <summary>
        /// Computes the shortest distance from the given point to
        /// the line.  If 'keepWithinBounds' is true, the point will be
        /// projected to the bounds of the line.
        /// </summary>
        double DistanceTo(Point3DVal point, bool keepWithinBounds = false);
        /// <summary>
        /// Measures to the infinite line, without clamping to the segment ends.
        /// </summary>
        double DistanceTo(double x, double y, double z);

        #region Find Line Intersections

        /// <summary>
        /// This computes the intersection of this line with an extension
        /// out to infinity of another line.  If an intersection point
        /// exists, this function returns true, and the values for
        /// the returned parameters indicate if the intersection exists
        /// within the limits of the lines.  If either line is
        /// degenerate (or the points of either line are coincident),
        /// this function just returns false.  If the intersection point
        /// lies off the ends of the line segments, the function returns
        /// the coordinates of the intersection point in the out
        /// parameter, but returns appropriate flags for the other out
        /// parameters accordingly.
        /// </summary>
        bool FindIntersection(ILine otherLine, out Point3DVal intersection);
        /// <summary>
        /// The out flags tell whether the intersection lies within each segment; a returned point
        /// may lie beyond the ends.
        /// </summary>
        bool FindIntersection(ILine otherLine, out Point3DVal intersection, out bool inBetweenThis, out bool inBetweenOther);

        /// <summary>
        /// This calculates the intersection point of this line with
        /// a plane.
        /// </summary>
        bool FindIntersection(IPlane plane, out Point3DVal intersection);
        /// <summary>
        /// inBetween is true only when the hit lies between Start and End.
        /// </summary>
        bool FindIntersection(IPlane plane, out Point3DVal intersection, out bool inBetween);

        #endregion Find Line Intersections
    }
}

using System.Diagnostics.CodeAnalysis;

using FenleLio.Math;


namespace FenleLio.Geometry
{
    /// <summary>
    /// A planar curve made of ContourPoint vertices with one normal per segment.
    /// </summary>
    public interface IContour : ICurve, IAreaProperties
    {
        #region Properties

        IPlane Plane { get; }
        Vector3DVal PlaneNormal { get; }
        double PlaneConstant { get; }
        IAxis2Placement GetPlacement();

        #endregion Properties

        #region Methods

        double Tolerance { get; }
        /// <summary>
        /// Two normals are passed because inserting a vertex splits one segment into two.
        /// </summary>
        void Insert(int index, ContourPoint point, Vector3DVal normalLow, Vector3DVal normalHigh);
        /// <summary>
        /// Removing a vertex merges its two segments, which then take the single given normal.
        /// </summary>
        void Remove(int index, Vector3DVal normal);
        ContourPoint GetVertex(int index);
        Vector3DVal GetNormal(int index);
        /// <summary>
        /// Segment index i runs from vertex i to vertex i+1.
        /// </summary>
        ContourPoint[] GetSegment(int index, out Vector3DVal normal);

        /// <summary>
        /// Given an edge (i.e. a segment between vertex 'index' and vertex 'index+1')
        /// this returns the 2 endpoints (as a ContourPoint array) and the normal of
        /// the segment.  Values for the center and length of the line are returned
        /// as well.
        /// </summary>
        ContourPoint[] GetSegment(int index, out Vector3DVal normal, out Point3DVal center, out double length);
        ContourEdge GetEdge(int index);

        #endregion Methods

        #region Utility Methods

        /// <summary>
        /// A contour can yield several pieces after trimming, so a list is returned.
        /// </summary>
        System.Collections.Generic.IList<IContour> TrimToPlane(IPlane plane);

        #endregion Utility Methods

        #region As Curve

        int Count { get; }
        ICurve AsCurve { get; }

        #endregion As Curve

        #region Operations

        /// <summary>
        /// Splits segments longer than maxSegmentLength; the closing segment is included by
        /// default.
        /// </summary>
        bool Respline(double maxSegmentLength, double minSegmentLength = 0d, bool resplineClosingSegment = true);
        /// <summary>
        /// Adds break points where the turn between segments exceeds the given angle.
        /// </summary>
        bool BreakAtAngle(double angle);

        #endregion Operations
    }
}

using System;
using FenleLio.Geometry;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{ 
    /// <summary>
    /// A section perpendicular to the X axis unless the X-axis points to the bow.  
    /// </summary>
    /// <remarks><img border="0" src="eSection.gif" /><br></br>
    /// <img border="0" src="ISection.gif" /></remarks>
    public interface ISection : FenleLio.Geometry.IGeometry, FenleLio.Framework.IAttributedPersistable, FenleLio.Framework.IPersistable, FenleLio.Framework.IPersistableEvents, FenleLio.Framework.IFenleLioSerializable, FenleLio.Framework.IImmutable, IGeometryID
    {
        /// <summary>
        /// Reference to displacer owner.
        /// </summary>
        IDisplacer Displacer
        {
            get; set;
        }

		/// <summary>
		/// Unique section identifier.
		/// </summary>
		Guid SectionId 
		{
			get;
		}

        /// <summary>
        /// The two dimensional section definition in a plane.
        /// </summary>
        /// <remarks>The originof the plane should be the same as this sections origin.</remarks>
        IPlane Plane { get; }

        /// <summary>
        /// The sections normal vector
        /// </summary>
        Vector3DVal PlaneNormal { get; }

        /// <summary>
        /// The sections plane constant.  PlaneDistance from Origin.
        /// </summary>
        double PlaneConstant { get; }

        /// <summary>
        /// Gets the section placement.  
        /// </summary>
		/// <remarks><para>
        /// Origin is the centroid of the section and the Z axis is normal to the plane and pointing towards the stern. The y axis is the plane normal.
		/// </para></remarks>
        IAxis2Placement GetPlacement(); 

        /// <summary>
        /// Returns the closest point on the section to the specified point.
        /// </summary>
        /// <param name="pt">The point for comparison.</param>
        /// <returns>The closest point.</returns>
        Point3DVal ClosestPointTo(Point3DVal pt);

		/// <summary>
		/// True if this section has multiple contours, for example a centerboard drawn at the same X coordinate value as the boat-girdling section.
		/// </summary>
		bool HasMultipleContours
		{ get; }

		/// <summary>
		/// Gets the number of contours that make up this logical section.
		/// </summary>
		int Count
		{
			get;
		}

		/// <summary>
		/// Gets the total number of points on this section.
		/// </summary>
		int SegmentCount
		{
			get;
		}

		/// <summary>
		/// Gets the specified contour.
		/// </summary>
		/// <param name="index">The zero based index of the contour to retrieve.</param>
		/// <returns></returns>
		IContour this[int index]
		{
			get;
		}

		/// <summary>
		/// Add the specified contour to the collection that constitutes this section.
		/// </summary>
		/// <param name="contour"></param>
		void AddContour(IContour contour);

		/// <summary>
		/// Remove the specified contour from this section.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		bool RemoveContour(int index);

		/// <summary>
		/// Remove all contours from this section.
		/// </summary>
		void ClearContours();
		
		/// <summary>
		/// Get the contours composing this section.
		/// </summary>
		IList<IContour> Contours
		{
			get;
		}

		/// <summary>
		/// True if this section was user defined (pre-existing), else false if it was computed.
		/// </summary>
		bool UserDefined
		{ get; }

        /// <summary>
        /// The extents this section in the section's local coordinate system.
        /// </summary>
        IExtent3d Extents
        {
            get;
        }

        /// <summary>
        /// Compute section properties.
        /// </summary>
        /// <param name="waterplane">The section plane to clip this section at.</param>
        /// <param name="area">The area of the clipped section</param>
        /// <param name="waterlineBeam">The waterline beam of the clipped section.</param>
        /// <param name="maxBeam">The maximum breadth of the clipped section.</param>
        /// <param name="draft">The draft of the clipped section.</param>
        /// <param name="girth">The girth of the clipped section</param>
        /// <param name="placement">The section's placement.</param>
        /// <param name="moments">The first area moments of the clipped section</param>
        /// <returns>True if successful, else false.</returns>
        bool GetSectionProperties(IPlane waterplane, out double area, out double waterlineBeam, out double maxBeam, out double draft, out double girth, out IAxis2Placement placement, out Vector2DVal moments);

		/// <summary>
		/// Get a new section which consists of this sections' boundary trimmed at the specified plane.
		/// </summary>
        /// <param name="plane">The intersecting plane.</param>
        /// <returns>A new section with the intersection boundaries.  If the plane does not intersect, the returned section will be empty.</returns>
        ISection TrimToPlane(IPlane plane);

        /// <summary>
        /// For interoperability reasons, represent the section as a collection of curves.
        /// </summary>
        IList<ICurve> AsCurves
        {
            get;
        }

		/// <summary>
		/// Given a desired segment length, respline the section.
		/// </summary>
		/// <param name="maxSegmentlength">The desired minimum solution segment length.</param>
		/// <returns>True if the resplining was successful, else false.</returns>
		bool Respline(double maxSegmentlength);

        /// <summary>
        /// Splits the section's contours where the direction between adjacent segments turns by
        /// more than the given angle; returns false if no break could be made.
        /// </summary>
        bool BreakAtAngle(double angle);

        /// <summary>
        /// Fills the closest point, the outward normal there and its distance in one call, so the
        /// normal never has to be found by a second search.
        /// </summary>
        bool GetClosestPoint(Point3DVal pt, out Point3DVal closestPt, out Vector3DVal normal, out double minDist);

        /// <summary>
        /// Cross-flow drag coefficients used by the viscous side-force terms for this station.
        /// </summary>
        CrossFlowDragCoefficients CrossFlowCoefficients { get; set; }
    }
}

using System;
using System.Collections.Generic;

using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This interface provides the Input and Output element contracts for stability and sections analysis.
    /// </summary>
    public interface IAnalysisSection
    {
        /// <summary>
        /// Identification of a unique analysis section
        /// </summary>
        Guid SectionId { get; }

        /// <summary>
        /// Returns the <see cref="IPlane" /> representing the analysis section; the normal and constant of this plane are coincident
        /// with PlaneNormal and PlaneConstant<br/>
        /// Takes into account the <see cref="LocalCoordinates"/>
        /// <seealso cref="PlaneNormal"/> <seealso cref="PlaneConstant"/>
        /// </summary>
        IPlane Plane { get; }

        /// <summary>
        /// Returns a 3D unit <see cref="Vector3DVal"/> representing the normal to the <see cref="Plane"/> of the AnalysisSection definition.
        /// <seealso cref="IPlane"/>
        /// <seealso cref="AnalysisSection.Plane"/>
        /// <seealso cref="PlaneConstant"/>
        /// This is a three-space constant.
        /// </summary>
        Vector3DVal PlaneNormal { get; }

        /// <summary>
        /// The constant associated with the plane
        /// <seealso cref="IPlane"/>
        /// <seealso cref="AnalysisSection.Plane"/>
        /// <seealso cref="PlaneNormal"/>
        /// </summary>
        double PlaneConstant { get; }

        /// <summary>
        /// Use this member to get the Placement that describe the coordinate system for
        /// the analysis section (i.e. it incorporates the plane, the local coordinates
        /// [cut], and all transformations.
        /// </summary>
        /// <returns></returns>
        IAxis2Placement GetPlacement();

        /// <summary>
        /// For this section, find the <see cref="Point3DVal"/> on its corresponding
        /// <see cref="IPolyline"/> closest to the provided <param name="pt" />.
        /// </summary>
        /// <param name="pt">An <see cref="IPoint3d"/> to which the calculated return value <see cref="Point3DVal"/>
        /// is closest.</param>
        /// <returns></returns>
        Point3DVal ClosestPointTo(Point3DVal pt);

        /// <summary>
        /// using the provided environment, or the default environment if none is provided,
        /// perform the set up calculations appropriate for
        /// the analysis this section defines. Called once after construction. Subsequent calls,
        /// in general have no effect until <see cref="InvalidateAnalysisData"/> is called to indicate
        /// that this data is stale.
        /// <seealso cref="InvalidateAnalysisData"/>
        /// </summary>
        void ComputeAnalysisData(IWaveSystem environment);

        /// <summary>
        /// using the provided environment, or the default environment if none is provided,
        /// perform the set up calculations appropriate for
        /// the analysis this section defines. Called once after construction. Subsequent calls,
        /// in general have no effect until <see cref="InvalidateAnalysisData"/> is called to indicate
        /// that this data is stale.
        /// <seealso cref="InvalidateAnalysisData"/>
        /// </summary>
        void ComputeAnalysisData(IList<IEnvironment> environments);

        /// <summary>
        /// If this section is immersed, fills the out parameters with the area, placement and moments of area.
        /// </summary>
        /// <param name="placement">the gabarit of the contour if closed or empty</param>
        /// <param name="area">the area or empty</param>
        /// <param name="moments">the moments or empty</param>
        /// <returns>True if this section had some area</returns>
        bool GetImmersedSectionProperties(out double area, out IAxis2Placement placement, out Vector2DVal moments);

        /// <summary>
        /// Get wave slope section data at this location.
        /// </summary>
        /// <param name="state">The dynamic state where the vessel is posed.</param>
        /// <param name="swe">The wave system.</param>
        /// <param name="waveSlopeData">A cache of results</param>
        /// <returns>Success</returns>
        bool GetWaveSlopeSectionData(IDynamicState state, IWaveSystem swe, out IDictionary<string, object> waveSlopeData);

        /// <summary>
        /// Returns the compiled list of wet contours of the intact craft at this section {transom, shell, chine, deck}
        /// </summary>
        /// <returns>The requested contours</returns>
        IPolyline[] GetWetContours();

        /// <summary>
        /// Returns the compiled list of wet contours of the intact craft at this section {transom, shell, chine, deck}.
        /// The contours are tagged with both a WetContourType and a Discretization factor. 
        /// <remarks>The points in the contours returned in cut coordinates</remarks>
        /// </summary>
        /// <param name="wetContours">the contorus</param>
        void GetWetContours(out IContour[] wetContours);

        /// <summary>
        /// Contours tagged with their wet contour type.
        /// </summary>
        void GetWetContours(out PersistableTuple<IContour, WetContourType>[] contourArray);

        /// <summary>
        /// Contours split into segments between the given minimum and maximum lengths.
        /// </summary>
        void GetWetContours(double maxSegmentLength, double minSegmentLength, out PersistableTuple<IContour, WetContourType>[] contourArray);

        /// <summary>
        /// The tagged contours returned as polylines.
        /// </summary>
        void GetWetContours(out PersistableTuple<IPolyline, WetContourType>[] contourArray);

        /// <summary>
        /// Each panel holds a point, a normal and a value, limited by the maximum panel length.
        /// </summary>
        void GetWetPanels(double maxPanelLength, out PersistableTuple<Point3DVal, Vector3DVal, double>[] panels);

        /// <summary>
        /// Panels grouped into separate strings, one list for each string.
        /// </summary>
        void GetWetPanelStrings(double maxPanelLength, out IList<PersistableTuple<Point3DVal, Vector3DVal, double>>[] panelStrings);

        /// <summary>
        /// Arbitrary in world coordinates
        /// </summary> 
        void TransformToWorldCoordinates(AffineMatrix3DVal worldPlacement);

        /// <summary>
        /// Queries on wether the AnalysisSection has had an absolute world position transform applied.
        /// </summary>
        IAxis2Placement WorldPlacement { get; }
    }
}

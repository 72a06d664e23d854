using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the geometric properties of a triangle or quadrangle used in BEM-based solvers.
    /// </summary>
    /// <remarks>Objects that implement this interface will be usable as influence panels in time-domain and frequency-domain BEM solutions.</remarks>
    public interface IInfluencePanelProperties
    {
        #region Properties

        /// <summary>Gets the points defining the boundary of the panel.</summary>
        IEnumerable<Point3DVal> GlobalVertices { get; }

        /// <summary>Gets the transform from panel (centroid-centered) to global cordinates.</summary>
        AffineMatrix3DVal LocalToGlobal { get; }

        /// <summary>Gets the transform from global to panel cordinates.</summary>
        AffineMatrix3DVal GlobalToLocal { get; }

        /// <summary>Gets the number of vertices in this panel.</summary>
        int VertexCount { get; }

        /// <summary>Returns value of the specified panel vertex.</summary>
        /// <param name="i">Index of the point to retrieve.</param>
        /// <remarks>Vertices are currently required to be co-planar.</remarks>
        Point3DVal Vertex(int i);

        /// <summary>Returns value of the i+1 (circularly indexed) panel vertex.</summary>
        /// <param name="i">Index of the point to retrieve.</param>
        /// <remarks>Vertices are currently required to be co-planar.</remarks>
        Point3DVal NextVertex(int i);

        /// <summary>Retrieves the length in panel coordinates of a segment between the specified panel vertices.</summary>
        /// <param name="i">Segment start vertex index.</param>
        /// <returns>The length between the panel vertices at i and i+1 (circularly indexed).</returns>
        double EdgeLength(int i);

        /// <summary>Gets the computed area of this panel.</summary>
        double A { get; }

        /// <summary>Gets the transverse area moment.</summary>
        double Ixx { get; }

        /// <summary>Gets the longitudinal area moment.</summary>
        double Iyy { get; }

        /// <summary>Gets the mixed area product of inertia.</summary>
        double Ixy { get; }

        /// <summary>Gets the transverse area moment of the projected patch.</summary>
        double Ix { get; }

        /// <summary>Gets the longitudinal area moment of the projected patch.</summary>
        double Iy { get; }

        /// <summary>Gets the panel centroid.</summary>
        Point3DVal Centroid { get; }

        /// <summary>Gets the null point, or the panel centroid projected to the waterline.</summary>
        Point3DVal NullPoint { get; }

        /// <summary>Gets or sets the control point of the panel, typically the point at which the potential is solved.</summary>
        Point3DVal ControlPoint { get; set; }

        /// <summary>Gets the outward-facing normal.</summary>
        Vector3DVal Normal { get; }

        /// <summary>Gets a unique ID for this control point.</summary>
        /// <remarks>Useful to map the influence matrix back to the underlying control point.</remarks>
        Guid Id { get; }

        /// <summary>Gets the maximum edge length of the panel.</summary>
        double Tmax { get; }

        /// <summary>Gets the shape class of this panel.</summary>
        InfluencePanelProperties.Shape ShapeClass { get; }

        /// <summary>Gets a value indicating whether or not this panel is valid.</summary>
        bool IsValid { get; }

        /// <summary>Gets or sets a value indicating whether the geometry can be dynamically changed.</summary>
        bool HasDynamicGeometry { get; set; }

        #endregion

        #region Public Methods

        /// <summary>Updates the geometry of this panel and notifies PanelUpdated subscribers.</summary>
        /// <param name="vertices"> The panel vertices (3 or 4) as global points.</param>
        void UpdateGeometry(IEnumerable<Point3DVal> vertices);

        #endregion

        #region Events

        /// <summary>Indicates the panel has been updated.</summary>
        event EventHandler PanelUpdated;

        #endregion
    }
}

/*
 * Defines a body component whose geometry displaces fluid, and adds mass and attribute support.
 * For a body placement, wave environment and load case it computes the displaced volume and its
 * moment, the wetted and waterplane areas, the waterplane moment and inertia, and the extents. For
 * a load case it gives displacing breps and deducting breps. Sections are kept in a dictionary
 * keyed by Guid and can be cut from planes or built from offsets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;

using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.ProductModel;
using IComponent = FenleLio.ProductModel.IComponent;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines a basic component that can be used to house the geometry about a body.
    /// </summary>
    public interface IDisplacer : IComponent, IGeometry, IMass, IAttributedPersistable, IGeometryID
    {
        bool Mirror { get; set; }

        bool ComputeDisplacedProperties(IAxis2Placement bodyToWorld, IWaveEnvironment environment, ILoadCase loadCase,
                                        out double volume, out Vector3DVal volumeMoment, out double wetArea,
                                        out double wpArea, out Vector3DVal wpAreaMoment, out Vector3DVal wpAreaInertia,
                                        out Extent3d wetExtents, out Extent3d wpExtents);

        /// <summary>
        /// Returns each deducting brep paired with a double, in a list separate from the displacing
        /// breps.
        /// </summary>
        bool GetDisplacerBreps(ILoadCase loadCase, out IList<IBrep> displacingBreps,
                               out IList<Tuple<IBrep, double>> deductingBreps);

        int SectionCount { get; }

        /// <summary>
        /// There are three AddSection overloads: one cuts by a plane with an optional join
        /// tolerance, one takes an existing section, and one builds from a polyline of offsets.
        /// </summary>
        ISection AddSection(IPlane plane, double? joinTol = null);

        void AddSection(ISection section);

        ISection AddSection(IPolyline offsets);

        IList<ISection> AddSectionRange(IList<IPlane> planes, double? joinTol = null);

        /// <summary>
        /// Takes the same arguments as the plane-based AddSection and returns an ISection.
        /// </summary>
        ISection CreateSection(IPlane plane, double? joinTol = null);

        ISection GetSection(Guid sectionId);

        void ClearSectionList();

        /// <summary>
        /// GetSection looks sections up by the same Guid keys.
        /// </summary>
        IDictionary<Guid, ISection> Sections { get; }

        void UpdateSectionContours(ISection section, double? joinTol = null);

        void UpdateAllSectionContours();
    }
}

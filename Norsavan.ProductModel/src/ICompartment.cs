/*
 * Describes a named compartment built from a set of spaces and owned by a manifold component.
 * Spaces are changed in batches through add, remove and clear calls, and ContainsSpace tests
 * membership. It exposes the compartment's geometry, default permeabilities, default fluid,
 * watertightness and sounding tube. It also computes contained-fluid properties, either for a
 * fluid level or for a fluid quantity, for a given body-to-world placement.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A compartment made up of spaces that can contain fluid.
    /// </summary>
    public interface ICompartment : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
    {
        IManifoldComponent OwningComponent { get; }

        /// <summary>
        /// Sets the value that the read-only OwningComponent property returns.
        /// </summary>
        void SetOwningComponent(IManifoldComponent component);

        string Name { get; set; }

        IEnumerable<ISpace> Spaces { get; }

        bool ContainsSpace(ISpace space);

        void AddSpaces(IEnumerable<ISpace> spaces);

        void RemoveSpaces(IEnumerable<ISpace> spaces);

        void ClearSpaces();

        Point3DVal Centroid { get; }

        double IdealVolume { get; }

        double Area { get; }

        Extent3d Extents { get; }

        Extent3d GetOrientedExtents(Plane orientationPlane);

        double DefaultIntactPermeability { get; set; }

        double DefaultDamagedPermeability { get; set; }

        ICorrectedProperties DefaultFluid { get; set; }

        bool IsWatertight { get; set; }

        SoundingTube SoundingTube { get; set; }

        /// <summary>
        /// Takes a body-to-world placement and returns the contained volume, centroid, wetted area,
        /// waterplane area, waterplane centroid and waterplane inertia through out parameters,
        /// together with a bool result.
        /// </summary>
        bool ComputeContainedPropertiesForLevel(IAxis2Placement bodyToWorld, out double volume, out Point3DVal centroid,
                                                out double wetArea, out double wpArea, out Point3DVal wpAreaCentroid,
                                                out Vector3DVal wpAreaInertia);

        /// <summary>
        /// Works from an ideal fluid volume instead of a level and also returns the fluid height;
        /// singleStep defaults to false and initialWpAreaCentroid defaults to default(Point3DVal).
        /// </summary>
        bool ComputeContainedPropertiesForQuantity(IAxis2Placement bodyToWorld, double idealFluidVolume,
                                                   out Point3DVal centroid, out double wetArea, out double wpArea,
                                                   out Point3DVal wpAreaCentroid, out Vector3DVal wpAreaInertia,
                                                   out double fluidHeight, bool singleStep = false,
                                                   Point3DVal initialWpAreaCentroid = default(Point3DVal));

        Point3DVal GetLowestPoint(IPlane basePlane);

        bool GetSoundingForLevel(IPlane fsPlane, out double sounding, out double ullage);

        /// <summary>
        /// Goes the other way from GetSoundingForLevel: isSounding says how measurement is to be
        /// read, and the resulting free-surface plane comes back through fsPlane.
        /// </summary>
        bool GetLevelForSounding(double measurement, bool isSounding, Vector3DVal fsNormal, out IPlane fsPlane,
                                 out double complement);
    }
}

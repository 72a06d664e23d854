using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a external load that is to be applied to the hydrostatics of the vehicle.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public interface ILoad : IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>
        /// Gets a value indicating whether or not the load depends on the current orientation.
        /// </summary>
        /// <remarks>Fixed external loads may be preprocessed during the initialization of an integration.  
        /// In addition, dynamic loads will require iterative solutions of the equilibrium hydrostatics.</remarks>
        bool IsOrientationDependent { get; }

        /// <summary>
        /// Evaluates the mass properties represented by the load.
        /// </summary>
        /// <param name="bodyToWorld">The world transform of the body for dynamic loads.</param>
        /// <param name="freeSurfaceCentroid">The free surface centroid.</param>
        /// <param name="freeSurfaceMassInertia">The mass inertia of the free surface.</param>
        /// <returns>A mass property object representing the weight, center of mass, and moment of inertia.</returns>
        IMass EvaluateMassProperties(AffineMatrix3DVal? bodyToWorld,
            out Vector3DVal freeSurfaceCentroid, out Vector2DVal freeSurfaceMassInertia);
    }
}

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a point load that may be applied to a ship, with or without mass.
    /// </summary>
    public interface IPointLoad : ILoad, IMass
    {
        /// <summary>
        /// Sets the mass of the point load.
        /// </summary>
        /// <param name="mass">The mass value.</param>
        void SetMass(double mass);

        /// <summary>
        /// Sets the center of mass of the point load.
        /// </summary>
        /// <param name="centerOfMass">The point representing the center of mass.</param>
        void SetCenterOfMass(Point3DVal centerOfMass);

        /// <summary>
        /// Sets the mass moment of inertia with respect to the center of mass.
        /// </summary>
        /// <param name="ixx">The transverse inertia.</param>
        /// <param name="iyy">The longitudinal inertia.</param>
        /// <param name="izz">The normal inertia.</param>
        /// <param name="ixy">The transverse-longitudinal cross inertia.</param>
        /// <param name="ixz">The transverse-normal cross inertia.</param>
        /// <param name="iyz">The longitudinal-normal cross inertia.</param>
        void SetInertias(double ixx, double iyy, double izz, double ixy = 0.0, double ixz = 0.0, double iyz = 0.0);
    }
}

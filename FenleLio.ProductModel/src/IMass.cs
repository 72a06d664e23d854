using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents mass data for a rigid body.
    /// </summary>
    [TypeConverter(typeof(MassMatrixConverter))]
    public interface IMass : IFenleLioSerializable
    {
        /// <summary>
        /// Gets the mass units.
        /// </summary>
        /// <value>
        /// The mass units.
        /// </value>
        [Unit(BaseDimension.Mass)]
        double Mass { get; }

        /// <summary>
        /// Gets the body frame center of mass.
        /// </summary>
        /// <value>
        /// The center of mass.
        /// </value>
        [Unit(BaseDimension.Length)]
        Point3DVal CenterOfMass { get; }

        /// <summary>
        /// Gets the ixx.
        /// </summary>
        /// <value>
        /// The ixx.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Ixx { get; }

        /// <summary>
        /// Gets the iyy.
        /// </summary>
        /// <value>
        /// The iyy.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Iyy { get; }

        /// <summary>
        /// Gets the izz.
        /// </summary>
        /// <value>
        /// The izz.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Izz { get; }

        /// <summary>
        /// Gets the ixy.
        /// </summary>
        /// <value>
        /// The ixy.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Ixy { get; }

        /// <summary>
        /// Gets the ixz.
        /// </summary>
        /// <value>
        /// The ixz.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Ixz { get; }

        /// <summary>
        /// Gets the iyz.
        /// </summary>
        /// <value>
        /// The iyz.
        /// </value>
        [Unit(DerivedDimension.MassMomentOfInertia)]
        double Iyz { get; }
    }
}

using System.ComponentModel;

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Fluid carried in a compartment as a load on the ship.
    /// </summary>
    [TypeConverter(typeof (FenleLio.Framework.SortedGlobalizedObjectConverter))]
    public interface IFluidLoad : ILoad
    {
        #region Properties

        ICompartment Compartment { get; }

        /// <summary>
        /// Whether the compartment is treated as intact or damaged, which selects the default
        /// permeability.
        /// </summary>
        CompartmentMode Mode { get; set; }

        /// <summary>
        /// The fluid in the compartment.
        /// </summary>
        ICorrectedProperties Fluid { get; set; }

        /// <summary>
        /// How the quantity was last given, such as by mass or by percent full.
        /// </summary>
        TankQuantityType QuantityType { get; }

        /// <summary>
        /// Fraction of the compartment volume the fluid can occupy, from 0 to 1.
        /// </summary>
        double Permeability { get; set; }

        /// <summary>
        /// Reverts to the compartment's default permeability for the current mode.
        /// </summary>
        void UnsetPermeability();

        /// <summary>
        /// Gets the volume of fluid contained within the compartment.
        /// </summary>
        double FluidVolume { get; }

        /// <summary>
        /// Gets the initial mass of the compartment as a function of the internal fluid density, the container
        /// displacement at the initial level, and the initial permeability.
        /// </summary>
        /// <remarks>The mass of fluid is computed as a function of the ideal fluid volume, the fluid
        /// density at a given temperature, and the initial permeability.  This value cannot be changed where the mass is a
        /// function of fluid level and volume because the definitions for those values are always related.</remarks>
        /// <seealso cref="ICorrectedProperties.MassDensity"/>
        double InitialFluidMass { get; }

        /// <summary>
        /// Gets the initial center of gravity based on the initial fluid mass and permeability, and the displaced centroid
        /// of the container at the initial level.
        /// </summary>
        /// <remarks>This value cannot be changed where the mass is a function of fluid level and volume </remarks>
        Point3DVal InitialFluidCG { get; }

        /// <summary>
        /// Gets the percent 100.0 * <see cref="FluidVolume"/> / <see cref="ICompartment.IdealVolume"/> 
        /// </summary>
        double PercentFull { get; }

        /// <summary>
        /// Gets the difference between the greatest depth of the compartment and the level of the contained fluid.
        /// </summary>
        double Ullage { get; }

        /// <summary>
        /// Gets the measured distance between the level of the fluid and the lowest point of the compartment.
        /// </summary>
        double Sounding { get; }

        /// <summary>
        /// Defines how the free surface moment will be computed.
        /// </summary>
        TankFreeSurfaceType FreeSurfaceType { get; set; }

        /// <summary>
        /// The custom free surface moment.
        /// </summary>
        double CustomFsMoment { get; set; }

        /// <summary>
        /// Free surface moment about the transverse and longitudinal axes, which lowers effective
        /// stability.
        /// </summary>
        Vector2DVal FreeSurfaceMoment { get; }

        /// <summary>
        /// Free surface moment expressed as a virtual rise in the centre of gravity.
        /// </summary>
        Vector2DVal VirtualFreeSurfaceMoment { get; }

        /// <summary>
        /// Centroid of the fluid free surface plane at the current state.
        /// </summary>
        Point3DVal FreeSurfaceCentroid { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Estimates the free surface moment for a new attitude starting from the initial free
        /// surface centre, returning the updated centre, so no full level search is needed.
        /// </summary>
        Vector2DVal GetApproximateFreeSurfaceMoment(Axis2Placement bodyToWorld, Point3DVal initialFreeSurfaceCenter, out Point3DVal freeSurfaceCenter);

        /// <summary>
        /// Sets the quantity of fluid in the compartment by the fashion given, such as by <see cref="TankQuantityType.Mass"/>
        /// or by <see cref="TankQuantityType.PercentFull3D"/>.
        /// </summary>
        /// <param name="quantityType">How the quantity is to be measured.</param>
        /// <param name="quantity">The quantity of fluid</param>
        /// <param name="permeability">Defines how much fluid the compartment contains, where 1.0 means that the compartment is
        /// full and 0.0 means that it is empty.</param>
        /// <param name="initialState">The orientation of the body that the compartment belongs to.</param>
        /// <remarks>
        /// Although you may use the \a permeability value to specify how full the compartment would be if intact, 
        /// generally that factor is used to account for space that the fluid is not suppose to be able to enter.  
        /// So specifying a permeability of 0.2 and a percent full of 20% (from the perspective of the compartment 
        /// shape, its permeability is 20%) will yield an actual fluid percentage of 4%.
        /// </remarks>
        void SetFluidQuantity(TankQuantityType quantityType, double quantity, double? permeability,
                              IAxis2Placement initialState);

        /// <summary>
        /// Gets the fluid quantity as a function of <see cref="QuantityType"/>.
        /// </summary>
        double GetFluidQuantity(TankQuantityType quantityType, bool initialState);

        /// <summary>
        /// Causes the level and free surface geometry to be recomputed based on the state of the provided
        /// \a bodyToWorld transform (which, in most cases, will be the <see cref="IRigidBody"/>). This method expects
        /// that the six degrees of freedom are all of the allowable directions of movement in global space.  For force
        /// models that restrict one or more of those degrees of freedom, that portion of the state transformation will be ignored.
        /// </summary>
        /// <param name="bodyToWorld">The transformation from body coordinates to global coordinates.</param>
        void UpdateState(IAxis2Placement bodyToWorld);

        #endregion
    }
}

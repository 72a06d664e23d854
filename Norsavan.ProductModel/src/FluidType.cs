namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the types of Fluid available for an analysis.
    /// </summary>
    public enum FluidType : int
    {
        /// <summary>
        /// (rho = 1.00 tonne/m^3, mu = 1.02e-6 m^2/s)
        /// </summary>
        FreshWater,
        /// <summary>
        /// (rho = 1.03 tonne/m^3, mu = 1.09e-6 m^2/s)
        /// </summary>
         SaltWater,
        /// <summary>
        /// Dry air.
        /// </summary>
        DryAir,
        /// <summary>
        /// Use a user-defined set of properties to define fluid properties. 
        /// </summary>
        UserDefined
    }
}

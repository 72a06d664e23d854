namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines the different types of quantities that may be specified for how much fluid is in a tank.
    /// </summary>
    public enum TankQuantityType
    {
        /// <summary>
        ///     The quantity type has not been defined.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        ///     The tank contents are in terms of a volume of fluid, m³ (ft³).
        /// </summary>
        Volume = 1,

        /// <summary>
        ///     The tank contents are in terms of a percentage of the tank's gross volume (0 - 100%).
        /// </summary>
        Percentage = 2,

        /// <summary>
        ///     The tank contents are in terms of a liquid's distance from the tank top, in meters (feet).
        /// </summary>
        Ullage = 3,

        /// <summary>
        ///     The tank contents are in terms of a liquid's distance from the tank bottom, in meters (feet).
        /// </summary>
        Sounding = 4
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The values are explicit, 0 and 1, and ZeroGust is the default of an unset field.
    /// </summary>
    public enum WindGustModel
    {
        /// <summary>
        ///     The approach assumes a zero value for the user-specified 1-hour mean wind speed.
        /// </summary>
        ZeroGust = 0x00,

        /// <summary>
        ///     Ochi's extreme value theoretic approach.
        /// </summary>
        OchiShin = 0x01
    }
}

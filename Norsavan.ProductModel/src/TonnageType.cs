namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines the different types of tonnage.
    /// </summary>
    public enum TonnageType
    {
        /// <summary>
        /// UnknownSpace is 0, so an unset field reads as UnknownSpace.
        /// </summary>
        UnknownSpace,
        EnclosedSpace,
        CargoSpace,
        ExcludedSpace,
        /// <summary>
        /// The name the callers use for UnknownSpace.
        /// </summary>
        None = UnknownSpace
    }
}

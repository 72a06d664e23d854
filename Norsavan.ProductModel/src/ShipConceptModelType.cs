namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Specifies details of the model that should be included in the geometry conversion.
    /// </summary>
    public enum ShipConceptModelType
    {
        /// <summary>
        ///     Non-armored hull.
        /// </summary>
        Normal,

        /// <summary>
        ///     Armored hull, with a raised deck.
        /// </summary>
        RaisedDeck,

        /// <summary>
        ///     Armored hull, with a full superstructure.
        /// </summary>
        FullSuperStructure,

        /// <summary>
        ///     Armored hull, with a full superstructure, but no gun mounts
        /// </summary>
        FullSuperStructureNoGun,

        /// <summary>
        ///     Armored hull, with a raised deck and a vertical transom.
        /// </summary>
        RaisedDeckVerticalTransom,
    }
}

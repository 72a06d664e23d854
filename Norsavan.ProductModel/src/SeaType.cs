namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines whether the seakeeping solution will be long created (2D) or short crested (3D).
    /// </summary>
    public enum SeaType
    {
        /// <summary>
        /// Long crested wave systems arrive at heading specified in ISpreadingFunction.
        /// </summary>
        LongCreated = 0,

        /// <summary>
        /// Short crested wave systems spread about the mean heading according to the ISpreadingFunction.
        /// </summary>
        ShortCrested = 1
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The shape of the bilge of a hull.
    /// </summary>
    public enum BilgeType : int
    {
        /// <summary>
        /// Round is the default value 0.
        /// </summary>
        Round,
        Chine
    }
}

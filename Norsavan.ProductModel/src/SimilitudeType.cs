namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The type of similitude to be used for the transformed geometry. These apply to the creation of
    ///     <see cref="ShipConcept">ship conceptions</see> from other geometric forms.
    /// </summary>
    public enum SimilitudeType
    {
        /// <summary>
        ///     Froude's Law of Stream Similitude is applied.
        /// </summary>
        Froude,

        /// <summary>
        ///     Reynold's Law of Stream Similitude is applied.
        /// </summary>
        Reynolds
    }
}

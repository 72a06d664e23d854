namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Specifies the type of FSSI calculation.
    /// </summary>
    public enum WaveEvolutionType
    {
        /// <summary>
        ///     A linear equation is used for the fully-disturbed FSSI calculation.
        /// </summary>
        Linear,

        /// <summary>
        ///     No wave evolution is performed.
        /// </summary>
        None
    }
}

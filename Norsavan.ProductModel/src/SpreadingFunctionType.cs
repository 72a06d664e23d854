namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The type of Directional Spreading Function used in a <see cref="DirectionalSeaSpectrum">wave spectrum</see>.
    /// </summary>
    public enum SpreadingFunctionType
    {
        /// <summary>
        ///     Flag that indicates that the directional spreading function has not been set.
        /// </summary>
        Undefined = 0,

        /// <summary>
        ///     A long-crested sea; suitable for infinitely long wave-fronts.
        /// </summary>
        LongCrested = 1,

        /// <summary>
        ///     A "cosine squared" directional spreading function.
        /// </summary>
        CosineSquared = 2,

        /// <summary>
        ///     A "cosine fourth" directional spreading function.
        /// </summary>
        CosineFourth = 3,

        /// <summary>
        ///     A custom-developed directional spreading function.
        /// </summary>
        Custom = 4,

        /// <summary>
        /// A directional spreading function that is frequency dependent, and consists of multiple spreading functions for different frequency ranges.
        /// </summary>
        FrequencyDependent = 5
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines the different types of sources that are permitted in radiation source distributions.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        ///     The wave source is represented using a point source.
        /// </summary>
        DesingularizedPointSource,

        /// <summary>
        ///     The wave source is represented using a constant strength flat panel.
        /// </summary>
        ConstantStrengthFlatPanel
    }
}

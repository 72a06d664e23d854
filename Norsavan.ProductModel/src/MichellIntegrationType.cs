namespace Norsavan.ProductModel
{
    /// <summary>
    /// This type defines how the integration is performed by the critical sink pressure algorithm.
    /// </summary>
    public enum MichellIntegrationType
    {
        /// <summary>
        /// How the critical sink pressure integral is discretized.
        /// </summary>
        StationLinear,
        OrderZero,
        PieceWiseBilinear,
        YxPanelExact
    }
}

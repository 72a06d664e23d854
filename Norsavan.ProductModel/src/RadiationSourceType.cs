namespace Norsavan.ProductModel
{
    /// <summary>
    /// Gets the source of the ship's radiation data.
    /// </summary>
    public enum RadiationSourceType
    {
        /// <summary>
        /// Tempest .
        /// </summary>
        Tempest = 0,

        /// <summary>
        /// Wamit.
        /// </summary>
        Wamit = 1
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Whether gravity is kept in or removed from a result.
    /// </summary>
    public enum GravityInclusion : int
    {
        /// <summary>
        /// Included is the default value 0.
        /// </summary>
        Included,
        Removed,
        RemovedZOnly
    }
}

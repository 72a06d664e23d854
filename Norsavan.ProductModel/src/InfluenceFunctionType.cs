namespace Norsavan.ProductModel
{
    /// <summary>
    /// Influence function type.
    /// </summary>
    public enum InfluenceFunctionType
    {
        /// <summary>
        /// Explicit values; they may be persisted, so do not renumber.
        /// </summary>
        Exact = 0,
        MultiPole = 1,
        Point = 2,
        VortexLattice = 3,
        Hyperboidal = 4,
    }
}

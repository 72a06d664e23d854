namespace Norsavan.ProductModel
{
    /// <summary>
    /// CalmWater is 0, so an unset direction and calm water are the same value. The summary's "not
    /// explicitly set" means calm water.
    /// </summary>
    public enum WaveDirectionType
    {
        /// <summary>
        ///     Flag that indicates that the wave direction has not been explicitly set.
        /// </summary>
        CalmWater = 0,

        /// <summary>
        ///     The wave template assumes all components of the wavefield propagate in the same direction.  This is preferred because
        ///     it assures stability.
        /// </summary>
        LongCrested = 1,

        /// <summary>
        ///     Each wave component propagates in its own heading.  This can lead to non-stationary behavior in the wave template,
        ///     which is undesirable.
        /// </summary>
        ShortCrested = 2
    }
}

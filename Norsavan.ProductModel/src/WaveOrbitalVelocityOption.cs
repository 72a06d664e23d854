namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Options for how to deal with high frequency wave components computed from the wave orbital velocity.
    /// </summary>
    public enum WaveOrbitalVelocityOption
    {
        /// <summary>
        ///     Remove high frequency orbital velocity components using a low-pass filter.
        /// </summary>
        LowPassFilter = 0,

        /// <summary>
        ///     Keep all wave components.
        /// </summary>
        AllComponents = 1
    }
}

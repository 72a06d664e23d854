namespace FenleLio.Math
{
    /// <summary>
    /// Describes the two types of frequency tracking interpolation
    /// </summary>
    public enum FrequencyTracking
    {
        /// <summary>
        /// Slide time window one sample, and recompute DFT
        /// </summary>
        SlidingDFT,
        /// <summary>
        /// Slide time window slightly less than one revolution of the highest DFT frequency
        /// and recompute DFT
        /// </summary>
        DFT,
    }
}

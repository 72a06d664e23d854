namespace FenleLio.Math
{
    /// <summary>
    /// Describes the method of computing histogram bins.
    /// </summary>
    public enum HistBinCalculationType
    {
        /// <summary>
        /// Don't compute histogram bins, set manually.
        /// </summary>
        Manual,
        /// <summary>
        /// Use Count-based of Scott's rule to calculate the number of histogram bins.
        /// </summary>
        Scott,
        /// <summary>
        /// Use Count-based Shimazaki's rule to calculate the number of histogram bins.
        /// </summary>
        Shimazaki
    }
}

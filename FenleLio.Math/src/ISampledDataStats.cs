namespace FenleLio.Math
{
    /// <summary>
    /// Listing statistics
    /// </summary>
    /// <error>If Add causes Count overflow.</error>
    public interface ISampledDataStats: IStatistics
    {
        /// <summary>
        /// Current STDEV
        /// </summary>
        double StandardDeviation { get; }
        /// <summary>
        /// Sample Count used to compute this statistic.
        /// </summary>
        int Count { get; }
    }
}

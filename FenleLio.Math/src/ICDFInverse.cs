namespace FenleLio.Math
{
    /// <summary>
    /// Reverse CDF allowed the computation of X given a probability.
    /// </summary>
    public interface ICDFInverse : IContinuousProbabilityDistribution
    {
        /// <summary>
        /// For one-sided test, this determines the left item from the inverse CDF
        /// </summary>
        double CriticalValueLeftOneSided(double P);
        /// <summary>
        /// For one-sided test, this determines the right item from the inverse CDF
        /// </summary>
        double CriticalValueRightOneSided(double P);
        /// <summary>
        /// For two-sided test, this determines the left item from the inverse CDF
        /// </summary>
        double CriticalValueLeftTwoSided(double P);
        /// <summary>
        /// For two-sided test, this determines the right item from the inverse CDF
        /// </summary>
        double CriticalValueRightTwoSided(double P);
    }
}

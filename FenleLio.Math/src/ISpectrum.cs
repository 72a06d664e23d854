namespace FenleLio.Math
{
    /// <summary>
    /// The spectrum interface.
    /// </summary>
    public interface ISpectrum : IContinuousDistribution
    {
        /// <summary>
        /// Compute the total amplitude between the two frequencies.
        /// </summary>
        /// <param name="lowFrequency">The low frequency</param>
        /// <param name="highFrequency">The high frequency.</param>
        /// <returns>Total amplitude between the two frequencies.</returns>
        double GetAreaBetweenFrequencies(double lowFrequency, double highFrequency);
        /// <summary>
        /// Compute the total amplitude from zero to the highFrequency.
        /// </summary>
        /// <param name="frequency">Max amplitude to compute from f(0)</param>
        /// <returns>Total amplitude between from zero to the frequency.</returns>
        double GetAreaFromZeroToFrequency(double frequency);
        /// <summary>
        /// Compute the total amplitude from the frequency to infinity.
        /// </summary>
        /// <param name="frequency">Frequency to start from.</param>
        /// <returns>Total amplitude from the frequency to infinity.</returns>
        double GetAreaFromFrequencyToInfinity(double frequency);
    }
}

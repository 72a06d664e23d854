namespace FenleLio.Math
{
    /// <summary>
    /// Probability Distribution Number Generator. If BaseRandomGenerator is a modified Park_Miller, then probablity density
    /// function is flat -- same as a random number generator.
    /// </summary>
    public interface IProbabilityDistributionGenerator
    {
        /// <summary>
        /// Determines if this random number generator can be reset to produce a consistent sequence.
        /// </summary>
        bool CanReset { get;}
        /// <summary>
        /// Reset the random number genertor to produce the same sequence.
        /// </summary>
        /// <returns>True if the consistent sequence was produced; otherwise false.
        /// This typiicall happens if the random variate generator privded does not implement seeding.</returns>
        bool Reset();
        /// <summary>
        /// Next integer [0,int.MaxValue]
        /// </summary>
        int Next();
        /// <summary>
        /// Next integer [0 -> maxValue]
        /// </summary>
        int Next(int maxValue);
        /// <summary>
        /// Next integer [minValue -> maxValue)
        /// </summary>
        int Next(int minValue, int maxValue);
        /// <summary>
        /// Next double  [0.0 -> 1.0)
        /// </summary>
        double NextDouble();
        /// <summary>
        /// Next double [0.0 -> maxValue)
        /// </summary>
        double NextDouble(double maxValue);
        /// <summary>
        /// Next double [0,minValue -> maxValue)
        /// </summary>
        double NextDouble(double minValue, double maxValue);
        /// <summary>
        /// Next bool
        /// </summary>
        bool NextBoolean();
        /// <summary>
        /// Fill a bufferr with bytes
        /// </summary>
        void NextBytes(byte[] buffer);
    }
}

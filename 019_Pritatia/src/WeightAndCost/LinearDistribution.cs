namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// One segment of a piecewise-linear distribution along the ship: a value (weight density,
    /// section modulus) varying linearly from the lower to the upper bound.
    /// </summary>
    public class LinearDistribution
    {
        public LinearDistribution(double lowerBound, double startDensity, double upperBound, double endDensity)
        {
            LowerBound = lowerBound;
            StartDensity = startDensity;
            UpperBound = upperBound;
            EndDensity = endDensity;
        }

        public double LowerBound { get; private set; }

        public double UpperBound { get; private set; }

        /// <summary>Value at the lower bound.</summary>
        public double StartDensity { get; private set; }

        /// <summary>Value at the upper bound.</summary>
        public double EndDensity { get; private set; }
    }
}

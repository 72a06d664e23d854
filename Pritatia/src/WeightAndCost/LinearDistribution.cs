using System.Collections.Generic;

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

        /// <summary>Segments in order as points (location, value), a shared end given once.</summary>
        public static IList<double[]> ToPoints(IEnumerable<LinearDistribution> segments)
        {
            List<double[]> points = new List<double[]>();
            foreach (LinearDistribution segment in segments)
            {
                double[] last = points.Count == 0 ? null : points[points.Count - 1];
                if (last == null || last[0] != segment.LowerBound || last[1] != segment.StartDensity)
                    points.Add(new[] { segment.LowerBound, segment.StartDensity });
                points.Add(new[] { segment.UpperBound, segment.EndDensity });
            }
            return points;
        }
    }
}

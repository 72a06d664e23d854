using System;
using System.Collections.Generic;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A named longitudinal weight distribution: weight per length in linear segments along the
    /// ship (SI units). A default distribution is the one offered first; a constant one is fixed
    /// and cannot be edited.
    /// </summary>
    public class OrcaWeightDistribution
    {
        private readonly List<LinearDistribution> segments = new List<LinearDistribution>();

        public OrcaWeightDistribution(string name, bool isDefault, bool isConstant)
        {
            Name = name ?? string.Empty;
            IsDefault = isDefault;
            IsConstant = isConstant;
        }

        /// <summary>A copy of another distribution.</summary>
        public OrcaWeightDistribution(OrcaWeightDistribution other)
            : this(other.Name, other.IsDefault, other.IsConstant)
        {
            segments.AddRange(other.segments);
        }

        public string Name { get; private set; }

        public bool IsDefault { get; private set; }

        public bool IsConstant { get; private set; }

        public int SegmentCount { get { return segments.Count; } }

        public LinearDistribution GetSegment(int index) { return segments[index]; }

        /// <summary>Adds a segment from (lower, start density) to (upper, end density).</summary>
        public void AddWeightDensity(double lowerBound, double startDensity, double upperBound, double endDensity)
        {
            if (upperBound < lowerBound)
                throw new ArgumentException("The upper bound of a weight density segment lies below its lower bound.");
            segments.Add(new LinearDistribution(lowerBound, startDensity, upperBound, endDensity));
        }

        /// <summary>
        /// The distribution as points (location, density): each segment's ends, a shared end given
        /// once, so a step in density shows as two points at one location.
        /// </summary>
        public IList<double[]> GetWDData
        {
            get { return LinearDistribution.ToPoints(segments); }
        }
    }
}

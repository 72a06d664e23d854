using System;
using System.Collections.Generic;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A named section modulus distribution along the ship for longitudinal strength: either one
    /// constant modulus or linear segments (SI units), with the heel angle it applies at. A
    /// general distribution is fixed and cannot be edited.
    /// </summary>
    public class OrcaSectionModulusDistribution
    {
        private readonly List<LinearDistribution> segments = new List<LinearDistribution>();

        public OrcaSectionModulusDistribution(string name, bool isFarrell, bool isGeneral, double heelAngle)
        {
            Name = name ?? string.Empty;
            IsFarrell = isFarrell;
            IsGeneral = isGeneral;
            HeelAngle = heelAngle;
        }

        /// <summary>A copy of another distribution.</summary>
        public OrcaSectionModulusDistribution(OrcaSectionModulusDistribution other)
            : this(other.Name, other.IsFarrell, other.IsGeneral, other.HeelAngle)
        {
            IsModulusConstant = other.IsModulusConstant;
            ConstantSectionModulus = other.ConstantSectionModulus;
            segments.AddRange(other.segments);
        }

        public string Name { get; private set; }

        public bool IsFarrell { get; private set; }

        public bool IsGeneral { get; private set; }

        /// <summary>Heel angle the distribution applies at (radians).</summary>
        public double HeelAngle { get; private set; }

        /// <summary>True when one modulus applies along the whole ship.</summary>
        public bool IsModulusConstant { get; set; }

        /// <summary>The modulus used when <see cref="IsModulusConstant"/> (m3).</summary>
        public double ConstantSectionModulus { get; set; }

        /// <summary>Adds a segment from (x0, modulus0) to (x1, modulus1).</summary>
        public void AddPoints(double x0, double modulus0, double x1, double modulus1)
        {
            if (x1 < x0)
                throw new ArgumentException("The end of a section modulus segment lies before its start.");
            segments.Add(new LinearDistribution(x0, modulus0, x1, modulus1));
        }

        /// <summary>The segments as points (location, modulus), a shared end given once.</summary>
        public IList<double[]> GetPoints()
        {
            return LinearDistribution.ToPoints(segments);
        }
    }
}

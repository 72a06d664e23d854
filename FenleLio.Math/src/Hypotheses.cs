using System;

namespace FenleLio.Math
{

    
    
    /// <summary>
    /// Which side of the null value counts as passing Test.
    /// </summary>
    public enum HypothesesType
    {
        /// <summary>
        /// For P(value &lt; null) claim
        /// </summary>
        LeftTailed,
        /// <summary>
        /// For P(value &gt; null) claim
        /// </summary>
        RightTailed,
        /// <summary>
        /// For P(value = null) claim
        /// </summary>
        TwoTailed
    }
    
    /// <summary>
    /// The Hypotheses class encsuplates null hypotheses.
    /// </summary>
    public class Hypotheses
    {
        /// <summary>
        /// The Null hypotheses.
        /// </summary>
        private double _nullHypotheses;
        /// <summary>
        /// The type of claim.
        /// </summary>
        private HypothesesType _type;
        /// <summary>
        /// Constructor from the null hypothesis and the type of claim.
        /// </summary>
        /// <param name="nullHypothesis">The null hypothesis value.</param>
        /// <param name="type">The type of claim.</param>
        public Hypotheses(double nullHypothesis, HypothesesType type)
        {
            // The null value is stored as given; no range check is made.
            _nullHypotheses = nullHypothesis;
            _type = type;
        }
        /// <summary>
        /// Test the specified item against the data.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>True, if test passes.</returns>
        public bool Test(double value)
        {
            // Compares with exact equality and no significance level, so these are point
            // comparisons only.
            switch (_type)
            {
                case HypothesesType.LeftTailed:
                    // The boundary value itself fails a one-tailed test.
                    return value < _nullHypotheses;
                case HypothesesType.RightTailed:
                    return value > _nullHypotheses;
                case HypothesesType.TwoTailed:
                    // Any exact difference passes; NaN also passes because NaN != x is always
                    // true.
                    return value != _nullHypotheses;
                default:
                    // Reachable only through a cast to an undefined enum value, which then passes.
                    return true;
            }
        }
        /// <summary>
        /// Type of hypotheses claim.
        /// </summary>
        public HypothesesType ClaimType
        {
            get
            {
                // Fixed at construction; no setter exists.
                return _type;
            }
        }
    }
}

using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Wrapper for normally used continuous probability distributions to be used for statistics.
    /// </summary>
    /// <error>If lf &gt;= uf</error>
    public interface IContinuousProbabilityDistribution: IStatistics, IContinuousDistribution
    {
        /// <summary>
        /// used to evaluate the probability of a given value, x
        /// </summary>
        /// <param name="x">value to measure at</param>
        /// <returns>density at the given x</returns>
        double EvaluateCumulative(double x);
        /// <summary>
        /// used to determine the probability of an interval
        /// </summary>
        /// <param name="lowValue">low value to evaluate between</param>
        /// <param name="highValue">high value to evaluate between</param>
        /// <returns>probability of given interval [lowValue, highValue]</returns>
        /// <error>highValue &lt; lowValue</error>
        double GetProbabilityOfRange(double lowValue, double highValue);
    }
}

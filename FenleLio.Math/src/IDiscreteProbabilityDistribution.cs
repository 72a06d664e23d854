using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// label of distribution
    /// </summary>
    public interface IDiscreteProbabilityDistribution: IStatistics
    {
        #region Public Methods
        /// <summary>
        /// used to return the probability of a given item
        /// </summary>
        /// <param name="k">k</param>
        /// <returns>probability of listing</returns>
        /// <error>k less than 0 or k must not be greater than the population</error>
        double Evaluate(int k);

        /// <summary>
        /// used to determine the cumulative probability of a list up to and including k items
        /// </summary>
        /// <param name="k">number of items to include</param>
        /// <returns>cumulative probability of listing</returns>
        /// <error>k less than 0 or k must not be greater than the population</error>
        double EvaluateCumulative(int k);
        #endregion
    }
}

/*
 * Gives point and cumulative Poisson probabilities for event counts, with λ serving as both mean
 * and variance.
 */
namespace FenleLio.Math
{
    public class PoissonDistribution : IDiscreteProbabilityDistribution, IStatistics
    {
        #region Constructors
        public PoissonDistribution(double lambda)
        {
            _lambda = lambda;
        }
        #endregion
        #region Private Members
        private double _lambda;
        #endregion

        #region Public Members
        public double ExpectedOccurences
        {
            get { return _lambda; }
            set { _lambda = value; }
        }

        public double Evaluate(int k)
        {
            
            // Builds λ^k / k! as λ/k · λ/(k-1) ··· λ/1, so no large power or factorial is formed
            // whole. For λ = 2 and k = 3: 8/6 ≈ 1.333, times e^-2 ≈ 0.180. For k = 0 it gives
            // e^-λ.
            double factor = k;
            double product = 1.0;
            for (int i = 0; i < k; ++i)
            {
                product *= _lambda / factor;
                --factor;
            }

            return product * System.Math.Exp(-_lambda);
        }

        public double EvaluateCumulative(int k)
        {
            double result = 0.0;
            // Sums the point probabilities from 0 to k; a negative k gives 0.
            for(int i = 0; i <= k; ++i)
            {
                result += Evaluate(i);
            }
            return result;
        }

        #endregion
        #region IStatistics Interface


        public double Mean
        {
            get { return _lambda; }
        }

        public double Variance
        {
            get { return _lambda; }
        }
        #endregion
    }
}

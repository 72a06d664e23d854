#region Using directives

using System;
using System.Collections.Generic;

using FenleLio.Framework;

#endregion

namespace FenleLio.Math
{
    /// <summary>
    ///   A chi-squared probability distribution.
    /// </summary>
    public class ChiSquaredDistribution : LightWeightPersistableBase, IContinuousProbabilityDistribution
    {
        #region fields

        /// <summary>
        ///   The number of degrees of freedom
        /// </summary>
        private double _k;

        /// <summary>
        ///   pre-stored gamma function constant for the probability density function
        /// </summary>
        private double _gammaConstant;

        #endregion

        #region constructor

        /// <summary>
        ///   Initializes a new instance of the Chi_Squared_Distribution class with 1 degree of freedom.
        /// </summary>
        public ChiSquaredDistribution()
        {
            _k = 1.0;

            // Precomputed 0.5^(k/2) / Gamma(k/2) so Evaluate needs no Gamma call per point. For k
            // = 1 this is 0.7071 / 1.7725, about 0.399.
            _gammaConstant = System.Math.Pow(0.5, _k / 2.0) / SpecialFunctions.Gamma(_k / 2.0);
        }

        /// <summary>
        ///   Initializes a new instance of the Chi_Squared_Distribution class with specified degree of freedom.
        /// </summary>
        /// <param name = "degreesOfFreedom">
        ///   The number of degrees of freedom.
        /// </param>
        public ChiSquaredDistribution(int degreesOfFreedom)
        {
            // The integer is widened to double. DegreesOfFreedom truncates it back to int.
            _k = degreesOfFreedom;

            // This constant depends on _k and has to be recomputed whenever _k changes.
            _gammaConstant = System.Math.Pow(0.5, _k / 2.0) / SpecialFunctions.Gamma(_k / 2.0);
        }

        #endregion

        #region Chi-squared type

        /// <summary>
        ///   Gets the number of degrees of freedom.
        /// </summary>
        public int DegreesOfFreedom
        {
            get { return (int) _k; }
        }

        #endregion

        #region hypothesis testing

        /// <summary>
        ///   Determines if distributions of observed frequencies
        ///   and the corresponding expected frequencies are
        ///   consistent with each other.
        /// </summary>
        /// <param name = "observedExpectValues">
        ///   List of paired observed frequencies and
        ///   expected frequencies.
        /// </param>
        /// <param name = "significanceLevel">
        ///   Maximum probability of indicating
        ///   a difference when no difference exists.
        /// </param>
        /// <param name = "pValue">
        ///   The probability of seeing the observed relationships
        ///   when indeed no difference exists.
        /// </param>
        /// <returns>
        ///   True if no significant difference can be shown between
        ///   the observed and expected distributions.
        ///   False if a significant difference is detected.
        /// </returns>
        public static bool PearsonsChiSquaredTest(IList<KeyValuePair<double, double>> observedExpectValues,
                                                  double significanceLevel, out double pValue)
        {
            double chiSquaredTestStatistic = 0.0;

            foreach (var kvp in observedExpectValues)
            {
                // Key is the observed frequency and Value the expected one. Observed 12 against
                // expected 10 adds 4 / 10 = 0.4. An expected value of 0 makes the term infinite,
                // or NaN when the observed value is also 0.
                chiSquaredTestStatistic += (System.Math.Pow(kvp.Key - kvp.Value, 2) / kvp.Value);
            }

            // Degrees of freedom are the pair count minus one, so 5 pairs give 4.
            var dist = new ChiSquaredDistribution(observedExpectValues.Count - 1);

            var cumPValue = dist.EvaluateCumulative(chiSquaredTestStatistic);
            // pValue is the upper-tail probability of a statistic at least this large.
            pValue = 1.0 - cumPValue;

            // A pValue exactly equal to significanceLevel counts as consistent. A NaN pValue also
            // returns true, because NaN < x is false.
            return !(pValue < significanceLevel);
        }

        /// <summary>
        /// Bins the observed values in a Histogram and compares each bin count with the total count
        /// times the probability the given distribution assigns to that bin's range.
        /// </summary>
        public static bool PearsonsChiSquaredTest(IEnumerable<double> observedValues,
            IContinuousProbabilityDistribution continuousProbabilityDistribution,
                                                  double significanceLevel,
                                                  out double pValue)
        {
            double chiSquaredTestStatistic = 0.0;

            Histogram hist = new Histogram(observedValues);

            double obsFreq = 0.0;
            double expFreq = 0.0;

            double obsCount = hist.Count;

            for (int i = 0; i < hist.BinCount; ++i)
            {
                obsFreq = hist[i];
                // BinEdges holds BinCount + 1 edges, and bin i spans edges i and i + 1. With 200
                // values and a bin probability of 0.1, the expected count is 20.
                expFreq = obsCount*continuousProbabilityDistribution.GetProbabilityOfRange(hist.BinEdges[i], hist.BinEdges[i + 1]);

                chiSquaredTestStatistic += (System.Math.Pow(obsFreq - expFreq, 2) / expFreq);
            }

            // Only one degree of freedom is subtracted, for the fixed total. Nothing is subtracted
            // for parameters of the supplied distribution.
            var dist = new ChiSquaredDistribution(hist.BinCount - 1);

            var cumPValue = dist.EvaluateCumulative(chiSquaredTestStatistic);
            pValue = 1.0 - cumPValue;

            return !(pValue < significanceLevel);
        }

        #endregion

        #region IProbabilityDistribution methods

        /// <summary>
        ///   Returns the cumulative probability up to the value x.
        /// </summary>
        /// <param name = "x">The value the probability is evaluated for.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">An ArgumentOutOfRangeException is thrown if x is less
        ///   than the lower bound for this distribution.</exception>   
        public double EvaluateCumulative(double x)
        {
            // This check also makes GetProbabilityOfRange throw whenever loValue is negative.
            if (x < LowerBound)
            {
                throw new ArgumentOutOfRangeException("x",
                                                      "The parameter x is less than the lower bound of the distribution");
            }

            // The iteration count grows with k * x once k * x exceeds 1,000,
            // trading computing cost for accuracy.
            int iterMax = 1000;

            // Example: k = 4 and x = 500 give 2000 iterations instead of 1000.
            if ((_k*x) > 1000)
            {
                iterMax = (int) (_k*x);
            }

            // Compute the regularized incomplete gamma function.
            return SpecialFunctions.RegularizedIncompleteGammaP(_k/2.0, x/2.0, iterMax);
        }

        /// <summary>
        ///   Returns the probability that the value would be within a range.
        /// </summary>
        /// <param name = "loValue">The low value of the range.</param>
        /// <param name = "hiValue">The high value of the range.</param>
        /// <returns>The probability that the value would be within the range.</returns>
        public double GetProbabilityOfRange(double loValue, double hiValue)
        {
            // The cumulative distribution function does not need a try-catch block
            // since it would have already dealt with the out of bounds data.
            // Since the cumulative distribution function is a CDF and the CDF of the Chi-Squared
            // is defined, we can do a simple subtraction and return the result 
            // without fear of erroneous data.
            return EvaluateCumulative(hiValue) - EvaluateCumulative(loValue);
        }

        /// <summary>
        ///   Gets the mean of the probability distribution.
        /// </summary>
        public double Mean
        {
            get { return _k; }
        }

        /// <summary>
        ///   Gets the variance of the probability distribution.
        /// </summary>
        public double Variance
        {
            get { return 2.0*_k; }
        }

        /// <summary>
        ///   Gets the zeroth raw moment. 
        /// </summary>
        public double M0
        {
            get { return 1.0; }
        }

        /// <summary>
        ///   Gets the first raw moment.
        /// </summary>
        public double M1
        {
            get { return _k; }
        }

        /// <summary>
        ///   Gets the second raw moment.
        /// </summary>
        public double M2
        {
            get { return _k*(_k + 2.0); }
        }

        #endregion

        #region IFunction methods

        /// <summary>
        ///   Returns the probability density of the probability distribution at a specified value.
        /// </summary>
        /// <param name = "value">The value the probability density is to be evaluated for.</param>
        /// <returns>
        ///   The probability density of a probability distribution for a specified value.
        /// </returns>
        public double Evaluate(double value)
        {
            // At value 0 with k = 1, Pow(0, -0.5) is positive infinity. With k = 2 the density at
            // 0 is the constant itself.
            return _gammaConstant*System.Math.Pow(value, _k/2.0 - 1)*System.Math.Exp(-value/2.0);
        }

        #endregion

        #region IDomain methods

        /// <summary>
        ///   Retrieves the lower bound of the valid interval.
        /// </summary>
        public double LowerBound
        {
            get { return 0.0; }
        }

        /// <summary>
        ///   Retrieves the upper bound of the valid interval.
        /// </summary>
        public double UpperBound
        {
            get { return Double.PositiveInfinity; }
        }

        #endregion
        /// <summary>
        ///     Serializes the simple type members of this object.
        /// </summary>
        /// <param name="writer"> </param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The gamma constant is stored alongside k, and reading restores it rather than
            // recomputing it from k.
            writer.WriteValue("k", _k);
            writer.WriteValue("gammaConstant", _gammaConstant);
        }

        /// <summary>
        ///     Deserializes the simple type members of this object.
        /// </summary>
        /// <param name="reader"> </param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double d;
            // A missing key leaves the current value, which is 1 degree of freedom after the
            // default constructor.
            if (reader.ReadValue("k", out d))
            {
                _k = d;
            }
            if (reader.ReadValue("gammaConstant", out d))
            {
                _gammaConstant = d;
            }
        }
    }
}

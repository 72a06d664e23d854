using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Continuous probability distribution following the Weibull law
    /// </summary>
    public class WeibullDistribution : IContinuousProbabilityDistribution
    {

        double _beta;
        double _alpha;
        double _theta;

        /// <summary>
        /// Default constructor.  Creates a Weibull Distribution with Shape 
        /// and Scale parameters = 1.0 with 0, creates an exponential distribution.
        /// </summary>
        public WeibullDistribution()
        {
            _beta = 1.0;
            _alpha = 1.0;
            _theta = 0;
        }
        /// <summary>
        /// Constructor which takes the shape and scale parameter 
        /// </summary>
        /// <param name="shapeParameter">The shape parameter</param>
        /// <param name="scaleParameter">The scale parameter</param>
        public WeibullDistribution(double shapeParameter, double scaleParameter)
        {

            checkShapeScaleParameters(shapeParameter, scaleParameter);
            _beta = shapeParameter;
            _alpha = scaleParameter;
            _theta = 0;
        }

        /// <summary>
        /// Constructor which takes the shape and scale parameter 
        /// </summary>
        /// <param name="shapeParameter">The shape parameter</param>
        /// <param name="scaleParameter">The scale parameter</param>
        /// <param name="threshold">The threshold</param>
        public WeibullDistribution(double shapeParameter, double scaleParameter, double threshold)
        {
            checkShapeScaleParameters(shapeParameter, scaleParameter);
            _beta = shapeParameter;
            _alpha = scaleParameter;
            // A negative threshold is clamped to zero, but the Threshold setter stores any value
            // unchecked.
            if (threshold < 0)
            {
                _theta = 0.0;
            }
            else
            {
                _theta = threshold;
            }
        }

        /// <summary>
        /// Get or set the shape parameter in the distribution
        /// </summary>
        public double ShapeParameter
        {
            get { return _beta; }
            set
            {
                // 1.0 is a dummy value so that only the shape is checked; zero passes the check.
                checkShapeScaleParameters(value, 1.0);
                _beta = value;
            }
        }
        /// <summary>
        /// Get or set the scale parameter in the distribution
        /// </summary>
        public double ScaleParameter
        {
            get { return _alpha; }
            set
            {
                checkShapeScaleParameters(1.0, value);
                _alpha = value;
            }
        }
        /// <summary>
        /// Get or set the threshold parameter of the distribution
        /// </summary>
        public double Threshold
        {
            get { return _theta; }
            set { _theta = value; }
        }

        /// <summary>
        /// Given a value between 0.0 and 1.0, returns the data value associated with
        /// a cumulative probability of of that value.
        /// </summary>
        /// <param name="probability">The probability of exceedence.</param>
        /// <returns></returns>
        public double GetExtremeValueFromProbability(double probability)
        {
            if (probability < 0.0 || probability > 1.0)
                throw new ArgumentOutOfRangeException("The probability must be greater than or equal to 0.0 and less than or equal to 1.0.");

            // This is the inverse CDF; for example alpha 2, beta 1, probability 1 - e^-1 gives 2
            // plus the threshold, and probability 1 gives infinity.
            return _alpha * System.Math.Pow(-System.Math.Log(1.0 - probability), 1.0 / _beta) + _theta;
        }

        /// <summary>
        /// Creates a statistical Weibull Distribution from underlying data.
        /// </summary>
        /// <param name="data">A sorted (smallest to largest) list of data values.</param>
        /// <returns></returns>
        public static WeibullDistribution FitData(List<double> data)
        {
            return FitData(data, false);
        }

        /// <summary>
        /// Creates a statistical Weibull Distribution from underlying data.
        /// </summary>
        /// <param name="data">A sorted (smallest to largest) list of data values.</param>
        /// <param name="useThreeParam">Indicator flag to indicate whether or not the
        /// three parameter Weibull Distribution should be used.</param>
        /// <returns></returns>
        public static WeibullDistribution FitData(List<double> data, bool useThreeParam)
        {
            double shapeParameter, scaleParameter;
            double thresh = 0.0;
            // The list is sorted in place, so the caller's list order changes; the median ranks
            // below depend on it.
            data.Sort();
            if (useThreeParam)
            {
                // Bisection over thresholds from 0 to the smallest data value, keeping the
                // midpoint whose fit has the least residual, until the interval is below 1% of
                // that span.
                double[] threshes = new double[3];
                threshes[0] = 0.0;
                threshes[2] = data[0];
                threshes[1] = (threshes[2] + threshes[0]) / 2.0;
                double delta = (threshes[2] - threshes[0]) / 100.0;

                double d = threshes[1] - threshes[0];
                LinearRegression[] regs = new LinearRegression[3];

                // If the smallest value is 0 or below, d is never above delta and the threshold
                // stays 0.
                while (d > delta)
                {
                    regs[0] = computeWeibullLinearRegression(data, threshes[0]);
                    regs[1] = computeWeibullLinearRegression(data, threshes[1]);
                    regs[2] = computeWeibullLinearRegression(data, threshes[2]);
                    // An endpoint that beats the midpoint and the other endpoint ends the search
                    // at that endpoint.
                    if (regs[0].SumOfSquaredResiduals < regs[1].SumOfSquaredResiduals &&
                        regs[0].SumOfSquaredResiduals < regs[2].SumOfSquaredResiduals)
                    {
                        thresh = threshes[0];
                        break;
                    }
                    if (regs[2].SumOfSquaredResiduals < regs[1].SumOfSquaredResiduals &&
                        regs[2].SumOfSquaredResiduals < regs[0].SumOfSquaredResiduals)
                    {
                        thresh = threshes[2];
                        break;
                    }

                    thresh = threshes[1];
                    if (regs[0].SumOfSquaredResiduals < regs[2].SumOfSquaredResiduals)
                    {
                        threshes[2] = threshes[1];
                        threshes[1] = (threshes[2] + threshes[0]) / 2.0;
                    }
                    else
                    {
                        threshes[0] = threshes[1];
                        threshes[1] = (threshes[2] + threshes[0]) / 2.0;
                    }
                    d = threshes[1] - threshes[0];
                }
            }
            LinearRegression reg = computeWeibullLinearRegression(data, thresh);
            // Fitting ln(ln(1/(1-F))) against ln(x) gives slope beta and intercept -beta
            // ln(alpha), so alpha = exp(-intercept/beta).
            shapeParameter = reg.Slope;
            scaleParameter = System.Math.Exp(-reg.Intercept / shapeParameter);
            return new WeibullDistribution(shapeParameter, scaleParameter, thresh);
        }

        private static LinearRegression computeWeibullLinearRegression(List<double> weibullData, double offset)
        {
            List<PersistableTuple<double, double>> thesePoints = new List<PersistableTuple<double, double>>();
            double x, y, thisData;
            for (int i = 0; i < weibullData.Count; i++)
            {
                // Data below the threshold is rejected; values equal to it are skipped because
                // ln(0) is undefined, but they still occupy their rank.
                thisData = weibullData[i] - offset;
                if (thisData < 0.0)
                {
                    throw new ArgumentOutOfRangeException(
                        "Data that is to be fit to a Weibull Distribution must be greater than or equal to 0");
                }
                else if (MathUtil.IsZero(thisData))
                {
                    continue;
                }
                x = System.Math.Log(thisData);
                // Bernard's median rank (i+0.7)/(n+0.4); for example with n 10 the first point
                // gets 0.7/10.4 ≈ 0.067.
                y = System.Math.Log(System.Math.Log(1.0 / (1.0 - ((i + 1 - 0.3) / (weibullData.Count + 0.4)))));
                thesePoints.Add(new PersistableTuple<double, double>(x, y));
            }
            return new LinearRegression(thesePoints);
        }

        /// <summary>
        /// Only negative values are rejected, so zero passes despite the messages.
        /// </summary>
        private void checkShapeScaleParameters(double shapeParameter, double scaleParameter)
        {
            if (shapeParameter < 0.0)
                throw new ArgumentOutOfRangeException("The shape parameter of a Weibull distribution must be greater than 0.0");
            if (scaleParameter < 0.0)
                throw new ArgumentOutOfRangeException("The scale parameter of a Weibull distribution must be greater than 0.0");
        }
        #region IStatistics Members
        ///<inheritdoc/>
        public double Mean
        {
            // The moments ignore the threshold, so the mean adds theta to the unshifted mean.
            get { return M1 + _theta; }
        }
        ///<inheritdoc/>
        public double Variance
        {
            get { return M2 - M1 * M1; }
        }
        #endregion
        #region IContinuousDistribution Members
        ///<inheritdoc/>
        public double EvaluateCumulative(double x)
        {
            if (x < _theta)
                return 0.0;
            return 1 - System.Math.Exp(-System.Math.Pow(((x - _theta) / _alpha), _beta));
        }
        #endregion
        #region IContinuousProbabilityDistribution Members
        ///<inheritdoc/>
        public double GetProbabilityOfRange(double loValue, double hiValue)
        {
            return EvaluateCumulative(hiValue) - EvaluateCumulative(loValue);
        }
        #endregion
        #region IStatistics Members
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double M0
        {
            get { return 1.0; }
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double M1
        {
            // E[X] = alpha Γ(1 + 1/beta); for beta 1 this equals alpha.
            get { return _alpha * SpecialFunctions.Gamma(1.0 + 1.0 / _beta); }
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double M2
        {
            get
            {
				return _alpha * _alpha * SpecialFunctions.Gamma( 1.0 + 2.0 / _beta );
			}
        }
        #endregion
        #region IContinuousDistribution Members
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double Evaluate(double x)
        {
            if (x < _theta)
                return 0.0;

            return (_beta / _alpha) * System.Math.Pow((x-_theta) / _alpha, _beta - 1.0) * System.Math.Exp(-System.Math.Pow((x - _theta) / _alpha, _beta));
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double LowerBound
        {
            get { return Threshold; }
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public double UpperBound
        {
            get { return double.PositiveInfinity; }
        }

        #endregion
    }
}

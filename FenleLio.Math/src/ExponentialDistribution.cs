/*
 * Gives the exponential distribution for a rate lambda, with density lambda·e^(-lambda·x) on [0,
 * ∞) and closed-form CDF, range probability, mean and variance. The rate is stored without
 * validation.
 */
using System;

namespace FenleLio.Math
{
	public class ExponentialDistribution : IContinuousProbabilityDistribution
	{
		public ExponentialDistribution( double rate)
		{
			_lambda = rate;
		}

		double _lambda;
		public double RateOfOccurence
		{
			get
			{
				return _lambda;
			}

			set
			{
				_lambda = value;
			}
		}

		public double EvaluateCumulative( double x)
		{
		     // For example, with lambda 2 and x 0.5 this is 1 - e^(-1) ≈ 0.632.
		     return (1 - System.Math.Exp( -_lambda * x));
		}

		public double GetProbabilityOfRange( double lowValue, double highValue)
		{
			// This is CDF(high) - CDF(low) with the constant 1 cancelled out.
			return ( System.Math.Exp( -_lambda * lowValue) - System.Math.Exp( -_lambda * highValue) );
		}

		public double Mean
		{
			get
			{
				return ( 1 / _lambda );
			}
		}

		public double Variance
		{
			get
			{
				return ( 1 / System.Math.Pow( _lambda, 2) );
			}
		}

		public double M0
		{
			get { return 1.0;}
		}


		public double M1
		{
			get { return 1.0 / ( 1.0 - 1.0 / _lambda);}
		}

		public double M2
		{
			get { return 1.0 / ( 1.0 - 2.0 / _lambda);}
		}

		public double Evaluate( double x)
		{
			return _lambda * System.Math.Exp( -_lambda * x);
		}

		public double LowerBound
		{
			get
			{
				return 0;
			}
		}

		public double UpperBound
		{
			get
			{
				return double.PositiveInfinity;
			}
		}

	}
}

/*
 * Represents a generalized Pareto distribution with shape k, scale sigma and threshold theta. It
 * offers density, CDF, bounds and moments, inverse-transform sampling, and static fitting from
 * sample data. Method-of-moments fitting solves a cubic in the sample skewness.
 * Probability-weighted-moment fitting uses a weighted sum of the sorted, shifted data. Both
 * fitters negate their shape estimate before constructing the result.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
	public class GeneralizedParetoDistribution : IContinuousProbabilityDistribution
	{
		double _k;
		double _sigma;
		double _theta;

		/// <summary>
		/// Seeded from the millisecond part of the current time, so the seed takes one of 1000
		/// values.
		/// </summary>
		Troschuetz.Random.XorShift128Generator _rand;

		public GeneralizedParetoDistribution( double shapeParameter, double scaleParameter)
		{
			_k = shapeParameter;
			_sigma = scaleParameter;
			_theta = 0.0;
			_rand = new Troschuetz.Random.XorShift128Generator( DateTime.Now.Millisecond);
		}

		public GeneralizedParetoDistribution( double shapeParameter, double scaleParameter, double threshold)
		{
			_k = shapeParameter;
			_sigma = scaleParameter;
			_theta = threshold;
			_rand = new Troschuetz.Random.XorShift128Generator( DateTime.Now.Millisecond);
		}

		public double ShapeParameter
		{
			get { return _k;}
			set { _k = value;}
		}

		public double ScaleParameter
		{
			get { return _sigma;}
			set { _sigma = value;}
		}

		public double Threshold
		{
			get { return _theta;}
			set { _theta = value;}
		}

		public double NextDouble()
		{
			double u = _rand.NextDouble();
			// Inverse-transform sampling. Shape 0 is the exponential limit.
			if ( _k == 0)
				return _theta - _sigma * System.Math.Log( u);
			// For example, with theta 0, sigma 1 and k 1, u = 0.5 gives 2 - 1 = 1; with k 0 the
			// branch above gives -ln 0.5 ≈ 0.693.
			return _theta + _sigma * ( System.Math.Pow( u, -_k) - 1) / _k;
		}

		/// <summary>
		/// Estimates the GPD from sample data of one distribution meant to be bounded below by 0.0.
		/// </summary>
		/// <param name="data">A population of random values assumed to have a semi-infinite tail</param>
		/// <returns>
		/// A GeneralizedParetoDistribution that fits the population size and first moment of the distribution.</returns>
		public static GeneralizedParetoDistribution FitDataByMOM( IList<double> data)
		{
			return fitDataByMOM( data, 0.0, false);
		}

		public static GeneralizedParetoDistribution FitDataByMOM( IList<double> data, double threshold)
		{
			return fitDataByMOM( data, threshold, true);
		}

		private static GeneralizedParetoDistribution fitDataByMOM( IList<double> data, double threshold, bool useThreshold)
		{
			// The caller's list is copied, so subtracting the threshold never alters it.
			List<double> dataCopy = new List<double>( data);
			if ( useThreshold)
			{
				for ( int i = 0; i < dataCopy.Count; ++i)
					dataCopy[i] -= threshold;
			}

			SampleDataStatistics stats = new SampleDataStatistics( dataCopy);
			// After the shift, any value below zero rejects the whole fit.
			if ( stats.Min < 0.0)
				throw new ArgumentOutOfRangeException("All the data values to be fit to the generalized Pareto distribution must be great than 0.");

			// The cubic's four coefficients depend only on the squared sample skewness; its real
			// roots are candidate shape values.
			double skewSq = System.Math.Pow( stats.Skewness, 2.0);
			double a = 8;
			double b = -(12 + 9 * skewSq);
			double c = -6 * skewSq;
			double d = 4 - skewSq;

			Complex[] tau = Utility.FindPolynomialRoots( new double[] { a, b, c, d});
			double kHat = double.NaN;
			// Assumes three roots are returned; a real root is kept only if the skewness formula
			// at that root reproduces the sample skewness within 1e-8, and the last such root
			// wins.
			for ( int i = 0; i < 3; ++i)
			{
				if ( tau[i].Imaginary == 0)
				{
					double kHatTemp = tau[i].Real;
					if ( System.Math.Abs( 2.0 * ( 1.0 - kHatTemp) * System.Math.Pow( 1.0 + 2 * kHatTemp, 0.5) / ( 1.0 + 3 * kHatTemp) - stats.Skewness) < 1e-8)
					{
						kHat = kHatTemp;
					}
				}
			}

			// If no root passes the check the fit returns null rather than throwing.
			if ( !double.IsNaN( kHat))
			{
				kHat = -kHat;

				double sigmaHat = stats.StandardDeviation * ( 1 - kHat) * System.Math.Pow( 1 - 2 * kHat, 0.5);
				double thetaHat;
				if (useThreshold)
					thetaHat = threshold;
				else
					thetaHat = ( stats.Mean - sigmaHat / ( 1 - kHat));

				return new GeneralizedParetoDistribution( kHat, sigmaHat, thetaHat); 
			}
			else
				return null;
		}

		public static GeneralizedParetoDistribution FitDataByPWM( IList<double> data)
		{
			return fitDataByPWM( data, 0.0, false);
		}

		public static GeneralizedParetoDistribution FitDataByPWM( IList<double> data, double threshold)
		{
			return fitDataByPWM( data, threshold, true);
		}

		private static GeneralizedParetoDistribution fitDataByPWM( IList<double> data, double threshold, bool useThreshold)
		{
			List<double> sorted = new List<double>( data);
			sorted.Sort();

			double theta;
			if (useThreshold)
				theta = threshold;
			else
				theta = sorted[0];

			for ( int i = 0; i < sorted.Count; ++i)
				sorted[i] -= theta;

			double n = sorted.Count;
			double xBar = new SampleDataStatistics( sorted).Mean;

			double wSum = 0.0;
			for ( int i = 0; i < sorted.Count; ++i)
			{
				// Plotting-position weight (n + 0.35 - rank), with rank starting at 1. For data
				// {0, 2} shifted by 0: n = 2, weights 1.35 and 0.35, so wSum = 0.35·2/4 = 0.175.
				double tempVar = n + 0.35 - ( i + 1);
				wSum += tempVar * sorted[i] / System.Math.Pow( n, 2);
			}

			// Continuing {0, 2}: xBar = 1 gives kHat = 1/0.65 - 2 ≈ -0.462 and sigmaHat =
			// 0.35/0.65 ≈ 0.538, so the returned shape is about +0.462.
			double kHat = xBar / ( xBar - 2 * wSum) - 2;
			double sigmaHat = ( 2 * xBar * wSum) / ( xBar - 2 * wSum);

			return new GeneralizedParetoDistribution( -kHat, sigmaHat, theta);
		}

		private static GeneralizedParetoDistribution FitDataByStatistics( IList<double> data)
		{
			List<double> sorted = new List<double>( data);
			sorted.Sort();
			int n = sorted.Count;
			double c;
			// c is the middle order statistic, the lower of the two middle values for even n,
			// measured from the minimum.
			if ( System.Math.IEEERemainder( ( double) n, 2.0) == 0.0)
			{
				c = sorted[ ( n / 2) - 1];
			}
			else
			{
				c = sorted[ n / 2];
			}
			c = c - sorted[0];

			double mMax;
			// IEEERemainder rounds the quotient to nearest even, so results can be negative; for n
			// = 8 it is 0, giving c = sorted[3] and mMax = sorted[5].
			double mod = System.Math.IEEERemainder( ( double) n, 4.0);
			if ( mod == 0.0)
			{
				mMax = sorted[ ( 3 * n / 4) - 1];
			}
			else if ( mod == 2.0)
			{
				mMax = sorted[ 3 * n / 4 + 1];
			}
			else
			{
				mMax = sorted[ 3 * n / 4];
			}
			mMax = mMax - sorted[0];

			// The shape is the base-2 logarithm of (mMax - c)/c.
			double kHat = 1 / System.Math.Log( 2.0) * System.Math.Log( ( mMax - c) / c);
			double sHat = c / ( 2 / kHat * System.Math.Exp( kHat) - 1);

			return new GeneralizedParetoDistribution( kHat, sHat, 0.0);
		}

		public double EvaluateCumulative( double x)
		{
			double cos = 0;
			// Bounds are checked first so the power formula never sees a base below zero outside
			// the support.
			if ( x < LowerBound)
				return 0;
			if ( x > UpperBound)
				return 1;

			if ( _k == 0)
				cos = 1 - System.Math.Exp( -( x - _theta) / _sigma);
			else
				cos = 1 - System.Math.Pow( 1 + _k * ( x - _theta) / _sigma, ( -1 / _k));
			return cos;
		}

		public double GetProbabilityOfRange( double lowValue, double highValue)
		{
			return EvaluateCumulative( highValue) - EvaluateCumulative( lowValue);
		}

		public double Mean
		{
			get
			{
				// The mean exists only for k < 1 and the variance only for k < 0.5; otherwise NaN
				// is returned.
				if ( _k < 1)
					return _theta + _sigma / ( 1 - _k);
				else
					return double.NaN;
			}
		}

		public double Variance
		{
			get
			{
				if ( _k < 0.5)
					return System.Math.Pow( _sigma, 2) / ( System.Math.Pow( 1 - _k, 2) * ( 1 - 2 * _k));
				else
					return double.NaN;
			}
		}

		public double M0
		{
			get { return 1.0;}
		}

		public double M1
		{
			get { throw new NotImplementedException( "The first moment of the Generalized Paretro Distribution has not been determined.");}
		}

		public double M2
		{
			get { throw new NotImplementedException( "The second moment of the Generalized Paretro Distribution has not been determined.");}
		}

		public double Evaluate( double x)
		{
			if ( x < LowerBound)
				return double.NaN;

			if ( x > UpperBound)
				return 0.0;

			if ( _k == 0)
				return ( 1 / _sigma) * System.Math.Exp( -( x - _theta) / _sigma);
			else
				return ( 1 / _sigma) * System.Math.Pow( 1 + _k * ( x - _theta) / _sigma, ( -1 / _k - 1));
		}

		public double LowerBound
		{
			get
			{
				return _theta;
			}
		}

		public double UpperBound
		{
			get
			{
				// A negative shape gives a finite upper end; with k = -0.5, sigma 1 and theta 0 it
				// is 2, where the CDF base 1 + k·x/sigma reaches 0 and the CDF reaches 1.
				if ( _k < 0)
					return -_sigma / _k + _theta;
				else
					return double.PositiveInfinity;
			}
		}
	}
}

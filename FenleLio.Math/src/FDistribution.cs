/*
 * Implements the F distribution with n and m degrees of freedom. The CDF is the regularized
 * incomplete beta function at nx/(nx+m). The critical-value methods invert that CDF numerically by
 * bisection. The two-sided forms halve the tail probability and delegate to the one-sided forms.
 */
using System;

namespace FenleLio.Math
{
	public class FDistribution : IContinuousProbabilityDistribution, ICDFInverse
	{
		public FDistribution( int n, int m)
		{
			_n = n;
			_m = m;
		}

		int _n, _m;

		/// <summary>
		/// Approximates the cdf of the F distribution given by x, n degrees of freedom, and m degrees of freedom
		/// </summary>
		/// <param name="x">Values below zero give NaN</param>
		/// <returns>Value of the F cdf at x</returns>
		public double EvaluateCumulative( double x)
		{
			// The negated comparison also sends NaN input to the NaN result.
			if ( !( x >= 0))
				return double.NaN;

			return  SpecialFunctions.RegularizedBetaCF( (_n * x) / (_n * x + _m), _n / 2.0, _m / 2.0, 21);
		}

		public double GetProbabilityOfRange( double lowValue, double highValue)
		{
			return EvaluateCumulative( highValue) - EvaluateCumulative( lowValue);
		}

		public double Mean
		{
			get
			{
				// Depends only on m; the value is finite and positive only when m > 2.
				return _m / (_m - 2.0);
			}
		}

		public double Variance
		{
			get
			{
				return ( 2.0 * _m * _m * ( _m + _n - 2)) / ( _n * System.Math.Pow((_m - 2), 2) * ( _m - 4));
			}
		}

		public double M0
		{
			get { return 1.0;}
		}


		public double M1
		{
			get { throw new NotImplementedException("M1 not implemented for FDistribution.");}
		}

		public double M2
		{
			get { throw new NotImplementedException("M2 not implemented for FDistribution."); }
		}

		public double Evaluate( double x)
		{
			// Standard F density: m^(m/2)·n^(n/2)·x^(n/2-1) divided by (m+nx)^((n+m)/2)·B(n/2,
			// m/2).
			return ( System.Math.Pow( _m, _m / 2.0) * System.Math.Pow( _n, _n / 2.0) * System.Math.Pow( x, _n / 2.0 - 1) /
				( System.Math.Pow( ( _m + _n * x), ( _n + _m) / 2.0) * SpecialFunctions.Beta( _n / 2.0, _m / 2.0) ) );
		}

		public double LowerBound
		{
			get
			{
				return 0.0;
			}
		}

		public double UpperBound
		{
			get
			{
				return double.MaxValue;
			}
		}

		public double CriticalValueLeftOneSided(double P)
		{
			// Finds x where the CDF equals P, searching only between 0 and 100 to a tolerance of
			// 1e-8.
			return RootFinder.Bisection( ( double x) => P - EvaluateCumulative(x), 0, 100, 1e-8);
		}

		public double CriticalValueRightOneSided(double P)
		{
			// Solves for the point whose upper-tail probability 1 - CDF(x) equals P, in the same
			// 0..100 bracket.
			return RootFinder.Bisection( ( double x) => 1 - EvaluateCumulative( x) - P, 0, 100, 1e-8);
		}
		
		public double CriticalValueLeftTwoSided(double P)
		{
			return CriticalValueLeftOneSided(P / 2);
		}

		public double CriticalValueRightTwoSided(double P)
		{
			return CriticalValueRightOneSided(P / 2);
		}
	}
}

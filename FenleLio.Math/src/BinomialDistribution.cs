/*
 * Models the binomial distribution for a count of trials and a per-trial success probability.
 * Evaluate computes single-outcome probabilities with a symmetric product loop, and
 * EvaluateCumulative and ComputeQuantile are both built by adding up those single-outcome values.
 */
using System;

namespace FenleLio.Math
{
	public class BinomialDistribution : IDiscreteProbabilityDistribution
	{
		/// <summary>
		/// Only the probability is range-checked, here and in its setter; the count is stored as
		/// given, with no check on its sign.
		/// </summary>
		public BinomialDistribution( double probability, int count)
		{
			if ((probability < 0.0) || (probability > 1.0))
				throw new ArgumentOutOfRangeException( "The probability of the Binomial distribution must be between zero and one inclusive.");

			_p = probability;
			_n = count;
		}

		int _n;
		double _p;

		public double Probability
		{
			get
			{
				return _p;
			}

			set
			{
				if ((value < 0.0) || (value > 1.0))
					throw new ArgumentOutOfRangeException( "The probability of the Binomial distribution must be between zero and one inclusive.");
				_p = value;
			}
		}

		public int Count
		{
			get
			{
				return _n;
			}

			set
			{
				_n = value;
			}
		}

		/// <summary>
		/// Starts at the mean truncated to an integer and treats the CDF there as 0.5, then walks
		/// outward one term at a time until the running sum crosses the requested probability.
		/// </summary>
		public int ComputeQuantile( double probability)
		{
			int k = (int) this.Mean;

			double cdf = 0.5;
			double oldcdf = cdf; 
			if ( probability >= 0.5)
			{
				while( cdf < probability)
				{
					oldcdf = cdf;
					// The post-increment means k ends one past the last term added; the check
					// below steps back when the previous running sum was closer to the target.
					cdf += Evaluate( k++);
				}
				if (System.Math.Abs(probability-oldcdf) < System.Math.Abs(probability-cdf))
					k--;
			}
			else
			{
				// The downward walk stops at zero, so a probability below the mass at zero still
				// returns 0.
				while( cdf > probability && k > 0)
				{
					oldcdf = cdf;
					cdf -= Evaluate( k--);
				}
				if (System.Math.Abs(probability-oldcdf) < System.Math.Abs(probability-cdf))
					k++;
			}

			return k;
		}

		public double Evaluate( int k)
		{
			// Outcomes outside 0..n have zero probability; this also makes EvaluateCumulative
			// ignore negative k and terms above n.
			if ( ( k > _n) || ( k < 0))
				return 0.0;

			//Make sure to iterate the low number of the two combinations

			int r = _n - k;
			int A = _n;
			int B = 1;

			// Get which is bigger, k or n-k
			bool isOdd = false;
			int gwCounter, gcCounter;
			int C;
			//Take advantage of known symmetry from combinatorics as well
			//as the fact that only even or odd interior coefficients are nonzero
			double probres = _p * (1.0 - _p);
			double largeval;
			// The branches mirror each other: the product loop always runs over the smaller of k
			// and n-k, and the power term covers the excess of the larger one.
			if (k > r)
			{
				if ( System.Math.IEEERemainder( ( double) r, 2.0) == 0.0)
					isOdd = true;

				gcCounter = r / 2;
				A = _n - ( _n - k) / 2 + 1;

				if ( isOdd)
					gwCounter = ( r / 2) + 1;		// These next two lines are weird because of how the algorithm employs odd semantics with respect to the combination dimensionality
				else
					gwCounter = ( r / 2) + 2;

                largeval = System.Math.Pow( _p, 2 * k - _n);
			}
			else
			{
				if ( System.Math.IEEERemainder( ( double) k, 2.0) == 0.0)
					isOdd = true;

				gcCounter = k / 2;
				A = _n - ( _n - r) / 2 + 1;

				if ( isOdd)
					gwCounter = ( k / 2) + 1;		//Same note as prior block
				else
					gwCounter = ( k / 2) + 2;

                largeval = System.Math.Pow( 1.0 - _p, _n - 2 * k);
			}

			// If the power term underflows to zero, the whole product would be zero, so the loop
			// is skipped.
			if ( largeval == 0.0)
				return 0.0;

			double probl;
			if ( isOdd)
			{
				C = A - 1;
				B = gwCounter - 1;
				probl = 1.0;
			}
			else
			{
				C = A - 2;
				B = gwCounter - 2;
				probl = ( ( double) A - 1.0) / ( ( double) gwCounter - 1.0) * probres;
			}

			double comb = 1.0;
			// Each pass multiplies in a ratio of factorial factors with p(1-p) squared, and moves
			// the four counters toward each other.
			for ( int i = 0; i < gcCounter; ++i)
			{
				comb *= ( double) A / ( double) gwCounter * ( double) C / ( double) B * System.Math.Pow( probres, 2.0);
				A = A + 1;
				gwCounter = gwCounter + 1;
				C = C - 1;
				B = B - 1;
			}

			comb *= ( ( double) probl * ( double) largeval );
			return comb;
		}

		public double EvaluateCumulative( int k)
		{
			double cum = 0.0;
			// Summation from 0 means the cost grows with k, because every call to Evaluate repeats
			// its own loop.
			for ( int i=0; i <= k; ++i)
				cum += Evaluate( i);

			return cum;
		}

		public double Mean
		{
			get
			{
				return _n * _p;
			}
		}

		public double Variance
		{
			get
			{
                return _n * _p * (1.0 - _p);
			}
		}
	}
}

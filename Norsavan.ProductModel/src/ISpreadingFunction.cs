using System;
using FenleLio.Framework;
using FenleLio.Math;
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A spreading function computes a heading pdf density corresponding to a frequency.
	/// </summary>
	/// <remarks>The spreading function interface is specialized for two types of spreading functions.
	/// The cosine are frequency independent.  These are symmetric about the average direction creating long crested seas.  The cosine squared functions are frequency dependent.  These are computed about a 'wind' frequency and shift rapidly with frequency.
	/// </remarks>
	public interface ISpreadingFunction : IPersistable
	{
		SpreadingFunctionType Type
		{
			get;
		}

		bool IsFrequencyDependent
		{
			get;
		}

		bool IsHeadingDependent
		{
			get;
		}

		double Beta0
		{
			get;
		}
		
		double BetaA
		{
			get;
		}

        /// <summary>
        /// Chooses headings so that each bin holds an equal share of the spreading density;
        /// binBoundaries gets one more entry than the list of headings.
        /// </summary>
        IList<double> ComputeEqualAreaHeadingList(int headingCount, double frequency, out IList<double> binBoundaries);

        /// <summary>
        /// Density at heading beta and circular frequency omega; omega is ignored when
        /// IsFrequencyDependent is false.
        /// </summary>
        double Evaluate(double beta, double omega);
		
		/// <summary>
		/// Share of the spreading density between two headings; over the full range it should add
		/// up to 1.
		/// </summary>
		double Integrate(double lowBeta, double highBeta);
	}
}

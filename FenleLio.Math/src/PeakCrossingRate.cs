namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Provides peak crossing rate analysis, based on the SignalEnvelope object.
	/// </summary>
	public class PeakCrossingRate
	{
		private List<ISignalEnvelope> _envelopes;
		private bool _useenv;

		/// <summary>
		/// Initializes a new instance of the <see cref="PeakCrossingRate"/> class.
		/// </summary>
		/// <param name="signals">Select, scalar signals to use.</param>
		/// <param name="reflect">Does the signal need to be reflected.</param>
		/// <param name="useEnvelope">Use the envelope peaks (not the signal peaks).</param>
		public PeakCrossingRate(IEnumerable<ISequence<double, double>> signals, bool reflect, bool useEnvelope)
		{
			_envelopes = new List<ISignalEnvelope>();
			foreach (ISequence<double, double> signal in signals)
			{
				_envelopes.Add(new SignalEnvelope(signal, reflect));
			}

			_useenv = useEnvelope;
		}

		/// <summary>
		/// Gets the absolute max of all reflected values on all envelopes.
		/// </summary>
		public double AbsMax
		{
			get
			{
				return _envelopes.Max(e => e.AbsMax);
			}
		}

		/// <summary>
		/// Computes stats.
		/// </summary>
		/// <param name="level">The threshold for which the exceedance probability shall be computed.</param>
		/// <param name="conflevel">The confidence level for the statistics.</param>
		/// <returns>Statistics.</returns>
		public Dictionary<string, double> ComputeStatistics(double level, double conflevel)
		{
			Dictionary<string, double> output = new Dictionary<string, double>();
			IEnumerable<double> y = new List<double>();
			foreach (ISignalEnvelope e in _envelopes)
			{
				if (_useenv)
				{
					y = y.Concat(e.EnvelopePeaks);
				}
				else
				{
					y = y.Concat(e.SignalPeaks);
				}
			}

			// The number of peaks above level, across all envelopes; the baseline is the total
			// XCount.
			int w = y.Where(p => p > level).Count();
			int z = _envelopes.Select(t => t.XCount).Sum();
			// Zero envelopes or a zero total XCount gives NaN or infinity here; _envelopes[0]
			// below would also throw on an empty list.
			double pexceed = (double)w / z;
			// The time step of the first envelope converts a probability to a rate for every
			// envelope.
			double freq = pexceed / _envelopes[0].TimeStep;
			double a = 1.0 - conflevel;
			BinomialDistribution binom = new BinomialDistribution(pexceed, z);

			double pexceedUpper = double.NaN;
			double pexceedLower = double.NaN;
			// Above 30 trials a normal approximation of the binomial count gives the two-sided
			// bounds; otherwise binomial quantiles are used.
			if (z > 30)
			{
				NormalDistribution norm = new NormalDistribution(Math.Sqrt(binom.Variance), binom.Mean);
				pexceedUpper = norm.CriticalValueRightOneSided(a * 0.5) / z;
				pexceedLower = norm.CriticalValueLeftOneSided(a * 0.5) / z;
			}
			else
			{
				pexceedUpper = (double)binom.ComputeQuantile(1.0 - a * 0.5) / z;
				pexceedLower = (double)binom.ComputeQuantile(a * 0.5) / z;
			}

			double freqUpper = pexceedUpper / _envelopes[0].TimeStep;
			double ciUp = freqUpper - freq;
			// Keeps the lower bound from going negative or above the point estimate.
			pexceedLower = Math.Max(pexceedLower, 0.0);
			if (pexceedLower > pexceed)
			{
				// alternative if normal approx is invalid and invCDF fails to compute.
				pexceedLower = 0.0;
			}

			double freqLower = pexceedLower / _envelopes[0].TimeStep;
			double ciLow = freq - freqLower;
			output.Add("p_exceed", pexceed);
			output.Add("p_exceedUpper", pexceedUpper);
			output.Add("p_exceedLower", pexceedLower);
			output.Add("xRate", freq);
			output.Add("xRateUpper", freqUpper);
			output.Add("xRateLower", freqLower);
			output.Add("ciUp", ciUp);
			output.Add("ciLow", ciLow);

			return output;
		}
	}
}

using System;
namespace FenleLio.Math
{
	/// <summary>
	/// Proper utilization of signal envelope requires the analyzed signal have contributions of equal magnitude far from zero on both ends of its time domain
	/// </summary>
	public class SignalEnvelope : ISignalEnvelope
	{
		int _xcount;
		double _delta;
		double[] _envpeaks;
		double[] _sigpeaks;
		double _absmax;

		/// <summary>
		/// Instantiates and computes the parameters of a signal envelope.  Proper utilization of signal
		/// envelope requires the analyzed signal have contributions of equal magnitude far from zero on both ends
		/// of its time domain
		/// </summary>
		/// <param name="ts">The signal from which to obtain an envelope</param>
		public SignalEnvelope( ISequence<double, double> ts, bool reflect)
		{
			_xcount = ts.Count;
			_delta = ts.Delta;
			_absmax = System.Linq.Enumerable.Max( ts, t => System.Math.Abs( t));
			SignalEnvelope.GetEnvelope( ts, EnvType.PeakAbs, reflect, out _envpeaks, out _sigpeaks);
		}

		public enum PeakMethod { ZC };
		public enum EnvType { PeakAbs, Unknown };

		/// <summary>
		/// Gets the envelope defined by the function array outputs.
		/// source - http://biomedical-engineering-online.biomedcentral.com/articles/10.1186/1475-925X-8-9
		/// </summary>
        public static void GetEnvelope(ISequence<double, double> x, EnvType envtype,  bool reflect, out double[] envpeaks, out double[] sigpeaks) 
		{
			SampleDataStatistics ss = new SampleDataStatistics(x);
			// With reflect, peaks are measured about the sample mean rather than about zero.
			double shift = reflect ? ss.Mean : 0;
			double[] peaks = null; int[] npeaks;
			FindPeaks( SignalEnvelope.PeakMethod.ZC, x, shift, out peaks, out npeaks);

			//Create normalized time vector tn.  Normalization because peak intervals may be computed at double intervals if not first peak.
			double[] t = FenleLio.Framework.MathUtil.LinearSpace( x.StartValue, (x.Count-1)*x.Delta, x.Count);
			
			//reflected signal
			sigpeaks = null;
			if ( envtype == EnvType.PeakAbs)
			{
				sigpeaks = new double[ peaks.Length];
				for ( int i=0; i < peaks.Length; ++i)
				{
					// Folds peaks below the shift onto the upper side. For example, with shift 1,
					// a peak of -3 becomes 5.
					sigpeaks[i] = System.Math.Abs( peaks[i] - shift) + shift;
				}
			}
			else
				throw new System.NotImplementedException();

			double[] s = null;
			if ( envtype == EnvType.PeakAbs)
			{
				// The envelope is pinned to the mean at the first and last times, so interpolation
				// covers the whole time vector.
				double[] tpeaks = new double[ npeaks.Length + 2];
				tpeaks[0] = 0;
				for ( int i=0; i < npeaks.Length; ++i)
					tpeaks[i+1] = t[ npeaks[i]];
				tpeaks[ tpeaks.Length - 1] = t[ t.Length - 1];
				double[] local = new double[ peaks.Length + 2];
				local[0] = ss.Mean;
				for ( int i=0; i < sigpeaks.Length; ++i)
					local[i+1] = sigpeaks[i];
				local[ local.Length - 1] = ss.Mean;

				s = Interpolators.Linear( tpeaks, local, t);
			}
			
			SampleDataStatistics mean_s = new SampleDataStatistics( s);
			int[] nlocals;
			FindPeaks( SignalEnvelope.PeakMethod.ZC, s, mean_s.Mean, out envpeaks, out nlocals);
		}

		/// <summary>
		/// A crossing is recorded at the last index before each sign change. Each peak is the
		/// maximum (or minimum) between consecutive crossings.
		/// </summary>
		public static void FindPeaks( SignalEnvelope.PeakMethod method, System.Collections.Generic.IEnumerable<double> x, double level, out double[] peaks, out int[] peakIndices)
		{
			int peakcount = 0;
			System.Collections.Generic.List<int> cross = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> crossIndex = new System.Collections.Generic.List<int>();

			double[] xArray = System.Linq.Enumerable.ToArray( x);

			double diff;
			double otherdiff = 0;
			for ( int i=1; i < xArray.Length; ++i)
			{
				diff = xArray[i] - level;
				otherdiff = xArray[i-1] - level;
				// A sample landing exactly on level is not counted as a crossing.
				if ( (System.Math.Sign( diff) != System.Math.Sign( otherdiff)) && diff != 0)	//zero crossing
				{
					peakcount++;
					cross.Add( i-1);	//Use last index prior to crossing sign change so no 0 crossing point is skipped since we are
										//looking for peaks, not transitions.
					crossIndex.Add( System.Math.Sign( diff));
				}
			}

			//By definition, the local peaks are the inner minimums and maximums bracketed by the zero crossings

			double[] memin = new double[ System.Math.Max( peakcount-1, 0)];	//negative zero crossings
			int[] nMemin = new int[ System.Math.Max( peakcount-1, 0)];
			int dim = 0;
			for ( int i=1; i < peakcount; ++i)
			{
				int index_i = 0;
				// A rising crossing (sign +1) brackets a maximum and a falling one brackets a
				// minimum.
				if ( crossIndex[i-1] == 1)
					memin[dim] = FenleLio.Framework.MathUtil.Max( System.Linq.Enumerable.ToArray( FenleLio.Framework.MathUtil.Slice( x, cross[i-1], cross[i])), ref index_i);
				else if (crossIndex[i-1] == -1 )
					memin[dim] = FenleLio.Framework.MathUtil.Min( System.Linq.Enumerable.ToArray( FenleLio.Framework.MathUtil.Slice( x, cross[i-1], cross[i])), ref index_i);
				nMemin[dim] = index_i + cross[i-1];
				++dim;
			}

			peaks = memin;
			peakIndices = nMemin;
		}

		public int XCount
		{
			get
			{
				return _xcount;
			}
		}

		public System.Collections.Generic.IEnumerable<double> EnvelopePeaks
		{
			get
			{
				foreach ( var act in _envpeaks)
					yield return act;
			}
		}

		public System.Collections.Generic.IEnumerable<double> SignalPeaks
		{
			get
			{
				foreach ( var act in _sigpeaks)
					yield return act;
			}
		}

		public double TimeStep
		{
			get
			{
				return _delta;
			}
		}
	
		public double AbsMax
		{
			get
			{
				return _absmax;
			}
		}
	}
}

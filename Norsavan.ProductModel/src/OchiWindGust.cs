using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using Troschuetz.Random;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Implementation of the Wind Gust model as reported in:
	/// Ochi, M. K., Wind Gusts and Gust Factors, Baldwin-Wallace University, 1982.
	/// (Provided the velocity gust is zero.)
	/// </summary>
	[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
	public class OchiWindGust : PersistableBase, IWindGust
	{
		[NoAutoInitialize()]
		private double[] _phases; //Phase component of each wave vector.
		[NoAutoInitialize()]
		private double[] _fstarDiv; //Divisions in f* (divides the spectrum into equi-energy regions)
		[NoAutoInitialize()]
		private double[] _fstar; //Frequencies in non-dim f* (area weighted average f*)
		[NoAutoInitialize()]
		private double[] _sfstarValues; //The values of the S(f*) at the f*.
		private int _numFrequencies = 21; //How many frequencies to use
		private double _maxFstar = 1; //Maximum frequency in nondimensional f*
		[NoAutoInitialize()]
		private ContinuousDistribution _sfstar; //The analytic spectrum.
		private const int _analyticSpectrumN = 501; //Number of points in the analytic spectrum calculation.
		[NoAutoInitialize()]
		private double _componentArea; //The area of the spectrum contained in each frequency component.
		private int _phaseSeed;  //The seed for generating the random phase angles. 

		/// <summary>
		/// The spectrum must exist before updateFStar reads it, and updatePhases sizes its array
		/// from _numFrequencies, so this order is required.
		/// </summary>
		public OchiWindGust()
		{
			initSpectrum();
			updateFStar();
			updatePhases();
		}

		/// <summary>
		/// Initializes the analytic one dimensional section of the Ochi spectrum
		/// (i.e. the non-dimensional frequency spectrum of longitudinal velocity fluctuations)
		/// </summary>
		/// <returns></returns>
		private void initSpectrum()
		{
			_sfstar = new ContinuousDistribution();
			// Samples _analyticSpectrumN (501) evenly spaced points from 0 to _maxFstar inclusive;
			// with the default maximum of 1 the spacing is 0.002.
			foreach (double val in MathUtil.LinearSpace(0, _maxFstar, _analyticSpectrumN))
			{
				double sfVal = 0;
				// Three piecewise branches of S(f*): linear below 0.003, a 0.7 power law up to
				// 0.1, and a linear numerator above that.
				if (val <= 0.003)
				{
					sfVal = 583 * val;
				}
				else if (0.003 < val && val <= 0.1)
				{
					sfVal = 420 * Math.Pow(val, 0.7) / Math.Pow(1 + Math.Pow(val, 0.35), 11.5);
				}
				else if (val > 0.1)
				{
					sfVal = 838 * val / Math.Pow(1 + Math.Pow(val, 0.35), 11.5);
				}
				_sfstar.AddDataPoint(val, sfVal);
			}
		}

		/// <summary>
		/// Initializes the non-dimensional frequency list, the non-dimensional spectrum value list, and frequency division list.
		/// </summary>
		/// <returns></returns>
		private void updateFStar()
		{
			if (_numFrequencies <= 0)
			{
				throw new ArgumentOutOfRangeException("Number of frequencies must be greater than zero");
			}
			if (_sfstar.Count == 0) { throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made."); }

			//Now the fstar divisions; which define equi-energy regions of the spectrum.
			_fstarDiv = new double[_numFrequencies + 1];
			_fstar = new double[_numFrequencies];
			_sfstarValues = new double[_numFrequencies];

			//Calculate the area under the spectrum (zero moment about origin)
			double area = _sfstar.M0 / _numFrequencies;
			_componentArea = area; //Store it for component amplitude calculations

			double areaCumulative = _sfstar.LowerBound;

			//Calc the divisions of f*
			double m0 = 0, m1 = 0, m2 = 0;

			// At least process the first component
			_fstarDiv[0] = areaCumulative;
			// Only the first _numFrequencies - 1 upper edges are found by area; the last band
			// always runs to UpperBound so rounding cannot leave any area unassigned.
			for (int i = 0; i < _numFrequencies - 1; i++)
			{
				_fstarDiv[i + 1] = _sfstar.GetValueFromArea(areaCumulative, area);
				_sfstar.CalculateMomentsBetweenValues(areaCumulative, _fstarDiv[i + 1], out m0, out m1, out m2);
				// Each representative f* is the first-moment centroid of its band, m1 / m0.
				_fstar[i] = m1 / m0;
				areaCumulative = _fstarDiv[i + 1];
			}
			_fstarDiv[_numFrequencies] = _sfstar.UpperBound;
			_sfstar.CalculateMomentsBetweenValues(areaCumulative, _sfstar.UpperBound, out m0, out m1, out m2);
			_fstar[_numFrequencies - 1] = m1 / m0;

			//Check for Unexpected Zero Component!
			if (_numFrequencies > 1)
			{
				// If the last band has no area or its centroid falls below the previous one, it is
				// pinned to UpperBound so the frequencies stay ascending.
				if ((m0 == 0) || // no component under curve - just make it max.
					(_fstar[_numFrequencies - 1] < _fstar[_numFrequencies - 2]))
				{ //Out of order!
					_fstar[_numFrequencies - 1] = _sfstar.UpperBound;
				}
			}

			//Determine the analytic, unit variance spectrum values at fstar
			for (int i = 0; i < _numFrequencies; i++)
			{
				_sfstarValues[i] = _sfstar.Evaluate(_fstar[i]);
			}
		}

		public IEnumerable<double> Divisions { get { return _fstarDiv; } }

		/// <summary>
		/// The discrete frequencies after discretizing the spectrum into equi-energy bands.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<double> FStar { get { return _fstar; } }

		public ContinuousDistribution Sfstar
		{
			// Returns a copy so callers cannot change the spectrum used by Evaluate.
			get { return new ContinuousDistribution(_sfstar.XValues, _sfstar.YValues); }
		}

		[Description("Number of equal area frequency components")]
		public int NumberFrequencies
		{
			get { return _numFrequencies; }
			set
			{
				// A value of zero or less is rejected before the field is set.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "Number of frequencies must be greater than zero");
				}
				_numFrequencies = value;
				updateFStar();
				updatePhases();
				RaiseNotifyPersistablePropertyChanged("NumberFrequencies");
			}
		}

		[Description("Maximum non-dimensional frequency f*")]
		public double MaxFrequency
		{
			get { return _maxFstar; }
			set
			{
				// Changes the band frequencies but keeps the existing phases, because the phase
				// count depends only on NumberFrequencies.
				_maxFstar = value;
				initSpectrum();
				updateFStar();
				RaiseNotifyPersistablePropertyChanged("MaxFrequency");
			}
		}

		[Description("Random phase seed for Troschuetz.Random.XorShift128Generator")]
		public int PhaseSeed
		{
			get { return _phaseSeed; }
			set
			{
				_phaseSeed = value;
				updatePhases();
				RaiseNotifyPersistablePropertyChanged("PhaseSeed");
			}
		}

		/// <summary>
		/// Initializes the random phases associated with each frequency.
		/// </summary>
		/// <returns></returns>
		private void updatePhases()
		{

			// The same seed always gives the same phases, so a saved seed reproduces the gust
			// record exactly.
			XorShift128Generator rng = new XorShift128Generator(_phaseSeed);
			_phases = new double[_numFrequencies];
			for (int i = 0; i < _phases.Length; i++)
			{
				_phases[i] = rng.NextDouble() * 2 * Math.PI;
			}

		}

		public double Evaluate(double time, double z, double Uz, double uStar)
		{
			// Points at or below the surface, or in zero mean wind, have no gust, which also
			// avoids dividing by z.
			if (z < 0 || z.IsZero() || Uz.IsZero()) { return 0; }
			double retval = 0;
			for (int i = 0; i < _numFrequencies; i++)
			{
				// f* is non-dimensional: f = f* Uz / z. For example, f* = 0.1, Uz = 20 and z = 10
				// give f = 0.2 Hz.
				double fz = _fstar[i] * Uz / z;  //Local (in z) Frequency

				//Equation 21 of Ochi
				double A = fz.IsZero() ? 0 : _componentArea * uStar * uStar / fz;
				//Compute the amplitude of the fluctuation component.
				double amplitude = Math.Sqrt(2 * A);
				// Component:
				retval += amplitude * Math.Cos(2 * Math.PI * fz * time + _phases[i]);
			}

			return retval;
		}


		#region Serialization Stuff

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("phaseSeed", _phaseSeed);
			writer.WriteValue("numF", _numFrequencies);
			writer.WriteValue("maxF", _maxFstar);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			int i32val;
			double dval = 0;
			if (reader.ReadValue("phaseSeed", out i32val)) { _phaseSeed = i32val; }
			// Only raw fields are restored here; the derived arrays are rebuilt in
			// PostDeserialize.
			if (reader.ReadValue("numF", out i32val)) { _numFrequencies = i32val; }
			if (reader.ReadValue("maxF", out dval)) { _maxFstar = dval; }
		}


		[NoPrePostDeserialize()]
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			// Rebuilds the spectrum, bands and phases in the same order as the constructor.
			initSpectrum();
			updateFStar();
			updatePhases();
		}

		#endregion
	}
}

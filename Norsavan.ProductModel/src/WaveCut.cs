/*
 * Holds a sampled wave cut, either longitudinal or transverse, and computes its complex frequency
 * spectrum once, at construction. The constructor must fill _data and _truncationPoint before
 * calling computeSpectrum, because the spectrum is built from _data. Afterwards the samples are
 * exposed read-only through ISequence: indexing, Count, Delta, StartValue and enumeration all pass
 * through to _data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	public class WaveCut : ISequence<double, double>
	{
		#region private variables
		private bool _isDimensionless;
		private double _shipSpeed;
		private double _truncationPoint;
		private double _location;
		private WaveCutType _waveCutType;
		private Sequence<double, double> _data;
		private Sequence<Complex, double> _complexSpectrum;
		#endregion

		#region Constructors
		public WaveCut(ISequence<double, double> data, WaveCutType waveCutType,
			double shipSpeed, double location, bool isDimensionless)
		{
			if (waveCutType == WaveCutType.Longitudinal)
			{
				_data = new Sequence<double, double>(data);
				// The truncation point is the end of the sampled range. For example, start 0, 8
				// samples and delta 0.5 give 4.
				_truncationPoint = _data.StartValue + _data.Count*_data.Delta;
			}
			else
			{
				// Transverse data that starts at y = 0 is mirrored onto negative y. The reversed
				// samples are added first, then the originals. With 4 samples and delta 0.5, the
				// truncation point is 2 and the new sequence starts at -2 with 8 samples.
				if (MathUtil.IsZero(data.StartValue))
				{
					_truncationPoint = data.Count * data.Delta;
					_data = new Sequence<double, double>(data.Delta, -_truncationPoint);
					for (int i = data.Count - 1; i >=0; i--)
					{
						_data.Add(data[i]);
					}
					_data.AddRange(data);
				}
				else
				{
					// The end value is start + count*delta, so start -2, 8 samples and delta 0.5
					// give an end of 2 and a sum of 0, which passes the check.
					if (!MathUtil.IsZero(data.StartValue + (data.StartValue + data.Count*data.Delta)))
						throw new ArgumentException("The transverse wave cut data is not symmetric about the x-axis.  The starting y value must equal the negative of the ending y value");

					_truncationPoint = Math.Abs(data.StartValue);
					_data = new Sequence<double, double>(data);
				}
			}

			_waveCutType = waveCutType;
			_shipSpeed = shipSpeed;
			_location = location;
			_isDimensionless = isDimensionless;

			computeSpectrum();
		}
		#endregion

		#region Public Members
		[Unit(DerivedDimension.Velocity), TypeConverter(typeof(UnitConverter))]
		public double ShipSpeed
		{
			get{ return _shipSpeed; }
		}

		public WaveCutType WaveCutType
		{
			get { return _waveCutType; }
		}

		public bool IsDimensionless
		{
			get { return _isDimensionless; }
		}

		public double TuncationPoint
		{
			get { return _truncationPoint; }
		}

		public double Location
		{
			get { return _location; }
		}

		public ISequence<double, double> Data
		{
			get { return new Sequence<double, double>(_data); }
		}

		public ISequence<Complex, double> ComplexSpectrum
		{
			get { return _complexSpectrum; }
		}
		#endregion

		#region private member functions
		private void computeSpectrum()
		{
			CooleyTukeyFFT fft = new CooleyTukeyFFT(_data, true);

			fft.Compute(FFTTransformType.Forward);

			IList<Complex> fftData = fft.Data;

			// The frequency step is 1/(N*delta), so 8 samples at delta 0.5 give 0.25. The start is
			// -N/2 steps for even N, which is -1 here, and -(N-1)/2 steps for odd N.
			double delta = 1 / (fftData.Count * _data.Delta);
			double limit;

			if (Math.IEEERemainder((double)fftData.Count, 2.0) != 0)
				limit = -(((double)fftData.Count - 1)/2 * delta);
			else
				limit = -((double)fftData.Count/2 * delta);

			_complexSpectrum = new Sequence<Complex, double>(fftData, delta, limit);
		}
		#endregion

		#region ISequence<double,double> Members

		public double this[int index]
		{
			get
			{
				return _data[index];
			}
		}

		/// <summary>
		/// Both adding members throw, so the samples cannot change after computeSpectrum has run.
		/// </summary>
		void ISequence<double,double>.Add(double item)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		void ISequence<double,double>.AddRange(ISequence<double, double> sequence)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int Count
		{
			get
			{
				return _data.Count;
			}
		}

		public double Delta
		{
			get
			{
				return _data.Delta;
			}
		}

		public double StartValue
		{
			get
			{
				return _data.StartValue;
			}
		}

		#endregion

		#region IEnumerable<double> Members

		public IEnumerator<double> GetEnumerator()
		{
			return _data.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// One response amplitude operator of a ship: complex values at a list of wave frequencies, for one
	/// heading (radians) and speed. Base of the motion and load data sets.
	/// </summary>
	public class RAODataSet : IRAODataSet
	{
		/// <summary>
		/// The motion the values describe; loads keep Unknown.
		/// </summary>
		protected MotionType _motionType;

		private double _heading;
		private double _speed;
		private List<double> _omegas;
		private List<Complex> _rao;

		#region Constructors

		/// <summary>
		/// An empty set at zero heading and speed.
		/// </summary>
		public RAODataSet()
		{
			_motionType = MotionType.Unknown;
			_omegas = new List<double>();
			_rao = new List<Complex>();
		}

		/// <summary>
		/// A set from paired lists of wave frequencies and RAO values.
		/// </summary>
		/// <param name="heading">The heading of the ship relative to the waves (radians).</param>
		/// <param name="speed">The forward speed of the ship.</param>
		/// <param name="omegas">The circular wave frequencies.</param>
		/// <param name="rao">The RAO value at each frequency.</param>
		public RAODataSet(double heading, double speed, IList<double> omegas, IList<Complex> rao)
			: this()
		{
			if (omegas == null || rao == null)
			{
				throw new ArgumentNullException(omegas == null ? nameof(omegas) : nameof(rao));
			}

			if (omegas.Count != rao.Count)
			{
				throw new ArgumentException("omegas and rao must be the same length lists");
			}

			_heading = heading;
			_speed = speed;
			_omegas.AddRange(omegas);
			_rao.AddRange(rao.Select(z => new Complex(z)));
		}

		/// <summary>
		/// A set from a map of wave frequency to RAO value, held in increasing frequency.
		/// </summary>
		public RAODataSet(double heading, double speed, IDictionary<double, Complex> rao)
			: this()
		{
			if (rao == null)
			{
				throw new ArgumentNullException(nameof(rao));
			}

			_heading = heading;
			_speed = speed;
			foreach (var pair in rao.OrderBy(p => p.Key))
			{
				_omegas.Add(pair.Key);
				_rao.Add(new Complex(pair.Value));
			}
		}

		/// <summary>
		/// Copies the heading, speed, motion type and values of another set into this one.
		/// </summary>
		public void Copy(RAODataSet other)
		{
			if (other == null)
			{
				throw new ArgumentNullException(nameof(other));
			}

			_motionType = other._motionType;
			_heading = other._heading;
			_speed = other._speed;
			_omegas = new List<double>(other._omegas);
			_rao = other._rao.Select(z => new Complex(z)).ToList();
		}

		#endregion

		#region Properties

		/// <summary>Gets the motion the values describe.</summary>
		public MotionType TypeOfMotion
		{
			get { return _motionType; }
		}

		/// <summary>Gets the heading (radians).</summary>
		public double Heading
		{
			get { return _heading; }
		}

		/// <summary>Gets the forward speed.</summary>
		public double Speed
		{
			get { return _speed; }
		}

		/// <summary>Gets the water depth: the values are for deep water.</summary>
		public double Depth
		{
			get { return double.PositiveInfinity; }
		}

		/// <summary>Gets the wave amplitude the values are per: unit amplitude.</summary>
		public double Amplitude
		{
			get { return 1.0; }
		}

		/// <summary>Gets the number of frequencies.</summary>
		public int Count
		{
			get { return _omegas.Count; }
		}

		/// <summary>Gets the circular wave frequencies.</summary>
		public IList<double> WaveFrequencies
		{
			get { return _omegas.AsReadOnly(); }
		}

		/// <summary>Gets the RAO value at each wave frequency.</summary>
		public IList<Complex> RAOTransferFunction
		{
			get { return _rao.AsReadOnly(); }
		}

		/// <summary>
		/// Gets the RAO value of largest modulus (zero for an empty set).
		/// </summary>
		public Complex MaxRAO
		{
			get
			{
				Complex max = new Complex(0.0, 0.0);
				double maxModulus = -1.0;
				foreach (var z in _rao)
				{
					double m = Complex.Modulus(z);
					if (m > maxModulus)
					{
						maxModulus = m;
						max = z;
					}
				}

				return max;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The values of the time derivative of the given order, keyed by wave frequency: each value
		/// is multiplied by (i·ωe)^order, ωe being the encounter frequency at this speed and heading.
		/// </summary>
		/// <param name="order">The number of times to differentiate (0 gives the values themselves).</param>
		protected IDictionary<double, Complex> ComputeDerivative(int order)
		{
			if (order < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(order), "The derivative order cannot be negative.");
			}

			var result = new Dictionary<double, Complex>();
			for (int i = 0; i < _omegas.Count; i++)
			{
				double omegaE = GravityWaveHelper.EncounterFrequency(_omegas[i], _speed, _heading, Depth);
				// (i·ωe)^n has modulus |ωe|^n and argument n·π/2 (plus π per power of a negative ωe).
				Complex factor = Complex.Polar(Math.Pow(Math.Abs(omegaE), order), order * (omegaE < 0.0 ? -Math.PI / 2.0 : Math.PI / 2.0));
				result[_omegas[i]] = _rao[i] * factor;
			}

			return result;
		}

		/// <summary>
		/// True when other is a set of the same kind, heading, speed and motion with the same values.
		/// </summary>
		public bool Equals(RAODataSet other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (other.GetType() != GetType() || other._heading != _heading || other._speed != _speed ||
				other._motionType != _motionType || other._omegas.Count != _omegas.Count)
			{
				return false;
			}

			for (int i = 0; i < _omegas.Count; i++)
			{
				if (other._omegas[i] != _omegas[i] || other._rao[i].Real != _rao[i].Real || other._rao[i].Imaginary != _rao[i].Imaginary)
				{
					return false;
				}
			}

			return true;
		}

		public override string ToString()
		{
			return "Heading: " + _heading.ToString() + " Speed: " + _speed.ToString() + " Frequencies: " + _omegas.Count.ToString();
		}

		#endregion
	}
}

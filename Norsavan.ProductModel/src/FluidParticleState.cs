/*
 * Holds one sample of wave kinematics at a point and time: surface elevation, dynamic pressure,
 * the velocity potential with its time and space derivatives, plus a depth below the surface and a
 * wet/dry classification derived from them. The three constructors differ in what is known.
 * Position only leaves every quantity NaN, position with elevation and pressure sets the potential
 * terms to zero, and the full form takes them all. Values are fixed at construction and only read
 * afterwards, and OrbitalVelocity and OrbitalAcceleration regroup the spatial derivatives and
 * their time derivatives as vectors.
 */
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
	public struct FluidParticleState
	{
		#region Private Members

		private double _x;
        private double _y;
        private double _z;
		private double _t;
		
        private double _eta;
        private double _phi;
        private double _phiT;

		private double _phiTT;

        private double _phiX;
        private double _phiY;
        private double _phiZ;

        private double _phiTX;
        private double _phiTY;
        private double _phiTZ;

        private double _depth;
		private double _pressure;

        private AnalysisClassification _classification;

		#endregion // Private Members

		#region Constructors

		public FluidParticleState(double x, double y, double z, double t)
		{
			_x = x;
			_y = y;
			_z = z;
			_t = t;

			// NaN marks each quantity as not evaluated, so callers can tell missing data from a
			// true zero with double.IsNaN; with depth NaN the classification stays Unknown.
			_eta = double.NaN;
			_depth = double.NaN;
			_phi = double.NaN;
			_phiT = double.NaN;
			_phiX = double.NaN;
			_phiY = double.NaN;
			_phiZ = double.NaN;
			_phiTX = double.NaN;
			_phiTY = double.NaN;
			_phiTZ = double.NaN;
			_phiTT = double.NaN;
			_depth = double.NaN;
			_pressure = double.NaN;
			_classification = AnalysisClassification.Unknown;
		}

		public FluidParticleState(double x, double y, double z, double t, double eta, double pressure)
		{
			_x = x;
			_y = y;
			_z = z;
			_t = t;

			_eta = eta;
			_pressure = pressure;

			// Depth is positive below the surface: eta 1.5 and z -2 give depth 3.5 and Wet, z 2
			// gives -0.5 and Dry, and a depth within MathUtil.EffZero of zero, or a NaN eta,
			// leaves Unknown.
			_depth = _eta - _z;
			_classification = AnalysisClassification.Unknown;
            if (_depth >= MathUtil.EffZero)
                _classification = AnalysisClassification.Wet;
            else if (_depth <= -MathUtil.EffZero)
                _classification = AnalysisClassification.Dry;

			// The potential and its derivatives are zero rather than NaN, which is what the
			// elevation-only and above-surface results of the wave systems carry.
			_phi = 0.0;
			_phiT = 0.0;
			_phiX = 0.0;
			_phiY = 0.0;
			_phiZ = 0.0;
			_phiTX = 0.0;
			_phiTY = 0.0;
			_phiTZ = 0.0;
			_phiTT = 0.0;
		}

		public FluidParticleState(double x, double y, double z, double t,
			double eta, double pressure,
			double phi, double phiT, double phiX, double phiY, double phiZ,
			double phiTX, double phiTY, double phiTZ, double phiTT)
		{
			_x = x;
			_y = y;
			_z = z;
			_t = t;

			_eta = eta;
			_pressure = pressure;

			_depth = _eta - _z;
			_classification = AnalysisClassification.Unknown;
            if (_depth >= MathUtil.EffZero)
                _classification = AnalysisClassification.Wet;
            else if (_depth <= -MathUtil.EffZero)
                _classification = AnalysisClassification.Dry;

			_phi = phi;
			_phiT = phiT;
			_phiX = phiX;
			_phiY = phiY;
			_phiZ = phiZ;
			_phiTX = phiTX;
			_phiTY = phiTY;
			_phiTZ = phiTZ;
			_phiTT = phiTT;
		}

		#endregion // Constructors

		#region Properties

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
        public double Z { get { return _z; } }

		public double T { get { return _t; } }

		public double Eta { get { return _eta; } }

		public double Phi { get { return _phi; } }

		public double PhiT { get { return _phiT; } }

		public double PhiX { get { return _phiX; } }
		public double PhiY { get { return _phiY; } }
		public double PhiZ { get { return _phiZ; } }

		public double PhiTX { get { return _phiTX; } }
		public double PhiTY { get { return _phiTY; } }
		public double PhiTZ { get { return _phiTZ; } }

		public double PhiTT { get { return _phiTT; } }

		public double Pressure { get { return _pressure; } }

		public AnalysisClassification Classification { get { return _classification; } }

		public double Depth { get { return _depth; } }
        
		/// <summary>
		/// A new vector is built on each read from PhiX, PhiY and PhiZ.
		/// </summary>
		public Vector3DVal OrbitalVelocity
		{
			get
			{
				return new Vector3DVal(
					_phiX,
					_phiY,
					_phiZ);
			}
		}

		public Vector3DVal OrbitalAcceleration
		{
			get
			{
				return new Vector3DVal(
					_phiTX,
					_phiTY,
					_phiTZ);
			}
		}

		#endregion // Properties
	}
}

/*
 * Holds one time value and nine rates as a value type, with field-by-field arithmetic. Integrate
 * combines Sum and ScalarMultiply to get the trapezoidal area between two samples.
 * VelocityRecordConverter turns a record into text. Each arithmetic method returns a new record
 * and leaves its operands unchanged.
 */
namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines a velocity record
	/// </summary>
    [System.ComponentModel.TypeConverter(typeof(VelocityRecordConverter))]
    public struct VelocityRecord
	{
        #region Fields

        /// <summary>
        /// Backing fields for the properties below; a default-constructed record has every field at
        /// zero.
        /// </summary>
        private double _t;
        private double _u;
        private double _v;
        private double _w;
        private double _p;
        private double _q;
        private double _r;
        private double _xdot;
        private double _ydot;
        private double _psidot;

        #endregion

        #region Public Properties

        public double T { get { return _t; } set { _t = value; } }
        public double U { get { return _u; } set { _u = value; } }
        public double V { get { return _v; } set { _v = value; } }
        public double W { get { return _w; } set { _w = value; } }
        public double P { get { return _p; } set { _p = value; } }
        public double Q { get { return _q; } set { _q = value; } }
        public double R { get { return _r; } set { _r = value; } }
        public double Xdot { get { return _xdot; } set { _xdot = value; } }
        public double Ydot { get { return _ydot; } set { _ydot = value; } }
        public double Psidot {get { return _psidot; } set { _psidot = value; }}

		#endregion

        
		/// <summary>
		/// The last three rates are optional and default to 0.0, so a call with seven arguments
		/// leaves Xdot, Ydot and Psidot at zero.
		/// </summary>
		public VelocityRecord(double t, double u, double v, double w, double p, double q, double r, double xdot = 0.0, 
            double ydot = 0.0, double psidot = 0.0)
        {
            _t = t;
	        _u = u;
	        _v = v;
	        _w = w;
	        _p = p;
	        _q = q;
	        _r = r;
	        _xdot = xdot;
	        _ydot = ydot;
	        _psidot = psidot;
	    }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public VelocityRecord(VelocityRecord other)
        {
            _t = other._t;
            _u = other._u;
            _v = other._v;
            _w = other._w;
            _p = other._p;
            _q = other._q;
            _r = other._r;
            _xdot = other._xdot;
            _ydot = other._ydot;
            _psidot = other._psidot;
        }

		// Trapezoidal integration between two records; the time is taken
		// from the second record
		public static VelocityRecord Integrate(VelocityRecord second, VelocityRecord first)
		{
			// Worked example: first has t = 1 and u = 2, second has t = 3 and u = 4, so dT = 2;
			// the sum gives u = 6, and scaling by 0.5 * 2 leaves u = 6.
			double dT = second._t - first._t;
			VelocityRecord record = second.Sum(first).ScalarMultiply(0.5 * dT);
			// Sum and ScalarMultiply also act on the time field, which would give (3 + 1) * 1 = 4
			// in the example, so the time is reset to the second record's time.
			record._t = second._t;
			return record;
		}

        /// <summary>
        /// Adds every field, time included, so the result's T is the sum of both times and not a
        /// time in its own right.
        /// </summary>
        public VelocityRecord Sum(VelocityRecord other)
        {
            VelocityRecord result = new VelocityRecord();
            result._t = _t + other._t;
            result._u = _u + other._u;
            result._v = _v + other._v;
            result._w = _w + other._w;
            result._p = _p + other._p;
            result._q = _q + other._q;
            result._r = _r + other._r;
            result._xdot = _xdot + other._xdot;
            result._ydot = _ydot + other._ydot;
            result._psidot = _psidot + other._psidot;
            return result;
        }

        public VelocityRecord ScalarMultiply(double scale) 
        {
			// Starts from a copy of this record, so the record it is called on keeps its values.
			VelocityRecord result = new VelocityRecord(this);
            result._t *= scale;
            result._u *= scale;
            result._v *= scale;
            result._w *= scale;
            result._p *= scale;
            result._q *= scale;
            result._r *= scale;
            result._xdot *= scale;
            result._ydot *= scale;
            result._psidot *= scale;
            return result;
        }
    }    
}

using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Math
{
	/// <summary>
	/// Performs interpolation/extrapoloation on a given distribution of data to produce a function with which to sample the data.
	/// </summary>
	public class ContinuousDistribution : PersistableBase, IContinuousDistribution, IEnumerable<KeyValuePair<double,double>>
	{
        #region Construction
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ContinuousDistribution()
		{
			// Bounds start inverted, at MaxValue and MinValue, so the first added x sets both of
			// them. While the set is empty, LowerBound is greater than UpperBound.
			_data = new SortedList<double,double>();
			_spline = new BSpline1p<ValueControlPoint>();
			_isFit = false;
			_degreeFit = 1;
			_m0 = 0;
			_m1 = 0;
			_m2 = 0;
			_lowerBound = double.MaxValue;
			_upperBound = double.MinValue;
            _areMomentsComputed = false;
            // An accuracy factor of 1 gives 250 spline integration steps per data point across the
            // full range.
            _accuracyFactor = 1;
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="degreeFit"> sets the degree of fit; must be greater than or equal to zero.</param>
		public ContinuousDistribution(int degreeFit) : this()
		{
			// Degree 0 is stepwise, 1 is linear, and anything higher uses a B-spline. Negative
			// degrees are rejected.
			if (degreeFit < 0) { throw new ArgumentOutOfRangeException("degreeFit", "degree fit must be great than or equal to zero"); }
			_degreeFit = degreeFit;
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="data">The distribution. Keys of the sorted dictionary are the xvalues, values are the yvalues.</param>
		public ContinuousDistribution(SortedDictionary<double, double> data)
		{
			// This constructor builds its fields directly rather than chaining to the default one.
			// Every field must therefore be set here.
			if (data == null)  
			{ 
				throw new ArgumentNullException("data", "Data must not be null");
			}
			_spline = new BSpline1p<ValueControlPoint>();
			_isFit = false;
			_degreeFit = 1;
			_data = new SortedList<double, double>();
			_lowerBound = double.MaxValue;
			_upperBound = double.MinValue;
			foreach (KeyValuePair<double, double> pair in data)
			{
				if (pair.Key < _lowerBound) { _lowerBound = pair.Key; }
				if (pair.Key > _upperBound) { _upperBound = pair.Key; }
				_data.Add(pair.Key, pair.Value);
			}
			_m0 = 0;
			_m1 = 0;
			_m2 = 0;
			// Moments need at least two points to span an interval. With zero or one point they
			// stay 0 and are still marked computed.
			if (_data.Count > 1)
			{
				CalculateMomentsBetweenValues(_lowerBound, _upperBound,
					out _m0, out _m1, out _m2);
			}
			_areMomentsComputed = true;
            _accuracyFactor = 1;
		}


        /// <summary>
        /// Overloaded Constructor.
        /// </summary>
        /// <param name="xVals">Array of X (input) values.</param>
        /// <param name="yVals">Array of Y (return) values.</param>
        /// <remarks><paramref name="xVals"/> and <paramref name="yVals"/> must have the same length.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">if <paramref name="xVals"/> and <paramref name="yVals"/> have
        /// different lengths.</exception>
        /// <exception cref="ArgumentNullException">if either <paramref name="xVals"/> or <paramref name="yVals"/> is null.</exception>
        public ContinuousDistribution(double[] xVals, double[] yVals)
        {
            if (xVals == null || yVals == null) 
            { throw new ArgumentNullException("Argument cannot be null"); }
            if (xVals.Length != yVals.Length) 
            { throw new ArgumentOutOfRangeException("The array of x values must be the same size as the array of y values in order to create a continuous distribution."); }
            _spline = new BSpline1p<ValueControlPoint>();
            _isFit = false;
            _degreeFit = 1;
            _data = new SortedList<double, double>();
            _lowerBound = double.MaxValue;
            _upperBound = double.MinValue;
            // SortedList.Add throws on a duplicate x, so repeated x values in the arrays cause an
            // exception.
            for (int i = 0; i < xVals.Length; i++)
            {
                if (xVals[i] < _lowerBound) { _lowerBound = xVals[i]; }
                if (xVals[i] > _upperBound) { _upperBound = xVals[i]; }
                _data.Add(xVals[i], yVals[i]);
            }
            _m0 = 0;
            _m1 = 0;
            _m2 = 0;
            if (_data.Count > 1)
            {
                CalculateMomentsBetweenValues(_lowerBound, _upperBound,
                    out _m0, out _m1, out _m2);
            }
            _areMomentsComputed = true;
            _accuracyFactor = 1;
        }

		/// <summary>
		/// Retrieves a value from the data set using Excel functionality.
		/// </summary>
		/// <param name="lookupValue">The source X value to look up.</param>
		/// <param name="tableArray">An unused parameter, here for compatibility with the Excel VLOOKUP function.</param>
		/// <param name="colIndexNum">An unused parameter, here for compatibility with the Excel VLOOKUP function.</param>
		/// <param name="rangeLookup">True if looking for a range.
        /// <para>If set to true, it will find the value in the distribution associated
		/// with the row of which the data sheet that contains the closest value that is
		/// smaller but not greater than the specified value.</para>
        /// <para>If set to false, it will only return a
		/// value if an exact match is found; otherwise, it will throw an ArgumentException.</para>
		/// </param>
		/// <returns>The found value.</returns>
		public double VLookUp(double lookupValue, string tableArray, int colIndexNum, bool rangeLookup)
		{			
			// Any value outside the data bounds throws. On an empty distribution the bounds are
			// inverted, so every value throws.
			if (lookupValue < _lowerBound)  
			{
				throw new ArgumentException("LookupValue is less than the lower bound.");
			}
			if (lookupValue > _upperBound) 
			{
				throw new ArgumentException("LookupValue is greater than the upper bound.");  
			}
			double value = 0.0;
            if (rangeLookup)
            {
                if (_data.ContainsKey(lookupValue))
                {
                    value = _data[lookupValue];
                }
                else
                {
                    double key = 0;
                    // Keys are ascending, so this keeps the largest key below lookupValue. For
                    // example, with keys 1, 2 and 4, a lookup of 3 returns the y at 2.
                    foreach (double key2 in _data.Keys)
                    {
                        if (key2 < lookupValue) { key = key2; continue; }
                        if (key2 > lookupValue) { break; }
                    }
                    value = _data[key];
                }
            }
            else
            {
                if (_data.ContainsKey(lookupValue))
                {
                    value = _data[lookupValue];
                }
                else
                {
                    throw new ArgumentException("no exact match found.");
                }

            }
            return value;
		}


		/// <summary>
		/// Adds a data point.
		/// </summary>
		/// <param name="xValue">The x value of the new coordinate.</param>
		/// <param name="yValue">The Y value of the new coordinate.</param>
		public void AddDataPoint(double xValue, double yValue)
		{
			// A duplicate x throws and leaves the distribution unchanged.
			_data.Add(xValue, yValue);
			if (xValue < _lowerBound) { _lowerBound = xValue; }
			if (xValue > _upperBound) { _upperBound = xValue; }
			//reset the fit flag so that the spine is recomputed.
			_isFit = false;
			_areMomentsComputed = false;
			
		}
        #endregion
        #region Public API
        /// <summary>
		/// Resets this continuous distribution to an empty state - can then reuse the object.
		/// </summary>
		public void Reset()
        {
			_data = new SortedList<double,double>();
			_lowerBound = double.MaxValue;
			_upperBound = double.MinValue;
			_isFit = false;
			_m0 = 0;
			_m1 = 0;
			_m2 = 0;
			// An empty distribution has zero moments by definition, so they are marked computed.
			// The degree fit and accuracy factor are kept.
			_areMomentsComputed = true;
		}
		
		/// <summary>
		/// Member <see cref="IContinuousDistribution.XValues"/> of interface <see cref="IContinuousDistribution"/>
		/// </summary>
		public double[] XValues 
		{
			get
			{
				// Both XValues and YValues return fresh arrays in ascending x order, at matching
				// indices. Writing to them does not change the data.
				double[] values = new double[_data.Count];
                this._data.Keys.CopyTo(values, 0);
				return values;
			}
		}
		
		/// <summary>
		/// Member <see cref="IContinuousDistribution.YValues"/> of interface <see cref="IContinuousDistribution"/>
		/// </summary>
		public double[] YValues
		{
			get
			{
				double[] values = new double[_data.Count];
                this._data.Values.CopyTo(values, 0);
				return values;
			}
		}
		
		/// <summary>
		/// <p>Gets the number of elements in the data set.</p>
		/// Member <see cref="IContinuousDistribution.Count"/> of interface <see cref="IContinuousDistribution"/>
		/// </summary>
		public int Count 
		{
			get
			{ 
				return _data.Count;
			}
		}
		
		/// <summary>
		/// Get or set the degree of fit used when evaluating new values.
		/// </summary>
		/// <remarks>0 is a step-wise constant function, 1 is linear, 2 and above are
		/// fit with a B-Spline of appropriate degree.</remarks>
		public int DegreeFit
		{
			get
			{
				return _degreeFit;
			}
			set
			{
				// A change of degree invalidates both the spline and the cached moments.
				if (value < 0) { throw new ArgumentOutOfRangeException("The degree of fit of the ContinuousDistribution must be greater than or equal to 0"); }
				_degreeFit = value;
				//reset the isfit flag so that we can re-fit the bspline when it's next evaluated.
				_isFit = false;
                _areMomentsComputed = false;
			}
		}

        /// <summary>
        /// Gets or sets the accuracy factor.
        /// </summary>
        /// <value>The accuracy factor.</value>
        /// <remarks>The default accuracy factor is 1, you may increase this number to get better accuracy at the expense of increased computation time.</remarks>
        public int AccuracyFactor
        {
            get { return _accuracyFactor; }
            set 
            {
                // The factor multiplies the number of integration steps. It must be at least 1 so
                // the step size stays finite and positive.
                if (value < 1) { throw new ArgumentOutOfRangeException("The accuracy factor must be greater than zero."); }
                _accuracyFactor = value; 
                // Only the moments are invalidated. The spline fit does not depend on this factor.
                _areMomentsComputed = false;
            }
        }

		/// <summary>
		/// Evaluates the derivative at a given value (x) for a given order.
		/// </summary>
		/// <param name="x">What you want the derivative evaluated at.</param>
		/// <param name="order">Order of the derivative.</param>
		/// <returns>The evaluated derivative.</returns>
		/// <remarks>Currently first order is the only order supported.</remarks>
        private double evalLinearDerivative(double x, int order)
        {
            if (order != 1) { throw new ArgumentOutOfRangeException("Linear derivatives only implemented for first order"); }

            // At least two points are needed, because the first two branches index XValues[1] and
            // XValues[Length - 2].
            List<double> keys = new List<double>(this.XValues);

            // The first interval, including its left end, uses that interval's forward slope.
            if (XValues[0] <= x && x < XValues[1])
            {
                return (YValues[1] - YValues[0]) / (XValues[1] - XValues[0]);
            }
            else if (XValues[XValues.Length - 2] < x && x <= XValues[XValues.Length - 1])
            {
                return (YValues[YValues.Length - 1] - YValues[YValues.Length - 2]) / (XValues[YValues.Length - 1] - XValues[YValues.Length - 2]);
            }
            else
            {
                // At an interior data point the slope is the central difference across its two
                // neighbours. For example, points (0,0), (1,1) and (2,4) give (4-0)/(2-0) = 2 at x
                // = 1.
                int indexLo = keys.IndexOf(x);
                if (indexLo >= 1)
                {
                    return (YValues[indexLo + 1] - YValues[indexLo - 1]) / (XValues[indexLo + 1] - XValues[indexLo - 1]);
                }
                // Strictly between two points the slope is that segment's slope.
                for (int i = 0; i < keys.Count - 1; i++)
                {
                    if (keys[i] < x && x < keys[i + 1])
                    {
                        return (YValues[i + 1] - YValues[i]) / (XValues[i + 1] - XValues[i]);
                    }
                }
            }

            throw new ArgumentException("derivative evaluation failed, if this gets thrown, all cases are not handled");
        }

		/// <summary>
		/// Evaluates the derivative at a given value (x) for a given order.
		/// </summary>
		/// <param name="x">What you want the derivative evaluated at.</param>
		/// <param name="order">Order of the derivative.</param>
		/// <returns>The evaluated derivative.</returns>
		public double EvaluateDerivative(double x, int order)
		{
			if (order < 1) { throw new ArgumentOutOfRangeException("Order must be greater than 1"); }

			// Only degree 1 is supported here. Every other degree throws.
			if (_degreeFit == 1)
			{
				return evalLinearDerivative(x, order);
			}
			throw new NotImplementedException("Derivative evaluation is not implemented for degree fit of " + _degreeFit.ToString());
		}

        /// <summary>
        /// Finds a value at a given x location in a distribution described by a set of x (xvals) and y (yvals) values.
        /// </summary>
        /// <param name="xvals">Array of x values.</param>
        /// <param name="yvals">Array of y values.</param>
        /// <param name="x">Value to evaluate distribution at.</param>
        /// <returns>The evaluated distribution or double.NaN if distribution is not found.</returns>
        /// <exception cref="ArgumentNullException">if either <paramref name="xvals"/> or <paramref name="yvals"/> is null.</exception>
        /// <exception cref="ArgumentException">if <paramref name="xvals"/> and <paramref name="yvals"/> have different lengths.</exception>
        public static double FindInterpolate(double[] xvals, double[] yvals, double x)
        {
            if (xvals == null || yvals == null) { throw new ArgumentNullException("ContinuousDistribution.FindInterpolate handed null arguments."); }
            if (xvals.Length != yvals.Length) { throw new ArgumentException("xvals and yvals must have same length."); }
            double xLo, xHi, yLo, yHi;
            // The arrays are assumed to be sorted ascending in x. The first bracketing pair wins,
            // and x outside every pair gives NaN.
            for (int i = 0; i < xvals.Length - 1; i++)
            {
                xLo = xvals[i];
                xHi = xvals[i + 1];
                yLo = yvals[i];
                yHi = yvals[i + 1];

                if (xLo <= x && x <= xHi)
                {
                    return Interpolators.Linear(xLo, xHi, x, yLo, yHi);
                }
            }
            return double.NaN;
        }
        
		/// <summary>
		/// Member <see cref="IContinuousDistribution.Evaluate(System.Double)"/> of interface <see cref="IContinuousDistribution"/>
		/// Evaluates a new value given an old one based on the data set.
		/// </summary>
		/// <param name="value">The source value to evaluate for the new value.</param>
		/// <returns>The new value.</returns>
		public double Evaluate(double value)
		{
			return Evaluate(value, false, false);
		}
        
		/// <summary>
		/// Evaluates a new value given an old one based on the data set.
		/// </summary>
		/// <param name="value">The source value to evaluate for the new value.</param>
		/// <param name="extrapolateToZero">true if extrapolation outside the distribution values should
		/// extrapolate down to zero; false if exceptions are to be thrown for values outside the distribution.</param>
		/// <param name="clampEffToBound">if set to <c>true</c>, effectively zero values will be clamped to bounds.</param>
		/// <returns>
		/// The new value.
		/// </returns>
		public double Evaluate(double value, bool extrapolateToZero = false, bool clampEffToBound = false)
        {
			if (_data.Count == 0)  
			{ 
				throw new InvalidOperationException("There are no data points in the distribution");
			}
			// Values within MathUtil's zero tolerance of a bound are snapped onto it. This keeps
			// rounding noise at the ends from counting as out of range.
			if (clampEffToBound)
			{
                if (MathUtil.IsZero(value - _lowerBound)) { value = _lowerBound; }
                if (MathUtil.IsZero(value - _upperBound)) { value = _upperBound; }
			}

			// The range check runs before dispatch, so the evaluators only ever see values within
			// [LowerBound, UpperBound].
			if (value < LowerBound ||  value > UpperBound)
			{
				if (extrapolateToZero) { return 0.0; }
				else
				{
					throw new ArgumentOutOfRangeException("The value is outside of the range of " +
						"interpolation for the continuous distribution.  Extrapolation is not possible.");
				}
			}

			// Degrees 2 and above all go to the B-spline.
			switch (_degreeFit)
			{
				case 0:
					return evaluateStepwise(value);
				case 1:
					return evaluateLinear(value);
				default:
					return evaluateSpline(value);
			}        
        }

		/// <summary>
		/// Performs B-Spline interpolation.
		/// </summary>
		/// <param name="value">The value to evaluate.</param>
		/// <returns>The interpolated value.</returns>
		private double evaluateSpline(double value)
		{
			// The spline is fitted once and reused until a data or degree change clears _isFit.
			if (_isFit)
			{
				return _spline.Evaluate(value, true).Value;
			}
			else
			{
				List<double> keys = new List<double>(_data.Keys);
				List<ValueControlPoint> values = new List<ValueControlPoint>();
				foreach (double v in _data.Values) { values.Add(new ValueControlPoint(v)); }
				// Keys and control values are reversed together, so the spline receives x in
				// descending order with each y still paired to its x.
				keys.Reverse();
				values.Reverse();
                _spline = new BSpline1p<ValueControlPoint>(_degreeFit,keys, values);
				
				_isFit = true;		
				return _spline.Evaluate(value,true).Value;
			}
				
		}

		/// <summary>
		/// Performs linear interpolation for a distribution.
		/// </summary>
		/// <param name="value">The value to evaluate.</param>
		/// <returns>The evaluated value.</returns>
		private double evaluateLinear(double value)
		{			
			double xLo = 0.0;
			double yLo = 0.0;
			bool isFirst = true;
			foreach (KeyValuePair<double,double> pair in _data)
			{
				// The first pair only seeds xLo and yLo. From then on each consecutive pair is
				// tested as the bracket [xLo, x]. An exact data x matches the earlier segment, so
				// it returns that point's y.
				if (!isFirst && xLo <= value && value <= pair.Key)
				{
                    return Interpolators.Linear(xLo, pair.Key, value, yLo, pair.Value);
				}
				isFirst = false;
                xLo = pair.Key;
				yLo = pair.Value;
			}
            //shouldn't get here.
			return double.NaN;
		}

		/// <summary>
		/// Performs uni-step interpolation.
		/// </summary>
		/// <param name="value">The value to evaluate.</param>
		/// <returns>The lower value of the interpolated pair.</returns>
		private double evaluateStepwise(double value)
		{
			double[] values = new double[_data.Count];
            this._data.Keys.CopyTo(values, 0);
            double xLo;
			// Intervals are half-open [xLo, xHi), so a value takes the y of the point at or below
			// it. Only the last point matches exactly, as a closed right end.
			double xHi = values[0];
			for (int i = 0; i < _data.Count - 1; i++)
			{
                xLo = values[i];
                xHi = values[i + 1];
				if (xLo <= value && value < xHi)
				{
					return _data[xLo];
				}
			}
			// With a single point, the loop never runs and xHi is that point, so only an exact
			// match returns its value.
			if (value == xHi) { return _data[xHi]; }
			return double.NaN;
		}

		/// <summary>
		/// Integrates the distribution between two values.
		/// </summary>
		/// <param name="loValue">The lo value.</param>
		/// <param name="hiValue">The hi value.</param>
		/// <returns>The integrated value.</returns>
		public double Integrate(double loValue, double hiValue)
		{
			// Stepwise integration has its own path because moments are not available for degree
			// 0.
			if (_degreeFit == 0)
			{
				return integrateBetweenValuesStepwise(loValue, hiValue);
			}
			double m0, m1, m2;
			CalculateMomentsBetweenValues(loValue, hiValue, out m0, out m1, out m2);
			return m0;
		}

		/// <summary>
		/// Calculates m0, m1, and m2 between loValue and hiValue   
		/// m0 is the area of the distribution
		/// m1 is the first moment (weighted area)
		/// m2 is the second moment (weighted by the square of the distance from the zero position.
		/// </summary>
		/// <param name="loValue">The lo value; clamped to the lower bound.</param>
		/// <param name="hiValue">The hi value; clamped to the upper bound.</param>
		/// <param name="m0">The m0.</param>
		/// <param name="m1">The m1.</param>
		/// <param name="m2">The m2.</param>
		public void CalculateMomentsBetweenValues(double loValue, double hiValue,
			out double m0, out double m1, out double m2)
		{
			if (_data.Count == 0) { throw new InvalidOperationException("The data set does not contain any values"); }
			// loValue must not exceed hiValue, and the check runs before clamping. Equal limits
			// are allowed.
			if (loValue > hiValue) { throw new ArgumentOutOfRangeException("The high value must be greater than the low value in the ContinuousDistribution integration."); }
			// A single point spans no width, so it has zero area and zero moments.
			if (_data.Count == 1)
			{
				m0 = 0;
				m1 = 0;
				m2 = 0;
				return;
			}
			// Limits beyond the data are clamped, so area outside the data range counts as zero.
			if (loValue < _lowerBound) { loValue = _lowerBound; }
			if (hiValue > _upperBound) { hiValue = _upperBound; }

			switch (_degreeFit)
			{
				case 0:
					throw new NotImplementedException("CalculateMomentsBetweenValues not implemented for stepwise functions");
				case 1:
					calculateMomentsBetweenValuesLinear(loValue, hiValue, out m0, out m1, out m2);
					break;
				default:
					calculateMomentsBetweenValuesSpline(loValue, hiValue, out m0, out m1, out m2);
					break;
			}
		}

		/// <summary>
		///  Integrates the stepwise function between two values.
		/// </summary>
		/// <param name="loValue">The lo value.</param>
		/// <param name="hiValue">The hi value.</param>
		/// <returns>The integrated value.</returns>
		private double integrateBetweenValuesStepwise(double loValue, double hiValue)
		{
			double[] values = new double[_data.Count];
            this._data.Keys.CopyTo(values, 0);
			Extent1d loExt = null;
			Extent1d hiExt = null;
			int indexLoExt = 0, indexHiExt = 0;
			// Each consecutive key pair forms an extent. The last extent containing a limit is
			// kept, so a limit on a shared key falls in the later interval.
			for (int i = 0; i < values.Length - 1; i++)
			{
				Extent1d ext = new Extent1d(values[i], values[i+1]);
				if (ext.ContainsValue(loValue))
				{
					loExt = new Extent1d(ext);
					indexLoExt = i+1;
				}
				if (ext.ContainsValue(hiValue))
				{
					hiExt = new Extent1d(ext);
					indexHiExt = i;
				}
			}
			// Both limits must lie within the data range. Unlike the moment path, nothing is
			// clamped here.
			if (loExt == null || hiExt == null) { throw new ArgumentOutOfRangeException("Both limits must be in the defined range"); }
			double integral = 0;
			//at the lo value
			double interval = (loExt.Min == hiExt.Min ? hiValue : loExt.Max) - loValue;
			// The partial first interval is the step value at loValue times the distance to the
			// end of its interval, or to hiValue when both limits lie in the same interval.
			integral += this.Evaluate(loValue)*interval;

			//at the hi value
			if (loExt.Min != hiExt.Min)
			{
				interval = hiValue - hiExt.Min;
				integral += this.Evaluate(hiExt.Min)*interval;
			}
			
			// Whole intervals strictly between the two end intervals add their left-point value
			// times their width.
			for (int i = indexLoExt; i < indexHiExt; i++)
			{
				interval = values[i+1] - values[i];
				integral += _data[values[i]]*interval;
			}

			return integral;
		}

		/// <summary>
		/// Calculates moments between values for linear (degree fit 1) continous distributions.
		/// </summary>
		/// <param name="loValue">The low value to calculate.</param>
		/// <param name="hiValue">The high value to calculate.</param>
		/// <param name="m0">The zero-th moment (area).</param>
		/// <param name="m1">The first moment.</param>
		/// <param name="m2">The second moment.</param>
		private void calculateMomentsBetweenValuesLinear(double loValue, double hiValue,
			out double m0, out double m1, out double m2)
		{
			double[] values = new double[_data.Count];
            this._data.Keys.CopyTo(values, 0);
			
			// uindex defaults to Count but is always overwritten, because the clamped hiValue is
			// at least the first key.
			int lindex = 0, uindex = _data.Count;


			TrapezoidalIntegrator ti = new TrapezoidalIntegrator();
			for (int i = 0; i < _data.Count; i++)
			{
				// lindex ends at the last key at or below loValue, and uindex at the last key at
				// or below hiValue.
				if (loValue >= values[i])
				{
					lindex = i;
				}
				if (hiValue >= values[i] || double.IsNaN(values[i])) //we have a NaN
				{
					uindex = i;
				}
			}
			// The trapezoids run from the exact loValue, through the data points, to the exact
			// hiValue. The end points come from linear interpolation, so partial segments are
			// integrated exactly.
			ti.Reset(loValue, evaluateLinear(loValue));
			for (int i = lindex; i < uindex + 1; i++)
			{
				ti.Step(values[i], _data[values[i]]);
			}
			ti.Step(hiValue, evaluateLinear(hiValue));

			m0 = ti.Area;
			m1 = ti.MomentY;
			m2 = ti.InertiaYY;

			return;
		}

		/// <summary>
		/// Calculates m0, m1, and m2 between loValue and hiValue   
		/// m0 is the area of the distribution
		/// m1 is the first moment (weighted area)
		/// m2 is the second moment (weighted by the square of the distance from the zero position.
		/// </summary>
		/// <param name="loValue">The lo value.</param>
		/// <param name="hiValue">The hi value.</param>
		/// <param name="m0">The m0.</param>
		/// <param name="m1">The m1.</param>
		/// <param name="m2">The m2.</param>
		private void calculateMomentsBetweenValuesSpline(double loValue, double hiValue, 
			out double m0, out double m1, out double m2)
		{
			double range = _upperBound - _lowerBound;
			// The step scales with the data density. For example, a range of 10 with 4 points at
			// factor 1 gives 10/(1*250*4) = 0.01.
			double stepSize = range/(_accuracyFactor*250*_data.Count);
			calculateMomentsBetweenValuesSpline(loValue, hiValue, stepSize, out m0, out m1, out m2);
		}

		/// <summary>
		/// Calculates m0, m1, and m2 between loValue and hiValue   
		/// m0 is the area of the distribution
		/// m1 is the first moment (weighted area)
		/// m2 is the second moment (weighted by the square of the distance from the zero position.
		/// </summary>
		/// <param name="loValue">The lo value.</param>
		/// <param name="hiValue">The hi value.</param>
		/// <param name="stepSize">The step size.</param>
		/// <param name="m0">The m0.</param>
		/// <param name="m1">The m1.</param>
		/// <param name="m2">The m2.</param>
		private void calculateMomentsBetweenValuesSpline(double loValue, double hiValue, 
			double stepSize, out double m0, out double m1, out double m2)
		{
			stepSize = System.Math.Abs(stepSize);
			double rangeOfInterest = hiValue - loValue;
			// The step is capped at the range, so a short range is covered by at least one step.
			if (stepSize > rangeOfInterest) {stepSize = rangeOfInterest;}
			int steps = (int)(rangeOfInterest/stepSize);
			TrapezoidalIntegrator ti = new TrapezoidalIntegrator();
			double value = loValue;
			ti.Reset(value, this.evaluateSpline(value));
			for (int i = 1; i <= steps; i++)
			{
				value = loValue + i * stepSize;
				ti.Step(value, this.evaluateSpline(value));
			}
			// The last step covers the remainder below one step, so the integration ends exactly
			// at hiValue.
			double lastStepSize = rangeOfInterest - stepSize*steps;
			value += lastStepSize;
			ti.Step(value, this.evaluateSpline(value));
			
            m0 = ti.Area;
			m1 = ti.MomentY;
			m2 = ti.InertiaYY;
		}

		/// <summary>
		/// Adds one distribution with another together.
		/// </summary>
		/// <param name="lhs">The LHS operand.</param>
		/// <param name="rhs">The RHS operand.</param>
		/// <returns>The added together distribution.</returns>
		/// <remarks>Currently the lhs and rhs distribution must at least overlap.</remarks>
		public static ContinuousDistribution operator +(ContinuousDistribution lhs, ContinuousDistribution rhs)
		{
			ContinuousDistribution result;
			// to handle cases of one or both distributions being empty.
			if ((lhs.Count == 0) || (rhs.Count == 0))
			{
                if (lhs.Count == 0)
                {
                    if (rhs.Count == 0)
                    {
                        result = new ContinuousDistribution();
                    }
                    else
                    {
                        result = rhs;
                    }
                }
                else
                { 
                    result = lhs;
                }
				return result;
			}
            
			Extent1d lhsExt = new Extent1d(lhs.LowerBound,lhs.UpperBound);
			Extent1d rhsExt = new Extent1d(rhs.LowerBound,rhs.UpperBound);

			if (lhsExt.AreDisjoint(rhsExt)) { throw new ArgumentException("There is no overlap between the distributions, this functionality is not implemented"); }

			List<double> keys = new List<double>();
           
            keys.AddRange(lhs.XValues);
            foreach (double rhsVal in rhs.XValues)
            {
                // The result is sampled at the union of both sets of x values, each x once.
                if (!keys.Contains(rhsVal)) { keys.Add(rhsVal); }
            }

            // The result uses the default degree 1, whatever the degrees of the operands.
            result = new ContinuousDistribution();
			foreach (double v in keys)
			{
				// Each operand contributes 0 outside its own extent. Points are added in union
				// order, and AddDataPoint sorts them.
				result.AddDataPoint(v, (lhsExt.ContainsValue(v) ? lhs.Evaluate(v) : 0.0) + (rhsExt.ContainsValue(v) ? rhs.Evaluate(v) : 0.0));
			}
			return result;
		}
        #endregion

        #region Non Public API, Public Properties

        /// <summary>
        /// The zero-th moment of area of this continuous distribution.
        /// </summary>
		public double M0
		{
			get 
            {
                // All three moment getters share one lazy computation over the full data range.
                if (!_areMomentsComputed)
                {
                    CalculateMomentsBetweenValues(_lowerBound, _upperBound,
                        out _m0, out _m1, out _m2);
                    _areMomentsComputed = true;
                }
                return _m0; 
            }
		}

        /// <summary>
        /// The first moment of area of this continuous distribution.
        /// </summary>
		public double M1
		{
			get 
            {
                if (!_areMomentsComputed)
                {
                    CalculateMomentsBetweenValues(_lowerBound, _upperBound,
                        out _m0, out _m1, out _m2);
                    _areMomentsComputed = true;
                }
                return _m1; 
            }
		}

        /// <summary>
        /// The second moment of area of this continuous distribution.
        /// </summary>
		public double M2
		{
			get 
            {
                if (!_areMomentsComputed)
                {
                    CalculateMomentsBetweenValues(_lowerBound, _upperBound,
                        out _m0, out _m1, out _m2);
                    _areMomentsComputed = true;
                }
                return _m2; 
            }
		}

        /// <summary>
        /// The lower bound or smallest x value of the distribution.
        /// </summary>
        public double LowerBound 
		{
			get { return _lowerBound; }
		}

        /// <summary>
        /// The upper bound or largest x value of the distribution.
        /// </summary>
        public double UpperBound
		{
			get { return _upperBound; }
		}

		/// <summary>
		/// Gets a value from relative area from a start value.
		/// </summary>
		/// <param name="startValue">The value where the integration or accumulation of area should start.</param>
		/// <param name="area">The known accumulated area.</param>
		/// <returns>The value that corresponds to the distribution when integrating from the start value to the accumulated area.</returns>
		public double GetValueFromArea(double startValue, double area)
		{
			// A start below the data is clamped to the lower bound. There is no clamp above.
			if (startValue < _lowerBound) { startValue = _lowerBound; }
			if (_degreeFit == 0) { throw new NotImplementedException("GetValueFromArea is not implemented for stepwise functions"); }
			// If the area from the start to the upper bound is less than the requested area, the
			// target is unreachable and the upper bound is returned.
			if (Integrate(startValue, _upperBound) < area)
			{
				return _upperBound;
			}
			if (_degreeFit == 1)
			{
				return getValueFromAreaLinear(startValue, area);
			}
			return getValueFromAreaSpline(startValue, area);
		}

		/// <summary>
		/// Gets a value from relative area from a start value provided the degree fit of this continuous distribution is linear.
		/// </summary>
		/// <param name="startValue">The value where the integration or accumulation of area should start.</param>
		/// <param name="area">The known accumulated area.</param>
		/// <returns>The value that corresponds to the distribution when integrating from the start value to the accumulated area.</returns>
		private double getValueFromAreaLinear(double startValue, double area)
		{
			if (area < 0) { throw new ArgumentOutOfRangeException("Cannot evaluate a negative area"); }
            if (area == 0.0) 
            {
                return startValue; 
            }

			double startVal;
			if (startValue <= _lowerBound) { startVal = _lowerBound; }
			else { startVal = startValue; }
			double currentValue = startVal;

			if (this.Integrate(startValue, _upperBound) <= area)
			{
				return _upperBound;
			}
			double[] xValues = new double[_data.Count];
			_data.Keys.CopyTo(xValues,0);
			double stepSize = 0;
			int index = 1;
			double intSum1, integral;
			double am, bm, as_, bs, neg_c;
			
			for (int i = 0; i < this._data.Count; i++)
			{
				// index becomes the first key at or above startVal, so the walk begins with the
				// segment that holds startVal.
				if (startVal > xValues[i]) { index = i + 1; }
			}

			integral = 0;
			neg_c = 0;
			as_ = bs = bm = am = 0.0;
			// Whole segments are used up until the next one would reach the remaining area. The
			// final position is then solved inside that segment.
			while (integral < area)
			{
				intSum1 = Integrate(startVal, xValues[index]);
				neg_c = area - integral;
				if (intSum1 < neg_c)
				{
					integral += intSum1;
					startVal = xValues[index];
					index += 1;
				}
				else
				{
					if (neg_c == intSum1)
					{
						currentValue = xValues[index];
						break;
					}
					// The slope of the segment holding the target. With value a at startVal and
					// slope s, the area over a width w is a*w + s*w^2/2.
					double interceptIndex = (_data[xValues[index]] - _data[xValues[index-1]])/(xValues[index] - xValues[index-1]);
					// ax^2 + bx + c = 0 -- quadratic expression of the remaining area
					as_ = Evaluate(startVal);
					bs = (interceptIndex/2)*-neg_c;
					bm = 2*-neg_c;
					// The root is formed as 2c/(-a - sqrt(a^2 - 2*s*c)) with c = -remaining area.
					// This stays finite when the slope is zero. For example, a = 2, s = 0 and a
					// remaining area of 4 give w = 2.
					am = (-as_ - System.Math.Sqrt(as_*as_-4*bs));
					stepSize = 1.0/(am/bm); // x = size of interval
					currentValue = startVal + stepSize;
					break;
				}   
			}  
			return currentValue;
		}

		/// <summary>
		/// Gets a value from relative area from a start value provided the degree fit of this continuous distribution is spline (or other).
		/// </summary>
		/// <param name="startValue">The value where the integration or accumulation of area should start.</param>
		/// <param name="area">The known accumulated area.</param>
		/// <returns>The value that corresponds to the distribution when integrating from the start value to the accumulated area.</returns>
		private double getValueFromAreaSpline(double startValue, double area)
		{
			double range = _upperBound - _lowerBound;
			double stepSize = range/(_accuracyFactor*250*_data.Count);
			// The search stops once the accumulated area is within MathUtil.EffZero of the target.
			double tolerance = MathUtil.EffZero;
			return getValueFromAreaSpline(startValue, area, stepSize, tolerance);
		}

		/// <summary>
		/// Gets a value from relative area from a start value provided the degree fit of this continuous distribution is spline (or other).
		/// </summary>
		/// <param name="startValue">The value where the integration or accumulation of area should start.</param>
		/// <param name="area">The known accumulated area.</param>
		/// <param name="stepSize">The step size.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>The value that corresponds to the distribution when integrating from the start value to the accumulated area.</returns>
		private double getValueFromAreaSpline(double startValue, double area, double stepSize, double tolerance)
		{
			stepSize = System.Math.Abs(stepSize);
			tolerance = System.Math.Abs(tolerance);
			
			double value = startValue;
			TrapezoidalIntegrator ti = new TrapezoidalIntegrator();
			ti.Reset(value, this.evaluateSpline(value));
			do
			{
				// Steps are fixed, so the result overshoots the exact position by up to one step.
				value += stepSize;
				ti.Step(value, this.evaluateSpline(value));
			} while(area - System.Math.Sign(area) * ti.Area > tolerance && value < this._upperBound);
			// The last step can pass the upper bound, so the result is clamped back to it.
			if (value > _upperBound) { return _upperBound; }


			return value;
		}
		#endregion
        #region IPersistable Members

        /// <summary>
        /// Overloaded to deserialize members of this type from simple types.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int readValue;
            // A missing key leaves the current value in place.
            if (reader.ReadValue("accuracyFactor", out readValue))
            {
                _accuracyFactor = readValue;
            }
            if (reader.ReadValue("degreeFit", out readValue))
            {
                _degreeFit = readValue;
            }
        }

        /// <summary>
        /// Overloaded to deserialize members of this type from compound types.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IDictionary<double, double> readData = new Dictionary<double, double>();
            // Bounds and moments are rebuilt from the data read in, since they are not serialized.
            if (Framework.SerializationHelper.ReadGenericDictionary<double, double>(reader, "data", readData))
            {
                _lowerBound = double.MaxValue;
                _upperBound = double.MinValue;
                foreach (var pair in readData)
                {
                    //reset lower and upper bounds since things could have changed
                    if (pair.Key < _lowerBound) { _lowerBound = pair.Key; }
                    if (pair.Key > _upperBound) { _upperBound = pair.Key; }
                    // Entries are added to the existing _data, and a key that is already present
                    // throws.
                    _data.Add(pair.Key, pair.Value);
                }
                _m0 = 0;
                _m1 = 0;
                _m2 = 0;
            }
        }

        /// <summary>
        /// Overloaded to compute any missing or regenerate parameters if necessary.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Moments are recomputed after loading. With fewer than two points they keep their
            // zero values. Stepwise moments are left uncomputed.
            if (_data.Count > 1 && _degreeFit != 0)
            {
                CalculateMomentsBetweenValues(_lowerBound, _upperBound,
                    out _m0, out _m1, out _m2);
            }
            _areMomentsComputed = _data.Count <= 1 || _degreeFit != 0;
        }


        /// <summary>
        /// Overloaded to serialize simple types of the members of this type.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("accuracyFactor", _accuracyFactor);
            writer.WriteValue("degreeFit", _degreeFit);
        }

        /// <summary>
        /// Overloaded to serial compound types of the members of this type.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            Framework.SerializationHelper.WriteGenericDictionary<double, double>(writer, "data", this._data);
        }
        #endregion
        #region State Variables
        /// <summary>
        /// Sorted by x, unique x, which every evaluator relies on. Serialized under "data".
        /// </summary>
        private SortedList<double, double> _data;
		/// <summary>
		/// A bspline that represents the function to calc.
		/// </summary>
		[NoAutoInitialize()]
		[Ignore()]
		private BSpline1p<ValueControlPoint> _spline;

		/// <summary>
		/// Determines if data is fit already or not - true if so - false if not.
		/// </summary>
		[Ignore()]
		private bool _isFit;
		
		/// <summary>
		/// Holds the degree of the first to fit (use zero for step-wise data).
		/// </summary>
		private int _degreeFit;

        /// <summary>
        /// The zero-th moment of area.
        /// </summary>
        [Ignore()]
        private double _m0;

        /// <summary>
        /// The first moment of area.
        /// </summary>
        [Ignore()]
        private double _m1;

        /// <summary>
        /// The second moment of area.
        /// </summary>
        [Ignore()]
        private double _m2;

        /// <summary>
        /// The lower bound or smallest x value of the distribution.
        /// </summary>
        [Ignore()]
        private double _lowerBound;

        /// <summary>
        /// The upper bound or largest x value of the distribution.
        /// </summary>
        [Ignore()]
        private double _upperBound;

        /// <summary>
        /// If set to true, the moments have already been computed.
        /// </summary>
        [Ignore()]
        private bool _areMomentsComputed;

        /// <summary>
        /// Contains the accuracy factor used when computing moments or the value corresponding to a specific area.
        /// </summary>
        private int _accuracyFactor;
        #endregion
        #region IEnumerable<KeyValuePair<double,double>> Members

        /// <summary>
        /// Member <see cref="IEnumerable.GetEnumerator()"/> of interface <see cref="IEnumerable"/>
        /// </summary>
        public IEnumerator<KeyValuePair<double, double>> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// Member <see cref="IEnumerable.GetEnumerator()"/> of interface <see cref="IEnumerable"/>
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates (x, y) pairs in ascending x.
            return ((IEnumerable)_data).GetEnumerator();
        }
        #endregion
    }


}

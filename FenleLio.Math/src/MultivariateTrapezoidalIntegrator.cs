namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Provides multiple integrators of multivariate data.
	/// </summary>
	public class MultivariateTrapezoidalIntegrator
	{
		private double _x0;    // Current and previous steps
		private double _xClose;
		private double[] _y0;
		private double[] _yClose;

		private double[] _area;
		private double[] _momentY;   // moment about X axis ("Y moment")
		private double[] _momentX;   // moment about Y axis ("X moment")
		private double[] _inertiaYY;   // moment of inertia about X axis ("Y inertia")
		private double[] _inertiaXY;   // product of inertia
		private double[] _inertiaXX;   // moment of inertia about Y axis ("X inertia")

		private const double HALF = 0.5;
		private const double SIXTH = 1.0 / 6.0;
		private const double TWELFTH = 1.0 / 12.0;
		private const double TWENTYFOURTH = 1.0 / 24.0;
		private uint _maxMoment;

		private Extent1d _rangeX;

		/// <summary>
		/// Initializes a new instance of the <see cref="MultivariateTrapezoidalIntegrator"/> class.
		/// </summary>
		public MultivariateTrapezoidalIntegrator()
		{
			_maxMoment = 2;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultivariateTrapezoidalIntegrator"/> class.
		/// </summary>
		/// <param name="maxMoment">Indicates the highest order moment to compute. 0, 1, 2.</param>
		public MultivariateTrapezoidalIntegrator(uint maxMoment)
		{
			_maxMoment = maxMoment;
		}

		/// <summary>
		/// Resets & initializes single trapezoidal integrators.
		/// </summary>
		/// <param name="x0">Independent variable at the first step.</param>
		/// <param name="y0">Dependent variable at the first step.</param>
		public void Reset(double x0, IEnumerable<double> y0)
		{
			_x0 = x0;
			// The input is enumerated twice here; a one-pass sequence would fail.
			int count0 = y0.Count();
			_y0 = y0.ToArray();
			_xClose = _x0;
			// Clones keep the closing point fixed while _y0 advances with each step.
			_yClose = (double[])_y0.Clone();

			_rangeX = new Extent1d(_x0);    // needs to be reset for reuse.
			_area = new double[count0];
			_momentY = new double[count0];
			_momentX = new double[count0];
			_inertiaYY = new double[count0];
			_inertiaXY = new double[count0];
			_inertiaXX = new double[count0];
		}

		/// <summary>
		/// Gets the overall range of X values encountered.
		/// </summary>
		public Extent1d Range
		{
			get { return _rangeX; }
		}

		/// <summary>
		/// Gets the zeroeth moment, which is area.
		/// </summary>
		public double[] Area
		{
			get { return _area; }
		}

		/// <summary>
		/// Gets the first moment.
		/// </summary>
		public double[] MomentY
		{
			get { return _momentY; }
		}

		/// <summary>
		/// Gets the first moment.
		/// </summary>
		public double[] MomentX
		{
			get { return _momentX; }
		}

		/// <summary>
		/// Gets the second moment of inertia.
		/// </summary>
		public double[] InertiaYY
		{
			get { return _inertiaYY; }
		}

		/// <summary>
		/// Gets the second moment of inertia.
		/// </summary>
		public double[] InertiaXX
		{
			get { return _inertiaXX; }
		}

		/// <summary>
		/// Gets the product of inertia.
		/// </summary>
		public double[] InertiaXY
		{
			get { return _inertiaXY; }
		}

		/// <summary>
		/// Computes one integration step.
		/// </summary>
		/// <param name="x1">Independent variable at the new step.</param>
		/// <param name="y1Enumeration">Dependent variable at the new step.</param>
		public void Step(double x1, IEnumerable<double> y1Enumeration)
		{
			_rangeX.IncludeValue(x1);
			// Each segment is integrated exactly for a linear y between the previous and the new
			// point; a negative deltaX gives negative contributions.
			double deltaX = x1 - _x0;
			double[] y1 = y1Enumeration.ToArray();
			if (y1.Length != _y0.Length)
			{
				throw new ArgumentException("Length of y1 does not match previously established array length.");
			}

			for (int i = 0; i < _y0.Length; ++i)
			{
				// Zero-th moment
				_area[i] += HALF * deltaX * (y1[i] + _y0[i]);

				// First Moment and Second Moment
				if (_maxMoment > 0)
				{
					double i0 = _y0[i] * _x0;
					double i1 = y1[i] * _x0;
					double i2 = _y0[i] * x1;
					double i3 = y1[i] * x1;
					double i4 = _y0[i] * _y0[i];
					double i5 = y1[i] * y1[i];

					// Exact integral of x * y over a linear segment: deltaX / 6 * (2 x0 y0 + x0 y1
					// + x1 y0 + 2 x1 y1).
					_momentY[i] += deltaX * SIXTH * (i2 + i1 + (2.0 * (i0 + i3)));
					// Exact integral of y^2 over a linear segment: deltaX / 6 * (y0^2 + y0 y1 +
					// y1^2); as the "X moment" it is twice the first moment about the x axis.
					_momentX[i] += deltaX * SIXTH * (i5 + i4 + (_y0[i] * y1[i]));

					if (_maxMoment > 1)
					{
						_inertiaYY[i] += TWELFTH * deltaX * (i2 * x1 + i1 * _x0 + 2.0 * (i1 * x1 + i0 * x1) + (3.0 * (i0 * _x0 + i3 * x1)));

						_inertiaXY[i] += TWENTYFOURTH * deltaX * (i1 * y1[i] + i2 * _y0[i] + (2.0 * (i2 * y1[i] + i0 * y1[i])) + (3.0 * (i0 * _y0[i] + i3 * y1[i])));

						// Exact integral of y^3 over a linear segment: (y0^2 + y1^2)(y0 + y1) / 4;
						// TWELFTH turns it into the integral of y^3 / 3.
						_inertiaXX[i] += TWELFTH * deltaX * (i5 + i4) * (y1[i] + _y0[i]);
					}
				}

				// The new point becomes the start of the next segment.
				_y0[i] = y1[i];
			}

			_x0 = x1;
		}

		/// <summary>
		/// Provides final step, using the saved data point to close the integral,
		/// even if this data point was not added by the final call to Step.
		/// </summary>
		public void Close()
		{
			// Adds the segment from the last point back to the first, closing the polygon; if the
			// last point equals the first it adds nothing.
			Step(_xClose, _yClose);
		}
	}
}

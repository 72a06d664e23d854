/*
 * Accumulates, for every component of a vector y sampled along x, the trapezoidal integrals of y,
 * x·y, y²/2, x²·y, x·y²/2 and y³/3 over a sliding window. Reset must be called first: it sizes the
 * arrays and records the first point. Each Step then adds the segment from the leading point to
 * the new one. When the trailing point falls more than AveragingInterval behind the leading point,
 * whole segments are subtracted. A final partial segment is subtracted up to an interpolated cut
 * point. The queues hold the retained points, with the trailing point always at their front.
 */
using System;
namespace FenleLio.Math
{
	public class RunningAverageTrapezoidalIntegrator
	{
		public RunningAverageTrapezoidalIntegrator()
		{
			_xQueue = new System.Collections.Generic.List<double>();	
			_yQueue = new System.Collections.Generic.List<double[]>();
			_maxMoment = 2;
			_removalIntegrator = new MultivariateTrapezoidalIntegrator( _maxMoment);
		}

		public RunningAverageTrapezoidalIntegrator( uint maxMoment)
		{
			_xQueue = new System.Collections.Generic.List<double>();
			_yQueue = new System.Collections.Generic.List<double[]>();
			_maxMoment = maxMoment;
			_removalIntegrator = new MultivariateTrapezoidalIntegrator( _maxMoment);
		}

		/// <summary>
		/// The default of double.MaxValue keeps the window from trimming anything unless a smaller
		/// interval is set.
		/// </summary>
		double _averagingInterval = double.MaxValue;

		public double AveragingInterval
		{
			get
			{
				return _averagingInterval;
			}
			set
			{
				_averagingInterval = value;
			}
		}

		System.Collections.Generic.List<double> _xQueue;
		System.Collections.Generic.List<double[]> _yQueue;

		/// <summary>
		/// _x0/_y0 is the leading (newest) point and _xClose/_yClose the trailing (oldest) point
		/// still inside the window.
		/// </summary>
		double _x0;
		double _xClose;

		double[] _y0;
		double[] _yClose;
		double[] _area;
		double[] _momentY;
		double[] _momentX;
		double[] _inertiaYY;
		double[] _inertiaXY;
		double[] _inertiaXX;

		/// <summary>
		/// Each accumulator is an exact integral of the straight line between two points, which
		/// needs these fractional weights.
		/// </summary>
		const double HALF = 0.50;
		const double SIXTH = 1.0 / 6.0;
		const double TWELFTH = 1.0 / 12.0;
		const double TWENTYFOURTH = 1.0 / 24.0;
		/// <summary>
		/// 0 keeps only the area, 1 adds the two first moments, and 2 or more adds the three second
		/// moments.
		/// </summary>
		uint _maxMoment;
		
		public void Reset( double x0, System.Collections.Generic.IEnumerable< double> y0, bool padInitialIntegral = false)
		{
			// Padding moves the first point back by one interval, so the first Step integrates
			// from there.
			_x0 = padInitialIntegral ? x0 - _averagingInterval : x0;
			int sizeOfY = System.Linq.Enumerable.Count( y0);

			_y0 = System.Linq.Enumerable.ToArray( y0);
			_xQueue.Clear();
			_yQueue.Clear();

			_yClose = System.Linq.Enumerable.ToArray( _y0);
			_xClose = _x0;
			// The y values are copied, so the caller's sequence can change afterwards without
			// affecting the stored points.
			_rangeX = new Extent1d( _x0);

			_area = new double[ sizeOfY];
			_momentY = new double[ sizeOfY];
			_momentX = new double[ sizeOfY];
			_inertiaYY = new double[ sizeOfY];
			_inertiaXY = new double[ sizeOfY];
			_inertiaXX = new double[ sizeOfY];

			_xQueue.Add( _x0);
			_yQueue.Add( System.Linq.Enumerable.ToArray( y0));
		}		

		Extent1d _rangeX;
		
		public Extent1d Range
		{
			get
			{
				return _rangeX;
			}
		}

		/// <summary>
		/// The accumulator properties return the live arrays, which change in place on every Step
		/// and are replaced by Reset.
		/// </summary>
		public double[] Area
		{
			get
			{
				return _area;
			}
		}
		
		public double[] MomentY
		{
			get
			{
				return _momentY;
			}
		}
		
		public double[] MomentX
		{
			get
			{
				return _momentX;
			}
		}
		
		public double[] InertiaYY
		{
			get
			{
				return _inertiaYY;
			}
		}
		
		public double[] InertiaXX
		{
			get
			{
				return _inertiaXX;
			}
		}
		
		public double[] InertiaXY
		{
			get
			{
				return _inertiaXY;
			}
		}

		MultivariateTrapezoidalIntegrator _removalIntegrator;

		public void Step( double x1, System.Collections.Generic.IEnumerable< double> y1Enumeration)
		{
			InternalStep( x1, y1Enumeration);

			_xQueue.Add( x1);
			_yQueue.Add( System.Linq.Enumerable.ToArray( y1Enumeration));

			// _x0 is already the new point here, so xDel is the left edge of the window measured
			// back from it.
			double xDel = _x0 - _averagingInterval;

			if ( _xClose < xDel && _xQueue.Count > 1)
			{
				double xd = _xQueue[ 1];
				double[] yd = _yQueue[ 1];

				// Whole segments that lie entirely behind the window edge are subtracted one at a
				// time; each removal moves _xClose to xd.
				while ( xd < xDel)
				{
					InternalRemovalStep( xd, yd);
					_xQueue.RemoveAt( 0);
					_yQueue.RemoveAt( 0);

					if ( FenleLio.Framework.MathUtil.IsNotZero( _xClose - xd))
					{
						_xQueue.Insert( 0, _xClose);
						_yQueue.Insert( 0, System.Linq.Enumerable.ToArray( _yClose));
					}

					xd = _xQueue[ 1];
					yd = _yQueue[ 1];
				}
				
				double deltaX = xd - _xClose;
				if ( FenleLio.Framework.MathUtil.IsNotZero( deltaX))
				{
					double[] yDel = new double[ _yClose.Length];
					// Linear interpolation at the window edge. For example, _xClose 0 with y 0, xd
					// 10 with y 5 and xDel 4 gives weight 0.4 and yDel 2, so only 0..4 is
					// subtracted.
					double weightDel = ( xDel - _xClose) / deltaX;
					double weightClose = 1.0 - weightDel;
				
					for ( int i = 0; i < _yClose.Length; ++i)
					{
						yDel[ i] = ( weightDel * yd[ i]) + ( weightClose * _yClose[ i]);
					}

					InternalRemovalStep( xDel, yDel);

					_xQueue.RemoveAt( 0);
					_yQueue.RemoveAt( 0);

					// After the partial removal, _xClose sits at the cut point, which is
					// reinserted as the new front unless it coincides with xd.
					if ( FenleLio.Framework.MathUtil.IsNotZero( _xClose - xd))
					{
						_xQueue.Insert( 0, _xClose);
						_yQueue.Insert( 0, System.Linq.Enumerable.ToArray( _yClose));
					}
				}
				else
				{
					_xQueue.RemoveAt( 0);
					_yQueue.RemoveAt( 0);
				}
			}
		}

		private void InternalRemovalStep(double x1, System.Collections.Generic.IEnumerable<double> y1Enumeration)
		{
			// Mirrors InternalStep with subtraction, using the trailing point as the segment
			// start; the Range then spans trailing to leading.
			double dX = x1 - _xClose;
			double[] y1 = System.Linq.Enumerable.ToArray( y1Enumeration);
		
			if ( y1.Length != _yClose.Length)
				throw new System.ArgumentException("Length of y1 does not match previously established array length.");

			for ( int i=0; i < _yClose.Length; ++i)
			{				
				_area[ i] -= HALF * dX * ( y1[ i] + _yClose[ i]);

				if ( _maxMoment > 0)
				{
					double xi0yi0 = _yClose[ i] * _xClose;
					double xi1yi0 = y1[i] * _xClose;
					double xi0yi1 = _yClose[i] * x1;
					double xi1yi1 = y1[i] * x1;

					double y0y0 = _yClose[i] * _yClose[i];
					double y1y1 = y1[i] * y1[i];

					_momentY[ i] -= dX * SIXTH * ( xi0yi1 + xi1yi0 + (2.0 * ( xi0yi0 + xi1yi1)));
					_momentX[ i] -= dX * SIXTH * ( y1y1 + y0y0 + _yClose[ i] * y1[i]);

					if ( _maxMoment > 1)
					{
						// Exact integral of x²·y over the segment when both are linear in it.
						_inertiaYY[ i] -= TWELFTH * dX * 
							( xi0yi1 * x1 + xi1yi0 * _xClose + ( 2.0 * ( xi1yi0 * x1 + xi0yi0 * x1)) + 
							( 3.0 * ( xi0yi0 * _xClose + xi1yi1 * x1)));

						_inertiaXY[ i] -= TWENTYFOURTH * dX * 
							( xi1yi0 * y1[i] + xi0yi1 * _yClose[ i] + ( 2.0 * ( xi0yi1 * y1[i] + xi0yi0 * y1[i])) + 
							( 3.0 * ( xi0yi0 * _yClose[ i] + xi1yi1 * y1[i])));

						_inertiaXX[ i] -= TWELFTH * dX * ( y1y1 + y0y0) * ( y1[i] + _yClose[ i]);
					}
				}

				_yClose[ i] = y1[ i];
			}

			_xClose = x1;
			_rangeX = new Extent1d( _xClose, _x0);
		}

		private void InternalStep( double x1, System.Collections.Generic.IEnumerable< double> y1Enumeration)
		{
			// The same enumeration is read again by Step, so it must give the same values on each
			// pass.
			_rangeX.IncludeValue( x1);
			double dX = x1 - _x0;
			
			double[] y1 = System.Linq.Enumerable.ToArray( y1Enumeration);
		
			// Every step must keep the component count fixed at Reset, or this throws before any
			// accumulator changes.
			if ( y1.Length != _y0.Length)
				throw new System.ArgumentException("Length of y1 does not match previously established array length.");

			for ( int i=0; i < _y0.Length; ++i)
			{				
				_area[ i] += HALF * dX * ( y1[ i] + _y0[ i]);

				if ( _maxMoment > 0)
				{
					double xi0yi0 = _y0[ i] * _x0;
					double xi1yi0 = y1[i] * _x0;
					double xi0yi1 = _y0[i] * x1;
					double xi1yi1 = y1[i] * x1;

					double y0y0 = _y0[i] * _y0[i];
					double y1y1 = y1[i] * y1[i];

					// MomentY integrates x·y and MomentX integrates y²/2, both exactly for a
					// linear segment.
					_momentY[ i] += dX * SIXTH * ( xi0yi1 + xi1yi0 + (2.0 * ( xi0yi0 + xi1yi1)));
					_momentX[ i] += dX * SIXTH * ( y1y1 + y0y0 + _y0[ i] * y1[i]);
					
					if ( _maxMoment > 1)
					{
						_inertiaYY[ i] += TWELFTH * dX * 
							( xi0yi1 * x1 + xi1yi0 * _x0 + ( 2.0 * ( xi1yi0 * x1 + xi0yi0 * x1)) + 
							( 3.0 * ( xi0yi0 * _x0 + xi1yi1 * x1)));

						_inertiaXY[ i] += TWENTYFOURTH * dX * 
							( xi1yi0 * y1[i] + xi0yi1 * _y0[ i] + ( 2.0 * ( xi0yi1 * y1[i] + xi0yi0 * y1[i])) + 
							( 3.0 * ( xi0yi0 * _y0[ i] + xi1yi1 * y1[i])));

						_inertiaXX[ i] += TWELFTH * dX * ( y1y1 + y0y0) * ( y1[i] + _y0[ i]);
					}
				}

				_y0[ i] = y1[ i];
			}

			_x0 = x1;
		}

		public void Close()
		{
			// Stepping back to the trailing point integrates the chord from the newest point with
			// negative width, subtracting the area under that chord from every accumulator.
			this.Step( _xClose, _yClose);
		}
	}
}

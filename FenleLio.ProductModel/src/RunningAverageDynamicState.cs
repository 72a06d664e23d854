using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// This class provides a way to calculate a set of "Average" values for a
	/// <see cref="IDynamicState"/>.  It is important to remember that the results
	/// will usually be of limited practical use unless the profile of the Average data
	/// can be made known.  For example, any solution that involves cutting a corner
	/// will inherently account for less data and thus will produce an average which 
	/// is lower or higher than the true average of each data point during the time
	/// of interest. A solution to this limitation is to track a higher order average
	/// profile.  For example, instead of average each state value, we could make
	/// a linear average and thus provide some knowledge of the "Trend" or change per
	/// unit time during the specified averaging interval.  Higher order averaging would
	/// be similar and could potentially produce much more accurate results for some cases
	/// something like.
	/// The set of fields which are averaged are:
	/// Mean X, Mean Y, Mean Z, Mean Phi, Mean Theta, Mean Psi, the body velocities U, V, W, P, Q, R,
	/// the global rates, the body accelerations and the yaw rotated horizontal velocities
	/// </summary>
	public class RunningAverageDynamicState
	{
		#region Local Members
		/// <summary>
		/// The number of monitored quantities
		/// </summary>
		int _count;

		/// <summary>
		/// The size of the averaging interval
		/// </summary>
		double _averagingInterval; // Averaging Interval - local tracking variable

		/// <summary>
		/// Current Array - local tracking variable for calculations
		/// </summary>
		double[] _current;

		/// <summary>
		/// Previous Array - local tracking variable for calculations
		/// </summary>
		double[] _previous;

		/// <summary>
		/// Integral Array - local tracking variable for calculations
		/// </summary>
		Queue<double[]> _intergral;

		/// <summary>
		/// Average Array - local tracking variable for calculations
		/// </summary>
		double[] _average;
		#endregion

		#region Constructor
		/// <summary>
		/// Defines a Averager class for a new set of dynamic quantities. Generally used to 
		/// dampen characteristics of a response with a high frequency disturbance.
		/// Intended to be called before update is called. averaging_interval and delta_averaging
		/// are important quantities that control the numerical accuracy of the algorithm and especially
		/// the time required to execute it.
		/// </summary>
		/// <param name="initialState">An <see cref="IDynamicState"/> which provides the initial
		/// state for the averager.</param>
		/// <param name="averagingInterval">This is the time interval over which the average is taken.</param>
		/// <param name="dt">This is the time delta over which the averaging is performed.</param>
		public RunningAverageDynamicState(IDynamicState initialState, double averagingInterval, double dt = 0.0)
		{
			if (averagingInterval <= 0.0)
				throw new ArgumentException("Averaging interval must be greater than zero");
			_averagingInterval = averagingInterval;

			if (dt < 0.0)
				throw new ArgumentException("Averaging delta must be greater than zero");
			// A zero dt means 100 steps per interval; for an interval of 2.0 that gives dt of
			// 0.02.
			if (dt == 0.0)
				dt = _averagingInterval / 100;

			if ((initialState is EulerDynamicState) != true)
				initialState = new EulerDynamicState(initialState);

			// Slot 0 holds time; slots 1 to 26 hold the averaged quantities laid out by
			// CopyToCurrent, so this count must match that layout.
			_count = 27;

			_current = new double[_count];
			_previous = new double[_count];
			_average = new double[_count];
			_intergral = new Queue<double[]>();
			
			// The window before the initial time is pre-filled with the initial state, so the
			// averages are meaningful from the first real Update.
			double t0 = initialState.Time - _averagingInterval;
			double t1 = initialState.Time;
			CopyToCurrent(initialState);
			_current.CopyTo(_previous, 0);
			// Backdating the previous sample by dt makes the first priming Update see a positive
			// time step instead of returning early.
			_previous[0] = t0 - dt;
			double[] empty = new double[_count];
			// This all-zero sentinel only marks a start time; dequeuing it subtracts nothing from
			// the averages.
			empty[0] = t0 - dt;
			_intergral.Enqueue(empty);


			for (double current_time = t0; current_time <= t1; current_time += dt)
			{
				// This mutates the caller's state time unless it was wrapped in a new
				// EulerDynamicState above, leaving it at the last loop time.
				initialState.Time = current_time;
				this.Update(initialState);
			}
		}
		#endregion
		
		#region Public Members
		/// <summary>
		/// This is the update call that is made to perform running average of data.
		/// It is intended to be called every time a set of new dynamic quantities
		/// becomes available.  For robustness, it can be called with a time that is 
		/// past the averaging interval.
		/// </summary>
		/// <param name="state">An <see cref="IDynamicState"/> which represents the new
		/// dynamic state for which an average state will be sampled next</param>
		public void Update(IDynamicState state)
		{
			if ((state is EulerDynamicState) != true)
				state = new EulerDynamicState(state);

			double time = state.Time;

			double delta_time = time - _previous[0];

			// Samples must arrive in nondecreasing time; an equal time is ignored.
			if (delta_time < 0.0)
				throw new ArgumentException("Time is less than previous time");

			if (delta_time == 0.0)
				return;

			// Drops slices that have slid out of the window, with a tolerance of 0.1 percent of
			// the step against rounding; with interval 1.0 and step 0.01, a slice 0.99999 old is
			// removed.
			for (; _intergral.Count > 0 && time - _intergral.First()[0] + 0.001 * delta_time >= _averagingInterval; _intergral.Dequeue())
			{
				// subtract the first entry of the queue
				for (int i = 1; i < _count; i++)
					this._average[i] -= this._intergral.First()[i];
			}

			this.CopyToCurrent(state);

			double[] queueItem = new double[_count];
			queueItem[0] = time;

			// Each slice is the trapezoid area divided by the interval, so the sum of queued
			// slices is the mean over the window; for step 0.1, interval 1.0 and values 2 and 4
			// the slice is 0.3.
			double scale = 0.5 * delta_time / _averagingInterval; //normalize for the averaging interval

			for (int i = 1; i < _count; i++)
			{
				queueItem[i] = scale * (_current[i] + _previous[i]); //implement a trapezoidal algorithm
				this._average[i] += queueItem[i];

			}
			_intergral.Enqueue(queueItem); //add to the queue
			// The current sample becomes the previous one, including its time in slot 0, which the
			// next step size is measured from.
			this._current.CopyTo(this._previous, 0);
		}

		/// <summary>
		/// Copies the properties from the <see cref="IDynamicState"/> to the _current <see cref="System.Array"/>.
		/// It is important to note that this method is intentionally NOT pushed up to
		/// <see cref="IDynamicState.CopyPropertiesTo"/> because the _current array only contains
		/// information that pertains to running averages.
		/// </summary>
		/// <param name="state">The <see cref="IDynamicState"/> from which to copy the information from.</param>
		private void CopyToCurrent(IDynamicState state)
		{
			// States
			this._current[0] = state.Time;
			this._current[1] = state.X;
			this._current[2] = state.Y;
			this._current[3] = state.Z;
			this._current[4] = state.Phi;
			this._current[5] = state.Theta;
			this._current[6] = state.Psi;

			// Velocities
			this._current[7] = state.U;
			this._current[8] = state.V;
			this._current[9] = state.W;
			this._current[10] = state.P;
			this._current[11] = state.Q;
			this._current[12] = state.R;

            // Global Quantities
            this._current[13] = state.Xdot;
			this._current[14] = state.Ydot;
			this._current[15] = state.Zdot;
			this._current[16] = state.PhiDot;
			this._current[17] = state.ThetaDot;
			this._current[18] = state.PsiDot;

			// Accelerations
			this._current[19] = state.Udot;
			this._current[20] = state.Vdot;
			this._current[21] = state.Wdot;
			this._current[22] = state.Pdot;
			this._current[23] = state.Qdot;
			this._current[24] = state.Rdot;

			// Yaw Rotation
			double costh = System.Math.Cos(state.Psi);
			double sinth = System.Math.Sin(state.Psi);
			// Rotates the global horizontal rates by yaw into a heading-aligned frame, so with Psi
			// of 90 degrees an Xdot of 1 gives 0 and -1.
			this._current[25] = (state.Xdot * costh + state.Ydot * sinth);
			this._current[26] = (state.Ydot * costh - state.Xdot * sinth);
		}
		#endregion
		
		#region Public Properties
		/// <summary>
		/// The time interval over which the average is taken
		/// </summary>
		public double AveragingInterval
		{
			get { return this._averagingInterval; }
		}

		/// <summary>
		/// Constructs an <see cref="EulerDynamicState"/> from the calculated quantities
		/// Specified with structure of an <see cref="IDynamicState"/>
		/// </summary>
		[Obsolete("Probably not used by anyone, can be removed eventually.", true)]
		public IDynamicState MeanDynamicState
		{
			get
			{
				double[] yn = new double[13];
				double[] derivative = new double[13];

				yn[0] = this._average[0];
				derivative[0] = 1.0;

				for (int i = 1; i < 13; i++)
				{
					yn[i] = this._average[i];
					derivative[i] = this._average[i + 12];
				}

				EulerDynamicState state = new EulerDynamicState();
				((IDifferentialState)state).Update(yn, derivative);
				return state;
			}
		}

        /// <summary>
        /// Reads averaged body velocities; these equal the window mean only once the window is
        /// full.
        /// </summary>
        public Vector3DVal MeanTranslationalBodyVelocity
        {
            get
            {
                return new Vector3DVal(this.MeanU, this.MeanV, this.MeanW);
            }
        }

        public Vector3DVal MeanRotationalBodyVelocity
        {
            get
            {
                return new Vector3DVal(this.MeanP, this.MeanQ, this.MeanR);
            }
        }
        #region Kinmatics Properties
        public double MeanX
		{
			get { return this._average[1]; }
		}

		public double MeanY
		{
			get { return this._average[2]; }
		}

		public double MeanZ
		{
			get { return this._average[3]; }
		}

		public double MeanPhi
		{
			get { return this._average[4]; }
		}

		public double MeanTheta
		{
			get { return this._average[5]; }
		}

		public double MeanPsi
		{
			get { return this._average[6]; }
		}

		public double MeanXdot
		{
			get { return this._average[13]; }
		}

		public double MeanYdot
		{
			get { return this._average[14]; }
		}

		public double MeanZdot
		{
			get { return this._average[15]; }
		}

		public double MeanPhidot
		{
			get { return this._average[16]; }
		}

		public double MeanThetadot
		{
			get { return this._average[17]; }
		}

		public double MeanPsidot
		{
			get { return this._average[18]; }
		}

		public double MeanU
		{
			get { return this._average[7]; }
		}

		public double MeanV
		{
			get { return this._average[8]; }
		}

		public double MeanW
		{
			get { return this._average[9]; }
		}

		public double MeanP
		{
			get { return this._average[10]; }
		}

		public double MeanQ
		{
			get { return this._average[11]; }
		}

		public double MeanR
		{
			get { return this._average[12]; }
		}

		public double MeanUdot
		{
			get { return this._average[19]; }
		}

		public double MeanVdot
		{
			get { return this._average[20]; }
		}

		public double MeanWdot
		{
			get { return this._average[21]; }
		}

		public double MeanPdot
		{
			get { return this._average[22]; }
		}

		public double MeanQdot
		{
			get { return this._average[23]; }
		}

		public double MeanRdot
		{
			get { return this._average[24]; }
		}

		public double MeanXdotUprightYawed
		{
			get { return this._average[25]; }
		}
		public double MeanYdotUprightYawed
		{
			get { return this._average[26]; }
		}

		/// <summary>
		/// Unaveraged values from the latest sample, unlike the Mean properties.
		/// </summary>
		public double IntantaneousXdotUprightYawed
		{
			get { return this._current[25]; }
		}
		public double IntantaneousYdotUprightYawed
		{
			get { return this._current[26]; }
		}
		#endregion
		#endregion
	}
}

namespace FenleLio.Math
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides common functionality for multi-step time-domain integrators (Adams-Basforth methods).
	/// </summary>
	public abstract class MultiStepIntegratorBase : IMultiStepIntegrator
	{
		private int _order;
		private int _stateCount;
		private int _historyCount;   // number of states for integration
		private double _stepSize;
		private IList<double> _newState;
		protected int _localOrder;

		/// <summary>
		/// _rateHistory[q] is the rate from q steps back; every row is filled with the initial rate
		/// by Initialize.
		/// </summary>
		protected double[][] _rateHistory;  // allocated up front
		/// <summary>
		/// _coeffs[m - 1] holds the m weights used while only m history points exist.
		/// </summary>
		protected double[][] _coeffs;   // different integrators initialize this differently.

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiStepIntegratorBase"/> class.
		/// </summary>
		/// <param name="order">Integrator order.</param>
		public MultiStepIntegratorBase(int order)
		{
			_order = order;
			_newState = null;
			_historyCount = 0;
			_rateHistory = new double[_order][];
		}

		/// <summary>
		/// Reset the history count to zero.
		/// </summary>
		public void Reset()
		{
			// This will cause the object to initialize itself the next time it gets used.
			_newState = null;
			_historyCount = 0;
		}

		/// <summary>
		/// Initializes a new time step.
		/// </summary>
		/// <param name="state">Together, (state, rate) constitute the initial point from which to integrate.</param>
		/// <param name="rate">Together, (state, rate) constitute the initial point from which to integrate.</param>
		/// <param name="step">Stepsize, used when the integrator is to use the same stepsize consistently.</param>
		public void Initialize(IList<double> state, IList<double> rate, double step)
		{
			_stateCount = state.Count;
			if (rate.Count != _stateCount)
			{
				throw new ArgumentException("State and rate must have same count.");
			}

			_stepSize = step;
			// Step writes its result into this same list, so the caller's initial state list is
			// overwritten.
			_newState = state;
			for (int q = 0; q < _order; ++q)
			{
				_rateHistory[q] = new double[_stateCount];
				rate.CopyTo(_rateHistory[q], 0);
			}

			_historyCount = 1;
		}

		/// <summary>
		/// Step forward in time from (state, rate), by a constant stepsize, step.
		/// </summary>
		/// <param name="state">Together, (state, rate) constitute the initial point from which to integrate.</param>
		/// <param name="rate">Together, (state, rate) constitute the initial point from which to integrate.</param>
		/// <param name="step">Stepsize, used when the integrator is to use the same stepsize consistently.</param>
		/// <returns>Together, (state, rate) is the point at time (time + step).</returns>
		public virtual IList<double> Step(IList<double> state, IList<double> rate, double step)
		{
			if (_historyCount == 0)
			{
				Initialize(state, rate, step);
			}

			if (state.Count != _stateCount || rate.Count != _stateCount)
			{
				throw new ArgumentException("Inconsistent state/rate count.");
			}

			// Exact comparison; a single-step integrator may vary its step size.
			if (step != _stepSize && _order > 1)
			{
				throw new ArgumentException("Integrator assumes constant step size.");
			}

			// Form stable history, newest is [0], oldest is at [order - 1]
			for (int j = 0; j < _stateCount; ++j)
			{
				// Shifts older rates toward higher indices before the newest rate goes into slot
				// 0.
				for (int q = _order - 1; q > 0; --q)
				{
					_rateHistory[q][j] = _rateHistory[q - 1][j];
				}
				_rateHistory[0][j] = rate[j];
			}

			// Example: with order 3, the first Step uses 1 coefficient, the second 2, and later
			// steps 3.
			_localOrder = Math.Min(_order, _historyCount);   // During "start up", we have fewer history points than the order.
			for (int j = 0; j < _stateCount; ++j)
			{
				double rateUpd = 0.0;
				for (int q = 0; q < _localOrder; ++q)
				{
					rateUpd += _coeffs[_localOrder - 1][q] * _rateHistory[q][j];
				}

				// Returns the same list each time, so the result of one Step becomes invalid when
				// the next Step runs.
				_newState[j] = state[j] + step * rateUpd;
			}

			_historyCount++;

			return _newState;
		}

		/// <summary>
		/// Gets the order of this integrator.
		/// </summary>
		public int Order
		{
			get { return _order; }
		}

		/// <summary>
		/// Gets the family of coefficients for this integrator.
		/// </summary>
		public double[][] Coefficients
		{
			get { return _coeffs; }
		}
	}
}

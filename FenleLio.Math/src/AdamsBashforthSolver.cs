using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class AdamsBashforthSolver : IDifferentialEquationSolver
    {
        /// <summary>
        /// Counts completed Step calls; while it is below 3 the Runge–Kutta starter is used.
        /// </summary>
        int _historyCount;
        /// <summary>
        /// Holds rates per component, with column 0 newest and column 3 oldest; the table is
        /// shifted at the end of each Step.
        /// </summary>
        double[,] _rateHistory;
        IDifferentialEquation _ode;
        IList<double> _stateVector;
        IList<double> _prevStateVector;
        IList<double> _rateVector;
        RungeKuttaSolver _rungeKuttaSolver;
        const double TWENTYFOURTH = 1.0 / 24;

        #region Creation

        public AdamsBashforthSolver(IDifferentialEquation ode)
        {
            if(ode == null)
            {
                throw new ArgumentNullException("ode");
            }

            _ode = ode;
            _rungeKuttaSolver = new RungeKuttaSolver(ode);
            // Events from the starter are passed on as this solver's own InConsistentState.
            _rungeKuttaSolver.InConsistentState += new EventHandler(_rungeKuttaSolver_InConsistentState);
        }

        void _rungeKuttaSolver_InConsistentState(object sender, EventArgs e)
        {
            RaiseInConsistentState();
        }

        void InitArrays()
        {
            // Only column 0 is filled here, with the rate at the current state; the starter steps
            // fill the rest.
            _rateHistory = new double[_ode.Count, 4];
            _ode.Evaluate(_stateVector);
            _rateVector = _ode.RateVector;
            for (int n = 0; n < _ode.Count; n++)
            {
                _rateHistory[n, 0] = _rateVector[n];
            }
        }
        #endregion

        #region IDifferentialEquationSolver Members

        public void SetInitialState(IList<double> initialState)
        {
            if (initialState.Count == _ode.Count)
            {
                _ode.Update(initialState);
            }
            else
            {
                throw new ArgumentException($"Length of array must be {_ode.Count}: time + state", "initialState");
            }

            RaiseStepSizeChanged(_stepSize);
        }

        public bool Solve()
        {
            Step(_stepSize);
            return true;
        }

        public bool Solve(object solverData)
        {
            // Only a boxed double is accepted; any other type returns false without stepping.
            if (solverData.GetType() == typeof(double))
            {
                StepSize = (double)solverData;
                return Solve();
            }

            return false;
        }

        public IList<double> StateVector
        {
            get { return _ode.StateVector; }
        }
        #endregion

        #region ISolver Members

        public void Initialize(IList<double> initialStateVector)
        {
            SetInitialState(initialStateVector);
            RaiseStepSizeChanged(_stepSize);
        }
        #endregion


        public IDifferentialEquation SystemOfEquations
        {
            get { return _ode; }
        }

        double _stepSize;
        public double StepSize
        {
            get { return _stepSize; }
            set
            {
                RaiseStepSizeChanged(value);
            }
        }

        public void Step(double step)
        {
            if (_stateVector == null)
            {
                _stateVector = _ode.StateVector;
                InitArrays();
            }

            if (step != _stepSize)
            {
                RaiseStepSizeChanged(step);
            }

            // Calls 0 to 2 use Runge–Kutta. After them, counting the seed from InitArrays, columns
            // 0 to 3 hold the rates of the last four states, which the formulas below need.
            if (_historyCount < 3)
            {
                _rungeKuttaSolver.Step(step);
                _ode.Evaluate(_rungeKuttaSolver.StateVector);
                _rateVector = _ode.RateVector;
            }
            else
            {
                _prevStateVector = _ode.StateVector;
                _stateVector = _ode.StateVector;
                for (int n = 0; n < _ode.Count; n++)
                {
                    // Predictor: y + h/24 (55 f0 - 59 f1 + 37 f2 - 9 f3) over the four stored
                    // rates.
                    _stateVector[n] = _prevStateVector[n] + TWENTYFOURTH * step *
                        (55 * _rateHistory[n, 0] - 59 * _rateHistory[n, 1] + 37 * _rateHistory[n, 2] - 9 * _rateHistory[n, 3]);
                }
                _ode.Evaluate(_stateVector);
                _rateVector = _ode.RateVector;

                for (int n = 0; n < _ode.Count; n++)
                {
                    // Corrector: y + h/24 (9 f_pred + 19 f0 - 5 f1 + f2), with weights matching
                    // row 3 of the Adams–Moulton table.
                    _stateVector[n] = _prevStateVector[n] +
                        TWENTYFOURTH * step * (9 * _rateVector[n] + 19 * _rateHistory[n, 0] - 5 * _rateHistory[n, 1] + _rateHistory[n, 2]);
                }
            }

            // After either branch, _rateVector is shifted in and the oldest rate is dropped; on
            // the corrector path it is the rate at the predicted state.
            for (int n = 0; n < _ode.Count; n++)
            {
                _rateHistory[n, 3] = _rateHistory[n, 2];
                _rateHistory[n, 2] = _rateHistory[n, 1];
                _rateHistory[n, 1] = _rateHistory[n, 0];
                _rateHistory[n, 0] = _rateVector[n];
            }

            RaiseInConsistentState();
            _historyCount++;
        }

        public event EventHandler<StepSizeChangedEventArgs> StepSizeChanged;

        void RaiseStepSizeChanged(double newStepSize)
        {
            if (StepSizeChanged != null)
            {
                // The event carries the size still stored and the new one. The field changes only
                // after listeners have run, and it also changes when nobody listens.
                var args = new StepSizeChangedEventArgs(_stepSize, newStepSize);
                StepSizeChanged(this, args);
            }
            _stepSize = newStepSize;
        }

        public event EventHandler InConsistentState;

        void RaiseInConsistentState()
        {
            if (InConsistentState != null)
            {
                InConsistentState(this, EventArgs.Empty);
            }
        }

        public void Initialize(IList<double> initialStateVector, IList<double> initialRateVector)
        {
            // InitArrays evaluates the stored state vector, so that vector is taken from the
            // initial state first.
            SetInitialState(initialStateVector);
            // The rate table is rebuilt from this state even if an earlier Step had already set
            // _stateVector.
            _stateVector = _ode.StateVector;
            InitArrays();
            RaiseStepSizeChanged(_stepSize);
        }
    }
}

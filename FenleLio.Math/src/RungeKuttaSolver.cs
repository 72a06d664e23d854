using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Classic fourth-order Runge-Kutta integrator with a fixed step size.
    /// </summary>
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class RungeKuttaSolver : IDifferentialEquationSolver
    {
        #region Data Members

        IList<double> _prevStateVector;
        IList<double> _stateVector;
        IList<double> _k1;
        IList<double> _k2;
        IList<double> _k3;
        IList<double> _k4;

        IDifferentialEquation _ode;
        double _stepSize;

        /// <summary>
        /// True if teh current state is in consistent state with the rest
        /// of the equation system.  Enables computing only the rate vector
        /// when consistent and uses old rate vectors when stepping.  Can be
        /// false if the simulation has been modified.
        /// </summary>
        bool _inConsistentState;

        #endregion // Data Members


        #region Constructors

        public RungeKuttaSolver(IDifferentialEquation ode)
        {
            if (ode == null)
            {
                throw new ArgumentNullException("ode");
            }

            _ode = ode;
        }

        #endregion // Constructors

        #region Function Evaluation Methods Doin' the Simulationdance

        public void SetInitialState(IList<double> initialState)
        {
            if (initialState.Count != _ode.Count)
            {
                throw new ArgumentException(string.Format("Length of array must be {0}: time + state", _ode.Count), "initialState");
            }
            // New state invalidates the cached rate, so the next step evaluates it afresh.
            _inConsistentState = false;
            _ode.Update(initialState);
            RaiseStepSizeChanged(this._stepSize);
        }

        #endregion // Function Evaluation Methods


        #region ISolver Members

        public bool Solve()
        {
            Step(_stepSize);
            return true;
        }

        public bool Solve(object solverData)
        {
            // Only a double is accepted; it becomes the step size before one step is taken.
            if( solverData.GetType() == typeof(System.Double))
            {
                this.StepSize = (double)solverData;
                return Solve();
            }
            return false;
        }
        #endregion // Solver


        #region IIterativeSolver Members


        public IList<double> StateVector
        {
            get 
            {
                return _ode.StateVector;
            }
        }


        #endregion

        #region ISolver Members


        public void Initialize(IList<double> initialStateVector)
        {
            SetInitialState(initialStateVector);
            RaiseStepSizeChanged(this._stepSize);
        }

        #endregion

        [Persistable(AutoPersistProperty = true)]
        public IDifferentialEquation SystemOfEquations
        {
            get { return _ode; }
        }

        #region Properties

        public double StepSize
        {
            get { return _stepSize; }
            // Raises the change event before storing the new value.
            set { RaiseStepSizeChanged(value); }
        }

        #endregion // Properties

        #region Method


        public void Step(double step)
        {
            //raises an event whenever the step size changes globally
            //provides a way to prevent step-size change without an event handler
            if (step != _stepSize)
            {
                RaiseStepSizeChanged(step);
            }

            var smallStepSize = 0.5 * step;


            var sysDim = _ode.Count;

            //  save the previous state vector
            _prevStateVector = _ode.StateVector;

            _stateVector = _ode.StateVector;



            //if the current state isn't in consistent state then 
            // evaluate the system his will update the _Yprime
            if (!_inConsistentState)
            {
                _ode.Evaluate(_stateVector); // evaluate to get the initial rate
                this.RaiseInConsistentState();
            }
            _k1 = _ode.RateVector;

            //partial/intermediate step
            for (var i = 0; i < sysDim; i++)
            {
                // The k2 and k3 stages go half a step from the start point; the k4 stage goes a
                // full step.
                _stateVector[i] = _prevStateVector[i] + (_k1[i] * smallStepSize);
            }
            _ode.Evaluate(_stateVector); // evaluate to get the _Yprime(k2)
            _k2 = _ode.RateVector;

            //a partial/intermediate step
            for (var i = 0; i < sysDim; i++)
            {
                _stateVector[i] = _prevStateVector[i] + (_k2[i] * smallStepSize);
            }
            _ode.Evaluate(_stateVector); // evaluate to get _Yprime(k3)
            _k3 = _ode.RateVector;

            //a bigger intermediate step
            //this step uses previous state vector but uses k3 evaluated slope
            for (var i = 0; i < sysDim; i++)
            {
                _stateVector[i] = _prevStateVector[i] + (_k3[i] * step);
            }
            _ode.Evaluate(_stateVector);
            _k4 = _ode.RateVector;

            // calculate the output vector
            for (var i = 0; i < sysDim; i++)
            {
                // Weighted average y += h/6·(k1 + 2k2 + 2k3 + k4).
                _prevStateVector[i] += ((_k1[i] + (2 * _k2[i]) + (2 * _k3[i]) + _k4[i]) * step / 6.0);
            }
            _ode.Update(_prevStateVector);
            // Re-evaluating at the new state makes the rate vector match it, which the k1 reuse in
            // the next step relies on.
            _ode.Evaluate(_ode.StateVector); // evaluates the rate with the updated time and output vectors

            this._inConsistentState = true;

            this.RaiseInConsistentState();
        }

        #endregion


        #region Event Members

        public event EventHandler InConsistentState;

        void RaiseInConsistentState()
        {
            if (InConsistentState != null)
            {
                InConsistentState(this, EventArgs.Empty);
            }
        }

        public event EventHandler<StepSizeChangedEventArgs> StepSizeChanged;

        void RaiseStepSizeChanged(double newStepSize)
        {
            if (StepSizeChanged != null)
            {
                // Handlers see the old size, because the new one is stored only after they run.
                var ea = new StepSizeChangedEventArgs(this._stepSize, newStepSize);
                StepSizeChanged(this, ea);
            }
            this._stepSize = newStepSize;
        }

        #endregion // Event Members

        #region ISolver Members


        public void Initialize(IList<double> initialStateVector, IList<double> initialRateVector)
        {
            SetInitialState(initialStateVector);
            RaiseStepSizeChanged(this._stepSize);
        }

        #endregion
    }
}

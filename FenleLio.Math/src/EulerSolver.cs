using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Fixed step Euler integrator. The standard form steps y += h f(y) (first order); the
    /// modified form (Heun) steps with the mean of the rates at the start and at the Euler
    /// predicted end, y += h/2 (f(y) + f(y + h f(y))) (second order).
    /// </summary>
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class EulerSolver : IDifferentialEquationSolver
    {
        #region Data Members

        IDifferentialEquation _ode;
        bool _modified;
        double _stepSize;

        /// <summary>
        /// True when the equation's rate vector belongs to its current state, so the first rate
        /// of a step need not be evaluated again.
        /// </summary>
        bool _inConsistentState;

        #endregion // Data Members

        #region Constructors

        /// <summary>
        /// Creates the solver for the equation.
        /// </summary>
        /// <param name="ode">Equation to integrate.</param>
        /// <param name="modified">True for the modified (Heun) form, false for standard Euler.</param>
        public EulerSolver(IDifferentialEquation ode, bool modified)
        {
            if (ode == null)
            {
                throw new ArgumentNullException("ode");
            }

            _ode = ode;
            _modified = modified;
        }

        #endregion // Constructors

        #region ISolver Members

        public void SetInitialState(IList<double> initialState)
        {
            if (initialState.Count != _ode.Count)
            {
                throw new ArgumentException(string.Format("Length of array must be {0}: time + state", _ode.Count), "initialState");
            }
            _inConsistentState = false;
            _ode.Update(initialState);
            RaiseStepSizeChanged(this._stepSize);
        }

        public bool Solve()
        {
            Step(_stepSize);
            return true;
        }

        public bool Solve(object solverData)
        {
            // Only a double is accepted; it becomes the step size before one step is taken.
            if (solverData.GetType() == typeof(System.Double))
            {
                this.StepSize = (double)solverData;
                return Solve();
            }
            return false;
        }

        public void Initialize(IList<double> initialStateVector)
        {
            SetInitialState(initialStateVector);
        }

        public void Initialize(IList<double> initialStateVector, IList<double> initialRateVector)
        {
            SetInitialState(initialStateVector);
        }

        #endregion

        #region Properties

        public IList<double> StateVector
        {
            get { return _ode.StateVector; }
        }

        [Persistable(AutoPersistProperty = true)]
        public IDifferentialEquation SystemOfEquations
        {
            get { return _ode; }
        }

        /// <summary>
        /// True for the modified (Heun) form.
        /// </summary>
        public bool IsModified
        {
            get { return _modified; }
        }

        public double StepSize
        {
            get { return _stepSize; }
            set { RaiseStepSizeChanged(value); }
        }

        #endregion // Properties

        #region Method

        public void Step(double step)
        {
            if (step != _stepSize)
            {
                RaiseStepSizeChanged(step);
            }

            int sysDim = _ode.Count;
            IList<double> start = _ode.StateVector;
            IList<double> state = _ode.StateVector;

            if (!_inConsistentState)
            {
                _ode.Evaluate(state);
                this.RaiseInConsistentState();
            }
            IList<double> k1 = _ode.RateVector;

            for (int i = 0; i < sysDim; i++)
            {
                state[i] = start[i] + k1[i] * step;
            }

            if (_modified)
            {
                // Corrector: the rate at the predicted end, averaged with the start rate.
                _ode.Evaluate(state);
                IList<double> k2 = _ode.RateVector;
                for (int i = 0; i < sysDim; i++)
                {
                    state[i] = start[i] + 0.5 * (k1[i] + k2[i]) * step;
                }
            }

            _ode.Update(state);
            // The rate at the new state is evaluated so the next step can start from it.
            _ode.Evaluate(_ode.StateVector);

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
                var ea = new StepSizeChangedEventArgs(this._stepSize, newStepSize);
                StepSizeChanged(this, ea);
            }
            this._stepSize = newStepSize;
        }

        #endregion // Event Members
    }
}

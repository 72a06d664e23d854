using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class AdaptiveRungeKuttaSolver : IDifferentialEquationSolver
    {
        #region Creation

        public AdaptiveRungeKuttaSolver(IDifferentialEquation ode)
        {
            if(ode == null)
            {
                throw new ArgumentNullException("ode");
            }

            _ode = ode;
        }
        private double Tolerance
        {
            get { return _tol; }
            set { _tol = value; }
        }

        private double SafetyFactor
        {
            get { return _safetyFactor; }
            set { _safetyFactor = value;}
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

        #region Runge-Kutta implementation

        /// <summary>
        /// These form a Butcher tableau: _c are stage fractions of h, _a are stage weights, and the
        /// _b4 and _b5 rows combine the same six rates into _y4 and _y5.
        /// </summary>
        static double _c2 = 0.2, _c3 = 0.3, _c4 = 0.6, _c5 = 1.0, _c6 = 0.875;
        static double _a21 = 0.2, _a31 = 0.075, _a32 = 0.225;
        static double _a41 = 0.3, _a42 = -0.9, _a43 = 1.2;
        static double _a51 = -0.2037037037037037, _a52 = 2.5, _a53 = -2.5925925925925926, _a54 = 1.2962962962962963;
        static double _a61 = 0.029495804398148147, _a62 = 0.341796875,
            _a63 = 0.041594328703703706, _a64 = 0.40034541377314814, _a65 = 0.061767578125;
        static double _b41 = 0.10217737268518519, _b42 = 0, _b43 = 0.38390790343915343, _b44 = 0.24459273726851852,
            _b45 = 0.019321986607142856, _b46 = 0.25;
        static double _b51 = 0.09788359788359788, _b52 = 0, _b53 = 0.4025764895330113, _b54 = 0.21043771043771045,
            _b55 = 0, _b56 = 0.2891022021456804;

        IList<double> _prevStateVector;
        IList<double> _stateVector;
        IList<double> _y4, _y5, _error;

        IList<double> _k1, _k2, _k3, _k4, _k5, _k6, _ycal;

        IDifferentialEquation _ode;
        /// <summary>
        /// Holds the substeps per requested step and is kept between calls, so the count found for
        /// one step is tried first on the next; Step keeps it within 1 to 10.
        /// </summary>
        int _nDiv = 1;
        double _stepSize;
        /// <summary>
        /// Bound on the largest relative error; delta is divided by it, so delta 1 means the bound
        /// is just met.
        /// </summary>
        double _tol = 1E-6;
        double _safetyFactor = 0.9; //effective control knob

        public IDifferentialEquation SystemOfEquations
        {
            get { return _ode; }
        }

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
            double h = step / _nDiv;
            IList<double> err;
            double delta = 0;
            // The saved start state lets the step be redone with more substeps.
            var initialConditions = _ode.CopyState();
            err = InternalStep(h, true, true);
            _ycal = _ode.StateVector;
            for (int i = 0; i < _stateVector.Count; i++)
            {
                // delta becomes the largest err[i] / |_ycal[i]|; components at zero are left out,
                // and if every one is zero delta stays 0.
                delta = FenleLio.Framework.MathUtil.IsNotZero(_ycal[i]) ? System.Math.Max(delta, err[i] / System.Math.Abs(_ycal[i])) : delta;
            }

            delta /= _tol;
            // The exponent is -1/4 within tolerance and -1/5 otherwise; delta 16 gives 0.9 ×
            // 16^-0.2 ≈ 0.517, and delta 0 gives infinity.
            double discriminant = _safetyFactor * System.Math.Pow(delta, delta <= 1 ? -0.25 : -0.2);
            // The new length is clamped to 0.1h to 10h, so delta 0 yields 10h.
            double desiredStepSize = discriminant < 1.0 ? System.Math.Max(discriminant, 0.1) * h : System.Math.Min(discriminant, 10) * h;
            // With step 1 and h 1, a wanted 0.517 gives ceil(1.93) = 2; a wanted 10h gives 1
            // whenever _nDiv is at most 10.
            int idealNDiv = System.Math.Max(System.Math.Min((int)System.Math.Ceiling(step / desiredStepSize), 10), 1);

            // When more substeps are needed, the first substep is discarded, the ODE is reset to
            // the saved start, and that substep is redone at the shorter h.
            if (idealNDiv > _nDiv)
            {
                _nDiv = idealNDiv;
                h = step / _nDiv;
                _ode.Update(initialConditions.StateVector);
                RaiseStepSizeChanged(h);
                err = InternalStep(h, true, false);
            }

            // The remaining _nDiv - 1 substeps continue from the first; j starts at 1, so each one
            // re-evaluates the ODE at its start.
            for (int j = 1; j < _nDiv; j++)
            {
                err = InternalStep(h, j != 0, false);
            }

            RaiseInConsistentState();

            // When fewer substeps would do, the step just taken keeps the old count, and the
            // smaller count only applies from the next call.
            if (idealNDiv < _nDiv)
            {
                _nDiv = System.Math.Max(1, idealNDiv);
                RaiseStepSizeChanged(step / _nDiv);
            }

            // The events above announce the substep length; the stored step stays the one asked
            // for, so a later Solve() advances by the same time.
            _stepSize = step;
        }

        private IList<double> InternalStep(double h, bool initialEvaluationRequired = true, bool raiseStateEvents = true)
        {
            int n = _ode.Count;
            _prevStateVector = _ode.StateVector;
            _stateVector = _ode.StateVector;

            double k2c2 = _c2 * h, k3c3 = _c3 * h, k4c4 = _c4 * h, k5c5 = _c5 * h, k6c6 = _c6 * h;

            // Without this evaluation, _k1 is the rate the ODE holds from its last evaluation.
            if (initialEvaluationRequired)
            {
                _ode.Evaluate(_stateVector);
            }
            _k1 = _ode.RateVector;

            // Each stage moves component 0 by its fraction of h alone and moves the other
            // components by the weighted rates.
            _stateVector[0] = _prevStateVector[0] + k2c2;
            for (int i = 1; i < n; i++)
            {
                _stateVector[i] = _prevStateVector[i] + _a21 * _k1[i] * h;
            }
            _ode.Evaluate(_stateVector);
            _k2 = _ode.RateVector;

            _stateVector[0] = _prevStateVector[0] + k3c3;
            for (int i = 1; i < n; i++)
            {
                _stateVector[i] = _prevStateVector[i] + (_a31 * _k1[i] + _a32 * _k2[i]) * h;
            }
            _ode.Evaluate(_stateVector);
            _k3 = _ode.RateVector;

            _stateVector[0] = _prevStateVector[0] + k4c4;
            for (int i = 1; i < n; i++)
            {
                _stateVector[i] = _prevStateVector[i] + (_a41 * _k1[i] + _a42 * _k2[i] + _a43 * _k3[i]) * h;
            }
            _ode.Evaluate(_stateVector);
            _k4 = _ode.RateVector;

            _stateVector[0] = _prevStateVector[0] + k5c5;
            for (int i = 1; i < n; i++)
            {
                _stateVector[i] = _prevStateVector[i] +
                    (_a51 * _k1[i] + _a52 * _k2[i] + _a53 * _k3[i] + _a54 * _k4[i]) * h;
            }
            _ode.Evaluate(_stateVector);
            _k5 = _ode.RateVector;

            _stateVector[0] = _prevStateVector[0] + k6c6;
            for (int i = 1; i < n; i++)
            {
                _stateVector[i] = _prevStateVector[i] +
                    (_a61 * _k1[i] + _a62 * _k2[i] + _a63 * _k3[i] + _a64 * _k4[i] + _a65 * _k5[i]) * h;
            }
            _ode.Evaluate(_stateVector);
            _k6 = _ode.RateVector;

            // Both solutions and the error list start as new copies of the start state; the rate
            // sums below run over every component, including 0.
            _y4 = new List<double>(_prevStateVector);
            _y5 = new List<double>(_prevStateVector);
            _error = new List<double>(_prevStateVector);

            for (int i = 0; i < n; i++)
            {
                _y4[i] += (_b41 * _k1[i] + _b42 * _k2[i] + _b43 * _k3[i] + _b44 * _k4[i] + _b45 * _k5[i] + _b46 * _k6[i]) * h;
                _y5[i] += (_b51 * _k1[i] + _b52 * _k2[i] + _b53 * _k3[i] + _b54 * _k4[i] + _b55 * _k5[i] + _b56 * _k6[i]) * h;
                _error[i] = System.Math.Abs(_y5[i] - _y4[i]);
            }

            // The ODE is evaluated at _y5, the solution carried forward, and the per-component gap
            // is returned for Step's tolerance test.
            _ode.Evaluate(_y5);
            return _error;
        }
        #endregion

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
                var args = new StepSizeChangedEventArgs(_stepSize, newStepSize);
                StepSizeChanged(this, args);
            }
            _stepSize = newStepSize;
        }

        public void Initialize(IList<double> initialStateVector, IList<double> initialRateVector)
        {
            SetInitialState(initialStateVector);
            RaiseStepSizeChanged(_stepSize);
        }
    }
}

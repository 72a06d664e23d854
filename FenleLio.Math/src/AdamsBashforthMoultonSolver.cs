using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class AdamsBashforthMoultonSolver : AdamsBashforthIntegrator
    {
        IDifferentialEquation _ode;
        double[] _currentState;
        double[] _currentRate;
        AdamsMoultonIntegrator _corrector;

        public AdamsBashforthMoultonSolver(IDifferentialEquation ode, int order = 4, bool corrector=false) : base(order)
        {
            if (ode == null)
            {
                throw new ArgumentNullException("ode");
            }

            _ode = ode;
            _currentState = new double[_ode.Count];
            _currentRate = new double[_ode.Count];
            if(corrector)
            {
                _corrector = new AdamsMoultonIntegrator(order);
            }
        }

        public IDifferentialEquation SystemOfEquations => _ode;

        public void Step(double step)
        {
            // The base works on these solver-owned buffers, sized to _ode.Count in the
            // constructor.
            _ode.StateVector.CopyTo(_currentState, 0);
            _ode.RateVector.CopyTo(_currentRate, 0);

            IList<double> state = base.Step(_currentState, _currentRate, step);
            _ode.Evaluate(state);

            if (_corrector != null)
            {
                IList<double> rate = _ode.RateVector;
                IList<double> currentState = _currentState;

                for (int i = 0; i < rate.Count; i++)
                {
                    // The first corrector weight applies to the rate at the predicted state and
                    // weight j to _rateHistory[j - 1]; at _localOrder 2 this gives y + h(f_pred +
                    // _rateHistory[0][i]) / 2.
                    var r = _corrector.Coefficients[_localOrder - 1][0] * rate[i];
                    for (int j = 1; j < _localOrder; j++)
                    {
                        r = r + (_corrector.Coefficients[_localOrder - 1][j] * _rateHistory[j - 1][i]);
                    }
                    currentState[i] = currentState[i] + (step * r);
                }

                _ode.Evaluate(currentState);
            }
        }
    }
}

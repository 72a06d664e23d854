using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A system of ODEs to solve.
    /// </summary>
    public interface IDifferentialEquation : ISystemOfEquations
    {
        /// <summary>
        /// Holds the current state rates.
        /// </summary>
        IList<double> RateVector
        {
            // The property cannot be reassigned through this interface.
            get;
        }
        /// <summary>
        /// Event to call when the ODE object's state becomes inconsistent.
        /// </summary>
        event EventHandler InConsistentState;
    }
}

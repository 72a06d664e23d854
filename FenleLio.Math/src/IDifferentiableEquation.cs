using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// System of equations that supports analytical Jacobian evaluation
    /// based upon a vector of states.
    /// </summary>
    public interface IDifferentiableEquation : ISystemOfEquations
    {
        /// <summary>
        /// Vector into which to write the result of an evaluation
        /// </summary>
        IMatrix Resultant
        {
            // Only a getter, so callers can fill the returned matrix but cannot replace it through
            // this interface.
            get;
        }

        /// <summary>
        /// Method to evaluate the equation set
        /// </summary>
        /// <param name="stateVector">The state vector to evaluate with</param>
        /// <param name="resultant">The array into which to write the result.</param>
        /// <param name="resultantJacobian">The matrix into which to write the Jabobian matrix.</param>
        /// <returns>True if resolved; false if unresolved</returns>
        bool Evaluate(IList<double> stateVector, IList<double> resultant, IMatrix resultantJacobian);

        /// <summary>
        /// Matrix for the Jacobian of the set of equations (may be an Identity Matrix in the simplest case)
        /// </summary>
        IMatrix Jacobian
        {
            // Only a getter. Evaluate receives its output Jacobian as a separate argument.
            get;
        }
        /// <summary>
        /// Event that supplies the user with the information about the iteration progress.
        /// </summary>
        event EventHandler<FenleLio.Math.IterationCompletedEventArgs> IterationCompleted;
    }
}

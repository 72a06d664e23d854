using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Solver of a differentiable equation.
    /// </summary>
    public interface IDifferentiableEquationSolver : ISolver
    {
        /// <summary>
        /// The maximum number of iterations to perform to achieve a solution before giving up.
        /// </summary>
        int MaxIterations
        {
            // Bounds the iteration when SolutionTolerance is not reached.
            get;
            set;
        }
        /// <summary>
        /// The solution tolerance, within which to consider the solution valid. 
        /// </summary>
        /// <value>Desired relative error in the solution.</value>
        double SolutionTolerance
        {
            // Being a relative error, the same value applies whatever the magnitude of the
            // solution.
            get;
            set;
        }
        /// <summary>
        /// If true, each iteration tries to find a better solution until the solution tolerance is found; if false, only one time through
        /// the solver looking for a better solution.
        /// </summary>
        /// <value><c>true</c> if repeat until the tolerance is found ; false, if search for improved solution only once.</value>
        bool UpcrossingsOnly
        {
            get;
            set;
        }
        /// <summary>
        /// Sets the limit on the step size, per equation solution variable, to assist with monotonic improvements.
        /// </summary>
        /// <param name="maxSolutionSteps">The maximum solution steps.</param>
        void SetMaxSolutionStepSize(IList<double> maxSolutionSteps);
        /// <summary>
        /// Event that supplies the user with the information about the iteration progress.
        /// </summary>
        event EventHandler<IterationCompletedEventArgs> IterationCompleted;
    }
}

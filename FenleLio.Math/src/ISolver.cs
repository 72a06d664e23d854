using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Solver interface
    /// </summary>
    public interface ISolver
    {
        /// <summary>
        /// Initializes the specified initial state vector for the solver.
        /// </summary>
        /// <param name="initialStateVector">The initial state vector.</param>
        void Initialize(IList<double> initialStateVector);
        /// <summary>
        /// Executes one iteration of the solver.
        /// </summary>
        /// <value><c>true</c> if an iteration was performed; otherwise, <c>false</c> soft error or something else.</value>
        bool Solve();   // returns true if we should continue
        /// <summary>
        /// Executes one iteration of the solver.
        /// </summary>
        /// <param name="solverData">The data to use for the next solution.</param>
        /// <value><c>true</c> if an iteration was performed; otherwise, <c>false</c> soft error or something else.</value>
        /// <error>Method object not SolverData</error>
        bool Solve(object solverData);
    }
}

using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A State object with support for a rate vector.
    /// </summary>
    public interface IDifferentialState: IState
    {
        /// <summary>
        /// Add a state variable and a rate variable to complete a differential state variable.
        /// </summary>
        /// <param name="stateVariable">Current state variable value</param>
        /// <param name="rateVariable">Current rate variable value</param>
        void AddStateVariable(IStateVariable stateVariable, IStateVariable rateVariable);
        /// <summary>
        /// Given a state variable, retrieve the associated rate variable.
        /// </summary>
        IStateVariable GetRateVariableFromState(IStateVariable stateVariable);
        /// <summary>
        /// The rate variables
        /// </summary>
        IList<IStateVariable> RateVariables { get; }
        /// <summary>
        /// The values of the rate variables.
        /// </summary>
        IList<double> RateVector { get; }
        /// <summary>
        /// Update the State Vector and the RateVector
        /// </summary>
        /// <param name="stateVector">Values of the state variables</param>
        /// <param name="rateVector">Values of the rate variables</param>
        void Update(IList<double> stateVector, IList<double> rateVector);
    }
}

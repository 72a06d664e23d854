using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Provides all the necessary runtime evaluation services.  Typically provided by the Simulation State Variables, but can
    /// also exist separately.
    /// </summary>
    /// <seealso cref="LocalEstimatorContext"/>
    public interface IEstimatorContext
    {
        /// <summary>
        /// Retrieve a variable's value.
        /// </summary>
        /// <param name="name">Name to retrieve</param>
        /// <returns>name's value</returns>
        /// <error>No variable by that name.</error>
        object GetVariable(string name);
        /// <summary>
        /// Adds or changes a variable's value in this context.  If variable already exists, it is changed; otherwise, the variable
        /// is added.
        /// </summary>
        /// <param name="name">Name of value to change or add.</param>
        /// <param name="value">Value to change or add.</param>
        void AddVariable(string name, object value);
        /// <summary>
        /// A dictionary of all the variables used to evaluate the simulation.
        /// </summary>
        IDictionary<string, object> Variables { get;}
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Default implementation of IEstimatorContext
    /// </summary>
    [NoAutoInitializeAttribute]
    public class EstimatorContext : IEstimatorContext
    {
        /// <summary>
        /// List of variables
        /// </summary>
        private Dictionary<string, Object> _variables;

        /// <summary>
        /// Creates an EstimatorContext with no Variables
        /// </summary>
        public EstimatorContext()
        {
            // Keys use the default ordinal string comparison, so names are case-sensitive.
            _variables = new Dictionary<string, object>();
        }

        /// <summary>
        /// Adds a reference to a Variable.  A Variable is simply a name and a value which can be retreived from and referenced later.
        /// </summary>
        /// <param name="name">String key for variable.  Can later be dereferenced using GetVariable method.  If a Variable with that name already exists, the existing variable is overwritten by the new variable.</param>
        /// <param name="value">Value of the variable.  This value will later be returned when GetVariable is called corresponding to the string key name.</param>
        public void AddVariable(string name, Object value)
        {
            // A duplicate name replaces the stored value rather than throwing. A null name throws
            // from the dictionary.
            if (_variables.ContainsKey(name))
            {
                _variables[name] = value;
            }
            else
            {
                _variables.Add(name, value);
            }
        }

        /// <summary>
        /// Gets a variable which has previously been added with the AddVariable method.
        /// </summary>
        /// <param name="name">String key corresponding to the variable.  Not null.</param>
        /// <returns>Variable value corresponding to name.  Returns null if the variable does not exist.</returns>
        public object GetVariable(string name)
        {
            // A null return cannot be told apart from a variable that was added with a null value.
            if (_variables.ContainsKey(name))
                return _variables[name];
            return null;
        }

        /// <summary>
        /// Returns a list of all the variables
        /// </summary>
        public IDictionary<string, object> Variables
        {
            // This returns a new dictionary on every call. Adding or removing keys in it does not
            // touch the context, but the value objects are shared.
            get { return new Dictionary<string, object>(_variables); }
        }
    }
}

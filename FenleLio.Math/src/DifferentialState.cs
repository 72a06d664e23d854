using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Math
{
	/// <summary>
	/// A type of state where some variables also have the rate of each of the state variables - consists of an equal number of
	/// state variables and rate variables.
	/// </summary>
    public class DifferentialState : State, IDifferentialState
    {
        #region State variables
        /// <summary>
        /// List of rate variables.
        /// </summary>
        protected List<IStateVariable> _rateVariables;
        #endregion

        #region Construction
        /// <summary>
        /// Creates a differential state with default values.
        /// </summary>
        public DifferentialState()
        {
            // Rate variables are kept index-aligned with the state variables, so the rate at index
            // i is the time derivative of the state at index i.
            _rateVariables = new List<IStateVariable>();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="state">The state to copy.</param>
        public DifferentialState(IDifferentialState state)
            : base(state)
        {
            _rateVariables = new List<IStateVariable>();
            //do a deep copy of all rate variables.
            foreach (IStateVariable v in state.RateVariables)
            {
                // Each rate variable is cloned so that the copy and the source never share rate
                // objects. Changing a rate in one state leaves the other unchanged.
                var c = v.Clone() as IStateVariable;
                _rateVariables.Add(c);                
            }
        }
        #endregion

        /// <summary>
        /// Finds the variable or state with the supplied guid.
        /// </summary>
        /// <param name="guid">The guid to search for.</param>
        /// <param name="index">The index of the variable if it is a state variable,
        /// or a rate variable.  -1 if it is an auxiliary variable.</param>
        /// <returns>The variable if found, otherwise, null.</returns>
        public override IVariable FindVariableByGuid(Guid guid, out int index)
        {
            // The base lookup runs first, so a state or auxiliary variable with the same guid
            // takes precedence over a rate variable.
            IVariable v = base.FindVariableByGuid(guid, out index);
            if (v != null)
            {
                return v;
            }

            // When the base finds nothing, index is reset here so that a miss always reports -1. A
            // hit reports the rate list index, which is also the index of its paired state
            // variable.
            index = -1;
            for (int i = 0; i < _rateVariables.Count; i++)
            {
                if (_rateVariables[i].Descriptor.Guid == guid)
                {
                    index = i;
                    return _rateVariables[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first variable with a given name.
        /// </summary>
        /// <param name="name">the name to look for.</param>
        /// <returns>The variable or null if not found.</returns>
        public override IVariable FindVariableByName(string name)
        {
            IVariable v = base.FindVariableByName(name);
            if (v != null)
            {
                return v;
            }
            // Names are matched exactly and case-sensitively, and the first match wins. A rate
            // variable is only returned when no state or auxiliary variable has that name.
            foreach (IVariable variable in _rateVariables)
            {
                if (variable.Descriptor.Name == name)
                {
                    return variable;
                }
            }            
            return null;
        }

        /// <summary>
        /// Gets all variables.
        /// </summary>
        public override IList<IVariable> AllVariables
        {
            get 
            {
                // The order is all state variables, then all rate variables, then auxiliary
                // variables. A new list is built on every get, so adding to it does not change
                // this state.
                List<IVariable> all = new List<IVariable>();

                foreach (IStateVariable variable in _stateVariables)
                {
                    all.Add(variable);
                }

                foreach (IStateVariable variable in _rateVariables)
                {
                    all.Add(variable);
                }

                all.AddRange(_auxilaryVariables);

                return all;
            }
        }

        /// <summary>
        /// Gets the list of rate variables.
        /// </summary>
        [TypeConverter(typeof(System.ComponentModel.CollectionConverter))]
        public virtual IList<IStateVariable> RateVariables
        {
            get { return _rateVariables; }
        }

        /// <summary>
        /// Gets the rate vector.
        /// </summary>
        [TypeConverter(typeof(System.ComponentModel.CollectionConverter))]
        public virtual IList<double> RateVector
        {
            get
            {
                // The capacity comes from the state count, which equals the rate count while the
                // lists stay paired.
                List<double> vector = new List<double>(_stateVariables.Count);

                foreach (IStateVariable variable in _rateVariables)
                {
                    vector.Add(variable.Value);
                }

                return vector;
            }
        }

		/// <summary>
		/// Updates the state and the rates given the supplied vectors.
		/// </summary>
		/// <param name="stateVector">The state vector to update.</param>
		/// <param name="rateVector">The rate vector to update to.</param>
		public virtual void Update(IList<double> stateVector, IList<double> rateVector)
		{
            // Both vectors must match the state variable count in length, because the loop indexes
            // state and rate lists by the same i.
            if (stateVector.Count != _stateVariables.Count) { throw new ArgumentException("List count for stateVector does not match the number of state variables"); }
            if (rateVector.Count != stateVector.Count) { throw new ArgumentException("List for state and rate vector values have different lengths."); }

			for (int i = 0; i < stateVector.Count; i++)
			{
                // Only computed state variables are overwritten. For non-computed ones the stored
                // value and rate stay as they were, and the supplied entries are ignored.
                if (_stateVariables[i].IsComputed)
                {
                    _stateVariables[i].Value = stateVector[i];
                    // The rate's computed flag follows its state variable's flag, so the pair
                    // stays consistent.
                    _rateVariables[i].IsComputed = _stateVariables[i].IsComputed;
                    _rateVariables[i].Value = rateVector[i];
                }
			}
		}

        /// <summary>
        /// Adds a new state variable and creates an associated rate variable.
        /// </summary>
        /// <param name="stateVariable">The variable to add.</param>
        public override void AddStateVariable(IStateVariable stateVariable)
        {
            if (stateVariable == null) { throw new ArgumentNullException("The state variable argument may not be null"); }
            // The base adds the state variable first and then the rate is appended, which keeps
            // both lists the same length and index-aligned.
            base.AddStateVariable(stateVariable);

			// The generated rate gets an open extent and units equal to the time derivative of the
			// state's units. Its name is the state name with "d/dt of " in front.
			IStateVariableDescriptor rateDescriptor = new StateVariableDescriptor("d/dt of " + stateVariable.Descriptor.Name,
				Extent1d.Open, Framework.UnitDefinition.TimeDerivativeOfUnit(stateVariable.Descriptor.UnitsAttribute));

            // A new rate starts at 0.0.
            IStateVariable rateVariable = new StateVariable(rateDescriptor, 0.0, true);
            _rateVariables.Add(rateVariable);
        }

        /// <summary>
        /// Adds a new state variable by supplying both the state variable and the rate variable.
        /// </summary>
        /// <param name="stateVariable">The state variable to add.</param>
        /// <param name="rateVariable">The associated rate variable for the state variable.</param>
        public virtual void AddStateVariable(IStateVariable stateVariable, IStateVariable rateVariable)
        {
            if (stateVariable == null || rateVariable == null) { throw new ArgumentNullException("Neither the state nor rate variables may be null"); }
            // The supplied rate is given the state's computed flag before it is cloned, so the
            // stored clone carries that flag too.
            base.AddStateVariable(stateVariable);
            rateVariable.IsComputed = stateVariable.IsComputed;
            // A clone is stored, so the caller's rate object is not the one held in this state.
            _rateVariables.Add(rateVariable.Clone() as IStateVariable);
        }

        /// <summary>
        /// Given the input state variable, returns the rate variable it's linked to
        /// </summary>
        /// <param name="stateVariable">The variable in question.</param>
        /// <returns>The rate variable associated with the state variable - null if there's nothing associated with it.</returns>
        public virtual IStateVariable GetRateVariableFromState(IStateVariable stateVariable)
        {
            int varIndex = -1;
            // The returned index is only used as a rate index when it is non-negative. The rate is
            // found by the state's guid, so this relies on the lookup giving the index in the
            // paired lists.
            if (FindVariableByGuid(stateVariable.Descriptor.Guid, out varIndex) != null && varIndex >= 0)
            {
                return _rateVariables[varIndex];
            }
            return null;
        }

        /// <summary>
        /// Overridden to deserialize members of this type from simple types.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
        {            
            base.DeserializeSimpleTypeMembers(reader);            
        }

        /// <summary>
        /// Overridden to deserialize members of this type from compound types.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IList<IStateVariable> varList = new List<IStateVariable>();
            // The rate list is replaced only when the collection was actually read. If it is
            // missing from the stream, the rates already present are kept.
            if (Framework.SerializationHelper.ReadGenericCollection(reader, "RateVariables", varList))
            {
                _rateVariables.Clear();
                _rateVariables.AddRange(varList);
            }
        }

        /// <summary>
        /// Serializes the simple types of this class to the writer surrogate.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
        {            
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <summary>
        /// Serializes the compound types of this class to the writer surrogate.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Rates are written under "RateVariables", the same key the compound reader looks for.
            Framework.SerializationHelper.WriteGenericCollection<IStateVariable>(writer, "RateVariables", _rateVariables);
        }
    }
}

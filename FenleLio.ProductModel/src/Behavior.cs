/*
 * Base behavior that holds a component, a sequence of state variables and a sequence of
 * environments, and compares behaviors by those three values. Every Evaluate overload and all four
 * persistence overrides throw, so evaluation and reading or writing work only through overrides in
 * derived types. StateVariables exposes the stored sequence directly.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// The base type for all behavior types.
    /// </summary>
    [NoAutoRoundTripTest]
    public class Behavior : PersistableBase, IBehavior
    {
        #region Constructors

        /// <summary>
        /// Both the state-variable and the environment collections start as new empty lists.
        /// </summary>
        public Behavior(IComponent component)
        {
            _component = component;
            _stateVariables = new List<IVariableDescriptor>();
            _environments = new List<IEnvironment>();
        }

        /// <summary>
        /// Stores the caller's environment sequence itself rather than a copy. Any later change the
        /// caller makes to it is therefore seen here.
        /// </summary>
        public Behavior(IComponent component, IEnumerable<IEnvironment> environments)
        {
            _component = component;
            _environments = environments;
            _stateVariables = new List<IVariableDescriptor>();
        }


        #endregion

        #region Data Members

        protected IComponent _component;

        /// <summary>
        /// Both constructors set this to a new empty list, and StateVariables returns it as is.
        /// </summary>
        protected IEnumerable<IVariableDescriptor> _stateVariables;

        protected IEnumerable<IEnvironment> _environments;

        #endregion

        #region Properties and related

        #region IBehavior Implementation

        public virtual IEnumerable<IVariableDescriptor> StateVariables
        {
            get { return _stateVariables; }
        }

        #endregion IBehavior Implementation

        #endregion

        #region Methods

        #region IBehavior Implementation

        /// <summary>
        /// Only this parameterless overload is virtual. The two overloads below cannot be
        /// overridden through the class.
        /// </summary>
        public virtual IEquilibrium Evaluate()
        {
            throw new Exception("The method or operation is not implemented.");

        }

        public IEquilibrium Evaluate(IEnumerable<IVariableDescriptor> stateVariables)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEquilibrium Evaluate(IEnumerable<IVariableDescriptor> stateVariables, IEnumerable<IEnvironment> environment)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion IBehavior Implementation

        #region IEquatable<IBehavior> Members

        /// <summary>
        /// Returns false for null or for any IBehavior that is not a Behavior. Otherwise the
        /// component, the environments and the state variables are each compared with their own
        /// Equals, and all three must match.
        /// </summary>
        public bool Equals(IBehavior other)
        {
            Behavior otherBehavior = other as Behavior;
            if ((null != otherBehavior) &&
                _component.Equals(otherBehavior._component) &&
                _environments.Equals(otherBehavior._environments) &&
                _stateVariables.Equals(otherBehavior._stateVariables))
                return true;
            return false;
        }

        #endregion

        #endregion // Methods

        #region IPersistable Implementation


        /// <summary>
        /// None of the four persistence overrides calls the base implementation. Each one throws.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion IPersistable Implementation


    }
}

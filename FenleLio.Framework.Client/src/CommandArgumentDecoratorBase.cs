using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Collections;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// This decorator base class provides a standard frame work for all decorators.
    /// This class will methodically pass through all properties, methods and events of
    /// the ICommandArugment interface to the underlying (wrapped) argument.  Any combination
    /// of these properties, methods and events can then be overridden to get a decorated
    /// (virtual, if you will) implementation.
    /// </summary>
    /// <remarks>This framework should be used for all data availablity enhancements, i.e.
    /// filtering of methods, and changing names of methods and arguments.
    /// </remarks>
    public abstract class CommandArgumentDecoratorBase : ICommandArgument
    {
        /// <summary>
        /// Every member the decorator does not override is passed through to this argument.
        /// </summary>
        protected ICommandArgument _innerArgument;
        protected List<Attribute> _decoratorAttributes;

        public CommandArgumentDecoratorBase(ICommandArgument innerArgument)
        {
            _innerArgument = innerArgument;
            // The attribute list is copied once when the decorator is built. Later changes to the
            // inner argument's attributes do not show up here, and changes made here are not
            // passed back to it.
            _decoratorAttributes = new List<Attribute>(_innerArgument.Attributes);
        }

        #region ICommandArgument Members

        public virtual string Name
        {
            get { return _innerArgument.Name; }
            set { _innerArgument.Name = value; }
        }

        public virtual string Prompt
        {
            get { return _innerArgument.Prompt; }
        }

        public virtual object Default
        {
            get { return _innerArgument.Default; }
        }

        public virtual ICollection DefaultValues
        {
            get { return _innerArgument.DefaultValues; }
        }

        public virtual object Value
        {
            get { return _innerArgument.Value; }
        }

        public virtual ICollection Values
        {
            get { return _innerArgument.Values; }
        }

        public virtual bool IsCollection
        {
            get { return _innerArgument.IsCollection; }
        }

        public virtual bool IsComplete
        {
            get { return _innerArgument.IsComplete; }
        }

        public virtual IInteractiveAgent InteractiveAgent
        {
            get { return _innerArgument.InteractiveAgent; }
            set { _innerArgument.InteractiveAgent = value; }
        }

        /// <summary>
        /// Returns the list of attributes that are available.  By
        /// overriding this, one can change the value of attributes,
        /// delete attributes and/or add attributes.
        /// </summary>
        public virtual Attribute[] Attributes
        {
            // Returns a new array each time, so callers cannot change the stored list through it.
            get { return _decoratorAttributes.ToArray(); }
            set
            {
                // The list is replaced, not merged. Passing null makes AddRange throw after the
                // list has already been cleared.
                _decoratorAttributes.Clear();
                _decoratorAttributes.AddRange(value);
            }
        }

        public virtual ArgumentValidationResult Validate()
        {
            return _innerArgument.Validate();
        }

        public virtual ArgumentValidationResult Validate(object testObject)
        {
            return _innerArgument.Validate(testObject);
        }

        public virtual ArgumentValidationResult SetOrAddValue(object value)
        {
            return _innerArgument.SetOrAddValue(value);
        }

        public virtual void Reset()
        {
            _innerArgument.Reset();
        }

        public virtual void SetCanonical(object value, bool isComplete)
        {
            _innerArgument.SetCanonical(value, isComplete);
        }

        public virtual void ParseValue(string sValue, IFormatProvider formatProvider)
        {
            _innerArgument.ParseValue(sValue, formatProvider);
        }

        public virtual object Parse(string sValue, IFormatProvider formatProvider)
        {
            return _innerArgument.Parse(sValue, formatProvider);
        }
        
        public virtual string DefaultToString(IFormatProvider formatProvider)
        {
            return _innerArgument.DefaultToString(formatProvider);
        }

        public virtual string ValueToString(IFormatProvider formatProvider)
        {
            return _innerArgument.ValueToString(formatProvider);
        }

        public virtual bool HasDefault
        {
            get { return _innerArgument.HasDefault; }
        }

        public virtual bool HasInteractiveAgent
        {
            get { return _innerArgument.HasInteractiveAgent; }
        }

        public virtual bool IsNullAllowed
        {
            get { return _innerArgument.IsNullAllowed; }
        }

        public virtual Type GetValueType()
        {
            return _innerArgument.GetValueType();
        }

        /// <summary>
        /// Subscribers are attached to the inner argument's event, so it is the inner argument that
        /// raises it.
        /// </summary>
        public virtual event CancelEventHandler Changing
        {
            add { _innerArgument.Changing += value; }
            remove { _innerArgument.Changing -= value; }
        }

        public virtual event EventHandler Changed
        {
            add { _innerArgument.Changed += value; }
            remove { _innerArgument.Changed -= value; }
        }



        #endregion
    }
}

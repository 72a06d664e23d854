/*
 * Holds one typed value for a command argument, along with a default and a separate reset value,
 * and turns text or loose objects into that value. Apart from Reset, every route that stores a
 * value (ParseValue, SetOrAddValue, SetCanonical) ends in SetValue, which validates first and only
 * then stores the value and sets completion. Parse and the two ToString methods get their
 * converter from GetTypeDescriptorContext in the non-generic base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Base class for all sorts of command arguments like files.
    /// </summary>
    public abstract class CommandArgumentBase<T> : CommandArgumentBase, 
        ICommandArgument<T>, ICommandArgument
    {
        /// <summary>
        /// Current value; only SetValue, the Reset overloads and the default-taking constructor
        /// assign it.
        /// </summary>
        protected T _value;
        /// <summary>
        /// This is the default value
        /// </summary>
        protected T _defaultValue;
        protected T _resetValue;

        public CommandArgumentBase()
        {
            _defaultValue = default(T);
            _resetValue = default(T);
            _value = default(T);
        }

        public CommandArgumentBase(string name, string prompt)
            : base(name, prompt)
        {
            _defaultValue = default(T);
            _resetValue = default(T);
            _value = default(T);
        }
        
        /// <summary>
        /// The value starts at the default and HasDefault is set, but IsComplete stays false, so
        /// the default is held without counting as entered input.
        /// </summary>
        public CommandArgumentBase(string name, string prompt, T defaultValue)
            : this(name, prompt)
        {
            _defaultValue = defaultValue;
            _hasDefault = true;
            _value = defaultValue;
            _resetValue = defaultValue;
        }

        public CommandArgumentBase(string name, string prompt, T defaultValue,
            IEnumerable<Attribute> attributes)
            : this(name, prompt, defaultValue)
        {
            _attributes.AddRange(attributes);
        }

        #region Value and Parameter Setting Methods
    
        public virtual T Value
        {
            get { return _value; }
        }

        object ICommandArgument.Value
        {
            get
            {
                return this.Value;
            }
        }

        public virtual T Default
        {
            get { return _defaultValue; }
        }

        object ICommandArgument.Default
        {
            get
            {
                return Default;
            }
        }

        /// <summary>
        /// This is always a one-element array, even when the value is null or was never set.
        /// </summary>
        ICollection ICommandArgument.Values
        {
            get 
            { 
                return new T[] {_value};
            }
        }

        ICollection ICommandArgument.DefaultValues
        {
            get
            {
                return new T[] {_defaultValue};
            }
        }

        /// <summary>
        /// An invalid value leaves both the previous value and the completion flag unchanged; the
        /// reason is in the returned result.
        /// </summary>
        public virtual ArgumentValidationResult SetValue(T value)
        {
            ArgumentValidationResult result = Validate(value);
            if (result.IsValid)
            { 
                _value = value;
                _isComplete = true;
            }
            return result;
        }

        /// <summary>
        /// Tries, in order: a T (or null where allowed), a data holder whose payload is a T, text
        /// run through Parse, and then the TypeConverter registered for T. Anything left over gets
        /// a wrong-type result.
        /// </summary>
        ArgumentValidationResult ICommandArgument.SetOrAddValue(object value)
        {
            if (value is T || (_isNullAllowed && value == null))
            {
                return SetValue((T)value);
            }
            else if (value is IDataObjectHolder)
            {
                IDataObjectHolder holder = (IDataObjectHolder)value;
                if (holder.IsDataOfType(typeof(T)))
                {
                    return SetValue((T)holder.Data);
                }
            }
            else
            {
                // Try to parse a string value.
                if (value is string)
                {
                    // An ArgumentException from Parse is not caught here; a result that is not a T
                    // falls through to the converter step.
                    object result = Parse((string)value, Globalization.CurrentCulture);
                    if (result != null && result is T)
                    {
                        return SetValue((T)result);
                    }
                }

                // try to convert to converter convertable value 
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter != null && value != null && converter.CanConvertFrom(value.GetType()))
                {
                    object result = converter.ConvertFrom(value);
                    if (result != null && result is T)
                    {
                        return SetValue((T)result);
                    }
                }
            }
            return new ArgumentValidationResult(Name, false, "Value is of wrong type");
        }

        #endregion

        #region Parsing Methods

        public virtual T Parse(string sValue, IFormatProvider formatProvider)
        {
            // A referenceable type may be given by its moniker.
            object referencedObject;
            // When T implements the named interface and the string binds as a moniker, the bound
            // object must be a T; otherwise an ArgumentException is thrown and the converter is
            // never tried.
            if (null != typeof(T).GetInterface("FenleLio.Framework.IReferenceable") &&
                ((IFenleLioMoniker)new FenleLioMoniker(sValue, Guid.Empty)).BindToObject(out referencedObject))
            {
                if (referencedObject is T)
                {
                    return (T)referencedObject;
                }
                throw new ArgumentException("String represents a moniker for an invalid instance Type");
            }

            TypeConverter converter;
            ITypeDescriptorContext context = GetTypeDescriptorContext(out converter);
            // A UnitAttribute on the property descriptor swaps a DoubleConverter for
            // UnitConverter; any other converter is used as found. DefaultToString and
            // ValueToString repeat the same swap, so text is read and written the same way.
            UnitAttribute unitAttribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
            converter = unitAttribute != null && converter is DoubleConverter ?
                new UnitConverter() : converter;

            if (converter != null)
            {
                try
                {
                    // Any conversion failure comes back as an ArgumentException wrapping the
                    // original.
                    return (T)converter.ConvertFrom(context, 
                        formatProvider as CultureInfo, sValue);
                }
                catch (Exception exc)
                {
                    throw new ArgumentException("Argument cannot be parsed", exc);
                }
            }
            else
            {
                // With no converter the result is default(T), for example 0 for double, and
                // ParseValue still hands it to SetValue.
                return default(T);
            }
        }


        #endregion

        #region IArgument Members

        public bool IsCollection
        {

            get 
            {
                return false;
            }
        }

        public ArgumentValidationResult Validate()
        {
            return Validate(_value);
        }

        /// <summary>
        /// This only rejects null when nulls are not allowed. For value types such as double the
        /// null test is never true, so any further checks belong in an override.
        /// </summary>
        protected virtual ArgumentValidationResult Validate(T value)
        {
            ArgumentValidationResult result =
                    new ArgumentValidationResult(Name, true, string.Empty);

            if (value == null && !_isNullAllowed)
            {
                result.SetCanonical(false, "Null values are not allowed");
            }

            return result;
        }

        ArgumentValidationResult ICommandArgument.Validate(object value)
        {
            if (value is T) return Validate((T)value);
            else return new ArgumentValidationResult(Name, false, "Value is of wrong type");
        }

        /// <summary>
        /// Restores the reset value, not the current default. Example: built with default 5, then
        /// SetValue(7), then Reset() gives Value 5 and IsComplete false.
        /// </summary>
        public void Reset()
        {
            _value = _resetValue;
            _isComplete = false;
        }

        /// <summary>
        /// Makes value the new baseline all at once. Example: after Reset(9) and SetValue(4), a
        /// later Reset() returns Value to 9.
        /// </summary>
        public void Reset(T value)
        {
            _defaultValue = _resetValue = _value = value;
            _isComplete = false;
        }

        /// <summary>
        /// Sets the value as complete, as part 018's callers use it.
        /// </summary>
        public void SetCanonical(T value)
        {
            SetCanonical(value, true);
        }

        public void SetCanonical(T value, bool isComplete)
        {
            // SetValue already marks the argument complete; the line below then replaces that with
            // isComplete, so SetCanonical(v, false) stores v yet leaves it incomplete. An invalid
            // v changes nothing.
            if (SetValue(value).IsValid)
            {
                _isComplete = isComplete;
            }
        }

        /// <summary>
        /// Anything that is neither a T nor an allowed null is ignored, with no result or
        /// exception.
        /// </summary>
        void ICommandArgument.SetCanonical(object value, bool isComplete)
        {
            if (value is T || (value == null && _isNullAllowed))
            {
                SetCanonical((T)value, isComplete);
                return;
            }
        }

        /// <summary>
        /// Exceptions from Parse propagate; a parsed value that fails validation leaves the old
        /// value in place.
        /// </summary>
        public void ParseValue(string sValue, IFormatProvider formatProvider)
        {
            T newValue = Parse(sValue, formatProvider);
            if (SetValue(newValue).IsValid)
            {
                _isComplete = true;
            }
 
        }

        object ICommandArgument.Parse(string sValue, IFormatProvider formatProvider)
        {
            return Parse(sValue, formatProvider);
        }

        public string DefaultToString(IFormatProvider formatProvider)
        {
            TypeConverter converter;
            ITypeDescriptorContext context = GetTypeDescriptorContext(out converter);
            UnitAttribute unitAttribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
            converter = unitAttribute != null && converter is DoubleConverter ?
                new UnitConverter() : converter;

            if (converter != null)
            {
                return converter.ConvertToString(context, formatProvider as CultureInfo, _defaultValue);
            }

            return default(T).ToString();
        }

        public string ValueToString(IFormatProvider formatProvider)
        {
            TypeConverter converter;
            ITypeDescriptorContext context = GetTypeDescriptorContext(out converter);
            UnitAttribute unitAttribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
            converter = unitAttribute != null && converter is DoubleConverter ?
                new UnitConverter() : converter;

            if (converter != null)
            {
                return converter.ConvertToString(context, formatProvider as CultureInfo, _value);
            }

            return default(T).ToString();
        }

        public IInteractiveAgent InteractiveAgent
        {
            get { return _interactiveAgent; }
            set
            {
                _interactiveAgent = value;
                // A non-null agent is given an InteractiveAgentFilter for T; assigning null just
                // clears the agent.
                if (_interactiveAgent != null && this is ICommandArgument)
                {
                    _interactiveAgent.Filter =
                        new InteractiveAgentFilter(typeof(T));
                }
            }
        }


        #endregion

        #region ICommandArgument Members


        public Type GetValueType()
        {
            return typeof(T);
        }

        #endregion
    }
}

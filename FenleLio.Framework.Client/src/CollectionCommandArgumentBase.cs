using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Treats a list of T as one argument. A maxCount of 0 or less means no upper limit, and the
    /// list counts as complete once it holds at least the minimum number of values.
    /// </summary>
    public abstract class CollectionCommandArgumentBase<T> : CommandArgumentBase, ICollectionCommandArgument<T>, ICommandArgument
    {
        protected int _minCount;
        protected int _maxCount;
        /// <summary>
        /// This is the set of values taken at the moment and will be cleared by the next reset.
        /// </summary>
        protected List<T> _values;
        /// <summary>
        /// This is the set of default values assigned to the value set when reset is called.
        /// This means those values will be in value set in default state without the user
        /// doing anything, as of the next construct.
        /// </summary>
        protected List<T> _defaultValues;
        /// <summary>
        /// This is the set of values to assign to the default value set after a reset occurs.
        /// As the case with default set, they're assigned to the value set.
        /// </summary>
        protected List<T> _resetValues;

        public CollectionCommandArgumentBase()
        {
            // By default at least one value is needed and there is no upper limit.
            _minCount = 1;
            _maxCount = 0;
            _values = new List<T>();
            _defaultValues = new List<T>();
            _resetValues = new List<T>();
        }

        public CollectionCommandArgumentBase(string name, string prompt)
            : base(name, prompt)
        {
            _minCount = 1;
            _maxCount = 0;
            _values = new List<T>();
            _defaultValues = new List<T>();
            _resetValues = new List<T>();
        }
		
		/// <summary>
		/// The chained constructor has already created these lists, so new ones are created here a
		/// second time.
		/// </summary>
		public CollectionCommandArgumentBase(string name, string prompt, int minCount, int maxCount)
			: this(name, prompt)
		{
			_minCount = minCount;
			_maxCount = maxCount;
            _values = new List<T>();
            _defaultValues = new List<T>();
            _resetValues = new List<T>();
        }

        public CollectionCommandArgumentBase(string name, string prompt, IEnumerable<T> defaultValues)
            : this(name, prompt)
        {
            // The defaults go into both the default list and the reset list, so each Reset fills
            // the default list again from the reset list. The values list starts empty either way.
            _defaultValues.AddRange(defaultValues);
            _hasDefault = true;

            _values = new List<T>();
            _resetValues.AddRange(defaultValues);
        }

		/// <summary>
		/// Runs the defaults constructor first and then replaces the default count limits.
		/// </summary>
		public CollectionCommandArgumentBase(string name, string prompt, int minCount, int maxCount, IEnumerable<T> defaultValues)
			: this(name, prompt, defaultValues)
		{
			_minCount = minCount;
			_maxCount = maxCount;
		}
        
        public CollectionCommandArgumentBase(string name, string prompt,
        IEnumerable<T> defaultValue, IEnumerable<Attribute> attributes)
            : this(name, prompt, defaultValue)
        {
            _attributes.AddRange(attributes);
        }

		public CollectionCommandArgumentBase(string name, string prompt,
		int minCount, int maxCount, IEnumerable<T> defaultValue, IEnumerable<Attribute> attributes)
			: this(name, prompt, defaultValue, attributes)
		{
			_minCount = minCount;
			_maxCount = maxCount;
		}

        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public virtual ICollection<T> Values
        {
            get { return _values; }
        }

        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public virtual ICollection<T> DefaultValues
        {
            get { return _defaultValues; }
        }
 		
        /// <summary>
        /// This adds a value into the collection, so long as it is within the valid range.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual ArgumentValidationResult AddValue(T value)
        {
            // Once the maximum is reached, further values are ignored, and the result still
            // reports success with an empty message.
            if (_maxCount > 0 && _values.Count == _maxCount)
            {
                // If the maximum has been met, this should be complete and cannot
                // take any more values.
                return new ArgumentValidationResult(Name, true, "");
            }
            
            // Otherwise, let's validate and put it in.
            ArgumentValidationResult result = Validate(value);

            // If the value is indeed valid, let's add it
            if (result.IsValid) { _values.Add(value); }
            
            // If we've just met the maximum, let's go ahead and set the completion flag.
            if (_maxCount > 0 && _values.Count == _maxCount)
            {
                // Only reaching the maximum sets the complete flag here; with no maximum,
                // completion is left to the caller.
                _isComplete = true;
            }
            
            // Indicate success or failure of validation.
            return result;
        }

        #region ICollectionCommandArgument<T> Members

        public virtual void SetCanonical(ICollection<T> values, bool isComplete)
        {
            if (values == null)
            {
                _isComplete = isComplete;
                return;
            }
            // The count limits are checked before Reset. An out-of-range list throws and leaves
            // the current values untouched.
            if (values.Count < _minCount)
            {
                throw new ArgumentException
                    ("Number of specified values does not meet or exceed the minimum required");
            }
            if (_maxCount > 0 && values.Count > _maxCount)
            {
                throw new ArgumentException
                    ("Number of specified values exceeds the maximum allowed.");
            }

            // Replaces the current values rather than adding to them.
            Reset();
            bool valueIsValid = true;
            foreach (T t in values)
            {
                // Uses &= so that every value is tried, even after one of them has failed. Invalid
                // values are left out, and a single failure keeps the argument incomplete.
                valueIsValid &= AddValue(t).IsValid;
            }

            if (valueIsValid)
            {
                _isComplete = isComplete;
            }
            else
            {
                _isComplete = false;
            }
        }

        public void SetCompletionStatus(bool isComplete)
        {
            _isComplete = isComplete;
        }

        /// <summary>
        /// Splits a comma-separated string with the collection converter. Elements that fail
        /// validation are dropped rather than reported. Returns an empty list when the type has no
        /// converter.
        /// </summary>
        public virtual ICollection<T> Parse(string sValue, IFormatProvider formatProvider)
        {
            // This method differs from that provided by the CommandArgument type, in that it
            // can have a variable number of variables which should be separated by commas.
            TypeConverter converter;
            ITypeDescriptorContext context = GetTypeDescriptorContext(out converter);

            CollectionCommandArgumentConverter collectionConveter =  
                new CollectionCommandArgumentConverter();
                
            if (converter != null)
            {
                // Get the set of values indicated in the string
                ICollection tValues = (ICollection)
                    collectionConveter.ConvertFrom(context, formatProvider as CultureInfo, sValue);
                // Filter that set against the validator to produce return set.
                List<T> returnedValues = new List<T>();
                foreach (object v in tValues)
                {
                    // The cast goes through the interface so that it reaches the object overload;
                    // values that are not of type T are rejected instead of throwing on the cast.
                    if (((ICommandArgument)this).Validate(v).IsValid)
                    {
                        // No try and set it, leave that to the calling function.
                        returnedValues.Add((T)v);
                    }
                }
                
                return returnedValues;

            }
            else
            {
                return new List<T>();
            }
        }

        #endregion


        #region ICommandArgument Members

        object ICommandArgument.Default
        {
            get
            {
                // Only a single default value can be represented as one value. With zero or
                // several defaults this returns default(T).
                if (_defaultValues.Count == 1) return _defaultValues[0];
                return default(T);
            }
        }

        ICollection ICommandArgument.DefaultValues
        {
            get 
            {
                return DefaultValues as ICollection;
            }
        }

        object ICommandArgument.Value
        {
            get
            {
                // As with Default, the single-value view only works when exactly one value is
                // held.
                if (_values.Count == 1) return _values[0];
                return default(T);
            }
        }

        ICollection ICommandArgument.Values
        {
            get 
            {
                return Values as ICollection;
            }
        }

        
        public bool IsCollection
        {

            get 
            { 
                return true;
            }
        }

        /// <summary>
        /// This checks the entire value if this is not a null value and also validates
        /// all of the individual members of the value.
        /// </summary>
        /// <returns></returns>
        public virtual ArgumentValidationResult Validate()
        {
            // An empty list counts as valid here; the minimum count is not checked. Stops at the
            // first invalid element and returns that result.
            ArgumentValidationResult result = 
                new ArgumentValidationResult(Name, true, string.Empty);
                
            foreach (T value in _values)
            {
                result = Validate(value);
                if (!result.IsValid) break;
            }
           
            return result;
        }

        ArgumentValidationResult ICommandArgument.Validate(object value)
        {
            if (value is T) return Validate((T)value);
            else return new ArgumentValidationResult(Name, false, "Value is of wrong type");
        }

        /// <summary>
        /// This method validates a single value in the collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual ArgumentValidationResult Validate(T value)
        {
            ArgumentValidationResult result =
                    new ArgumentValidationResult(Name, true, string.Empty);

            // For value types the null check is always false, so it only matters when T is a
            // reference type.
            if (value == null && !_isNullAllowed)
            {
                result.SetCanonical(false, "Null values are not allowed");
            }

            return result;
        }

        /// <summary>
        /// This method has been forced by the interface, but does not really make sense
        /// within a collection context.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ArgumentValidationResult SetOrAddValue(object value)
        {
            if (value is T)
            {
                // Each path adds to the existing list; none of them replace it.
                return AddValue((T)value);
            }
            else if (value is IDataObjectHolder &&
                ((IDataObjectHolder)value).IsDataOfType(typeof(T)))
            {
                return AddValue((T)((IDataObjectHolder)value).Data);
            }
            else if (value is IEnumerable<T>)
            {
                // Run through all the elements of the collection and return false if any
                // are invalid.
                ArgumentValidationResult invalidResult = null;
                // All elements are tried, even after a failure. The result is the last failure
                // found, and valid elements stay added.
                foreach (T valueElement in (IEnumerable<T>)value)
                {
                    ArgumentValidationResult result = AddValue(valueElement);
                    if (!result.IsValid) invalidResult = result;
                }
                if (invalidResult != null) return invalidResult;
                return ArgumentValidationResult.CreateValidResult(this);
            }

            return new ArgumentValidationResult(Name, false, "Value is wrong type");
        }

        public void Reset()
        {
            // The default list is cleared and then filled again from the reset list, so changes
            // made to DefaultValues do not survive a Reset.
            _defaultValues.Clear();
            _values.Clear();

            // Set the default values to be equal to the reset values.
            _defaultValues.AddRange(_resetValues);
            _isComplete = false;
        }

        public void SetCanonical(object value, bool isComplete)
        {
            // A null or empty value only sets the completion flag and leaves the current values as
            // they are.
            if (value == null)
            {
                _isComplete = isComplete;
                return;
            }
            // Values that are not collections are ignored without any error.
            if (value is ICollection)
            {
                if ((value as ICollection).Count == 0)
                {
                    _isComplete = isComplete;
                    return;
                }
                
                List<T> valueCollection = new List<T>();
                foreach (object valueElement in (value as ICollection))
                {
                    // Each element must already be of type T, otherwise the cast throws
                    // InvalidCastException.
                    valueCollection.Add((T)valueElement);
                }
                SetCanonical((ICollection<T>)valueCollection, isComplete);
            }
        }

        public void ParseValue(string sValue, IFormatProvider formatProvider)
        {
            // Input that arrives after the list is complete starts a new list. Before that, parsed
            // values are added to what is already there.
            if (_isComplete) { Reset(); }

            string fixedValue = sValue.Trim();
            
            // Parsed values beyond MaxCount are not added.
            foreach (T parsedValue in Parse(fixedValue, formatProvider))
            {
                if (_maxCount > 0 && _values.Count >= _maxCount) break;
                _values.Add(parsedValue);
            }
            _isComplete = (_values.Count >= _minCount);

            if (_isComplete)
            {
                // In this case, remove all the user selected elements as allowable values
                // for each other.
                ISelectionSet<object> autoSelections = CommandMgr.Singleton.Context.SelectionSet;
                // Values just chosen are taken out of the shared selection set, so they are not
                // offered again for other entries.
                foreach (T value in _values)
                {
                    if (autoSelections.Contains(value))
                    {
                        autoSelections.Remove(value);
                    }
                }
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

        
                CollectionCommandArgumentConverter collectionConverter = new
            CollectionCommandArgumentConverter();
            // The converter is created just above, so this branch always runs and the ToString
            // fallback is never reached.
            if (collectionConverter != null)
            {
                CultureInfo culture = formatProvider as CultureInfo;
                
                return collectionConverter.ConvertToString(context, culture, _defaultValues);
            }
            return _values.ToString();
        }

        public string ValueToString(IFormatProvider formatProvider)
        {
            TypeConverter converter;
            ITypeDescriptorContext context = GetTypeDescriptorContext(out converter);

        
                CollectionCommandArgumentConverter collectionConverter = new
            CollectionCommandArgumentConverter();
            if (collectionConverter != null)
            {
                CultureInfo culture = formatProvider as CultureInfo;
                
                return collectionConverter.ConvertToString(context, culture, _values);
            }
            return _values.ToString();
        }

        public IInteractiveAgent InteractiveAgent
        {
            get { return _interactiveAgent; }
            set
            {
                _interactiveAgent = value;
                // Limits the agent to T, the element type, not the list type.
                if (_interactiveAgent != null && this is ICommandArgument)
                {
                    _interactiveAgent.Filter =
                        new InteractiveAgentFilter(typeof(T));
                }
            }
        }

        #endregion

        #region ICollectionArgument Members

        public int MinCount
        {
            get { return _minCount; }
            set { _minCount = value; }
        }

        public int MaxCount
        {
            get { return _maxCount; }
            set { _maxCount = value; }
        }
        
        #endregion

        public Type GetValueType()
        {
            return typeof(T);
        }

        public override string ToString()
        {
            return ValueToString(null);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return ValueToString(formatProvider);
        }

    }
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace FenleLio.Framework
{
    /// <summary>
    /// The ICommandArgument defines an object that receives a commandline argument and translates
    /// it into a native data type, code struct, or object. Any context validation and canonicalization
    /// may be done here also but care must be taken to leave the object in a consistent state.
    /// </summary>
    public interface ICommandArgument
    {
        /// <summary>
        /// The name identifies the argument on the command line and in prompts; it can be
        /// reassigned after construction.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the text promp of the argument.
        /// </summary>
        string Prompt { get; }

        /// <summary>
        /// A conveintence method to make it easier to manage a full-blown argument.
        /// </summary>
        object Default { get; }

        /// <summary>
        /// A conveintence method to make it easier to manage a full-blown argument.
        /// </summary>
        ICollection DefaultValues { get; }

        /// <summary>
        /// A conveintence method to make it easier to get a full-blown argument.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// A conveintence method to make it easier to manage a full-blown argument.
        /// </summary>
        ICollection Values { get; }

        /// <summary>
        /// When true, parsed values accumulate in Values instead of replacing Value.
        /// </summary>
        bool IsCollection { get; }

        /// <summary>
        /// False while a value set through SetCanonical still waits for more input from later on
        /// the argument list.
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Optional agent that can obtain a value interactively; check HasInteractiveAgent before
        /// relying on it.
        /// </summary>
        IInteractiveAgent InteractiveAgent { get; set; }

        /// <summary>
        /// Attributes attached to the argument, such as validation or display metadata.
        /// </summary>
        Attribute[] Attributes { get; set; }

        /// <summary>
        /// Validates the currently held value or values.
        /// </summary>
        ArgumentValidationResult Validate();

        /// <summary>
        /// Validates a candidate object without storing it.
        /// </summary>
        ArgumentValidationResult Validate(object testObject);

        /// <summary>
        /// Set or add a value to the the Value or Values property. 
        /// </summary>
        /// <param name="value">Anything - it will be co-erced to the correct type if possible.</param>
        /// <returns></returns>
        ArgumentValidationResult SetOrAddValue(object value);

        /// <summary>
        /// Clears any values set to this argument - typically done before reparsing command line under
        /// a context.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets the value and specifies if the parse is complete or more input is
        /// coming.
        /// </summary>
        /// <param name="value">The value to store.</param>
        /// <param name="isComplete">True if the parse is complete, false if it needs to be combined with something else
        /// later on the argument list.</param>
        void SetCanonical(object value, bool isComplete);


        /// <summary>
        /// Parses the text and stores the result, unlike Parse, which only returns it.
        /// </summary>
        void ParseValue(string sValue, IFormatProvider formatProvider);

        /// <summary>
        /// Returns the parsed object and leaves the argument's stored state unchanged.
        /// </summary>
        object Parse(string sValue, IFormatProvider formatProvider);

        /// <summary>
        /// Returns the Default property in string form.
        /// </summary>
        /// <param name="formatProvider">An optional format provider (typically CultureInfo.CurrentCulture or
        /// or default(CultureInfo))</param>
        /// <returns>The default value of the argument.</returns>
        string DefaultToString(IFormatProvider formatProvider);

        /// <summary>
        /// Returns the Value property in string form.
        /// </summary>
        /// <param name="formatProvider">An optional format provider (typically CultureInfo.CurrentCulture or
        /// or default(CultureInfo))</param>
        /// <returns>The value of the argument.</returns>
        string ValueToString(IFormatProvider formatProvider = null);

        /// <summary>
        /// Returns true if the argument has a default value
        /// </summary>
        bool HasDefault { get; }

        /// <summary>
        /// Tells callers whether InteractiveAgent can be used to prompt for a value.
        /// </summary>
        bool HasInteractiveAgent { get; }

        /// <summary>
        /// Tells whether null passes validation as a value.
        /// </summary>
        bool IsNullAllowed { get; }

        /// <summary>
        /// The runtime type that values are coerced to.
        /// </summary>
        Type GetValueType();

        /// <summary>
        /// Raised before a value changes; setting Cancel vetoes the change.
        /// </summary>
        event CancelEventHandler Changing;

        /// <summary>
        /// Raised after a value has changed.
        /// </summary>
        event EventHandler Changed;
    }
}

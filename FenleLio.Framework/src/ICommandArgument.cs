using System;

using FenleLio.Framework;

namespace FenleLio.Framework
{
    /// <summary>
    /// The ICommandArgument defines an object that receives a commandline argument and translates
    /// it into a native data type, code struct, or object. Any context validation and canonicalization
    /// may be done here also but care must be taken to leave the object in a consistent state.
    /// </summary>
    public interface ICommandArgument<T> : ICommandArgument
    {
        /// <summary>
        /// A conveintence method to make it easier to get a full-blown argument.
        /// </summary>
        new T Value { get; }

        /// <summary>
        /// A conveintence method to make it easier to manage a full-blown argument.
        /// </summary>
        new T Default { get; }

        /// <summary>
        /// Sets an argument value and validates it.
        /// </summary>
        /// <param name="value">The value to be assigned to the argument value.</param>
        /// <returns>True if the value is valid, otherwise false. </returns>
        ArgumentValidationResult SetValue(T value);


        /// <summary>
        /// Sets the value and specifies if the parse is complete or more input is
        /// coming.
        /// </summary>
        /// <param name="value">The value to store.</param>
        /// <param name="isComplete">True if the parse is complete, false if it needs to be combined with something else
        /// later on the argument list.</param>
        void SetCanonical(T value, bool isComplete);


        /// <summary>
        /// Parses text into T without storing it; the format provider lets callers choose the
        /// culture for numbers and dates.
        /// </summary>
        new T Parse(string sValue, IFormatProvider formatProvider);
    }
}

using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Command argument interface for arrays of values of the same type.
	/// </summary>
	/// <typeparam name="T">The type of objects that we make collections of.</typeparam>
	public interface ICollectionCommandArgument<T> : ICommandArgument
	{
    /// <summary>
    /// Values that have been stored in this argument.
    /// </summary>
    ICollection<T> Values { get; }

    /// <summary>
    /// The default values of this argument.
    /// </summary>
    ICollection<T> DefaultValues { get; }

    /// <summary>
    /// The lower limit on the number of values that can be added to this argument.
    /// </summary>
    int MinCount { get; set; }
    
    /// <summary>
    /// The upper limit on the number of values that can be added to this argument.
    /// </summary>
    int MaxCount { get; set; }

    /// <summary>
    /// Add a value to the collection.
    /// </summary>
    /// <param name="value">Value to add to the collection.</param>
    /// <returns>Result of the add value operation.</returns>
    ArgumentValidationResult AddValue(T value);

    /// <summary>
    /// Used for values that are determined in commands rather than in the
    /// command argument object.
    /// </summary>
    /// <param name="values">Values to set</param>
    /// <param name="isComplete">True if the command is considered complete</param>
    void SetCanonical(ICollection<T> values, bool isComplete);

    /// <summary>
    /// Parses a string to a collection of values type T.  Throws FormatException if
    /// the value can't be parsed.
    /// </summary>
    /// <param name="sValue">String with values (format varies by T)</param>
    /// <param name="formatProvider">IFormatProvider to parse numbers.</param>
    /// <returns>Collection of values parsed from the string.</returns>
    ICollection<T> Parse(string sValue, IFormatProvider formatProvider);
  }
}

/*
 * Declares the reading side of simple-type deserialization. It has one out-parameter ReadValue
 * overload for each primitive, Guid, DateTime, Type, string, Mutability and moniker, plus generic,
 * runtime-typed and nullable forms. Matching ReadValueCollection overloads fill a collection the
 * caller supplies. Each read is keyed by member name and returns a bool.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    // Classes can use any IO provider they wish. However the data model requires the use of the simpleIO framework so that use and storage is registered in a consistent manner.
    public interface IFenleLioSimpleTypeReader
    {
        /// <summary>
        /// Exposes the list separator both as a single char and as a char array, the shape that
        /// string.Split accepts.
        /// </summary>
        char ListDelimeter { get; }

        char[] ListDelimeterArray { get; }

        /// <summary>
        /// Because value is an out parameter, C# requires every implementation to assign it before
        /// returning normally, even when the result is false.
        /// </summary>
        bool ReadValue(string name, out Byte value);

        bool ReadValue(string name, out SByte value);

        bool ReadValue(string name, out Int16 value);

        bool ReadValue(string name, out UInt16 value);

        bool ReadValue(string name, out Int32 value);

        bool ReadValue(string name, out UInt32 value);

        bool ReadValue(string name, out Int64 value);

        bool ReadValue(string name, out UInt64 value);

        bool ReadValue(string name, out Char value);

        bool ReadValue(string name, out Single value);

        bool ReadValue(string name, out Double value);

        bool ReadValue(string name, out Boolean value);

        bool ReadValue(string name, out Decimal value);


        bool ReadValue(string name, out Guid value);

        bool ReadValue(string name, out DateTime value);

        bool ReadValue(string name, out Type value);

        bool ReadValue(string name, out String value);

        /// <summary>
        /// When the argument type has its own overload, such as Int32, C# prefers that non-generic
        /// overload over this one. The generic form serves the remaining types and calls made from
        /// generic code.
        /// </summary>
        bool ReadValue<T>(string name, out T value);

        /// <summary>
        /// Takes the target type at run time instead of a type parameter, and returns the value as
        /// Object.
        /// </summary>
        bool ReadValue(string name, Type valType, out Object value);

        bool ReadValue(string name, out Mutability value);


        /// <summary>
        /// For a Nullable&lt;T&gt; argument, this overload wins over the plain generic one because
        /// T? is the more specific parameter. This leaves room for a null result.
        /// </summary>
        bool ReadValue<T>(string name, out T? value) where T : struct;

        /// <summary>
        /// Collection overloads add into the caller's collection rather than returning a new one.
        /// </summary>
        bool ReadValueCollection(string name, ICollection<Byte> collection);

        bool ReadValueCollection(string name, ICollection<SByte> collection);

        bool ReadValueCollection(string name, ICollection<Int16> collection);

        bool ReadValueCollection(string name, ICollection<UInt16> collection);

        bool ReadValueCollection(string name, ICollection<Int32> collection);

        bool ReadValueCollection(string name, ICollection<UInt32> collection);

        bool ReadValueCollection(string name, ICollection<Int64> collection);

        bool ReadValueCollection(string name, ICollection<UInt64> collection);

        bool ReadValueCollection(string name, ICollection<Char> collection);

        bool ReadValueCollection(string name, ICollection<Single> collection);

        bool ReadValueCollection(string name, ICollection<Double> collection);

        bool ReadValueCollection(string name, ICollection<Boolean> collection);

        bool ReadValueCollection(string name, ICollection<Decimal> collection);


        bool ReadValueCollection(string name, ICollection<Guid> collection);

        bool ReadValueCollection(string name, ICollection<DateTime> collection);

        bool ReadValueCollection<T>(string name, ICollection<T> collection);

        /// <summary>
        /// Nullable-element form, in which any element may be null.
        /// </summary>
        bool ReadValueCollection<T>(string name, ICollection<T?> collection) where T : struct;

        /// <summary>
        /// Reads a moniker reference, not the object it binds to.
        /// </summary>
        bool ReadValue(string name, out IFenleLioMoniker value);

        /// <summary>
        /// Lets a reader test for an optional member before reading it.
        /// </summary>
        bool IsPresent(string name);
    }
}

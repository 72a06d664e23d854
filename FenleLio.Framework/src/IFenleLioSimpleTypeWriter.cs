/*
 * Declares the writing side of simple-type serialization. It has one WriteValue overload for each
 * primitive, Guid, DateTime, Type, string, Mutability and moniker, plus generic, Object and
 * nullable forms, and WriteValueCollection overloads for each. Every value is written under a
 * member name.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    // Classes can use any IO provider they wish. However the data model requires the use of the simpleIO framework so that use and storage is registered in a consistent manner.
    public interface IFenleLioSimpleTypeWriter
    {
        char ListDelimeter { get; }

        char[] ListDelimeterArray { get; }

        /// <summary>
        /// The typed overloads return void. Only the generic, Object and nullable forms return a
        /// bool the caller can check.
        /// </summary>
        void WriteValue(string name, Byte value);

        void WriteValue(string name, SByte value);

        void WriteValue(string name, Int16 value);

        void WriteValue(string name, UInt16 value);

        void WriteValue(string name, Int32 value);

        void WriteValue(string name, UInt32 value);

        void WriteValue(string name, Int64 value);

        void WriteValue(string name, UInt64 value);

        void WriteValue(string name, Char value);

        void WriteValue(string name, Single value);

        void WriteValue(string name, Double value);

        void WriteValue(string name, Boolean value);

        void WriteValue(string name, Decimal value);


        void WriteValue(string name, Guid value);

        void WriteValue(string name, DateTime value);

        void WriteValue(string name, Type value);

        void WriteValue(string name, string value);

        /// <summary>
        /// An Int32 argument binds to the Int32 overload, not this one. This generic form is
        /// reached for other types, from generic code, or when the type argument is named
        /// explicitly.
        /// </summary>
        bool WriteValue<T>(string name, T value);

        /// <summary>
        /// Chosen only when the argument's static type is object. A value typed as some other
        /// class, with no overload of its own, binds to the generic overload with T inferred as
        /// that class.
        /// </summary>
        bool WriteValue(string name, Object value);

        void WriteValue(string name, Mutability value);

        /// <summary>
        /// For a Nullable&lt;T&gt; argument, this overload beats the plain generic one because T?
        /// is the more specific parameter.
        /// </summary>
        bool WriteValue<T>(string name, T? value) where T : struct;


        void WriteValueCollection(string name, ICollection<Byte> collection);

        void WriteValueCollection(string name, ICollection<SByte> collection);

        void WriteValueCollection(string name, ICollection<Int16> collection);

        void WriteValueCollection(string name, ICollection<UInt16> collection);

        void WriteValueCollection(string name, ICollection<Int32> collection);

        void WriteValueCollection(string name, ICollection<UInt32> collection);

        void WriteValueCollection(string name, ICollection<Int64> collection);

        void WriteValueCollection(string name, ICollection<UInt64> collection);

        void WriteValueCollection(string name, ICollection<Char> collection);

        void WriteValueCollection(string name, ICollection<Single> collection);

        void WriteValueCollection(string name, ICollection<Double> collection);

        void WriteValueCollection(string name, ICollection<Boolean> collection);

        void WriteValueCollection(string name, ICollection<Decimal> collection);


        void WriteValueCollection(string name, ICollection<Guid> collection);

        void WriteValueCollection(string name, ICollection<DateTime> collection);

        void WriteValueCollection<T>(string name, ICollection<T> collection);

        /// <summary>
        /// The same nullable-versus-generic choice applies to collections of T?.
        /// </summary>
        void WriteValueCollection<T>(string name, ICollection<T?> collection) where T : struct;

        /// <summary>
        /// Writes a moniker reference, the counterpart of the reader's moniker ReadValue.
        /// </summary>
        void WriteValue(string name, IFenleLioMoniker value);
    }
}

/*
 * Declares the writing side of compound-type serialization: dictionaries, three kinds of
 * collection, serializable instances, strings and byte blobs, each written under an element name.
 */
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IFenleLioCompoundTypeWriter
    {
        char ListDelimeter { get; }

        char[] ListDelimeterArray { get; }

        void WriteGenericDictionary<TKey, TValue>(string dictionaryName, string itemName, IDictionary<TKey, TValue> dictionary);

        /// <summary>
        /// Items are written through IFenleLioSerializable.
        /// </summary>
        void WriteGenericCollection<T>(string collectionName, string itemName, ICollection<T> collection)
            where T : IFenleLioSerializable;

        void WriteGenericRoundTrippableTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection);

        void WriteGenericSimpleTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection);

        void WriteSerializableInstance(string name, IFenleLioSerializable instance);

        /// <summary>
        /// The extra flag selects whether the instance's type is written along with it. The
        /// two-argument overload leaves that choice to the implementation.
        /// </summary>
        void WriteSerializableInstance(string elementName, IFenleLioSerializable instance, bool writeType);

        void WriteString(string elementName, string stringVal);

        void WriteBLOB(string elementName, byte[] blob);
    }
}

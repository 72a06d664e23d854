/*
 * Declares the reading side of compound-type deserialization: dictionaries, three kinds of
 * collection, serializable instances, strings and byte blobs. Each is read by element name and
 * reports its outcome through a bool result. Collection and dictionary reads fill the container
 * the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IFenleLioCompoundTypeReader
    { 
        char ListDelimeter { get; }

        char[] ListDelimeterArray { get; }

        bool ReadGenericDictionary<TKey, TValue>(string dictionaryName, string itemName,
            IDictionary<TKey, TValue> dictionary);


        /// <summary>
        /// Items are created and hydrated through IFenleLioSerializable.
        /// </summary>
        bool ReadGenericCollection<T>(string collectionName, string itemName,
            ICollection<T> collection) where T : IFenleLioSerializable;

        bool ReadGenericRoundTrippableTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection);

        bool ReadGenericSimpleTypeCollection<T>(string collectionName, string itemName,
            ICollection<T> collection);


        /// <summary>
        /// The new() constraint lets this overload construct a T itself before the instance is
        /// hydrated from the stream.
        /// </summary>
        bool ReadAndCreateInstance<T>(string name, out IFenleLioSerializable serializableInstance)
       where T : IFenleLioSerializable, new();

        bool ReadAndCreateInstance(string name, out IFenleLioSerializable serializableInstance);

        /// <summary>
        /// Takes a fallback Type and returns a plain Object, unlike the two other create methods,
        /// which return IFenleLioSerializable.
        /// </summary>
        bool ReadAndCreateDefaultInstance(string name, Type defaultType, out Object instance);


        /// <summary>
        /// Fills an instance the caller already created instead of creating one, so its concrete
        /// type is fixed by the caller.
        /// </summary>
        bool ReadSerializableInstance(string name, IFenleLioSerializable instance);


        bool ReadString(string name, out string BLOB);


        bool ReadBLOB(string name, out byte[] BLOB);
    }
}

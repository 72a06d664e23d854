using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Abstraction of record that decsribes elements that comprise this collection.
    /// </summary>
    public interface IRecordDescriptor: ICollection<IVariableDescriptor>, FenleLio.Framework.IPersistable, FenleLio.Framework.IImmutable
    {
        /// <summary>
        /// Name of the element that contains this element.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Get the index of an element.
        /// </summary>
        /// <param name="match">Predicate to find match.</param>
        /// <returns>Index of the matching element if found; otherwise -1.</returns>
        int FindIndex(Predicate<IVariableDescriptor> match);
        /// <summary>
        /// FInds all the elements that match the predicate.
        /// </summary>
        /// <param name="match">Predicate to find matches</param>
        /// <returns>Enumeration of matching elements of subordinate elements of this record.</returns>
        IEnumerable<IVariableDescriptor> FindAll(Predicate<IVariableDescriptor> match);
        /// <summary>
        /// Get element a desired index.
        /// </summary>
        /// <param name="index">Zero based index to access.</param>
        /// <returns>Desired element.</returns>
        /// <error>Index out of bounds</error> 
        IVariableDescriptor this[int index] { get;}
        /// <summary>
        /// Synchronization object for multi-thread access.
        /// </summary>
        object SyncRoot { get; }
    }

    /// <summary>
    /// Interface for the value of an element that is part of this IRecord.
    /// </summary>
    public interface IRecord: System.Collections.IEnumerable, FenleLio.Framework.IPersistable, FenleLio.Framework.IImmutable
    {
        /// <summary>
        /// Gets the element at the specified zero-based index.
        /// </summary>
        /// <param name="index">Zero-based index to retrieve.</param>
        /// <returns>The value at the specified index.</returns>
        /// <error>index out of bounds</error>
        object this[int index] { get;}
    }
    /// <summary>
    /// Record of generic value objects.
    /// </summary>
    /// <typeparam name="T">The type of the objects in this Record.</typeparam>
    public interface IRecord<T>: IRecord, System.Collections.Generic.ICollection<T>
    {
        /// <summary>
        /// Gets the value of the element element at the specified zero-based index.
        /// </summary>
        /// <param name="index">Zero-based index to retrieve.</param>
        /// <returns>The value at the specified index.</returns>
        /// <error>index out of bounds</error>
        new T this[int index] { get;}
    }
}

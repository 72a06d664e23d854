using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A sequence is a collection of data sets in a sequential order, where the delta between elemetns in the sequence
    /// is a predefined field value.
    /// </summary>
    /// <typeparam name="Tdata"></typeparam>
    /// <typeparam name="Tdelta"></typeparam>
    public interface ISequence<Tdata, Tdelta>: IEnumerable<Tdata>
    {
        /// <summary>
        /// A slice of the sequence
        /// </summary>
        /// <param name="index">Zero-based index of sequence data</param>
        /// <returns>Data at the index as of type Tdata.</returns>
        /// <error>Index out of bounds.</error>
        Tdata this[int index] { get;}
        /// <summary>
        /// The value of the first element in the sequence
        /// </summary>
        Tdelta StartValue { get;}
        /// <summary>
        /// The delta between value, (x[i-1], x[i]), in the sequence.
        /// </summary>
        Tdelta Delta { get;}
        /// <summary>
        /// The number of elements in the collection.
        /// </summary>
        int Count { get;}
        /// <summary>
        /// Add an element to the collection.
        /// </summary>
        /// <param name="item">Element to add to the collection.</param>
        void Add(Tdata item);

        /// <summary>
        /// Add an entire sequence of the same type of data points to the collection at the end of the collection.
        /// </summary>
        /// <param name="sequence">The sequence to add.</param>
        /// <error>Difference between the last element in this collection and the first element of the added sequence is not the same as
        /// the current delta.</error>
        /// <error>No capacity left in collection to add the entire sequence.</error>
        void AddRange(ISequence<Tdata, Tdelta> sequence);
    }
}

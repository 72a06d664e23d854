using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a history (set of data records).
/// </summary>
public interface IHistory : IEntity, IReferenceable, IEnumerable<IRecord<double>>
{
    /// <summary>
    /// Gets the current record descriptor.
    /// </summary>
    /// <value>
    /// The current record descriptor.
    /// </value>
    IRecordDescriptor RecordDescriptor { get; }

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the first occurrence within the entire <see cref="IHistory" />.
    /// </summary>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The first element that matches the conditions defined by the specified predicate, if found; otherwise, the default value for type <see cref="T:FenleLio.Math.IRecord`1" />.
    /// </returns>
    IRecord<double> Find(Predicate<IRecord<double>> match);

    /// <summary>
    /// Retrieves all the elements that match the conditions defined by the specified predicate.
    /// </summary>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the elements to search for.</param>
    /// <returns>
    /// An enumerable containing all the elements that match the conditions defined by the specified predicate, if found; otherwise, an empty enumerable.
    /// </returns>
    IEnumerable<IRecord<double>> FindAll(Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the first occurrence within the entire <see cref="IHistory" />.
    /// </summary>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The zero-based index of the first occurrence of an element that matches the conditions defined by <paramref name="match" />, if found; otherwise, –1.
    /// </returns>
    int FindIndex(Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the first occurrence that starts at the specified index
    /// and extends to the last element of the <see cref="IHistory" />.
    /// </summary>
    /// <param name="startIndex">The zero-based starting index of the search.</param>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The zero-based index of the first occurrence of an element that matches the conditions defined by <paramref name="match" />, if found; otherwise, –1.
    /// </returns>
    int FindIndex(int startIndex, Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the first occurrence
    /// that starts at the specified index and contains the specified number of elements.
    /// </summary>
    /// <param name="startIndex">The zero-based starting index of the search.</param>
    /// <param name="count">
    /// The number of sections to examine.
    /// </param>
    /// <param name="match">The predicate.</param>
    /// <returns>
    /// The zero-based index of the first
    /// occurrence of an element that matches the conditions defined by <paramref name="match" />,
    /// if found; otherwise, –1.
    /// </returns>
    int FindIndex(int startIndex, int count, Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the last occurrence within the entire <see cref="IHistory" />.
    /// </summary>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The last element that matches the conditions defined by the specified predicate, if found; otherwise, the default value for type <see cref="T:FenleLio.Math.IRecord`1" />.
    /// </returns>
    IRecord<double> FindLast(Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the last occurrence within
    /// the entire <see cref="IHistory" />.
    /// </summary>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The zero-based index of the last occurrence of an element that matches the conditions defined
    /// by <paramref name="match" />, if found; otherwise, –1.
    /// </returns>
    int FindLastIndex(Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the last occurrence
    /// that extends from the first element of the <see cref="IHistory" />
    /// to the specified index.
    /// </summary>
    /// <param name="startIndex">The zero-based starting index of the search.</param>
    /// <param name="match">The <see cref="T:System.Predicate`1" /> delegate that defines the conditions of the element to search for.</param>
    /// <returns>
    /// The zero-based index of the last occurrence of an element that matches the conditions defined by <paramref name="match" />, if found; otherwise, –1.
    /// </returns>
    int FindLastIndex(int startIndex, Predicate<IRecord<double>> match);

    /// <summary>
    /// Searches for an element that matches the conditions defined by the specified predicate,
    /// and returns the zero-based index of the last occurrence that contains the specified number
    /// of elements and ends at the specified index.
    /// </summary>
    /// <param name="startIndex">The zero-based starting index of the search.</param>
    /// <param name="count">The number of sections to examine.</param>
    /// <param name="match">The predicate.</param>
    /// <returns>
    /// The zero-based index of the last occurrence of an element that matches the
    /// conditions defined by <paramref name="match" />, if found; otherwise, –1.
    /// </returns>
    int FindLastIndex(int startIndex, int count, Predicate<IRecord<double>> match);

    /// <summary>
    /// Adds and returns a new record onto this history.
    /// </summary>
    /// <param name="states">The states.</param>
    /// <returns>
    /// The newly added record.
    /// </returns>
    IRecord<double> AddRecord(IState[] states);

    /// <summary>
    /// Called when one or more channel descriptors has changed.
    /// </summary>
    event EventHandler? ChannelDescriptorsChanged;

    /// <summary>
    /// Gets an object that can be used to synchronize access to
    /// this <see cref="IHistory"/>.
    /// </summary>
    /// <value>
    /// The synchronization object.
    /// </value>
    object SyncRoot { get; }

    /// <summary>
    /// Gets a read-only list of metadata associated with this history.
    /// </summary>
    /// <value>
    /// The metadata.
    /// </value>
    IList<IVariable> Metadata { get; }

    /// <summary>
    /// Gets the first metadata member of this history matching  the given predicate.
    /// </summary>
    /// <param name="pred">The predicate.</param>
    /// <returns>
    /// The first matching member of metadata.
    /// </returns>
    IVariable? FindInMetadata(Predicate<IVariable> pred);

    /// <summary>
    /// Gets the count of the number of records currently locked from being purged when data size becomes too large.
    /// </summary>
    /// <value>
    /// The locked record count.
    /// </value>
    int LockedRecordCount { get; }

    /// <summary>
    /// Closes this history (prior to disposal).
    /// </summary>
    void Close();

    /// <summary>
    /// Gets the number of records in the history.
    /// </summary>
    /// <value>
    /// The count.
    /// </value>
    int Count { get; }

    /// <summary>
    /// Gets the record at the specified index.
    /// </summary>
    /// <value>
    /// The record at the given index.
    /// </value>
    /// <param name="index">The index.</param>
    /// <returns>The indexed record.</returns>
    IRecord<double> this[int index] { get; }
}

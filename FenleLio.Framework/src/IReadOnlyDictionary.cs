/*
 * Declares the read side of a dictionary: count, lookup by indexer or TryGetValue, key and value
 * collections, containment tests, copying and pair enumeration. It has no members that add or
 * remove entries.
 */
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IReadOnlyDictionary<TKey, TValue>
    {
        int Count { get; }
        bool IsReadOnly { get; }
        TValue this[TKey key] { get; }
        ICollection<TKey> Keys { get; }
        ICollection<TValue> Values { get; }

        bool ContainsKey(TKey key);
        bool Contains(KeyValuePair<TKey, TValue> item);
        bool TryGetValue(TKey key, out TValue value);
        void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex);
        IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();
    }
}

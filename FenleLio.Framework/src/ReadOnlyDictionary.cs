using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// A read-only view of a dictionary: reads go to the wrapped dictionary, so its later changes
	/// show through; every mutator throws <see cref="NotSupportedException"/>.
	/// </summary>
	public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>
	{
		/// <summary>
		/// Held by reference and not copied, which is why later changes to the wrapped dictionary
		/// show through.
		/// </summary>
		private readonly IDictionary<TKey, TValue> _dictionary;

		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");
			_dictionary = dictionary;
		}

		public int Count { get { return _dictionary.Count; } }

		/// <summary>
		/// This is always true, even when the wrapped dictionary is writable.
		/// </summary>
		public bool IsReadOnly { get { return true; } }

		public TValue this[TKey key]
		{
			get { return _dictionary[key]; }
			// This throws even when the key already exists.
			set { throw ReadOnlyError(); }
		}

		/// <summary>
		/// These are the wrapped dictionary's own collections, returned unwrapped.
		/// </summary>
		public ICollection<TKey> Keys { get { return _dictionary.Keys; } }

		public ICollection<TValue> Values { get { return _dictionary.Values; } }

		public bool ContainsKey(TKey key)
		{
			return _dictionary.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return _dictionary.Contains(item);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _dictionary.TryGetValue(key, out value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			_dictionary.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}

		/// <summary>
		/// The mutators are explicit implementations, so they are off the class's public surface
		/// and can be reached only through the interfaces, where they throw.
		/// </summary>
		void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
		{
			throw ReadOnlyError();
		}

		bool IDictionary<TKey, TValue>.Remove(TKey key)
		{
			throw ReadOnlyError();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			throw ReadOnlyError();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Clear()
		{
			throw ReadOnlyError();
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			throw ReadOnlyError();
		}

		/// <summary>
		/// Returns the exception instead of throwing it, so callers can write "throw
		/// ReadOnlyError()". That form also satisfies the methods that return bool.
		/// </summary>
		private static NotSupportedException ReadOnlyError()
		{
			return new NotSupportedException("The dictionary is read-only.");
		}
	}
}

// A small stand-in for Wintellect.PowerCollections, written from the project's calls: a set of
// distinct items, kept in a HashSet.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
	/// <summary>A collection holding each item at most once.</summary>
	public class Set<T> : IEnumerable<T>
	{
		private readonly HashSet<T> _items = new HashSet<T>();

		/// <summary>Adds the item unless the set holds it already.</summary>
		public void Add(T item)
		{
			_items.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

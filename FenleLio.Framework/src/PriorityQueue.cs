using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Queue class that acts as a priority queue.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class PriorityQueue<T> where T : IComparable<T>, ICloneable
	{
		/// <summary>
		/// Binary min-heap stored in a list. Index 0 holds the smallest item.
		/// </summary>
		public PriorityQueue ()
		{
			_data = new List<T> ();
		}

		public PriorityQueue (IEnumerable<T> items) : this ()
		{
			foreach (T item in items)
			{
				Enqueue (item);
			}
		}

		// queue it 
		public void Enqueue (T item)
		{
			_data.Add (item);
			int itemIndex = _data.Count - 1;
			while (itemIndex > 0)
			{
				// Parent of index i is (i-1)/2. For example, index 5 has parent 2.
				int parentIndex = (itemIndex - 1) / 2;
				// Strictly less only, so equal items stay below the earlier ones. Equal priorities
				// do not keep first-in, first-out order.
				if (_data[itemIndex].CompareTo (_data[parentIndex]) < 0) // if item less than parent, swap
				{
					T temp = _data[itemIndex];
					_data[itemIndex] = _data[parentIndex];
					itemIndex = parentIndex;
					_data[parentIndex] = temp;
				}
				else // item is valid
				{
					break;
				}
			}
		}

		// dequeue it, assumes that the children are valid, mangled if they're not
		public T Dequeue ()
		{
			if (_data.Count == 0)
			{
				throw new InvalidOperationException ("No items are in the queue to dequeue.");
			}
		

			int lastIndex = _data.Count - 1;
			T toDequeue = _data[0];
			// put last item at index 0
			_data[0] = _data[lastIndex];
			_data.RemoveAt (lastIndex);
			// After the removal, lastIndex is the final valid index. With one item it becomes -1
			// and the sift loop ends at once.
			lastIndex--;
			// sift it down
			int currentIndex = 0;
			while (true)
			{
				// Children of i are 2i+1 and 2i+2. For example, index 1 has children 3 and 4.
				int childIndex = currentIndex * 2 + 1;
				if (childIndex > lastIndex)
				{
					break; // no children, done
				}
				// two children, find lesser index
				int rightChild = childIndex + 1;
				if (rightChild <= lastIndex)
				{
					// right child exists
					if (_data[rightChild].CompareTo (_data[childIndex]) < 0)
					{
						childIndex = rightChild;
					}
				}
				// child now points to smaller index and must compare with parent
				if (_data[currentIndex].CompareTo (_data[childIndex]) > 0)
				{
					T temp = _data[currentIndex];
					_data[currentIndex] = _data[childIndex];
					_data[childIndex] = temp;
					currentIndex = childIndex;
				}
				else
				{
					break;
				}
			}

			return toDequeue;
		}
		#region Public properties
		public int Count
		{
			get
			{
				return _data.Count;
			}
		}
		/// <summary>
		/// Returns a clone, so callers cannot change the heap order through it. It throws when the
		/// queue is empty.
		/// </summary>
		public T Peek ()
		{
			return (T) _data[0].Clone ();
		}
		#endregion

		#region Private fields

		private List<T> _data;

		#endregion // Private fields
		#region IsConsistent
		/// <summary>
		/// Following is debugging code to verify that the queue is in consistent order.
		/// </summary>
		public bool IsConsistent ()
		{
			// Is the 0th index the minimum node?
			if (_data.Count == 0)
			{
				return true;
			}
			int lastIndex = _data.Count - 1;
			for (int parentIndex = 0; parentIndex < _data.Count; ++parentIndex)
			{
				int leftChildIndex = 2 * parentIndex + 1;
				int rightChildIndex = 2 * parentIndex + 2;
				if (leftChildIndex <= lastIndex)
				{
					if (_data[parentIndex].CompareTo (_data[leftChildIndex]) > 0)
					{
						return false;
					}
				}
				if (rightChildIndex <= lastIndex)
				{
					if (_data[parentIndex].CompareTo (_data[rightChildIndex]) > 0)
					{
						return false;
					}
				}
			}

			return true; // done
		}
		#endregion


	}
}

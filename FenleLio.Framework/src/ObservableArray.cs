/*
 * Wraps a fixed-size .NET array so that writes raise change notifications. Element assignment,
 * SetValues and the copy helpers that write into an observable array record old and new values,
 * fire a Replace collection-change event, then PropertyChanged for "Item[]". The non-generic base
 * holds the array and the events; the generic subclass adds typed access and whole-array
 * replacement. Reads, searches and structural comparison go straight to the inner array, and
 * size-changing list members throw NotSupportedException. A reference-counted blocker spans each
 * collection-change callback, and the indexers check it so handlers cannot write back
 * mid-notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenleLio.Framework
{

	public abstract class ObservableArray : IList, IStructuralComparable, IStructuralEquatable, INotifyPropertyChanged, INotifyCollectionAltered
	{
		/// <summary>
		/// Internal, so only code in this assembly constructs one; the array is held by reference,
		/// not copied.
		/// </summary>
		internal ObservableArray (Array array)
		{
			this._array = array;
		}
		
		/// <summary>
		/// The setter lets SetValues swap in a new array of the same length.
		/// </summary>
		protected Array InternalArray
		{
			get
			{
				return _array;
			}
			set
			{
				_array = value;
			}
		}

		public int Length
		{
			get
			{
				return InternalArray.Length;
			}
		}
		public long LongLength
		{
			get
			{
				return InternalArray.LongLength;
			}
		}
		public int Rank
		{
			get
			{
				return InternalArray.Rank;
			}
		}

		#region ILIST	
		object IList.this[int index]
		{
			get
			{
				return ((IList) InternalArray)[index];
			}
			set
			{
				// Throws while a collection-change handler is running, before anything is read or
				// written.
				CheckReentrancy ();
				object oldValue = ((IList) InternalArray)[index];
				// Assigning an equal value raises no events; object.Equals handles null on either
				// side.
				if (false == object.Equals (value, oldValue))
				{
					((IList) InternalArray)[index] = value;
					// This Replace notification carries no index, unlike the copy helpers below.
					FireCollectionChangedEvent (this, new ObservableCollectionChangedEventArgs (ObservableCollectionChangedAction.Replace, value, oldValue));
					FirePropertyChangedEvent (this, new PropertyChangedEventArgs ("Item[]"));
				}
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return InternalArray.IsReadOnly;
			}
		}
		public bool IsFixedSize
		{
			get
			{
				return InternalArray.IsFixedSize;
			}
		}
		/// <summary>
		/// Arrays cannot grow or shrink, so every size-changing member throws.
		/// </summary>
		int IList.Add (object item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		void IList.Clear ()
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		bool IList.Contains (object item)
		{
			return ((IList) InternalArray).Contains (item);
		}
		int IList.IndexOf (object item)
		{
			return ((IList) InternalArray).IndexOf (item);
		}
		void IList.Insert (int index, object item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		void IList.Remove (object item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		void IList.RemoveAt (int index)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		#endregion // ILIST

		#region ICOLLECTION
		int ICollection.Count
		{
			get
			{
				return ((ICollection) InternalArray).Count;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return InternalArray.IsSynchronized;
			}
		}
		/// <summary>
		/// Copies out without events, since the wrapped array is unchanged.
		/// </summary>
		public void CopyTo (Array array, int arrayIndex)
		{
			InternalArray.CopyTo (array, arrayIndex);
		}
		public object SyncRoot
		{
			get
			{
				return InternalArray.SyncRoot;
			}
		}
		public IEnumerator GetEnumerator ()
		{
			return InternalArray.GetEnumerator ();
		}
		#endregion // ICOLLECTION

		#region ISTRUCTURALCOMPARABLE
		int IStructuralComparable.CompareTo(object other, System.Collections.IComparer comparer)
		{
			return ((IStructuralComparable) InternalArray).CompareTo (other, comparer);
		}
		bool IStructuralEquatable.Equals(object other, System.Collections.IEqualityComparer comparer)
		{
			return ((IStructuralEquatable) InternalArray).Equals (other, comparer);
		}
		int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
		{
			return ((IStructuralEquatable) InternalArray).GetHashCode (comparer);
		}
		#endregion // ISTRUCTURALCOMPARABLE

		#region ObservableArray-specific

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler<ObservableCollectionChangedEventArgs> ObservableCollectionChanged;

		/// <summary>
		/// Raised after the blocker is released, so a PropertyChanged handler may still write to
		/// the array.
		/// </summary>
		protected virtual void FirePropertyChangedEvent (object sender, PropertyChangedEventArgs e)
		{
			if (null != PropertyChanged)
			{
				PropertyChanged (sender, e);
			}
		}
		/// <summary>
		/// With no subscribers no block is taken; otherwise the using releases the count even if a
		/// handler throws, so the array does not stay locked.
		/// </summary>
		protected virtual void FireCollectionChangedEvent (object sender, ObservableCollectionChangedEventArgs e)
		{
			if (null != ObservableCollectionChanged)
			{
				using (BlockReentrancy())
				{
					ObservableCollectionChanged (sender, e);
				}
			}
		}

		protected System.IDisposable BlockReentrancy()
		{
			return _reentrancyBlocker.Enter();
		}
		protected void CheckReentrancy()
		{
			if (_reentrancyBlocker.Busy)
			{
				throw new System.InvalidOperationException(
					"Cannot modify the collection while reentrancy is blocked."
					);
			}
		}
		/// <summary>
		/// One shared counter: Busy stays true until each Enter is matched by Dispose, and extra
		/// Dispose calls never take the count below zero.
		/// </summary>
		protected class ReentrancyBlocker : System.IDisposable
		{
			public ReentrancyBlocker () { }
			public IDisposable Enter()
			{
				refcount++;
				return this;
			}
			public void Dispose()
			{
				if (refcount > 0)
				{
					refcount--;
				}
			}
			public bool Busy
			{
				get
				{
					return refcount > 0;
				}
			}
			private int refcount;
		}

		/// <summary>
		/// Snapshots a range as object[], boxing value types, so old and new values outlive later
		/// writes; an out-of-range span throws.
		/// </summary>
		internal object[] GetSubList (int index, int length)
		{
			object[] copy = new object[length];
			Array.Copy (InternalArray, index, copy, 0, length);
			return copy;
		}

		protected ReentrancyBlocker _reentrancyBlocker = new ReentrancyBlocker ();

		private Array _array;

		#endregion // ObservableArray-specific

		#region static utilities

		/// <summary>
		/// Clears directly, without events or a reentrancy check.
		/// </summary>
		public static void Clear (ObservableArray array, int index, int length)
		{
			Array.Clear (array.InternalArray, index, length);
		}

		public static void ConstrainedCopy (ObservableArray sourceArray, int sourceIndex, 
			ObservableArray destinationArray, int destinationIndex, int length)
		{
			// Forwards to the Array-source overload, so the observable destination still raises
			// events.
			ConstrainedCopy (sourceArray.InternalArray, sourceIndex, destinationArray, destinationIndex, length);
		}
		public static void ConstrainedCopy (ObservableArray sourceArray, int sourceIndex, 
			Array destinationArray, int destinationIndex, int length)
		{
			// Only a plain array is written here, so no events are raised.
			Array.ConstrainedCopy (sourceArray.InternalArray, sourceIndex, destinationArray, destinationIndex, length);
		}
		public static void ConstrainedCopy (Array sourceArray, int sourceIndex, 
			ObservableArray destinationArray, int destinationIndex, int length)
		{
			// check for static method failure cases, similar to what constraining means.
			// probably an inefficient way to do this--but we need to get the copied old values
			if (destinationIndex < destinationArray.InternalArray.GetLowerBound(0) || 
				length < 1 ||
				destinationIndex + length - 1 > destinationArray.InternalArray.GetUpperBound (0) ||
				sourceIndex < sourceArray.GetLowerBound (0) ||
				sourceIndex + length - 1> sourceArray.GetUpperBound (0))
			{
				// Zero length also fails the check above (length < 1) and returns silently; every
				// other failure throws. E.g. a destination of length 4 with destinationIndex 2 and
				// length 3 ends at index 4, past upper bound 3, and throws.
				if (length == 0)
				{
					return;
				}
				throw new ArgumentException ("Index and length must refer to a location within the arrays.");
			}

			// Old values, copy, new values in that order, so the Replace event gets both sets and
			// the start index; it fires even when the copied values equal the old ones, unlike the
			// indexers.
			object[] old = destinationArray.GetSubList (destinationIndex, length);
			Array.ConstrainedCopy (sourceArray, sourceIndex, destinationArray.InternalArray, destinationIndex, length);
			object[] latest = destinationArray.GetSubList (destinationIndex, length);
			destinationArray.FireCollectionChangedEvent (destinationArray, new ObservableCollectionChangedEventArgs (
				ObservableCollectionChangedAction.Replace, latest, old, destinationIndex));
			destinationArray.FirePropertyChangedEvent (destinationArray, new PropertyChangedEventArgs ("Item[]"));
		}

		public static void Copy (ObservableArray sourceArray, Array destinationArray, int length)
		{
			// Plain array destination, so no events.
			Array.Copy (sourceArray.InternalArray, destinationArray, length);
		}
		public static void Copy (Array sourceArray, ObservableArray destinationArray, int length)
		{
			// Snapshots from index 0 before copying; there is no zero-length shortcut, so events
			// fire even for length 0, with empty item arrays.
			object[] old = destinationArray.GetSubList (0, length);
			Array.Copy (sourceArray, destinationArray.InternalArray, length);
			object[] latest = destinationArray.GetSubList (0, length);
			destinationArray.FireCollectionChangedEvent (destinationArray, new ObservableCollectionChangedEventArgs (
				ObservableCollectionChangedAction.Replace, latest, old, 0));
			destinationArray.FirePropertyChangedEvent (destinationArray, new PropertyChangedEventArgs ("Item[]"));
		}

		#endregion // static utilities
	}

	public class ObservableArray<T> : ObservableArray, IList<T>
	{
		/// <summary>
		/// Allocates a fresh array of size default-valued elements.
		/// </summary>
		public ObservableArray (int size) : base (new T[size]) {}

		/// <summary>
		/// Wraps the caller's array by reference, so writes made directly to it raise no events.
		/// </summary>
		internal ObservableArray (T[] array) : base (array) {}

		protected T[] GenericArray
		{
			get
			{
				return (T[]) InternalArray;
			}
		}


		/// <summary>
		/// Replaces the whole array at once; the count must match so Length never changes. The
		/// stored array is a new copy of values, the event's new items are a clone of it, and its
		/// old items are the previous array itself.
		/// </summary>
		public void SetValues (IList<T> values)
		{
			if (values.Count != GenericArray.Length)
			{
				throw new ArgumentOutOfRangeException ("Incorrect number of values for this array");
			}
			T[] old = GenericArray;
			InternalArray = values.ToArray ();
			FireCollectionChangedEvent (this, new ObservableCollectionChangedEventArgs (
				ObservableCollectionChangedAction.Replace, GenericArray.Clone (), old, 0));
			FirePropertyChangedEvent (this, new PropertyChangedEventArgs ("Item[]"));

		}

		#region IEnumerable<T>
		IEnumerator<T> IEnumerable<T>.GetEnumerator ()
		{
			return ((IEnumerable<T>) GenericArray).GetEnumerator ();
		}
		#endregion //IEnumerable<T>

		#region ICollection<T>
		void ICollection<T>.Add (T item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		void ICollection<T>.Clear ()
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		bool ICollection<T>.Contains (T item)
		{
			return ((ICollection<T>) GenericArray).Contains (item);
		}
		void ICollection<T>.CopyTo (T[] array, int arrayIndex)
		{
			GenericArray.CopyTo (array, arrayIndex);
		}
		int ICollection<T>.Count
		{
			get
			{
				return ((ICollection<T>) GenericArray).Count;
			}
		}
		bool ICollection<T>.Remove (T item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		#endregion // ICollection<T>

		#region IList<T>
		int IList<T>.IndexOf (T item)
		{
			return ((IList<T>) GenericArray).IndexOf (item);
		}
		void IList<T>.Insert (int index, T item)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		void IList<T>.RemoveAt (int index)
		{
			throw new NotSupportedException ("Collection was of a fixed size.");
		}
		public T this[int index]
		{
			get
			{
				return GenericArray[index];
			}
			set
			{
				CheckReentrancy ();
				T oldValue = GenericArray[index];
				// EqualityComparer<T>.Default uses IEquatable<T> when T implements it and avoids
				// boxing; equal assignments raise nothing.
				if (false == EqualityComparer<T>.Default.Equals (value, oldValue))
				{
					GenericArray[index] = value;
					FireCollectionChangedEvent (this, new ObservableCollectionChangedEventArgs (ObservableCollectionChangedAction.Replace, value, oldValue));
					FirePropertyChangedEvent (this, new PropertyChangedEventArgs ("Item[]"));
				}
			}
		}
		#endregion // IList<T>

	}
}

/*
 * Holds referenceable items as late-bound monikers rather than as direct references. Add, Insert
 * and the indexer setter wrap item.Moniker in a new LateBoundMoniker, and reads unwrap it through
 * Data. Mutations go through an internal ObservableList under a lock and then flag the persistable
 * state as changed. The list's own change event is relayed as ObservableCollectionChanged carrying
 * the unwrapped items. Serialization writes and reads the monikers under the
 * "MonikerCollectionItems" member, and slots may hold null, which read back as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static FenleLio.Framework.Utilities.ReflectionComparison;
namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Collection of moniker references (late bound monikers)
	/// </summary>
	[DoNotEnumerate]
	public class MonikerCollection<T> : LightWeightPersistableBase, IList<T>, INotifyCollectionAltered where T : class, FenleLio.Framework.IReferenceable
	{
		public MonikerCollection()
		{
			_internalCollection = new ObservableList<LateBoundMoniker<T>>();
			
			SubscribeListEvents();
		}

		/// <summary>
		/// Pre-fills the list with nitems null slots so the indexer setter can fill any position up
		/// front; for example, nitems 3 gives Count 3 and every getter returns null until set.
		/// </summary>
		public MonikerCollection(int nitems)
		{
			_internalCollection = new ObservableList<LateBoundMoniker<T>>(nitems);

			for (int i = 0; i < nitems; i++)
				_internalCollection.Add(null);

			SubscribeListEvents();
		}

		/// <summary>
		/// Stores only each item's moniker; every item must be non-null because item.Moniker is
		/// read.
		/// </summary>
		public MonikerCollection(IList<T> items)
		{
			_internalCollection = new ObservableList<LateBoundMoniker<T>>(items.Count);

			foreach (T item in items)
				_internalCollection.Add(new LateBoundMoniker<T>(item.Moniker));

			SubscribeListEvents();
		}

		[NoAutoInitializeAttribute]
		private object _lockObject = new object();
		private ObservableList<LateBoundMoniker<T>> _internalCollection;

		/// <summary>
		/// Subscribes to the internal collection's change notifications so that they are relayed
		/// to the listeners of this collection.
		/// </summary>
		private void SubscribeListEvents()
		{
			_internalCollection.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(InternalCollection_Changed);
		}

		/// <summary>
		/// Keeps only LateBoundMoniker&lt;T&gt; entries and reads their Data, so null slots are
		/// dropped and the relayed list can be shorter than the raw one.
		/// </summary>
		private ArrayList MonListToArrayListT(IEnumerable theList)
		{
			ArrayList retValue = new ArrayList();
			foreach (Object o in theList)
				if (o is LateBoundMoniker<T>)
					retValue.Add(((LateBoundObject<T>)o).Data);
			return retValue;
		}

		/// <summary>
		/// This function is subscribed to the internal collection's change event, flags the persistable state as changed
		/// and forwards the change as ObservableCollectionChanged with the referenced items
		/// </summary>
		private void InternalCollection_Changed(object sender, ObservableCollectionChangedEventArgs e)
		{
			// Flags the persistable state before relaying, so listeners already see the collection
			// as changed.
			RaiseNotifyPersistableStateChanged();
			if (ObservableCollectionChanged != null && e != null)
			{
				ObservableCollectionChangedEventArgs newEventArgs = null;
				// Move reports the old items with both start indexes; Remove, Replace and
				// ReplaceRange report the old items at the old index; an action not listed leaves
				// newEventArgs null and listeners receive null args.
				switch (e.Action)
				{
					case ObservableCollectionChangedAction.Add:
						newEventArgs = new ObservableCollectionChangedEventArgs(e.Action, MonListToArrayListT(e.NewItems), e.NewStartingIndex);
						break;
					case ObservableCollectionChangedAction.Move:
						newEventArgs = new ObservableCollectionChangedEventArgs(e.Action, MonListToArrayListT(e.OldItems), e.NewStartingIndex, e.OldStartingIndex);
						break;
					case ObservableCollectionChangedAction.Remove:
					case ObservableCollectionChangedAction.Replace:
					case ObservableCollectionChangedAction.ReplaceRange:
						newEventArgs = new ObservableCollectionChangedEventArgs(e.Action, MonListToArrayListT(e.OldItems), e.OldStartingIndex);
						break;
					case ObservableCollectionChangedAction.Reset:
						newEventArgs = new ObservableCollectionChangedEventArgs(e.Action, MonListToArrayListT(e.OldItems));
						break;
				}

				ObservableCollectionChanged(this, newEventArgs);
			}
		}

		/// <summary>
		/// Number of items in the Collection
		/// </summary>
		public int Count
		{
			get
			{
				return _internalCollection.Count;
			}
		}

		/// <summary>
		/// Indexed access to and assignment of the Collection
		/// </summary>
		public virtual T this[int iItem]
		{
			get
			{
				T item = default(T);
				LateBoundMoniker<T> moniker = null;
				// The lock covers only the slot fetch; the moniker's Data is resolved outside it.
				lock (_lockObject)
				{
					moniker = _internalCollection[iItem];
				}
				if (moniker != null)
					item = moniker.Data;
				return item;
			}

			set
			{
				lock (_lockObject)
				{
					// value must be non-null; a fresh moniker of it is stored, not the object
					// itself.
					_internalCollection[iItem] = new LateBoundMoniker<T>(value.Moniker);
				}
				RaiseNotifyPersistableStateChanged();
			}
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			SerializationHelper.ReadGenericCollection(reader, "MonikerCollectionItems", _internalCollection);		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			SerializationHelper.WriteGenericCollection(writer, "MonikerCollectionItems", _internalCollection);		
		}

		#region IList<T> Members

		public int IndexOf(T item)
		{
			if (item != null)
			{
				lock (_lockObject)
				{
					for (int i = 0; _internalCollection.Count != i; ++i)
					{
						// Matches on Moniker.InstanceGuid, so a different instance with the same
						// guid counts as the same item; null slots are skipped.
						if (_internalCollection[i] != null && item.Moniker.InstanceGuid == _internalCollection[i].Data.Moniker.InstanceGuid)
							return i;
					}
				}
			}
			return -1;
		}

		public void Insert(int index, T item)
		{
			lock (_lockObject)
			{
				_internalCollection.Insert(index, new LateBoundMoniker<T>(item.Moniker));
			}
			RaiseNotifyPersistableStateChanged();
		}

		public void RemoveAt(int index)
		{
			lock (_lockObject)
			{
				_internalCollection.RemoveAt(index);
			}
			RaiseNotifyPersistableStateChanged();
		}

		#endregion

		#region ICollection<T> Members

		public void Add(T item)
		{
			lock (_lockObject)
			{
				_internalCollection.Add(new LateBoundMoniker<T>(item.Moniker));
			}
			RaiseNotifyPersistableStateChanged();
		}

		public void Clear()
		{
			lock (_lockObject)
			{
				_internalCollection.Clear();
			}
			RaiseNotifyPersistableStateChanged();
		}

		public bool Contains(T item)
		{
			lock (_lockObject)
			{
				// IndexOf takes the same lock again, which a C# lock allows on the same thread.
				return -1 != IndexOf(item);
			}
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			lock (_lockObject)
			{
				// array needs room for Count entries starting at arrayIndex; null slots are copied
				// as null.
				for (int i = 0; _internalCollection.Count != i; ++i)
				{
					T item = default(T);
					if (_internalCollection[i] != null)
						item = _internalCollection[i].Data;
					array[arrayIndex + i] = item;
				}
			}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(T item)
		{
			int index = -1;
			lock (_lockObject)
			{
				index = IndexOf(item);
				if (-1 != index)
					_internalCollection.RemoveAt(index);
			}
			// The state is flagged as changed even when the item was not found and nothing was
			// removed.
			RaiseNotifyPersistableStateChanged();
			return -1 != index;
		}
		#endregion
		#region IEnumerable<T> Members
		public IEnumerator<T> GetEnumerator()
		{
			// Runs without the lock and rereads Count on each step, so changes made during
			// enumeration affect which slots are visited.
			for (int i = 0; _internalCollection.Count != i; ++i)
			{
				T item = default(T);
				if (_internalCollection[i] != null)
					item = _internalCollection[i].Data;
				yield return item;
			}
		}
		#endregion
		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region INotifyCollectionAltered Members

		public event EventHandler<ObservableCollectionChangedEventArgs> ObservableCollectionChanged;

		#endregion
	}
}

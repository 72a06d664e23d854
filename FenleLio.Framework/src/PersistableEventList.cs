using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Observable list that forwards the persistable state changes of its items.
	/// </summary>
	public class PersistableEventList<T> : ObservableList<T>
	{
		public PersistableEventList() : base() 
		{}

		public PersistableEventList(int capacity) : base(capacity)
		{}

		/// <summary>
		/// Subscribes to added items and unsubscribes from removed ones before listeners are
		/// notified, so changes inside items are forwarded as the collection's own.
		/// </summary>
		protected override void FireCollectionChangedEvent(object sender, ObservableCollectionChangedEventArgs e)
		{
			switch( e.Action )
			{
				case ObservableCollectionChangedAction.Add:
				case ObservableCollectionChangedAction.Remove:
				case ObservableCollectionChangedAction.Replace:
				case ObservableCollectionChangedAction.Clear:
				{
					// Move and Sort skip this block, since the same items stay in the list.
					if( null != e.NewItems )
					{
						foreach (T item in e.NewItems)
						{
							IPersistableEvents pItem = item as IPersistableEvents;
							if (null != pItem)
								pItem.PersistableStateChanged += new EventHandler(item_PersistableStateChanged);

							System.ComponentModel.INotifyPropertyChanged propItem = item as System.ComponentModel.INotifyPropertyChanged;
							if (null != propItem)
								propItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
						}
					}

					if( null != e.OldItems )
					{
						foreach (T item in e.OldItems)
						{
							IPersistableEvents pItem = item as IPersistableEvents;
							if (null != pItem)
								pItem.PersistableStateChanged -= new EventHandler(item_PersistableStateChanged);

							System.ComponentModel.INotifyPropertyChanged propItem = item as System.ComponentModel.INotifyPropertyChanged;
							if (null != propItem)
								propItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
						}
					}

					break;
				}
			}

			base.FireCollectionChangedEvent (sender, e);

			// Always fire the changed event for the collection as a whole, even
			// if this was fired by an update of a child (it won't know anything
			// about mutability, and so will turn over its existence to its 
			// parent, which in this case must be a collection.
			item_PersistableStateChanged(this, e);
		}

		public event EventHandler PersistableStateChanged;

		#region Child Item Behavior (these get bound to collection as a whole)
		// ------------------------------------------------------------
		private void item_PersistableStateChanged(object sender, EventArgs e)
		{
			// Item changes are forwarded with the original item as sender, not this list.
			if (null != PersistableStateChanged)
			{
				PersistableStateChanged(sender, e);
			}
		}

		// ------------------------------------------------------------
		private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			FirePropertyChangedEvent(sender, e);
		}
		#endregion

		#region Event Declarations
		/// <summary>
		/// Event arguments class for ItemAdded event.
		/// </summary>
		public class ItemAddedEventArgs : EventArgs<T>
		{
			public ItemAddedEventArgs(T data) : base(data) {}
		}

		/// <summary>
		/// Event arguments class for an ItemRemoved event.
		/// </summary>
		public class ItemRemovedEventArgs : EventArgs<T>
		{
			public ItemRemovedEventArgs(T data) : base(data) {}
		}

		#endregion
	}
}

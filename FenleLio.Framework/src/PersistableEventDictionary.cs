/*
 * Extends an observable dictionary so it raises one PersistableStateChanged event whenever its
 * contents change or any key or value inside it reports a persistable change. Each
 * collection-change notification is inspected first: entries in NewItems get the dictionary's
 * handlers attached to their IPersistable and INotifyPropertyChanged events, and entries in
 * OldItems have them detached. Property changes of contained keys and values are re-raised as the
 * dictionary's own PropertyChanged, keeping the item as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework
{
	public class PersistableEventDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
	{
		public event EventHandler PersistableStateChanged;

		public class ItemAddedEventArgs : EventArgs<KeyValuePair<TKey, TValue>>
		{
			public ItemAddedEventArgs (KeyValuePair<TKey, TValue> data) : base (data) { }
		}
		public class ItemRemovedEventArgs : EventArgs<KeyValuePair<TKey, TValue>>
		{
			public ItemRemovedEventArgs (KeyValuePair<TKey, TValue> data) : base (data) { }
		}

		public PersistableEventDictionary ()
		{
		}

        /// <summary>
        /// Subscriptions are updated before base raises the collection event, and
        /// PersistableStateChanged follows it, passing the collection-change args as its EventArgs;
        /// other actions skip the subscription step but still fire the persistable event.
        /// </summary>
        protected override void FireCollectionChangedEvent (object sender, ObservableCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Remove:
                case ObservableCollectionChangedAction.Replace:
                case ObservableCollectionChangedAction.Clear:
                    {
                        EventHandler (e);
                        break;
                    }
                default:
                    break;
            }
            base.FireCollectionChangedEvent (sender, e);
            item_PersistableStateChanged (this, e);
        }
		private void EventHandler (ObservableCollectionChangedEventArgs e)
		{
			if (null != e.NewItems)
			{
				// Every entry in NewItems and OldItems must be a KeyValuePair<TKey, TValue>; the
				// foreach cast throws otherwise.
				foreach (KeyValuePair<TKey, TValue> kvp in e.NewItems)
				{
					IPersistable persistKey = kvp.Key as IPersistable;
					if (null != persistKey)
					{
						persistKey.PersistableStateChanged += new EventHandler (item_PersistableStateChanged);
					}
					INotifyPropertyChanged npcKey = kvp.Key as INotifyPropertyChanged;
					if (null != npcKey)
					{
						npcKey.PropertyChanged += new PropertyChangedEventHandler (item_PropertyChanged);
					}

					persistKey = kvp.Value as IPersistable;
					if (null != persistKey)
					{
						persistKey.PersistableStateChanged += new EventHandler (item_PersistableStateChanged);
					}
					npcKey = kvp.Value as INotifyPropertyChanged;
					if (null != npcKey)
					{
						npcKey.PropertyChanged += new PropertyChangedEventHandler (item_PropertyChanged);
					}
				}
			}
			if (null != e.OldItems)
			{
				foreach (KeyValuePair<TKey, TValue> kvp in e.OldItems)
				{
					IPersistable persistKey = kvp.Key as IPersistable;
					if (null != persistKey)
					{
						// A new delegate detaches the earlier one because delegates for the same
						// method and target compare equal.
						persistKey.PersistableStateChanged -= new EventHandler (item_PersistableStateChanged);
					}
					INotifyPropertyChanged npcKey = kvp.Key as INotifyPropertyChanged;
					if (null != npcKey)
					{
						npcKey.PropertyChanged -= new PropertyChangedEventHandler (item_PropertyChanged);
					}

					persistKey = kvp.Value as IPersistable;
					if (null != persistKey)
					{
						persistKey.PersistableStateChanged -= new EventHandler (item_PersistableStateChanged);
					}
					npcKey = kvp.Value as INotifyPropertyChanged;
					if (null != npcKey)
					{
						npcKey.PropertyChanged -= new PropertyChangedEventHandler (item_PropertyChanged);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the original sender: a changed key or value, or the dictionary itself after a
		/// collection change.
		/// </summary>
		private void item_PersistableStateChanged (object sender, EventArgs e)
		{
			if (null != PersistableStateChanged)
			{
				PersistableStateChanged (sender, e);
			}
		}
		private void item_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			FirePropertyChangedEvent (sender, e);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;

namespace FenleLio.Framework
{
    /// <summary>
    /// A generic selection set implementation, backed by a collection, with typesafe
    /// member operations.
    /// </summary>
    /// <typeparam name="T">The type of member expected in the collection.</typeparam>
    public class SelectionSetImpl<T> : ISelectionSet<T>, ICollection<T>
    {
        /// <summary>
        /// The underlying collection.
        /// </summary>
        protected ICollection<T> _collection;

        #region ISelectionSet members

        /// <summary>
        /// Sets the selected items, resetting as necessary.
        /// </summary>
        /// <param name="items">The items to set as selected.</param>
        public virtual void SetSelectionRange(IEnumerable<T> items)
        {
            _collection.Clear();
            // Duplicates in the input are added once, but the Reset event carries the original
            // items sequence, duplicates included.
            foreach (T item in items)
            {
                if (!_collection.Contains(item))
                    _collection.Add(item);
            }
            RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Reset, items));
        }

        /// <summary>
        /// Sets a single item as the selection, resetting as necessary.
        /// </summary>
        /// <param name="item">The item to select.</param>
        public virtual void SetSelection(T item)
        {
            _collection.Clear();
            _collection.Add(item);
            // Reset is raised even if this item was already the only selection.
            RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Reset, item));
        }

        /// <summary>
        /// Adds the selected items to the selection set, if they're not already in it.
        /// </summary>
        /// <param name="items">The items to add.</param>
        /// <returns>The number of items actually added.</returns>
        public virtual int AddRange(IEnumerable<T> items)
        {
            List<T> added = new List<T>();

            foreach (T item in items)
            {
                // Uses the overridable Contains, so subclasses that redefine membership also
                // control deduplication here.
                if (!Contains(item))
                {
                    added.Add(item);
                    _collection.Add(item);
                }
            }

            // No event is raised when nothing was actually added; the event lists only the new
            // items.
            if (added.Count > 0)
            {
                RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Add, added));
            }
            return added.Count;
        }

        /// <summary>
        /// Removes a set of items from the selection set, ignoring items that were not in the set.
        /// </summary>
        /// <param name="items">The items to remove.</param>
        /// <returns>The number of items actually removed.</returns>
        public virtual int RemoveRange(IEnumerable<T> items)
        {
            List<T> removed = new List<T>();

            foreach (T item in items)
            {
                if (Contains(item))
                {
                    removed.Add(item);
                    _collection.Remove(item);
                }
            }

            // The event lists only the items that were present, and fires only if at least one was
            // removed.
            if (removed.Count > 0)
            {
                RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Remove, removed));
            }
            return removed.Count;
        }

        /// <summary>
        /// Removes all the items in the selection set.
        /// </summary>
        public virtual void Clear()
        {
            _collection.Clear();
            // Reset is raised even when the set was already empty.
            RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Reset));
        }

        /// <summary>
        /// Gets the number of items in the selection collection.
        /// </summary>
        public virtual int Count
        {
            get { return _collection.Count; }
        }

        /// <summary>
        /// Gets whether or not the selection set is empty.
        /// </summary>
        public virtual bool IsEmpty
        {
            get { return _collection.Count == 0; }
        }

        /// <summary>
        /// Gets an array of all the items in the selection set.
        /// </summary>
        /// <returns>An array of the items.</returns>
        public virtual T[] ToArray()
        {
            T[] arr = new T[this.Count];
            _collection.CopyTo(arr, 0);
            return arr;
        }

        /// <summary>
        /// Raised whenever the selection set changes.
        /// </summary>
        public event EventHandler<SelectionSetChangedEventArgs<T>> SelectionSetChanged;

        /// <summary>
        /// Invokes the event handler(s) for the selection set changed event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void RaiseSelectionSetChanged(SelectionSetChangedEventArgs<T> args)
        {
            if (SelectionSetChanged != null)
            {
                SelectionSetChanged(this, args);
            }
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Adds an item to the selection set, if it's not already in it.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual void Add(T item)
        {
            // Duplicate adds do nothing and raise no event, so the set holds each item at most
            // once.
            if (!Contains(item))
            {
                T[] operatedItems = { item };
                _collection.Add(item);
                RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Add, operatedItems));
            }
        }

        /// <summary>
        /// Determines whether the collection contains a specified item.
        /// </summary>
        /// <param name="item">The item being tested.</param>
        /// <returns>true if the collection contains the item, otherwise false.</returns>
        public virtual bool Contains(T item)
        {
            return _collection.Contains(item);
        }

        /// <summary>
        /// Copies all the items in the collection to a specified one-dimensional array
        /// starting at the specified index.
        /// </summary>
        /// <param name="array">The array of objects to copy the items to.</param>
        /// <param name="arrayIndex">The zero-based index in the array to copy the items, beginning at.</param>
        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets whether the collection is read-only.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return _collection.IsReadOnly; }
        }

        /// <summary>
        /// Removes the item from the set, if it's in it.  If the item is not in it,
        /// the method silently fails.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>Whether or not the item was removed.</returns>
        public virtual bool Remove(T item)
        {
            // Returns false without raising an event for items that are not present.
            if (Contains(item))
            {
                T[] removed = { item };
                _collection.Remove(item);
                RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<T>(SelectionSetChangedAction.Remove, removed));
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Gets an enumerator that supports the foreach iteration pattern.
        /// </summary>
        /// <returns>The generic enumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Constructs an empty selection set using a default backing collection type.
        /// </summary>
        public SelectionSetImpl()
        {
            this._collection = new Collection<T>();
        }

        /// <summary>
        /// Constructs a selection set wrapper around the specified collection
        /// </summary>
        /// <param name="collection">The underlying collection to encapsulate.</param>
        protected SelectionSetImpl(ICollection<T> collection)
        {
            // The given collection is used directly, not copied, so outside changes to it bypass
            // the change events.
            this._collection = collection;
        }
    }
}

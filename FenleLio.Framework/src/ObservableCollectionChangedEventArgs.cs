using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// Describes one change to an observable collection; each constructor accepts only the actions
    /// that suit its arguments and throws ArgumentException otherwise.
    /// </summary>
    public class ObservableCollectionChangedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Leaves Action at the enum's default value and both indices at zero, not -1, since
        /// UpdateData is not called.
        /// </summary>
        public ObservableCollectionChangedEventArgs()
        {
            _oldItems = _newItems = null;
        }

        /// <summary>
        /// Constructor that produces an event for a sort. 
        /// <para>Does not update collections!</para>
        /// </summary>
        /// <param name="action">Must be Sort.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Sort.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action)
        {
            if (action != ObservableCollectionChangedAction.Sort)
                throw new ArgumentException("Action must be Sort.");

            // A sort carries no items and leaves both indices at -1.
            UpdateData(action, null, null);
        }

        /// <summary>
        /// Constructor that produces an event for an add, clear, or remove.
        /// </summary>
        /// <param name="action">Must be add, clear, or remove.</param>
        /// <param name="changedObject">The item that was added, or null if the collection was clear.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Add, Clear, or Remove.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    object changedObject)
        {
            switch (action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Clear:
                case ObservableCollectionChangedAction.Remove:
                    {
                        // The same one-item list is passed as both new and old items; UpdateData
                        // keeps only the side that matches the action.
                        IList list = new List<object>();
                        list.Add(changedObject);
                        // No index is given, so the kept index stays -1.
                        UpdateData(action, list, list);
                    }
                    break;
                default:
                    throw new ArgumentException("Action must be Add, Clear, or Remove.");
            }
        }

        /// <summary>
        /// Constructor that produces an event for an add or remove with indicies given.
        /// </summary>
        /// <param name="action">Must be Add or Remove.</param>
        /// <param name="changedObject">The item that was added or removed. </param>
        /// <param name="index">The position in the underlying list where the changed occurred. This should not be negative.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Add, Clear, or Remove.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    object changedObject,
                                                    int index)
        {
            switch (action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Clear:
                case ObservableCollectionChangedAction.Remove:
                    {
                        IList list = new List<object>();
                        list.Add(changedObject);
                        // The single index fills both positions, and UpdateData keeps only the one
                        // that matches the action.
                        UpdateData(action, list, list, index, index);
                    }
                    break;
                default:
                    throw new ArgumentException("Action must be Add, Clear, or Remove.");
            }
        }

        /// <summary>
        /// Constructor that produces an event for a move.
        /// </summary>
        /// <param name="action">Must be Move.</param>
        /// <param name="changedObject">The item that was moved.</param>
        /// <param name="newIndex">The new position of the item being moved. Must not be negative.</param>
        /// <param name="oldIndex">The position of the item when the move started. Must not be negative.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Move.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    object changedObject,
                                                    int newIndex,
                                                    int oldIndex)
        {
            if (action != ObservableCollectionChangedAction.Move)
                throw new ArgumentException("Action must be Move.");

            // One list serves as both old and new items, since a move removes and then adds the
            // same object.
            IList list = new List<object>();
            list.Add(changedObject);
            UpdateData(action, list, list, newIndex, oldIndex);
        }

        /// <summary>
        /// Constructor that produces an event for replacement.
        /// </summary>
        /// <param name="action">Must be replace.</param>
        /// <param name="newObject">The newly introduced object.</param>
        /// <param name="oldObject">The object being replaced.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Replace.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    object newObject,
                                                    object oldObject)
        {
            if (action != ObservableCollectionChangedAction.Replace)
                throw new ArgumentException("Action must be Replace.");

            // No index is given, so both OldStartingIndex and NewStartingIndex stay -1.
            UpdateData(action, new List<object>() { newObject }, new List<object>() { oldObject });
        }

        /// <summary>
        /// Constructor that produces an event for replacement with an index specified.
        /// </summary>
        /// <param name="action">Must be Replace</param>
        /// <param name="newObject">The newly introduced object.</param>
        /// <param name="oldObject">The object being replaced.</param>
        /// <param name="index">The position in the collection where the replacement occurred. May not be negative.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Replace.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    object newObject,
                                                    object oldObject,
                                                    int index)
        {
            if (action != ObservableCollectionChangedAction.Replace)
                throw new ArgumentException("Action must be Replace.");

            // Old and new items share one index because a replacement happens in place.
            UpdateData(action, new List<object>() { newObject }, new List<object>() { oldObject }, index, index);
        }

        /// <summary>
        /// Constructor that produces an event for an add, clear, or remove.
        /// </summary>
        /// <param name="action">Must be add, clear, or remove.</param>
        /// <param name="changedItems">A list of the objects that changed, if the change was an add or remove;
        /// a list of those that are remaining, if the change was a clear. Should not be empty, null, or null entries.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Add, Clear, or Remove.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="changedItems"/> is empty or null.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    IList changedItems)
        {
            switch (action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Clear:
                case ObservableCollectionChangedAction.Remove:
                    {
                        // The parameter name passed to ArgumentNullException is this message text,
                        // not "changedItems".
                        if (IsEmptyOrNull(changedItems))
                            throw new ArgumentNullException("List of changed items cannot be empty or null.");

                        // The caller's list is stored by reference, so later changes to it show
                        // through OldItems or NewItems.
                        UpdateData(action, changedItems, changedItems);
                    }
                    break;
                default:
                    throw new ArgumentException("Action must be Add, Clear, or Remove.");
            }
        }

        /// <summary>
        /// Constructor that produces an event for an add or a remove with an index specified.
        /// </summary>
        /// <param name="action">Must be add or remove.</param>
        /// <param name="changedItems">A list of the objects that changed. Should not be empty, null, or null entries.</param>
        /// <param name="startIndex">The position in the underlying collection where the changes started.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Add, Clear, or Remove.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="changedItems"/> is empty or null.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    IList changedItems,
                                                    int startIndex)
        {
            switch (action)
            {
                case ObservableCollectionChangedAction.Add:
                case ObservableCollectionChangedAction.Clear:
                case ObservableCollectionChangedAction.Remove:
                    {
                        if (IsEmptyOrNull(changedItems))
                            throw new ArgumentNullException("List of changed items cannot be empty or null.");

                        // For Add only NewStartingIndex is set from startIndex; for Remove and
                        // Clear only OldStartingIndex is.
                        UpdateData(action, changedItems, changedItems, startIndex, startIndex);
                    }
                    break;
                default:
                    throw new ArgumentException("Action must be Add, Clear, or Remove.");
            }
        }

        /// <summary>
        /// Constructor that produces an event for a move.
        /// </summary>
        /// <param name="action">Must be Move.</param>
        /// <param name="changedItems">The list of objects being moved. Should not be empty, null, or null entries.</param>
        /// <param name="newIndex">The new position of the item(s) being moved. Must not be negative.</param>
        /// <param name="oldIndex">The position of the item(s) when the move started. Must not be negative.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Move.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="changedItems"/> is empty or null.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    IList changedItems,
                                                    int newIndex,
                                                    int oldIndex)
        {
            if (action != ObservableCollectionChangedAction.Move)
                throw new ArgumentException("Action must be Move.");

            // Null entries inside the list are not checked, even though the documentation asks for
            // none.
            if (IsEmptyOrNull(changedItems))
                throw new ArgumentNullException("List of changed items cannot be empty or null.");

            // For example, moving two items from 5 to 2 gives OldStartingIndex 5, NewStartingIndex
            // 2, and the same list in both OldItems and NewItems.
            UpdateData(action, changedItems, changedItems, newIndex, oldIndex);
        }

        /// <summary>
        /// Constructor that produces an event for a replace.
        /// </summary>
        /// <param name="action">Must be Replace.</param>
        /// <param name="newItems">The newly introduced items. Should not be empty, null, or null entries.</param>
        /// <param name="oldItems">The items being replaced. Should not be empty, null, or null entries.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Replace.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="newItems"/> or <paramref name="oldItems"/> are empty or null.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    IList newItems,
                                                    IList oldItems)
        {
            if (action != ObservableCollectionChangedAction.Replace)
                throw new ArgumentException("Action must be Replace.");

            // Neither list's count is compared with the other's, so an uneven replacement is
            // accepted.
            if (IsEmptyOrNull(newItems))
                throw new ArgumentNullException("List of new items cannot be empty or null.");
            if (IsEmptyOrNull(oldItems))
                throw new ArgumentNullException("List of old items cannot be empty or null.");

            UpdateData(action, newItems, oldItems);
        }

        /// <summary>
        /// Constructor that produces an event for a replace, with an index specified.
        /// </summary>
        /// <param name="action">Must be Replace.</param>
        /// <param name="newItems">The newly introduced items. Should not be empty, null, or null entries.</param>
        /// <param name="oldItems">The items being replaced. Should not be empty, null, or null entries.</param>
        /// <param name="startIndex">The position in the underlying list where the replacement occurred. Must not be negative.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="action"/> is not Replace.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="newItems"/> or <paramref name="oldItems"/> are empty or null.</exception>
        public ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction action,
                                                    IList newItems,
                                                    IList oldItems,
                                                    int startIndex)
        {
            if (action != ObservableCollectionChangedAction.Replace)
                throw new ArgumentException("Action must be Replace.");

            if (IsEmptyOrNull(newItems))
                throw new ArgumentNullException("List of new items cannot be empty or null.");
            if (IsEmptyOrNull(oldItems))
                throw new ArgumentNullException("List of old items cannot be empty or null.");

            UpdateData(action, newItems, oldItems, startIndex, startIndex);
        }

        #endregion
 
        #region Helper Methods
       
        /// <summary>
        /// The only place that sets the stored state; -1 means no position was given.
        /// </summary>
        private void UpdateData(ObservableCollectionChangedAction action,
                                      IList newItems,
                                      IList oldItems,
                                      int newIndex = -1,
                                      int oldIndex = -1)
        {
            // Resets every field first so that a side the action does not use is always null or
            // -1, never left over.
            _oldItems = _newItems = null;
            _oldIndex = _newIndex = -1;
            
            switch (action)
            {
                // An Add records only the new side, leaving OldItems null.
                case ObservableCollectionChangedAction.Add:
                    {
                        AddItems(action, newItems, newIndex);
                    }
                    break;
                // Remove and Clear record only the old side, leaving NewItems null.
                case ObservableCollectionChangedAction.Remove:
                case ObservableCollectionChangedAction.Clear:
                    {
                        RemoveItems(action, oldItems, oldIndex);
                    }
                    break;
                // Move and Replace record both sides, each with its own index.
                case ObservableCollectionChangedAction.Move:
                    {
                        RemoveItems(action, oldItems, oldIndex);
                        AddItems(action, newItems, newIndex);
                    }
                    break;
                case ObservableCollectionChangedAction.Replace:
                    {
                        RemoveItems(action, oldItems, oldIndex);
                        AddItems(action, newItems, newIndex);
                    }
                    break;
                case ObservableCollectionChangedAction.Sort:
                    // Nothing to do;
                    break;
                default:
                    throw new ArgumentException("Action is not supported");
            }

            // The action is set last, after a possible throw for an unsupported action.
            _action = action;
        }

        /// <summary>
        /// The action argument is unused; only the list and index are stored.
        /// </summary>
        private void AddItems(ObservableCollectionChangedAction action,
                                    IList newItems,
                                    int index)
        {
            _newItems = newItems;
            _newIndex = index;
        }

        private void RemoveItems(ObservableCollectionChangedAction action,
                                   IList oldItems,
                                   int index)
        {
            _oldItems = oldItems;
            _oldIndex = index;
        }

        /// <summary>
        /// Treats null and zero-count lists alike; null entries still count as items.
        /// </summary>
        private static bool IsEmptyOrNull(IList list)
        {
            if (null == list)
                return true;
            return (0 == list.Count);
        }

        #endregion

        #region Properties

        public ObservableCollectionChangedAction Action
        { get { return _action; } }

        public IList OldItems
        { get { return _oldItems; } }

        public IList NewItems
        { get { return _newItems; } }

        public int OldStartingIndex
        { get { return _oldIndex; } }

        public int NewStartingIndex
        { get { return _newIndex; } }

        #endregion

        #region Private Members

        ObservableCollectionChangedAction _action;
        IList _oldItems;
        IList _newItems;
        int _oldIndex;
        int _newIndex;

        #endregion
    }
}

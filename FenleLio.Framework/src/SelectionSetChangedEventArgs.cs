/*
 * Describes a selection-set change as an action plus, except for Reset, a copied list of the
 * affected items.
 */
using FenleLio.Framework.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenleLio.Framework
{
    public class SelectionSetChangedEventArgs<T> : EventArgs
    {


        SelectionSetChangedAction _action;
        IList<T> _changedItems;

        public SelectionSetChangedAction Action
        {
            get { return _action; }
        }
        public ReadOnlyCollection<T> ChangedItems
        {
            // Builds a new read-only view on each read; for instances built by the Reset
            // constructors the list is null, and the ReadOnlyCollection constructor throws
            // ArgumentNullException.
            get { return new ReadOnlyCollection<T>(_changedItems); }
        }

        /// <summary>
        /// "Reset" version.  Appropriate for when _action==Reset.
        /// </summary>
        public SelectionSetChangedEventArgs()
        {
            _action = SelectionSetChangedAction.Reset;
        }
        /// <summary>
        /// "Reset" version.  Appropriate for when _action==Reset.
        /// </summary>
        /// <param name="action">Must = Reset, or throws ArgumentException</param>
        public SelectionSetChangedEventArgs(SelectionSetChangedAction action)
        {
            if (action != SelectionSetChangedAction.Reset)
                throw new ArgumentException("Argument 'action' must equal 'Reset' for this constructor.");
            _action = action;
        }

        public SelectionSetChangedEventArgs(SelectionSetChangedAction action, IEnumerable<T> changedItems)
        {
            _action = action;
            // Copies the items, so later changes to the caller's sequence are not seen; a null
            // sequence throws.
            _changedItems = new List<T>(changedItems);
        }
        public SelectionSetChangedEventArgs(SelectionSetChangedAction action, T changedItem)
        {
            _action = action;
            // These item-taking constructors accept any action, Reset included, without checking
            // it.
            _changedItems = new List<T>(1);
            _changedItems.Add(changedItem);
        }
    }
}

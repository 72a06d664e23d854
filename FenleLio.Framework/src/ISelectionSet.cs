using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// A selection set is an object that is observable. It allows a program to watch where the attention
    /// is focused and perform actions based on the change in that focus. The selection set supports both
    /// the monoselect and multiselect behaviors and can be used effectively in either or both circumstances.
    /// </summary>
    /// <typeparam name="T">Any type of object.</typeparam>
    public interface ISelectionSet<T> : ICollection<T>
    {
        /// <summary>
        /// Replaces the whole selection with the given items.
        /// </summary>
        void SetSelectionRange(IEnumerable<T> items);

        /// <summary>
        /// Replaces the whole selection with the single item.
        /// </summary>
        void SetSelection(T item);

        /// <summary>
        /// Returns how many items were added; items already selected may not be counted.
        /// </summary>
        int AddRange(IEnumerable<T> items);

        /// <summary>
        /// Returns how many items were actually removed.
        /// </summary>
        int RemoveRange(IEnumerable<T> items);

        /// <summary>
        /// True when nothing is selected.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// A snapshot of the selection that stays the same when the set later changes.
        /// </summary>
        T[] ToArray();

        /// <summary>
        /// Raised after the selection changes, with the action and the items involved.
        /// </summary>
        event EventHandler<SelectionSetChangedEventArgs<T>> SelectionSetChanged;
    }
}

namespace FenleLio.Framework
{
    /// <summary>
    /// The change kinds in selection events.
    /// </summary>
    public enum SelectionSetChangedAction
    {
        Add,
        Remove,
        Reset,

        /// <summary>
        /// The names the selection set of FenleLio.Framework.Business and the tree presenter use
        /// for the same actions.
        /// </summary>
        ResetContent = Reset,
        Content = Reset,
        ItemsSelected = Add,
        ItemsDeselected = Remove,
        /// <summary>The selection was emptied (the set raises Reset).</summary>
        Clear = Reset
    }
}

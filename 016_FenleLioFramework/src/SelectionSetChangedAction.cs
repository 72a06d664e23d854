namespace FenleLio.Framework
{
    /// <summary>
    /// The change kinds in selection events.
    /// </summary>
    public enum SelectionSetChangedAction
    {
        Add,
        Remove,
        Reset
    }
}

/*
 * Lists the kinds of change a collection reports. Values run from 0 for Add to 13 for
 * ModifyElement, in declaration order.
 */
namespace FenleLio.Framework
{
    public enum ObservableCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Sort,
        Clear,
        Set,
        ReplaceRange,
        Reset,
        AddRange,
        RemoveRange,
        UpdateRange,
        Insert,
        ModifyElement
    }
}

/*
 * Raises ObservableCollectionChanged with framework event arguments when a collection changes.
 */
using System;

namespace FenleLio.Framework
{
    public interface INotifyCollectionAltered
    {
        event EventHandler<ObservableCollectionChangedEventArgs> ObservableCollectionChanged;
    }
}

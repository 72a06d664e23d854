/*
 * Wraps a List<T> and reports changes through two events: ObservableCollectionChanged, with the
 * action, items and index, and then PropertyChanged for "Count" and "Item[]". Mutating members
 * call CheckReentrancy before changing anything. The collection event is raised inside
 * BlockReentrancy, so a handler that tries to modify the list while being notified gets
 * InvalidOperationException. The non-generic IList members check the value's type and then forward
 * to the generic ones, so they raise the same events. Reads go straight to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace FenleLio.Framework
{
  /// <summary>
  /// Represents a dynamic data collection that provides notifications when items are added, removed, or when the whole list is refreshed.
  /// </summary>
  [DebuggerDisplay("Count = {_list.Count}")]
  public class ObservableList<T> : IEnumerable<T>, ICollection<T>, IList<T>, ICollection, IList, INotifyPropertyChanged, INotifyCollectionAltered
  {
    private List<T> _list;

    /// <summary>
    /// Counts nested Enter calls; Busy stays true until each Enter has been matched by a Dispose.
    /// Enter returns the same instance, so disposing each result undoes one count, and extra
    /// Dispose calls never take it below zero.
    /// </summary>
    protected class ReentrancyBlocker : IDisposable
    {
      private int refcount = 0;

      public ReentrancyBlocker()
      {
      }

      public IDisposable Enter()
      {
        ++refcount;
        return this;
      }
      public void Dispose()
      {
        if (refcount>0)
          --refcount;
      }
      public bool Busy
      {
        get { return refcount > 0; }
      }
    }

    protected IDisposable BlockReentrancy()
    {
      return _reentrancyBlocker.Enter();
    }

    /// <summary>
    /// Throws while a collection-changed handler is running on this instance.
    /// </summary>
    protected void CheckReentrancy()
    {
      if( _reentrancyBlocker.Busy )
         throw new System.InvalidOperationException("Cannot modify the collection while reentrancy is blocked.");
    }


    /// <summary>
    /// One blocker is shared by the whole instance, so nested notifications on the same list all
    /// count against it.
    /// </summary>
    [NoAutoInitialize]
    protected ReentrancyBlocker _reentrancyBlocker = new ReentrancyBlocker();
    public ObservableList()
    {
      _list = new List<T>();
    }
    public ObservableList(int capacity)
    {
      _list = new List<T>(capacity);
    }
    public ObservableList(IEnumerable<T> collection)
    {
      _list = new List<T>(collection);
    }

    public IEnumerator<T> GetEnumerator()
    {
      return (IEnumerator<T>)_list.GetEnumerator();
    }

    /// <summary>
    /// The new item's index is the count before adding, e.g. 3 for a list of three items; handlers
    /// see the list already updated.
    /// </summary>
    public void Add(T item)
    {
      CheckReentrancy();
      var index = _list.Count;
      _list.Add(item);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, item, index));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    /// <summary>
    /// An empty list returns at once with no events. Otherwise the items are copied first because
    /// the event reports them after the list is emptied; this Remove event carries no index.
    /// </summary>
    public void Clear()
    {
      if( _list.Count == 0 )
        return ;
      CheckReentrancy();
      var oldItems = _list.ToArray();
      _list.Clear();
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, oldItems));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    public bool Contains(T item)
    {
      return _list.Contains(item);
    }
    public void CopyTo(T[] array, int arrayIndex)
    {
      _list.CopyTo(array, arrayIndex);
    }
    /// <summary>
    /// Finds the first equal item and delegates to RemoveAt, which raises the events; returns false
    /// with no event when nothing matches.
    /// </summary>
    public bool Remove(T item)
    {
      CheckReentrancy();
      var ix = this.IndexOf(item);
      if (-1!=ix)
      {
        this.RemoveAt(ix);
        return true;
      }
      return false;
    }
    public int Count
    {
      get { return _list.Count; }
    }
    public bool IsReadOnly
    {
      get { return (_list as IList).IsReadOnly; }
    }
    public int IndexOf(T item)
    {
      return _list.IndexOf(item);
    }
    public void Insert(int index, T item)
    {
      CheckReentrancy();
      _list.Insert(index, item);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, item, index));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    /// <summary>
    /// The old item is read before removal so the Remove event can report it along with its former
    /// index.
    /// </summary>
    public void RemoveAt(int index)
    {
      CheckReentrancy();
      var oldItem = this[index];
      _list.RemoveAt(index);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, oldItem, index));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    public virtual T this[int index]
    {
      get { return _list[index]; }
      // Assigning a value equal to the current one by EqualityComparer<T>.Default does nothing. A
      // real change raises Replace with the new and old items but no index, and only "Item[]" is
      // announced since Count stays the same.
      set
      {
        CheckReentrancy();
        var oldItem = _list[index];
        if( !EqualityComparer<T>.Default.Equals(value, oldItem) )
        {
          _list[index] = value;
          FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Replace, value, oldItem));
          FirePropertyChangedEvent( this, new PropertyChangedEventArgs("Item[]") );
        }
      }
    }
    /// <summary>
    /// Accepts any T, and null only when T is a reference type; checked before the non-generic
    /// members cast to T.
    /// </summary>
    private bool IsValidObjectOfTypeT(object o)
    {
      return (o is T) || (o == null && !typeof(T).IsValueType);
    }
    private string GetTypeExceptionString(object o)
    {
      return string.Format(
        "The value {0} is not of type {1} and cannot be used with this generic collection.",
        o.ToString(),
        typeof(T).ToString());
    }

    #region ICollection implementation
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
      return (_list as System.Collections.IEnumerable).GetEnumerator();
    }
    public void CopyTo(Array array, int index)
    {
      (_list as ICollection).CopyTo(array, index);
    }

    public bool IsSynchronized
    {
      get { return (_list as ICollection).IsSynchronized; }
    }

    public object SyncRoot
    {
      get { return (_list as ICollection).SyncRoot; }
    }
    #endregion

    #region IList implementation
    public int Add(object value)
    {
      if (!IsValidObjectOfTypeT(value))
        throw new ArgumentException(GetTypeExceptionString(value),"value");

      Add((T)value);
      // The generic Add appends, so the new item's position is the last index.
      return Count - 1;
    }

    public bool Contains(object value)
    {
      return (_list as IList).Contains(value);
    }

    public int IndexOf(object value)
    {
      return (_list as IList).IndexOf(value);
    }

    public void Insert(int index, object value)
    {
      if (!IsValidObjectOfTypeT(value))
        throw new ArgumentException(GetTypeExceptionString(value), "value");

      Insert(index, (T)value);
    }

    public void Remove(object value)
    {
      if (!IsValidObjectOfTypeT(value))
        throw new ArgumentException(GetTypeExceptionString(value), "value");

      Remove((T)value);
    }

    public bool IsFixedSize
    {
      get { return (_list as IList).IsFixedSize; }
    }

    object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        if (!IsValidObjectOfTypeT(value))
          throw new ArgumentException(GetTypeExceptionString(value), "value");

        this[index] = (T)value;
      }
    }
    #endregion

    /// <summary>
    /// Sorts in place and reports a Sort action with no items; Count is unchanged, so only "Item[]"
    /// is announced.
    /// </summary>
    public void Sort( IComparer<T>  comparer = null)
    {
      CheckReentrancy();
      _list.Sort(comparer);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Sort));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    /// <summary>
    /// Same events as the IComparer overload, with a Comparison delegate for the ordering.
    /// </summary>
    public void Sort(Comparison<T> comparer = null)
    {
      CheckReentrancy();
      _list.Sort(comparer);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Sort));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    /// <summary>
    /// Raises a Remove event for the old items, only if there were any, and then one Add event for
    /// the new ones.
    /// </summary>
    public void ClearAndAddRange(IEnumerable<T> collection)
    {
      CheckReentrancy();
      Clear();
      AddRange(collection);
    }
    public void AddRange(IEnumerable<T> collection)
    {
      CheckReentrancy();
      var index = _list.Count;
      // The source is turned into an IList once, so it is enumerated a single time and its count
      // is known. An empty source changes nothing and raises no events. One Add event covers the
      // whole block from the old count, e.g. adding two items to a list of five reports index 5.
      var list = collection as IList ?? new List<T>(collection);
      if (list.Count > 0)
      {
        _list.AddRange((IEnumerable<T>)list);
        FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, list, index));
        FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
        FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
      }
    }
    public void InsertRange(int index, IEnumerable<T> collection)
    {
      CheckReentrancy();
      var list = collection as IList ?? new List<T>(collection);
      // Inserts before checking the count; an empty source leaves the list as it was and raises
      // nothing, otherwise one Add event reports the block at the insertion index.
      _list.InsertRange(index, (IEnumerable<T>)list);
      if (list.Count > 0)
      {
        FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, list, index));
        FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
        FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
      }
    }
    public void RemoveRange(int index, int count)
    {
      CheckReentrancy();
      // Copies the items to be removed first, e.g. index 2 and count 3 collect items 2, 3 and 4;
      // an out-of-range span throws in the copy loop before anything is removed.
      var oldItems = new List<T>(count);
      int ix = index;
      for( int ix2=0; ix2 < count; ix2++, ix++ )
        oldItems.Add( _list[ix] );
      _list.RemoveRange(index, count);
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, oldItems, index));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
    }
    public int RemoveAll(Predicate<T> match)
    {
      CheckReentrancy();
      var retval = 0;
      var oldItems = new List<T>();
      // FindAll snapshots the matches first, so the list is not changed while it is being
      // enumerated. Each match is removed by its first equal occurrence, so every duplicate in the
      // snapshot removes one copy. One Remove event without an index lists the removed items, and
      // their count is returned.
      foreach (var item in _list.FindAll(match))
      {
        CheckReentrancy();
        if (_list.Remove(item))
        {
          oldItems.Add(item);
          retval++;
        }
      }
      FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, oldItems));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
      FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
      return retval;
    }
    public T Find(Predicate<T> match)
    {
      return _list.Find(match);
    }

    /// <summary>
    /// The list passes itself as sender.
    /// </summary>
    public event EventHandler<ObservableCollectionChangedEventArgs> ObservableCollectionChanged;
    protected virtual void FireCollectionChangedEvent(object sender, ObservableCollectionChangedEventArgs e)
    {
      if (ObservableCollectionChanged != null)
      {
        // The using block releases the blocker even if a handler throws.
        using (BlockReentrancy())
        {
          ObservableCollectionChanged(sender, e);
        }
      }
    }


    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Not wrapped in BlockReentrancy, so PropertyChanged handlers are not stopped by
    /// CheckReentrancy.
    /// </summary>
    protected virtual void FirePropertyChangedEvent(object sender, PropertyChangedEventArgs e)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(sender, e);
      }
    }

    public T[] ToArray() => _list.ToArray();

  }
}

using FenleLio.Framework;

namespace FenleLio.Math;
/// <summary>
/// A list of ChannelDescriptors that describes channel records.
/// This descriptor is a descendant of IRecord, therefore its first
/// object, as is the case for records, is an optional integer
/// that indicates the length of an array. Subsequent channel descriptors
/// are included after this element to describe the array components.
///
/// See IPersistable documentation for discussion of the locking convention.
/// </summary>
public class RecordDescriptor : PersistableBase, IRecordDescriptor
{
    /// <summary>
    /// Always sets the _channelDescriptors collection to an empty list.
    /// </summary>
    public RecordDescriptor()
    {
        _channelDescriptors = new List<IVariableDescriptor>();
    }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaiseNotifyPersistablePropertyChanged("Name");
        }
    }

    /// <summary>
    /// Searches for an element that matches the conditions defined by specified predicate
    /// </summary>
    /// <remarks>
    /// This method is implemented under the assumption that match will not modify the collection which would cause a deadlock.
    /// </remarks>
    /// <param name="match">The predicate</param>
    /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by the specified predicate</returns>
    public int FindIndex(Predicate<IVariableDescriptor> match)
    {
        // The predicate runs while the lock is held, so it must not call back into this descriptor
        // from another thread or change the list.
        lock (_channelDescriptors)
        {
            return _channelDescriptors.FindIndex(match);
        }
    }

    /// <summary>
    /// Returns all elements in the collection that match the given predicate
    /// </summary>
    /// <remarks>
    /// This method is implemented under the assumption that match will not modify the collection which would cause a deadlock.
    /// </remarks>
    /// <param name="match">The predicate</param>
    /// <returns>A subset of all elements</returns>
    public virtual IEnumerable<IVariableDescriptor> FindAll(Predicate<IVariableDescriptor> match)
    {
        lock (_channelDescriptors)
        {
            // Returns a new list, so the result stays valid after the lock is released.
            return _channelDescriptors.FindAll(match);
        }
    }

    #region ICollection<IVariableDescriptor> Members

    public int IndexOf(IVariableDescriptor item)
    {
        lock (_channelDescriptors)
            return _channelDescriptors.IndexOf(item);
    }

    public void Insert(int index, IVariableDescriptor item)
    {
        lock (_channelDescriptors)
            _channelDescriptors.Insert(index, item);

        // Notifications are raised outside the lock so handlers that read this descriptor cannot
        // deadlock on it.
        RaiseNotifyPersistableStateChanged();
    }

    public void RemoveAt(int index)
    {
        lock (_channelDescriptors)
            _channelDescriptors.RemoveAt(index);

        RaiseNotifyPersistableStateChanged();
    }

    public IVariableDescriptor this[int index]
    {
        get
        {
            lock (_channelDescriptors)
                return _channelDescriptors[index];
        }

        set
        {
            lock (_channelDescriptors)
                _channelDescriptors[index] = value;

            RaiseNotifyPersistableStateChanged();
        }
    }

    public void Add(IVariableDescriptor item)
    {
        lock (_channelDescriptors)
            _channelDescriptors.Add(item);

        RaiseNotifyPersistableStateChanged();
    }

    public void Clear()
    {
        lock (_channelDescriptors)
            _channelDescriptors.Clear();

        RaiseNotifyPersistableStateChanged();
    }

    public bool Contains(IVariableDescriptor item)
    {
        lock (_channelDescriptors)
            return _channelDescriptors.Contains(item);
    }

    public void CopyTo(IVariableDescriptor[] array, int arrayIndex)
    {
        lock (_channelDescriptors)
            _channelDescriptors.CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get
        {
            lock (_channelDescriptors)
                return _channelDescriptors.Count;
        }
    }

    public bool IsReadOnly => false;

    public bool Remove(IVariableDescriptor item)
    {
        bool removed;
        lock (_channelDescriptors)
            removed = _channelDescriptors.Remove(item);

        if (removed)
            RaiseNotifyPersistableStateChanged();

        return removed;
    }

    public IEnumerator<IVariableDescriptor> GetEnumerator()
    {
        // The lock covers only creating the enumerator; enumeration itself runs unlocked and fails
        // if the list changes meanwhile.
        lock (_channelDescriptors)
            return _channelDescriptors.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        lock (_channelDescriptors)
            return _channelDescriptors.GetEnumerator();
    }

    #endregion

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        string val = string.Empty;
        if (reader.ReadValue("name", out val))
        {
            _name = val;
        }
    }


    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
        base.DeserializeCompoundTypeMembers(reader);

        IList<IVariableDescriptor> temp = new List<IVariableDescriptor>();

        // The list is replaced only when the collection was read, and the swap happens under the
        // lock so readers never see a partial list.
        if (SerializationHelper.ReadGenericCollection(reader, "ChannelDescriptors", temp))
        {
            lock (_channelDescriptors)
            {
                _channelDescriptors.Clear();
                _channelDescriptors.AddRange(temp);
            }
        }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValue("name", _name);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
        base.SerializeCompoundTypeMembers(writer);

        // Held while writing so the list cannot change mid-serialization.
        lock (_channelDescriptors)
        {
            SerializationHelper.WriteGenericCollection(writer, "ChannelDescriptors", _channelDescriptors);
        }
    }


    /// <summary>
    /// The list of ChannelDescriptors.
    /// </summary>
    private List<IVariableDescriptor> _channelDescriptors;

    private string _name = "";
    #region ICollection Members

    public void CopyTo(Array array, int index)
    {
        // SyncRoot of the list is a different object from the list itself, so this does not
        // exclude the members that lock _channelDescriptors.
        lock (SyncRoot)
            foreach (IVariableDescriptor item in _channelDescriptors)
                array.SetValue(item, index++);
    }

    public bool IsSynchronized => true;

    public object SyncRoot => ((System.Collections.ICollection)_channelDescriptors).SyncRoot;
    #endregion
}

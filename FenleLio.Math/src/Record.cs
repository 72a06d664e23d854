using FenleLio.Framework;

namespace FenleLio.Math;
/// <summary>
/// A read-only fixed-length list of doubles that represents the result of
/// a calibration request.
/// </summary>
public class Record : PersistableBase, FenleLio.Math.IRecord<double>
{
    protected List<double> _channels;

    /// <summary>
    /// Constructor, which creates an empty record.
    /// </summary>
    public Record()
    {
        _channels = new List<double>();
    }

    /// <summary>
    /// Constructor, which specifies the record values.
    /// </summary>
    public Record(IEnumerable<double> data)
    {
        _channels = new List<double>(data);
    }

    /// <summary>
    /// Returns the index of a specified item.
    /// </summary>
    /// <param name="item">
    /// The item to look for.
    /// </param>
    /// <returns>
    /// If the specified item is found the method returns its index in the record;
    /// otherwise it returns -1.
    /// </returns>
    public int IndexOf(double item)
    {
        return _channels.IndexOf(item);
    }

    /// <summary>
    /// Alaways throws NotImplementedException.
    /// </summary>
    public void Insert(int index, double item)
    {
        throw new NotImplementedException("The method or operation is not implemented.");
    }

    /// <summary>
    /// Alaways throws NotImplementedException.
    /// </summary>
    public void RemoveAt(int index)
    {
        throw new NotImplementedException("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns the item at the specified position in the record.
    /// </summary>
    public double this[int index]
    {
        get => _channels[index];

        set
        {
            // Only existing slots can be set; the setter never grows the record.
            if (_channels.Count > index)
            {
                _channels[index] = value;
                RaiseNotifyPersistableStateChanged();
            }
            else
            {
                throw new ArgumentOutOfRangeException("index", "Index out of range.");
            }
        }
    }

    /// <summary>
    /// Returns the item at the specified position in the record.
    /// </summary>
    object IRecord.this[int index] => this[index];

    /// <summary>
    /// Appends an item to the record.
    /// </summary>
    public void Add(double item)
    {
        _channels.Add(item);
        RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Alaways throws NotImplementedException.
    /// </summary>
    public void Clear()
    {
        throw new NotImplementedException("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns true if the specified item is found.
    /// </summary>
    public bool Contains(double item)
    {
        return _channels.Contains(item);
    }

    /// <summary>
    /// Copies the record, starting at the specified element of the destination array.
    /// </summary>
    /// <param name="array"> The destination array.</param>
    /// <param name="arrayIndex">Then element to start at in the destination</param>
    public void CopyTo(double[] array, int arrayIndex)
    {
        _channels.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// The number of elements in the record list.
    /// </summary>
    public int Count => _channels.Count;

    /// <summary>
    /// Always returns true.
    /// </summary>
    public bool IsReadOnly => true;

    /// <summary>
    /// Alaways throws NotImplementedException.
    /// </summary>
    public bool Remove(double item)
    {
        throw new NotImplementedException("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns an enumerator for the record.
    /// </summary>
    public IEnumerator<double> GetEnumerator()
    {
        return _channels.GetEnumerator();
    }

    /// <summary>
    /// Returns an IEnumerator interface to the record.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _channels.GetEnumerator();

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        List<double> values = new List<double>();

        // asignment should be after complete reading to ensure correct memory barrier logic
        if (reader.ReadValueCollection("channelValues", values))
        {
            _channels = values;
        }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValueCollection("channelValues", _channels);
    }
    #region ICollection Members

    /// <summary>
    /// Copies boxed values one by one while holding the list's SyncRoot; the destination must hold
    /// Count elements from index on.
    /// </summary>
    public void CopyTo(Array array, int index)
    {
        lock (SyncRoot)
            foreach (double item in _channels)
                array.SetValue(item, index++);
    }

    /// <summary>
    /// Reports synchronized, but only this CopyTo takes the SyncRoot lock; the other members do not
    /// lock.
    /// </summary>
    public bool IsSynchronized => true;

    public object SyncRoot => ((System.Collections.ICollection)_channels).SyncRoot;
    #endregion
}

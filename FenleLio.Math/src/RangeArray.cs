/*
 * Holds a fixed-length vector of doubles that serves as its own control-point range type. Add and
 * ScalarMultiply never change this instance; they copy it and change the copy. Writing through the
 * indexer raises a state-changed notification. The values are persisted as one collection under
 * the key "values".
 */
using FenleLio.Framework;

namespace FenleLio.Math;
//*************************************************************************
//*************************************************************************
public class RangeArray : PersistableBase, IControlPoint<RangeArray>
{
    //*************************************************************************
    //*************************************************************************
    public RangeArray()
    {
        _array = new List<double>();
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray(int dimension)
    {
        // Capacity alone leaves Count at zero, so the list is also filled with zeros to make
        // Dimension equal the requested size.
        _array = new List<double>(dimension);
        for (int i = 0; i < dimension; ++i)
            _array.Add(0.0);
    }

    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray(IEnumerable<double> initialValues)
    {
        _array = new List<double>(initialValues);
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray(RangeArray other)
    {
        // The list is copied, so a later change to either instance does not show in the other.
        _array = new List<double>(other._array);
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public int Dimension => _array.Count;

    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public double this[int index]
    {
        get => _array[index];

        // Each write raises a state-changed notification, and so does each element changed by
        // ScalarMultiply or Add on their copies.
        set
        {
            _array[index] = value;
            RaiseNotifyPersistableStateChanged();
        }
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public void SetCanonical(IEnumerable<double> values)
    {
        using IEnumerator<double> enumerator = values.GetEnumerator();
        // Copies only as many values as both sides have: with three stored values and input {1, 2}
        // the result is [1, 2, old third value], and extra input values are ignored. It writes the
        // list directly, so no state-changed notification is raised.
        int i = 0;

        for (; i < _array.Count && enumerator.MoveNext(); ++i)
        {
            _array[i] = enumerator.Current;
        }
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray ScalarMultiply(double scale)
    {
        // Works on a copy, so this instance is unchanged; for example [1, 2] scaled by 3 gives a
        // new array [3, 6].
        RangeArray result = new RangeArray(this);
        for (int i = 0; i < result.Dimension; ++i)
            result[i] *= scale;
        return result;
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray Add(RangeArray other)
    {
        RangeArray result = new RangeArray(this);
        // The loop runs over this array's dimension, so other must have at least as many elements
        // or its indexer throws; [1, 2] plus [10, 20, 30] gives [11, 22].
        for (int i = 0; i < result.Dimension; ++i)
            result[i] += other[i];
        return result;
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public IList<double> GetRangeValues() => new List<double>(_array);

    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public RangeArray SetRangeValues(IList<double> range)
    {
        // An empty array accepts a range of any length, which is what lets a default-constructed
        // instance take any range; a non-empty one demands an equal length. The result is a new
        // array and this one is not changed.
        if (Dimension != 0 && range.Count != Dimension)
        {
            throw new ArgumentException(
                "Length of range array does not match the existing dimension");
        }
        return new RangeArray(range);
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValueCollection("values", _array);
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        IList<double> temp = new List<double>();

        // Values are read into a temporary list first and only replace the current ones when the
        // read succeeds, so a failed read leaves the existing values in place.
        if (reader.ReadValueCollection("values", temp))
        {
            _array.Clear();

            _array.AddRange(temp);
        }
    }
    //*************************************************************************

    private List<double> _array;
}
//*************************************************************************
//*************************************************************************

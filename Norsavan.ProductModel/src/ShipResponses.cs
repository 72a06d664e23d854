/*
 * Holds a ship's RAO data sets in one list, with heading, speed and frequency grid lists copied
 * from the source collection and two dictionaries of derived response collections keyed by a
 * point. Data enters through the constructors, Read or Add. The indexer, RAODataSets and CopyTo
 * hand out the stored instances, while enumeration yields copies and RAOsets converts each set
 * into a separate ResponseAmplitudeOperator. Filter builds a subset that shares the grid lists
 * with this instance. Nothing here fills the derived dictionaries; callers reach them through the
 * DerivedAbsolute and DerivedRelative properties.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using Norsavan.ProductModel;
using FenleLio.Geometry;

namespace Norsavan.ProductModel;

/// <summary>
/// Holds RAO data sets over the speed, heading and frequency grid, plus derived sets keyed by a
/// point.
/// </summary>
public class ShipResponses<RAOResultType> : ICollection<RAOResultType>, IEnumerable<RAOResultType>
    where RAOResultType : RAODataSet, IEquatable<RAOResultType>, IDifferentiableRAO<RAOResultType>, ICopyable<RAOResultType>, new()
{
    #region Private Data Members

    private IList<RAOResultType> _raoDataSets;

    /// <summary>
    /// Both derived dictionaries start empty, and Filter does not carry them over, so a filtered
    /// subset starts with none.
    /// </summary>
    private IDictionary<Vector3DVal, ShipResponses<RAOResultType>> _derivedAbsolute;
    private IDictionary<Vector3DVal, ShipResponses<RAOResultType>> _derivedRelative;
    private IList<double> _headings;
    private IList<double> _speeds;
    private IList<double> _frequencies;

    #endregion

    #region Construction and Destruction

    public ShipResponses()
    {
        _derivedRelative = new Dictionary<Vector3DVal, ShipResponses<RAOResultType>>();
        _derivedAbsolute = new Dictionary<Vector3DVal, ShipResponses<RAOResultType>>();
        _raoDataSets = new List<RAOResultType>();
    }

    public ShipResponses(IRAODataSets raoDataSets)
        : this()
    {
        Read(raoDataSets);

        // Read already sets these lists, so they are simply rebuilt from the same source.
        _headings = new List<double>(raoDataSets.Headings);
        _speeds = new List<double>(raoDataSets.Speeds);
        _frequencies = new List<double>(raoDataSets.WaveFrequencies);
    }

    /// <summary>
    /// The grid lists stay null with this constructor.
    /// </summary>
    public ShipResponses(IEnumerable<RAOResultType> raoDataSets)
        : this()
    {
        foreach (RAOResultType iRAO in raoDataSets)
        {
            _raoDataSets.Add(iRAO);
        }
    }

    /// <summary>
    /// Appends to any sets already held rather than replacing them, so reading twice stores every
    /// set twice, while the grid lists are replaced by the latest source. The foreach casts each
    /// element to RAOResultType, so an element of another type throws InvalidCastException.
    /// </summary>
    public void Read(IRAODataSets raoDataSets)
    {
        foreach (RAOResultType iRAO in raoDataSets)
        {
            _raoDataSets.Add(iRAO);
        }

        _headings = new List<double>(raoDataSets.Headings);
        _speeds = new List<double>(raoDataSets.Speeds);
        _frequencies = new List<double>(raoDataSets.WaveFrequencies);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the stored instance rather than a copy, so edits made through it change this
    /// collection, unlike items from enumeration.
    /// </summary>
    public RAOResultType this[int i]
    {
        get
        {
            return _raoDataSets[i];
        }
    }

    public IList<double> Headings
    {
        get { return _headings; }
    }

    public IList<double> Speeds
    {
        get { return _speeds; }
    }

    public IList<double> Frequencies
    {
        get { return _frequencies; }
    }


    public IDictionary<Vector3DVal, ShipResponses<RAOResultType>> DerivedAbsolute
    {
        get { return _derivedAbsolute; }
    }

    public IDictionary<Vector3DVal, ShipResponses<RAOResultType>> DerivedRelative
    {
        get { return _derivedRelative; }
    }

    #endregion

    #region ICollection<RAOResultType> Members

    public int Count
    {
        get { return _raoDataSets.Count; }
    }

    public IList<RAOResultType> RAODataSets
    {
        // A new list each time, though the data sets it holds are shared.
        get { return new List<RAOResultType>(_raoDataSets); }
    }

    public IList<ResponseAmplitudeOperator> RAOsets
    {
        get
        {
            IList<ResponseAmplitudeOperator> temp = new List<ResponseAmplitudeOperator>();
            // Builds a new operator for each set on every access, so repeated reads redo the whole
            // conversion.
            foreach (RAOResultType iRAO in _raoDataSets)
            {
                temp.Add(new ResponseAmplitudeOperator((RAODataSet)iRAO));
            }

            return temp;
        }
    }


    public void Add(RAOResultType item)
    {
        _raoDataSets.Add(item);
    }

    public void Clear()
    {
        _raoDataSets.Clear();
    }

    /// <summary>
    /// Compares through the RAODataSet-typed Equals, while Remove uses the list's default comparer,
    /// which goes through IEquatable&lt;RAOResultType&gt;.
    /// </summary>
    public bool Contains(RAOResultType item)
    {
        foreach (RAOResultType dataPoint in _raoDataSets)
        {
            if (((RAODataSet)dataPoint).Equals((RAODataSet)item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An index outside 0..Count−1 throws from the list indexer. The selected data sets are the
    /// same instances as here, not copies.
    /// </summary>
    public ShipResponses<RAOResultType> Filter(IList<int> filterlist)
    {
        var temp = new ShipResponses<RAOResultType>();
        // The grid lists are shared by reference with the filtered copy, not duplicated.
        temp._frequencies = _frequencies;
        temp._speeds = _speeds;
        temp._headings = _headings;

        foreach (var itrIdx in filterlist)
        {
            // Indices are used as given, so duplicates add the same data set twice.
            temp.Add(this[itrIdx]);
        }

        return temp;
    }

    void ICollection<RAOResultType>.Add(RAOResultType item)
    {
        Add(item);
    }

    void ICollection<RAOResultType>.Clear()
    {
        Clear();
    }

    bool ICollection<RAOResultType>.Contains(RAOResultType item)
    {
        return Contains(item);
    }

    void ICollection<RAOResultType>.CopyTo(RAOResultType[] array, int arrayIndex)
    {
        // Copies the stored references, whereas enumeration hands out copies.
        _raoDataSets.CopyTo(array, arrayIndex);
    }

    int ICollection<RAOResultType>.Count
    {
        get { return Count; }
    }

    bool ICollection<RAOResultType>.IsReadOnly
    {
        get { return false; }
    }

    bool ICollection<RAOResultType>.Remove(RAOResultType item)
    {
        return _raoDataSets.Remove(item) ? true : false;
    }

    #endregion

    #region IEnumerable<RAOResultType> Members

    IEnumerator<RAOResultType> IEnumerable<RAOResultType>.GetEnumerator()
    {
        // Each item is a fresh copy, so items kept from an earlier step stay as they were.
        for (int i = 0; i < Count; i++)
        {
            // The new() constraint allows an empty instance to be created, and Copy then fills it
            // from the stored set. Count is read on every pass, so sets added during enumeration
            // are also visited.
            var temp = new RAOResultType();
            temp.Copy(this[i]);
            yield return temp;
        }
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Delegates to the generic enumerator, so non-generic callers also receive copies.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<RAOResultType>)this).GetEnumerator();
    }

    #endregion
}

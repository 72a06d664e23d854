using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Math;
using System.ComponentModel;
using System.IO;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// This class holds an experimental open water KT/KQ data set for a fixed pitch propeller.
  /// Interpolation is implemented as b-splines of a specified order.
  /// </summary>
  public class KtKqInterpolation : PersistableBase, System.Collections.Generic.IDictionary<double, KtKqPair>
  {
    /// <summary>
    /// This is the sorted dictionary of data over which we do the interpolation. The key is the advance ratio
    /// and the value is a pair of kt,kq values at that advance ratio.
    /// </summary>
    SortedDictionary<double, KtKqPair> _data;

    /// <summary>
    /// True when any operation has been performed that would make recomputing the splines appropropriate.
    /// </summary>
    bool _dataChanged;

    /// <summary>
    /// Cached splines, rebuilt lazily when the data changes or a different degree is requested.
    /// </summary>
    BSpline1p<ValueControlPoint> _kqs;
    BSpline1p<ValueControlPoint> _kts;
    BSpline1p<ValueControlPoint> _advances;

    public KtKqInterpolation()
    {
      _data = new SortedDictionary<double, KtKqPair>();
      _dataChanged = false;
    }

    public KtKqInterpolation(Dictionary<double, KtKqPair> data)
    {
      _data = new SortedDictionary<double, KtKqPair>();
      foreach (var pair in data)
      {
        Add(pair);
      }
      _dataChanged = true;
    }

    /// <summary>
    /// Out-of-range J is clamped to the spline range, so results beyond the data hold the end value
    /// instead of extrapolating. Returns 0 when no spline or evaluation result is available.
    /// </summary>
    public double InterpolateKq(int degree,  double J)
    {
      double result = 0;
      // A data change rebuilds all three splines at once, so after one interpolation call the
      // other two caches are current for that degree too.
      if (_dataChanged)
      {
        _kqs = BuildKqBSpline(degree);
        _kts = BuildKtBSpline(degree);
        _advances = BuildAdvanceBSpline(degree);
        _dataChanged = false;
      }
      // A different degree rebuilds only this spline; the other cached splines keep their own
      // degree.
      if ((_kqs == null) || (degree != _kqs.Degree))
        _kqs = BuildKqBSpline(degree);
      if (_kqs != null)
      {
        var vcp = _kqs.Evaluate(_kqs.Range.ClampValue(J), true);
        if (vcp != null)
          result = vcp.Value;
      }

      return result;
    }

    public double InterpolateKt(int degree, double J)
    {
      double result = 0;
      if (_dataChanged)
      {
        _kqs = BuildKqBSpline(degree);
        _kts = BuildKtBSpline(degree);
        _advances = BuildAdvanceBSpline(degree);
        _dataChanged = false;
      }
      if ((_kts == null) || (degree != _kts.Degree))
        _kts = BuildKtBSpline(degree);
      if (_kts != null)
      {
        var vcp = _kts.Evaluate(_kts.Range.ClampValue(J), true);
        if (vcp != null)
          result = vcp.Value;
      }

      return result;
    }

    /// <summary>
    /// Inverse lookup: uses Kt as the parameter and returns the advance ratio.
    /// </summary>
    public double InterpolateJ(int degree, double kt)
    {
      double result = 0;
      if (_dataChanged)
      {
        _kqs = BuildKqBSpline(degree);
        _kts = BuildKtBSpline(degree);
        _advances = BuildAdvanceBSpline(degree);
        _dataChanged = false;
      }
      if ((_advances == null) || (degree != _advances.Degree))
        _advances = BuildAdvanceBSpline(degree);
      if (_advances != null)
      {
        var vcp = _advances.Evaluate(_advances.Range.ClampValue(kt), true);
        if (vcp != null)
          result = vcp.Value;
      }

      return result;
    }

    /// <summary>
    /// Keys and values are reversed together so the Kt parameters run in increasing order, which
    /// holds only when Kt falls as J rises. For example, J 0.2, 0.4, 0.6 with Kt 0.30, 0.22, 0.12
    /// become parameters 0.12, 0.22, 0.30 with values 0.6, 0.4, 0.2.
    /// </summary>
    internal BSpline1p<ValueControlPoint> BuildAdvanceBSpline(int degree)
    {
      var columnValues = new List<ValueControlPoint>();
      var rowValues = new List<double>();
      foreach (var row in this.Keys)
      {
        // The rows are actually the values we want interpolated.
        columnValues.Add(new ValueControlPoint(row));
      }
      foreach (var col in Values)
      {
        // The columns are the things we control the interpolation with.
        rowValues.Add(col.Kt);
      }
      columnValues.Reverse();
      rowValues.Reverse();
      // Build the requisite spline.
      return new BSpline1p<ValueControlPoint>(degree, rowValues, columnValues);
    }

    internal BSpline1p<ValueControlPoint> BuildKtBSpline(int degree)
    {
      var rowValues = new double[Keys.Count]; // we just need the keys here, we don't need the values, because they're all KtKqPair objects.

      var columnValues = new List<ValueControlPoint>();
      // We want the kts, not the keys.
      foreach (var val in Values)
      {
        columnValues.Add(new ValueControlPoint(val.Kt));
      }

      // Keys come back in ascending order from the sorted dictionary, so the parameters line up
      // with the Kt values collected from Values.
      Keys.CopyTo(rowValues, 0);
      // Build the requisite spline.
      return new BSpline1p<ValueControlPoint>(degree, rowValues, columnValues);
    }

    internal BSpline1p<ValueControlPoint> BuildKqBSpline(int degree)
    {
      var rowValues = new double[Keys.Count]; // we just need the keys here, we don't need the values, because they're all KtKqPair objects.
      var columnValues = new List<ValueControlPoint>();
      foreach (var val in Values)
      {
        columnValues.Add(new ValueControlPoint(val.Kq));
      }

      Keys.CopyTo(rowValues, 0);
      // Build the requisite spline.
      return new BSpline1p<ValueControlPoint>(degree, rowValues, columnValues);
    }

    #region IDictionary<double,KtKqPair> Members

    public void Add(double j, double kt, double kq)
    {
      // Throws on a duplicate advance ratio, like the dictionary Add.
      _data.Add(j, new KtKqPair(kt, kq));
      _dataChanged = true;
      RaiseNotifyPersistableStateChanged();
    }

    public void Add(double key, KtKqPair value)
    {
      _data.Add(key, value);
      _dataChanged = true;
      RaiseNotifyPersistableStateChanged();
    }

    public bool ContainsKey(double key)
    {
      return _data.ContainsKey(key);
    }

    public ICollection<double> Keys
    {
      get { return _data.Keys; }
    }

    public bool Remove(double key)
    {
      var result = _data.Remove(key);
      if (result)
      {
        _dataChanged = true;
        RaiseNotifyPersistableStateChanged();
      }

      return result;
    }

    public bool TryGetValue(double key, out KtKqPair value)
    {
      return _data.TryGetValue(key, out value);
    }

    public ICollection<KtKqPair> Values
    {
      get { return _data.Values; }
    }

    public KtKqPair this[double key]
    {
      get
      {
        return _data[key];
      }
      set
      {
        // The indexer adds or replaces the entry, so unlike Add a duplicate key is not an error.
        _data[key] = value;
        _dataChanged = true;
        RaiseNotifyPersistableStateChanged();
      }
    }

    #endregion

    #region ICollection<KeyValuePair<double,KtKqPair>> Members

    public void Add(KeyValuePair<double, KtKqPair> item)
    {
      ((ICollection<KeyValuePair<double, KtKqPair>>)_data).Add(item);
      _dataChanged = true;
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Drops the cached splines without setting the change flag. Because the caches are null, the
    /// next interpolation call rebuilds them from whatever data exists then.
    /// </summary>
    public void Clear()
    {
      ((ICollection<KeyValuePair<double, KtKqPair>>)_data).Clear();

      _kqs = null;
      _kts = null;
      _advances = null;
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Matches on key only, so an item with the same J but different coefficients still counts as
    /// contained.
    /// </summary>
    public bool Contains(KeyValuePair<double, KtKqPair> item)
    {
      return _data.ContainsKey(item.Key);
    }

    public void CopyTo(KeyValuePair<double, KtKqPair>[] array, int arrayIndex)
    {
      ((ICollection<KeyValuePair<double, KtKqPair>>)_data).CopyTo(array, arrayIndex);
    }

    public int Count
    {
      get { return ((ICollection<KeyValuePair<double, KtKqPair>>)_data).Count; }
    }

    public bool IsReadOnly
    {
      get { return ((ICollection<KeyValuePair<double, KtKqPair>>)_data).IsReadOnly; }
    }

    /// <summary>
    /// Removes by key and ignores the value in the item.
    /// </summary>
    public bool Remove(KeyValuePair<double, KtKqPair> item)
    {
      var result = _data.Remove(item.Key);
      if (result)
      {
        _dataChanged = true;
        RaiseNotifyPersistableStateChanged();
      }

      return result;
    }

    #endregion

    #region IEnumerable<KeyValuePair<double,KtKqPair>> Members

    public IEnumerator<KeyValuePair<double, KtKqPair>> GetEnumerator()
    {
      return ((IEnumerable<KeyValuePair<double, KtKqPair>>)_data).GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _data.GetEnumerator();
    }

    #endregion

    #region IPersistable members

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      // No simple type members.
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      IDictionary<double, KtKqPair> data = new SortedDictionary<double, KtKqPair>();
      // The only compound type member is the data which is a generic dictionary.
      if (SerializationHelper.ReadGenericDictionary(reader, "Data", data))
      {
        // Data is replaced only when the read succeeds; the splines are rebuilt after
        // PostDeserialize sets the change flag.
        _data = new SortedDictionary<double, KtKqPair>(data);
      }
    }

    public override void PostDeserialize()
    {
      base.PostDeserialize();
      _dataChanged = true;
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      // No simple type memebers.
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      // The only compound type member is the data which is a generic dictionary.
      SerializationHelper.WriteGenericDictionary(writer, "Data", _data);
    }


    #endregion

    #region Product Model implementation members.


    /// <summary>
    /// Return a an array of property descriptors in which each of the propeller details is used to
    /// access the table data at a given advance ratio.
    /// </summary>
    /// <returns></returns>
    public override PropertyDescriptorCollection GetProperties()
    {
      PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
      for (int i = 0; i < Keys.Count; i++)
      {
        OpenWaterPropertyDescriptor revProp = new OpenWaterPropertyDescriptor(this, i);
        props.Add(revProp);
      }

      return props;
    }

    public string GetTable()
    {
      string res = "J, KT, KQ, Eta \n";
      foreach (var kvp in _data)
      {
        var pair = kvp.Value;
        var j = kvp.Key;
        // Open-water efficiency is J·Kt / (2π·Kq). For example, J = 0.6, Kt = 0.2, Kq = 0.03 gives
        // about 0.637. A Kq of zero gives infinity or NaN rather than throwing.
        double eta = (j / (2 * Math.PI)) * pair.Kt / pair.Kq;
        res += String.Format("{0}, {1}, {2}, {3} \n", j, pair.Kt, pair.Kq, eta);
      }

      return res;
    }

    public void WriteCSV(string file)
    {
      // Any extension given is replaced with .csv, and an existing file is overwritten.
      file = Path.ChangeExtension(file, ".csv");
      var writer = new System.IO.StreamWriter(file, false);
      writer.Write(this.GetTable());
      writer.Close();
    }
    #endregion
  }
}

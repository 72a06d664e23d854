using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// A class to contain a pair of kt and kq values for the KtKqInterpolation class.
  /// </summary>
  public class KtKqPair : PersistableBase, IComparer<KtKqPair>, IComparable<KtKqPair>
  {
    double _kt;
    double _kq;

    /// <summary>
    /// NaN marks the coefficients as unset until they are assigned or read.
    /// </summary>
    public KtKqPair()
    {
      _kt = Double.NaN;
      _kq = Double.NaN;
    }

    public KtKqPair(double kt, double kq)
    {
      _kt = kt;
      _kq = kq;
    }

    /// <summary>
    /// Coefficient for thrust.
    /// </summary>
    public double Kt
    {
      get { return _kt; }
      set
      {
        _kt = value;
        RaiseNotifyPersistablePropertyChanged("Kt");
      }
    }

    /// <summary>
    /// Coefficient for torque.
    /// </summary>
    public double Kq
    {
      get { return _kq; }
      set
      {
        _kq = value;
        RaiseNotifyPersistablePropertyChanged("Kq");
      }
    }


    #region IComparer Members

    /// <summary>
    /// This ordering compares the thrust coefficient first and uses the torque coefficient to break
    /// ties, which gives a consistent total order for sorting.
    /// </summary>
    public int Compare(KtKqPair x, KtKqPair y)
    {
      int result = x.Kt.CompareTo(y.Kt);
      if (result != 0)
        return result;
      return x.Kq.CompareTo(y.Kq);
    }

    #endregion

    #region IComparable<KtKqPair> Members

    public int CompareTo(KtKqPair other)
    {
      int result = Kt.CompareTo(other.Kt);
      if (result != 0)
        return result;
      return Kq.CompareTo(other.Kq);
    }

    #endregion

    #region IPersistable Members

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      double temp = default(double);
      // A missing entry leaves the coefficient as it was, which is NaN for a pair made with the
      // default constructor.
      if (reader.ReadValue("kt", out temp))
      {
        _kt = temp;
      }
      if (reader.ReadValue("kq", out temp))
      {
        _kq = temp;
      }

    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      // No Compound type members.
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("kt", _kt);
      writer.WriteValue("kq", _kq);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      // No compound type members
    }

    #endregion
  }
}

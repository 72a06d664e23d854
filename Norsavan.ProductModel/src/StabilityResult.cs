/*
 * Holds a list of hydrostatic results kept in display order, re-sorting the whole list after every
 * AddResult. Nulls sort first and rollover results after every other type, ordered among
 * themselves by list angle. Other results are ordered by an optional IHydrostatics property chosen
 * by name through reflection. Serialization persists the name, the sort property name and the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
  /*
   * StabilityResult is a container for holding a collection of Hydrostatics objects.
   * The intent of this container it to present Hydrostatics result to some type
   * of user interface. 
   */
  public class StabilityResult : PersistableBase, IStabilityResult
  {
    public StabilityResult()
    {
      _name = "";
      _hydrostatics = new List<IHydrostatics>();
      _sortProperty = null;
    }
    protected String _name;
    protected readonly List<IHydrostatics> _hydrostatics;
    protected PropertyInfo _sortProperty;

    public override string CurrentObjectVersion
    {
      get
      {
        return new Version(1, 0).ToString();
      }
    }

    public String Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public IList<IHydrostatics> Results
    {
      get { return _hydrostatics; }
    }

    public void AddResult(IHydrostatics result)
    {
      _hydrostatics.Add(result);
      // Sorting happens only here, so changing SortBy leaves the current order until the next
      // result is added.
      _hydrostatics.Sort(Compare);
    }

    public string SortBy
    {
      get { return ((null != _sortProperty)) ? _sortProperty.Name : string.Empty; }
      set
      {
        if (String.IsNullOrEmpty(value))
          _sortProperty = null;
        else
        {
          // An unknown name returns null and leaves the previous sort property in place.
          PropertyInfo p = typeof(IHydrostatics).GetProperty(value);
          if (null != (p as PropertyInfo))
            _sortProperty = p;
        }
      }
    }
    private int Compare(IHydrostatics x, IHydrostatics y)
    {
      if (x == null)
      {
        if (y == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
      else
      {
        if (y == null)
        {
          return 1;
        }
        else
        {
          if (x.ResultType == StabilityResultType.Rollover)
          {
            if (y.ResultType != StabilityResultType.Rollover)
              return 1;
            return x.List.CompareTo(y.List);
          }
          else
          {
            if (y.ResultType == StabilityResultType.Rollover)
              return -1;
            if (null != _sortProperty)
            {
              try
              {
                // Reflection failures and non-comparable values are swallowed and fall through to
                // treating the pair as equal.
                object xvar = _sortProperty.GetValue(x, null);
                object yvar = _sortProperty.GetValue(y, null);
                if (xvar is IComparable && yvar is IComparable)
                  return (xvar as IComparable).CompareTo(yvar as IComparable);
              }
              catch
              {
              }
            } 
            return 0;
          }
        }
      }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("Name", _name);
      if (null != _sortProperty)
        writer.WriteValue("SortPropertyName", _sortProperty.Name);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      reader.ReadValue("Name", out _name);
      String sortBy;
      // The sort property is restored through SortBy, so a stored name that no longer matches an
      // IHydrostatics property is ignored.
      if (reader.ReadValue("SortPropertyName", out sortBy))
        SortBy = sortBy;
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection<IHydrostatics>(writer, "Hydrostatics", _hydrostatics);
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      SerializationHelper.ReadGenericCollection<IHydrostatics>(reader, "Hydrostatics", _hydrostatics);
    }
  }
}

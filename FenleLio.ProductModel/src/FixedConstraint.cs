/*
 * Holds one constant value for a motion constraint: Evaluate returns the stored offset with zero
 * velocity and acceleration at any time. The offset and the dimension name are persisted as simple
 * members. GetProperties swaps the Length unit declared on Offset for a unit attribute built from
 * the stored dimension name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;
using FenleLio.Framework.Business;


namespace FenleLio.ProductModel
{
  [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public class FixedConstraint : PersistableBase, IConstraint
  {
    private double _x0;
    private string _dimensionName;

    /// <summary>
    /// The parameterless and single-argument constructors forward to the two-argument one,
    /// defaulting to the "Length" dimension and a zero offset.
    /// </summary>
    public FixedConstraint() : this("Length", 0) { }
    public FixedConstraint(double x0) : this("Length", x0) { }
    public FixedConstraint(string dimensionName) : this(dimensionName, 0) { }
    public FixedConstraint(string dimensionName = "Length", double x0 = 0)
    {
      _x0 = x0; _dimensionName = dimensionName;
    }
    [Framework.Unit(Framework.BaseDimension.Length)]
    [TypeConverter(typeof(Framework.UnitConverter))]
    public double Offset
    {
      get { return _x0; }
      set { _x0 = value; RaiseNotifyPersistableStateChanged();}
    }

    public double Evaluate(double time, out double velocity, out double acceleration)
    {
      // A fixed value has no rate of change, so both outputs are zero whatever the time.
      velocity = acceleration = 0;
      return _x0;
    }

    public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("x0", _x0);
      writer.WriteValue("dimensionName", _dimensionName);
    }
    public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      double val;
      if (reader.ReadValue("x0", out val)) { _x0 = val; }
      string dimName;
      // A missing or null dimension name keeps the one set by the constructor.
      if (reader.ReadValue("dimensionName", out dimName) && dimName != null) { _dimensionName = dimName; }
    }
    /// <summary>
    /// Every descriptor from the base passes through unchanged except Offset. Offset is wrapped in
    /// an AnnotatedPropertyDescriptor whose attribute list copies the original, with each
    /// UnitAttribute rebuilt from _dimensionName, for example "PlaneAngle" when the constraint was
    /// created for a rotational degree of freedom.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      PropertyDescriptorCollection pdc = base.GetProperties();
      List<PropertyDescriptor> newPdc = new List<PropertyDescriptor>();
      foreach(PropertyDescriptor pd in pdc)
      {
        if(pd.Name == "Offset")  // Replace the dimension attribute with our dimension
        {
          AttributeCollection attrs = pd.Attributes;
          List<Attribute> newAttrs = new List<Attribute>();
          foreach(Attribute attr in attrs)
          {
            if(attr is Framework.UnitAttribute)
            {
              newAttrs.Add(new Framework.UnitAttribute(_dimensionName));
            } else
            {
              newAttrs.Add(attr);
            }
          }
          AnnotatedPropertyDescriptor newPd = new AnnotatedPropertyDescriptor(pd, this);
          newPd.AnnotatedAttributes = newAttrs;
          newPdc.Add(newPd);
        } else
        {
          newPdc.Add(pd);
        }
      }

      return new PropertyDescriptorCollection(newPdc.ToArray());
    }
  }
}

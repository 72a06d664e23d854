/*
 * Describes sinusoidal motion for one constrained degree of freedom, x(t) =
 * Amplitude·sin(AngularVelocity·t + PhaseAngle), and gives its first and second time derivatives
 * analytically. The three parameters and the dimension name are persisted as simple members.
 * GetProperties relabels only Amplitude with the stored dimension; angular velocity and phase keep
 * their declared angle-rate and angle units whatever quantity is constrained.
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
  public class SinusoidalConstraint : PersistableBase, IConstraint
  {
    private double _amplitude;
    private double _angularVelocity;
    private double _phaseAngle;
    private string _dimensionName;

    /// <summary>
    /// Constructors forward to the four-argument form. Without arguments every parameter is zero,
    /// so Evaluate returns zero position, velocity and acceleration until the properties are set.
    /// </summary>
    public SinusoidalConstraint() : this("Length", 0, 0, 0) { }
    public SinusoidalConstraint(string dimensionName) : this(dimensionName, 0, 0, 0) { }
    public SinusoidalConstraint(double amplitude, double angularVelocity, double phaseAngle) : this("Length", amplitude, angularVelocity, phaseAngle) { }
    public SinusoidalConstraint(string dimensionName = "Length", double amplitude = 0, double angularVelocity = 0, double phaseAngle = 0)
    {
      _amplitude = amplitude; _angularVelocity = angularVelocity; _phaseAngle = phaseAngle; _dimensionName = dimensionName;
    }
    [Framework.Unit(Framework.BaseDimension.Length)]
    [TypeConverter(typeof(Framework.UnitConverter))]
    public double Amplitude
    {
      get { return _amplitude; }
      set { _amplitude = value; RaiseNotifyPersistableStateChanged(); } 
    }
    [Framework.Unit(Framework.DerivedDimension.PlaneAngleRate)]
    [TypeConverter(typeof(Framework.UnitConverter))]
    public double AngularVelocity
    {
      get { return _angularVelocity; }
      set { _angularVelocity = value; RaiseNotifyPersistableStateChanged(); }
    }
    [Framework.Unit(Framework.DerivedDimension.PlaneAngle)]
    [TypeConverter(typeof(Framework.UnitConverter))]
    public double PhaseAngle
    {
      get { return _phaseAngle; }
      set { _phaseAngle = value; RaiseNotifyPersistableStateChanged(); }
    }

    public double Evaluate(double time, out double velocity, out double acceleration)
    {
      // Example: amplitude 2, angular velocity 1 and phase 0 at time 0 give arg 0, position 0,
      // velocity 2·1·cos 0 = 2 and acceleration -2·1·1·sin 0 = 0.
      double arg = _angularVelocity * time + _phaseAngle;
      // Velocity and acceleration are the exact derivatives of the returned sine, so the three
      // outputs stay consistent at any time.
      velocity = _amplitude * _angularVelocity * System.Math.Cos(arg);
      acceleration = -_amplitude * _angularVelocity * _angularVelocity * System.Math.Sin(arg);
      return _amplitude * System.Math.Sin(arg);
    }

    public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("amplitude", _amplitude);
      writer.WriteValue("angularVelocity", _angularVelocity);
      writer.WriteValue("phaseAngle", _phaseAngle);
      writer.WriteValue("dimensionName", _dimensionName);
    }
    public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      double val;
      // Each value is read under the key it was written with; a missing key leaves the field as
      // the constructor set it.
      if (reader.ReadValue("amplitude", out val)) { _amplitude = val; }
      if (reader.ReadValue("angularVelocity", out val)) { _angularVelocity = val; }
      if (reader.ReadValue("phaseAngle", out val)) { _phaseAngle = val; }
      string sVal;
      if (reader.ReadValue("dimensionName", out sVal)) { _dimensionName = sVal; };
    }
    /// <summary>
    /// Only the Amplitude descriptor is rebuilt: its UnitAttribute is replaced by one made from
    /// _dimensionName and the result is wrapped in an AnnotatedPropertyDescriptor. All other
    /// descriptors are returned as the base gave them.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      PropertyDescriptorCollection pdc = base.GetProperties();
      List<PropertyDescriptor> newPdc = new List<PropertyDescriptor>();
      foreach (PropertyDescriptor pd in pdc)
      {
        if (pd.Name == "Amplitude")  // Replace the dimension attribute with our dimension
        {
          AttributeCollection attrs = pd.Attributes;
          List<Attribute> newAttrs = new List<Attribute>();
          foreach (Attribute attr in attrs)
          {
            if (attr is Framework.UnitAttribute)
            {
              newAttrs.Add(new Framework.UnitAttribute(_dimensionName));
            }
            else
            {
              newAttrs.Add(attr);
            }
          }
          AnnotatedPropertyDescriptor newPd = new AnnotatedPropertyDescriptor(pd, this);
          newPd.AnnotatedAttributes = newAttrs;
          newPdc.Add(newPd);
        }
        else
        {
          newPdc.Add(pd);
        }
      }

      return new PropertyDescriptorCollection(newPdc.ToArray());
    }
  }
}

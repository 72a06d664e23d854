/*
 * Wraps another property descriptor under its name, with its attributes merged with the extra ones
 * given, and reports it as read-only. Every other member forwards to the wrapped descriptor, so
 * values, types, reset and serialization behave as for the original property.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
  public class ReadOnlyPropertyDescriptor : PropertyDescriptor
  {
    private PropertyDescriptor _innerPd;
    public ReadOnlyPropertyDescriptor( PropertyDescriptor pd, Attribute[] attributes ) : base( pd, attributes )
    {
      _innerPd = pd;
    }

    /// <summary>
    /// Always true whatever the wrapped property reports; this is what makes editors treat the
    /// property as read-only.
    /// </summary>
    public override bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public override bool ShouldSerializeValue(object component)
    {
      return _innerPd.ShouldSerializeValue(component);
    }

    public override void SetValue(object component, object value)
    {
      _innerPd.SetValue( component, value );
    }

    public override void ResetValue(object component)
    {
      _innerPd.ResetValue(component);
    }

    public override object GetValue(object component)
    {
      return _innerPd.GetValue(component);
    }

    public override bool CanResetValue(object component)
    {
      return _innerPd.CanResetValue(component) ;
    }

    public override Type PropertyType
    {
      get
      {  return _innerPd.PropertyType;
      }
    }

    public override Type ComponentType
    {
      get 
      {
        return _innerPd.ComponentType;
      }
    }
  }
}

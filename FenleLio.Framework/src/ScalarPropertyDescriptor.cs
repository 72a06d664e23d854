/*
 * Presents one element of an IList<double> as a double property named by its zero-padded index,
 * e.g. "Item 03" for index 3 and "Item 12" for index 12.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System;

namespace FenleLio.Framework
{
  [RefreshProperties(RefreshProperties.All)]
  public class ScalarPropertyDescriptor : PropertyDescriptor
  {
    private int index;
    public ScalarPropertyDescriptor(IList<double> owner, int index, Attribute[] attributes)
      : base(string.Format("Item {0}", index.ToString("00")), attributes)
    {
      this.index = index;
    }

    #region PropertyDescriptor override
    public override Type ComponentType
    {
      get
      {
        return typeof(IList<double>);
      }
    }

    public override bool IsReadOnly
    {
      get
      {
        // Read-only state comes from the ReadOnlyAttribute among the attributes; with none
        // supplied, the attribute collection yields the default, which is not read-only.
        return (this.Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute).IsReadOnly;
      }
    }

    public override Type PropertyType
    {
      get
      {
        return typeof(double);
      }
    }

    public override object GetEditor(Type editorBaseType)
    {
      return base.GetEditor(editorBaseType);
    }
    /// <summary>
    /// The element comes from whatever list is passed as the component, at the stored index.
    /// </summary>
    public override object GetValue(object o)
    {
      var arr = o as IList<double>;
      return arr[index];
    }

    public override void SetValue(object o, Object value)
    {
      var arr = o as IList<double>;
      // The value is unboxed straight to double, so any other boxed type throws
      // InvalidCastException.
      arr[index] = (double)value;
    }

    public override void ResetValue(object o)
    {
    }

    public override bool CanResetValue(object o)
    {
      return false;
    }

    public override bool ShouldSerializeValue(object o)
    {
      return false;
    }
    #endregion
  }
}

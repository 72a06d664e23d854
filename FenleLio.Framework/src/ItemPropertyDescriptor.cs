/*
 * Describes one element of an object with an int indexer as a property named "Index n", e.g.
 * "Index 4", so a property grid can show and edit that element.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace FenleLio.Framework
{
  public class ItemPropertyDescriptor : PropertyDescriptor
  {
    private object _owner;
    private int _itemIndex;
    private PropertyInfo _propertyInfo;
    public ItemPropertyDescriptor(object owner, int itemIndex, Attribute[] attributes)
      : base(string.Format("Index {0}", itemIndex.ToString()), attributes)
    {
      // Reflection finds a public property named Item taking a single int; an owner without one is
      // rejected at construction.
      _propertyInfo = owner.GetType().GetProperty("Item", new[] { typeof(int) });
      if (null == _propertyInfo)
        throw new ArgumentException("Owning object does not have an Item property.");
      _owner = owner;
      _itemIndex = itemIndex;
    }

    /// <summary>
    /// The component argument is ignored; reads and writes always target the owner captured at
    /// construction.
    /// </summary>
    public override object GetValue(object component)
    {
      return _propertyInfo.GetValue(_owner, new object[] { _itemIndex });
    }

    public override void SetValue(object component, object value)
    {
      _propertyInfo.SetValue(_owner, value, new object[] { _itemIndex });
    }

    public override Type PropertyType
    {
      // Reports the runtime type of the current element, falling back to the indexer's declared
      // type when the element is null.
      get { object value = _propertyInfo.GetValue(_owner, new object[] { _itemIndex }); return null == value ? _propertyInfo.PropertyType : value.GetType(); }
    }

    public override bool CanResetValue(object component)
    {
      return false;
    }

    public override bool ShouldSerializeValue(object component)
    {
      return false;
    }

    /// <summary>
    /// Reset is not offered, since CanResetValue is false, so calling it throws.
    /// </summary>
    public override void ResetValue(object component)
    {
      throw new NotSupportedException();
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override Type ComponentType
    {
      get { return _owner.GetType(); }
    }
  }
}

/*
 * Exposes one key of a SyntheticPropertyBag as a property, reading and writing its value through
 * the bag's indexer.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
  /// <summary>
  /// Describes a property on a SyntheticPropertyBag
  /// </summary>
  public class SyntheticPropertyDescriptor : PropertyDescriptor
  {
    SyntheticPropertyBag _owner;
       public SyntheticPropertyDescriptor(SyntheticPropertyBag owner, string name, Attribute[] attributes)
        : base(name, attributes)
    {
      _owner = owner;
    }

    public override object GetValue(object component)
    {
      // Any component that is not the owning bag by Equals reads as null; a null component throws
      // when Equals is called on it.
      if (component.Equals(_owner))
        return _owner[this.Name];
      return null;
    }

    public override void SetValue(object component, object value)
    {
      // Writes to other components are ignored; writes to the owner go through the indexer and so
      // raise PropertyChanged.
      if (component.Equals(_owner))
        _owner[this.Name] = value;
    }

    public override bool CanResetValue(object component)
    {
      return false;
    }

    public override void ResetValue(object component)
    {
      throw new System.NotSupportedException();
    }

    public override System.Type PropertyType
    {
      get
      {
        // The type follows the current value, e.g. System.Int32 after storing 5, and is null when
        // the key is gone or holds null.
        if (_owner.Contains(this.Name) && _owner[this.Name] != null)
          return _owner[this.Name].GetType();
        return null;
      }
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override System.Type ComponentType
    {
      get { return _owner.GetType(); }
    }

    public override bool ShouldSerializeValue(object component)
    {
      return false;
    }
  }
}

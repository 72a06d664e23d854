using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  public class IInstanceAtributeConverter : SortedGlobalizedObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is IInstanceAttribute)
      {
        var v = value as IInstanceAttribute;
        // When Data is set, its own converter supplies the text. Otherwise the converter
        // registered for the attribute object is used, unless that is this converter.
        if (null != v.Data)
        {
          return TypeDescriptor.GetConverter(v.Data).ConvertTo(context, culture, v.Data, destinationType);
        }
        var itemDescriptor = TypeDescriptor.GetConverter(v);
        if (!(itemDescriptor is IInstanceAtributeConverter))
        {
          return itemDescriptor.ConvertTo(context, culture, v, destinationType);
        }
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

/*
 * Shows an IInstanceAttribute array as the fixed text "Instance Attributes"; everything else,
 * including listing its elements, is left to ArrayConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  public class IInstanceAtributeCollectionConverter : ArrayConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is IInstanceAttribute[])
      {
        return "Instance Attributes";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

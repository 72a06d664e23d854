/*
 * Converts enum values to display text, using a field's DescriptionAttribute when it has one and
 * the field's name otherwise.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  public class EnumDescriptionConverter : EnumConverter
  {
    public EnumDescriptionConverter(Type type)
      : base(type)
    {
    }

    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
      Object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        if (null != value)
        {
          // The field is looked up by the name ToString gives for the value; a null value and any
          // target other than string are left to EnumConverter.
          var fi = value.GetType().GetField(value.ToString());
          var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                       typeof(DescriptionAttribute), false);

          return (attributes.Length > 0)
               ? attributes[0].Description
               : value.ToString();
        }
        else
        {
          return base.ConvertTo(context, culture, value, destinationType);
        }
      }
      else
      {
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }
  }
}

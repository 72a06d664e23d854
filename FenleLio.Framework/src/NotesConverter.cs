/*
 * Shows any IList<INote>, arrays included, as the fixed text "Notes"; other values and destination
 * types are handled by ArrayConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  public class NotesConverter : ArrayConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is System.Collections.Generic.IList<INote>)
      {
        return "Notes";

      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

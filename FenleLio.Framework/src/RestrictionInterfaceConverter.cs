using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  /// <summary>
  /// Shows an IRestriction property as "{TypeName, Test}" and expands it into its own properties.
  /// </summary>
  public class RestrictionInterfaceConverter : SortedGlobalizedObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is IRestriction)
      {
        var restriction = value as IRestriction;
        return $"{{{restriction.GetType().Name}, {restriction.RestrictionTest}}}";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

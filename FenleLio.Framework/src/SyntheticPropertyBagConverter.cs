/*
 * Formats a property bag as short text such as {X=1,Y=2,Z=3,...}, and reports itself as "Property
 * Bag" from ToString.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace FenleLio.Framework
{
  public class SyntheticPropertyBagConverter : SortedGlobalizedObjectConverter 
  {
    public override String ToString()
    {
      return "Property Bag";
    }
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (typeof(string) == destinationType)
      {
        var sb = new System.Text.StringBuilder("{");
        int ix = 0;
        // Only browsable properties whose current type is a value type are written; null-valued
        // synthetic properties have no type and are skipped. After the third one is written,
        // ",..." is added and the loop stops, whether or not more follow.
        foreach (PropertyDescriptor pd in base.GetProperties(value))
        {
          if (pd.PropertyType != null && pd.PropertyType.IsValueType && pd.IsBrowsable)
          {
            if (ix > 0)
              sb.Append(",");
            sb.AppendFormat("{0}={1}", pd.Name, pd.GetValue(value));
            ix++;
          }
          if (ix > 2)
          {
            sb.Append(",...");
            break;
          }
        }
        sb.Append("}");
        return sb.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

  }
}

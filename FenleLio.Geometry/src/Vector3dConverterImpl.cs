/*
 * Parses and formats three-component vectors as "{x,y,z}" text with an optional unit symbol. When
 * the described property carries a UnitAttribute, values are converted between SI and display
 * units. Both methods take the unit definitions and the default format string from
 * UnitScaleManager.Current, and Extent3dConverter calls ConvertFromString once for each corner.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Implements that behavior of the Vector3dConverter, but against the IVector3d interface.
    /// </summary>
    internal class Vector3dConverterImpl
    {
        public static Vector3d ConvertFromString(ITypeDescriptorContext context, CultureInfo culture, string value)
        {
            UnitScaleManager manager = UnitScaleManager.Current;

            Vector3d vector = new Vector3d();
            try
            {
                // All braces are removed before splitting, so "{1,2,3}", "{{1,2,3" and "1,2,3" all
                // give the same three parts; empty entries from doubled commas are dropped.
                string[] strArray = value.Replace("{", "").Replace("}", "").Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < strArray.Length; i++)
                {
                    strArray[i] = strArray[i].TrimStart(new char[] { ' ' });
                }
                // Exactly three parts are required. The message here is replaced by the one in the
                // catch below, as with any other parse failure.
                if (strArray.Length != 3)
                    throw new NotSupportedException("Expecting a vector list of 3 values.");

                vector.X = Convert.ToDouble(strArray[0], culture);
                vector.Y = Convert.ToDouble(strArray[1], culture);

                // The third part may carry a unit after its first space. Example: "3 mm" gives Z =
                // 3 and units "mm", while "3" leaves units empty. Leading spaces were trimmed
                // above, so a space at index 0 cannot occur.
                int spaceIndex = strArray[2].IndexOf(' ');
                string units = string.Empty;
                if (spaceIndex > 0)
                {
                    vector.Z = Convert.ToDouble(strArray[2].Substring(0, spaceIndex), culture);
                    units = strArray[2].Substring(spaceIndex + 1);
                }
                else
                    vector.Z = Convert.ToDouble(strArray[2], culture);

                if (null != context && null != context.PropertyDescriptor)
                {
                    UnitAttribute unitAttr = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
                    if (null != unitAttr)
                    {
                        // Each component is converted to SI using the property's unit attribute
                        // and the parsed unit name, which may be empty.
                        vector.X = manager.GetSIEquivalent(unitAttr, units, vector.X);
                        vector.Y = manager.GetSIEquivalent(unitAttr, units, vector.Y);
                        vector.Z = manager.GetSIEquivalent(unitAttr, units, vector.Z);
                    }
                }
            }
            catch
            {
                // Any failure, including a wrong part count or a number the culture cannot parse,
                // surfaces as this one NotSupportedException.
                throw new NotSupportedException("Expecting a vector list of 3 numerical values.");
            }
            return vector;
        }

        public static string ConvertToString(ITypeDescriptorContext context, CultureInfo culture, IVector3d value)
        {
            if (null == value)
                return string.Empty;

            UnitScaleManager manager = FenleLio.Framework.UnitScaleManager.Current;

            if (context != null && context.PropertyDescriptor != null)
            {
                UnitAttribute unitAttr = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
                if (null != unitAttr)
                {
                    // The display unit is chosen from the vector's length, so all three components
                    // share one unit and one symbol.
                    double len = value.Length;

                    double len1;
                    string defaultFormatString = manager.DefaultFormatString;
                    UnitDefinition conv1 = manager.SelectUnitDefinition(unitAttr.DimensionName, len, out len1);

                    double x = conv1.ConvertFromSI(value.X);
                    double y = conv1.ConvertFromSI(value.Y);
                    double z = conv1.ConvertFromSI(value.Z);

                    // These numbers are formatted with the default format string and no format
                    // provider, so the current thread culture applies.
                    return String.Format("{{{0},{1},{2}}} {3}",
                        x.ToString(defaultFormatString),
                        y.ToString(defaultFormatString),
                        z.ToString(defaultFormatString),
                        conv1.Symbol);
                }
            }

            // Without a unit attribute the components are written in SI, using the round-trip "R"
            // format in the supplied culture.
            return String.Format("{{{0},{1},{2}}}",
                value.X.ToString("R", culture),
                value.Y.ToString("R", culture),
                value.Z.ToString("R", culture));
        }
    }
}

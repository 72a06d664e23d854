using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace FenleLio.Geometry
{
    // *******************************************************************
    /// <summary>
    /// Helper for 2D vector conversion.
    /// </summary>
    /// <remarks>Enables conversion between Vector and string type objects.
    /// An expected format would be "{x,y} unit", where {0,0} would
    /// be literally interpreted as x = 0, y = 0. "unit" would be standard type
    /// unit abbreviations, e.g. mm and would express the value of {x,y} in terms
    /// of the desired unit. These would be converted to SI base units based on the type of unit
    /// specified. If unit is not specified, assume SI base units.
    /// </remarks>
    internal class Vector2dConverterImpl
    {
        #region Convert Helper Functions
        /// <summary>
        /// Parses "{x,y} unit" into SI. The unit applies to both components as (value - Offset) *
        /// ToSI. For example, with Offset 0 and ToSI 0.001, "{10,20} mm" gives (0.01, 0.02);
        /// "{10,20}" with no unit stays (10, 20).
        /// </summary>
        public static Vector2d ConvertFromString(ITypeDescriptorContext context, CultureInfo culture,
            string value)
        {
            FenleLio.Framework.UnitScaleManager unitManager = FenleLio.Framework.UnitScaleManager.Current;
            Vector2d newVector = new Vector2d();
            try
            {
                // Braces are removed anywhere in the string and empty comma entries are dropped.
                // Text left before "{" makes the first number fail to parse.
                string[] values = value.Replace("{", "").Replace("}", "").Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Trim off leading blank spaces.
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = values[i].TrimStart(new char[] { ' ' });
                }

                if (values.Length != 2)
                    throw new System.NotSupportedException("Expecting a vector list of 3 values.");

                // Numbers are read with the supplied culture. A culture whose decimal separator is
                // a comma would have its input split apart by the comma split above.
                newVector.X = Convert.ToDouble(values[0], culture);
                // The first space after the Y number starts the unit text. Everything after it,
                // including further spaces, is passed as the unit name.
                int lastspaceIdx = values[1].IndexOf(' ');
                string unitString = string.Empty;
                if (lastspaceIdx > 0)
                {
                    newVector.Y = Convert.ToDouble(values[1].Substring(0, lastspaceIdx), culture);
                    unitString = values[1].Substring(lastspaceIdx + 1);
                }
                else
                {
                    newVector.Y = Convert.ToDouble(values[1], culture);
                }

                // Conversion happens only with a context, a UnitAttribute, a non-empty unit and a
                // unit definition found for that dimension. Otherwise the values are kept as
                // parsed.
                if (context != null && context.PropertyDescriptor != null)
                {
                    FenleLio.Framework.UnitAttribute unitAttrib = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;
                    if (unitAttrib != null && unitString.Length > 0)
                    {
                        FenleLio.Framework.UnitDefinition unitDef = unitManager.GetUnitDefinition(unitAttrib.DimensionName, unitString);
                        if (unitDef != null)
                        {
                            newVector.X = (newVector.X - unitDef.Offset) * unitDef.ToSI;
                            newVector.Y = (newVector.Y - unitDef.Offset) * unitDef.ToSI;
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including a wrong component count, is reported with this single
                // message, and the inner cause is not kept.
                throw new System.NotSupportedException("Expecting a vector list of 2 numerical values.");
            }

            return newVector;
        }

        public static string ConvertToString(ITypeDescriptorContext context,
            CultureInfo culture, IVector2d value)
        {

            // A null value yields an empty string.
            if (value == null)
            {
                return string.Empty;
            }
            FenleLio.Framework.UnitScaleManager unitManager = FenleLio.Framework.UnitScaleManager.Current;

            if (context != null && context.PropertyDescriptor != null)
            {
                FenleLio.Framework.UnitAttribute unitAttrib = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;
                if (unitAttrib != null)
                {
                    // The unit is selected from the vector magnitude, so a large X and a small Y
                    // are shown in the same unit.
                    double magnitude = value.Length;
                    double localValue;
                    string format = unitManager.DefaultFormatString;

                    // SelectUnitDefinition also returns the magnitude scaled into the chosen unit,
                    // but only the definition is used here.
                    FenleLio.Framework.UnitDefinition unitDef = unitManager.SelectUnitDefinition(unitAttrib.DimensionName, magnitude, out localValue);
                    double vx = unitDef.ConvertFromSI(value.X);
                    double vy = unitDef.ConvertFromSI(value.Y);

                    // The output looks like "{vx,vy} sym", formatted with the unit manager's
                    // default format string, which can lose precision on round trips.
                    return string.Format("{{{0},{1}}} {2}",
                                         vx.ToString(format), vy.ToString(format), unitDef.Symbol);
                }
            }

            // With no unit information, the "R" format keeps full round-trip precision and no unit
            // is shown.
            return string.Format("{{{0},{1}}}",
                                 value.X.ToString("R", culture), value.Y.ToString("R", culture));
        }
        #endregion
    }

    // *******************************************************************
    public class Vector2dConverter : ExpandableObjectConverter
    {
        #region ITypeConverter implementation
        /// <summary>
        /// Determine if this converter can convert to the specified type.
        /// </summary>
        /// <remarks>Currently supports conversions from a
        /// specialized string format. The string format is:
        /// "{x,y} unit".</remarks>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (typeof(string) == sourceType)
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Convert from the specified object type.
        /// </summary>
        /// <remarks>
        /// Supported value type is a string literal.
        /// The string format is:
        /// "{x,y} unit".
        /// </remarks>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // "x, y", "^{x, y}" (with who knows what else in the ^).  That's what gets passed in as a string.
            if (value is string)
            {
                return Vector2dConverterImpl.ConvertFromString(context, culture, value as string);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Convert the object to the specified type.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
                                         object value, Type destinationType)
        {
            if (value == null)
            {
                // This really should not be.
                return base.ConvertTo(context, culture, value, destinationType);
            }
            else if (typeof(string) == destinationType)
            {

                // Non-null values that are not IVector2d are rejected when converting to string.
                IVector2d vecVal = value as IVector2d;
                if (vecVal == null)
                    throw new System.NotSupportedException("Invalid type for Vector2d conversion.");
                return Vector2dConverterImpl.ConvertToString(context, culture, value as IVector2d);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Return whether this instance supports properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Read-only properties are not expanded.
            if (context != null && context.PropertyDescriptor.IsReadOnly)
                return false;

            return base.GetPropertiesSupported(context);
        }

        /// <summary>
        /// Hides Length and gives X and Y the UnitConverter together with the parent property's
        /// UnitAttribute, so each component edits in the parent's units.
        /// </summary>
        public override PropertyDescriptorCollection
            GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            FenleLio.Framework.UnitAttribute attr = null;
            if (context != null && context.PropertyDescriptor != null)
                attr = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;

            TypeConverterAttribute typeConverter = new TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter));
            // When there is no context or no UnitAttribute, the components get only the converter.
            Attribute[] overrideAttrs = attr != null ? new Attribute[] { attr, typeConverter } : new Attribute[] { typeConverter };

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor origDescriptor in base.GetProperties(context, value, attributes))
            {
                if (origDescriptor.Name == "Length")
                {
                    /// Do nothing.
                }
                else if (origDescriptor.Name == "X" || origDescriptor.Name == "Y")
                    propertyDescriptors.Add(TypeDescriptor.CreateProperty(origDescriptor.ComponentType,
                        origDescriptor, overrideAttrs));
                else
                    propertyDescriptors.Add(origDescriptor);
            }

            // The collection is created read-only.
            return new PropertyDescriptorCollection(propertyDescriptors.ToArray(), true);
        }
        #endregion
    }

    // *******************************************************************
    public class Vector3DValConverter : ExpandableObjectConverter
    {
    }
}

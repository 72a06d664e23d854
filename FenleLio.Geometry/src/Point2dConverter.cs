using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;


namespace FenleLio.Geometry
{
    // *******************************************************************
    /// <summary>
    /// Helper for 2D point conversion.
    /// </summary>
    /// <remarks>Enables conversion between Point and string type objects.
    /// An expected format would be "{x,y} unit", where {0,0} would
    /// be literally interpreted as x = 0, y = 0. "unit" would be standard type
    /// unit abbreviations, e.g. mm and would express the value of {x,y} in terms
    /// of the desired unit. These would be converted to SI base units based on the type of unit
    /// specified. If unit is not specified, assume SI base units.
    /// </remarks>
    internal class Point2dConverterImpl
    {
        #region Convert Helper Functions
        /// <summary>
        /// Parses "{x,y} unit", where one unit applies to both components. Each value has Offset
        /// subtracted and is then multiplied by ToSI. For example, with Offset 0 and ToSI 0.001,
        /// "{10,20} mm" gives (0.01, 0.02).
        /// </summary>
        public static Point2d ConvertFromString(ITypeDescriptorContext context, CultureInfo culture,
            string value)
        {
            FenleLio.Framework.UnitScaleManager unitManager = FenleLio.Framework.UnitScaleManager.Current;
            Point2d newVector = new Point2d();
            try
            {
                // Braces are removed anywhere in the text, so any prefix before "{" stays in the
                // first part and makes its number fail to parse.
                string[] values = value.Replace("{", "").Replace("}", "").Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Trim off leading blank spaces.
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = values[i].TrimStart(new char[] { ' ' });
                }

                if (values.Length != 2)
                    throw new System.NotSupportedException("Expecting a vector list of 3 values.");

                newVector.X = Convert.ToDouble(values[0], culture);
                // The first space in the Y part separates the number from the unit text. The index
                // cannot be 0 here because leading spaces were already trimmed.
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

                // The unit text is ignored when there is no context, no UnitAttribute, or no unit
                // of that name for the dimension. The numbers are then taken as SI.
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
                // Every failure, including a wrong component count, surfaces as this same
                // exception, and the original cause is discarded.
                throw new System.NotSupportedException("Expecting a vector list of 2 numerical values.");
            }

            return newVector;
        }

        public static string ConvertToString(ITypeDescriptorContext context,
            CultureInfo culture, IVector2d value)
        {

            // A null value is shown as an empty string rather than throwing.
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
                    // The unit is chosen from the vector's length, so both components share one
                    // unit symbol.
                    double magnitude = value.Length;
                    double localValue;
                    string format = unitManager.DefaultFormatString;

                    FenleLio.Framework.UnitDefinition unitDef = unitManager.SelectUnitDefinition(unitAttrib.DimensionName, magnitude, out localValue);
                    // Each component is converted on its own with the chosen unit, so any offset
                    // applies to X and Y separately.
                    double vx = unitDef.ConvertFromSI(value.X);
                    double vy = unitDef.ConvertFromSI(value.Y);

                    return string.Format("{{{0},{1}}} {2}",
                                         vx.ToString(format), vy.ToString(format), unitDef.Symbol);
                }
            }

            // With no unit information, the "R" format keeps full round-trip precision and no unit
            // symbol is written.
            return string.Format("{{{0},{1}}}",
                                 value.X.ToString("R", culture), value.Y.ToString("R", culture));
        }
        #endregion
    }

    // *******************************************************************
    public class Point2dConverter : ExpandableObjectConverter
    {
        #region ITypeConverter implementation
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (typeof(string) == sourceType)
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // "x, y", "^{x, y}" (with who knows what else in the ^).  That's what gets passed in as a string.
            if (value is string)
            {
                return Point2dConverterImpl.ConvertFromString(context, culture, value as string);
            }
            return base.ConvertFrom(context, culture, value);
        }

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

                // Only IPoint2d values can be shown as text; other non-null types are rejected.
                IPoint2d ptVal = value as IPoint2d;
                if (ptVal == null)
                    throw new System.NotSupportedException("Invalid type for Point3d conversion.");
                // A point is displayed as its vector from the origin, using the same text form and
                // unit choice as a Vector2d.
                return Vector2dConverterImpl.ConvertToString(context, culture, ptVal.ToVectorFromOrigin());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Length is hidden. X, Y and any Z child properties get UnitConverter plus the parent's
        /// UnitAttribute, and everything else passes through unchanged.
        /// </summary>
        public override PropertyDescriptorCollection
            GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            FenleLio.Framework.UnitAttribute attr = null;
            if (context != null && context.PropertyDescriptor != null)
                attr = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;

            TypeConverterAttribute typeConverter = new TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter));
            Attribute[] overrideAttrs = attr != null ? new Attribute[] { attr, typeConverter } : new Attribute[] { typeConverter };

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor origDescriptor in base.GetProperties(context, value, attributes))
            {
                if (origDescriptor.Name == "Length")
                {
                    /// Do nothing.
                }
                else if (origDescriptor.Name == "X" || origDescriptor.Name == "Y" || origDescriptor.Name == "Z")
                    propertyDescriptors.Add(TypeDescriptor.CreateProperty(origDescriptor.ComponentType,
                        origDescriptor, overrideAttrs));
                else
                    propertyDescriptors.Add(origDescriptor);
            }

            return new PropertyDescriptorCollection(propertyDescriptors.ToArray(), true);
        }

        /// <summary>
        /// A read-only property is never expandable.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            if (context != null && context.PropertyDescriptor.IsReadOnly)
                return false;

            return base.GetPropertiesSupported(context);
        }
        #endregion
    }

    // *******************************************************************
    public class Point3DValConverter : ExpandableObjectConverter
    {
    }
}

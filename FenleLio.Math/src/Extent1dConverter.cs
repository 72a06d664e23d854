/*
 * Converts Extent1d values to and from text of the form "{min,max} unit" and exposes their Min and
 * Max bounds as expandable child properties. When the property in the context carries a
 * UnitAttribute, parsing maps the bounds from the named unit into SI. Formatting picks a display
 * unit through UnitScaleManager.Current and converts the bounds back from SI. The child properties
 * get UnitConverter so each bound is shown in units as well. Without such an attribute, parsing
 * keeps the raw numbers and formatting falls back to the base converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class Extent1dConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (typeof(System.String) == sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            UnitScaleManager manager = UnitScaleManager.Current;
            Extent1d e = new Extent1d();
            // Any failure in this block becomes the single NotSupportedException thrown in the
            // catch. That includes the count check below, a null or non-string value, and a number
            // that does not parse.
            try
            {
                // Braces are dropped before splitting, so the ConvertTo output "{1,20} mm" becomes
                // the two entries "1" and "20 mm". Empty entries from doubled commas are discarded
                // before the count check.
                string[] list = (value as string).Replace("{", "").Replace("}", "")
                    .Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int ii = 0; ii < list.Length; ii++)
                {
                    list[ii] = list[ii].TrimStart(new char[] { ' ' });
                }
                if (list.Length != 2)
                    throw new NotSupportedException("Expecting a list of 2 values.");
                e.Min = Convert.ToDouble(list[0], CultureInfo.InvariantCulture);
                // Check for a unit string
                int index = list[1].IndexOf(' ');
                string unit = string.Empty;
                // A space at position 0 cannot occur because leading spaces were trimmed, so index
                // > 0 means a unit follows the number. For "20 mm", index is 2, Max is 20 and unit
                // is "mm".
                if (index > 0)
                {
                    e.Max = Convert.ToDouble(list[1].Substring(0, index), CultureInfo.InvariantCulture);
                    unit = list[1].Substring(index + 1);
                }
                else
                {
                    e.Max = Convert.ToDouble(list[1], CultureInfo.InvariantCulture);
                }
                // If we have a context, use it to determine the unit
                if (null != context)
                {
                    UnitAttribute attribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
                    // A unit given without a UnitAttribute, or one the manager does not recognise,
                    // is ignored and the numbers stay as typed.
                    if (null != attribute && unit.Length > 0)
                    {
                        UnitDefinition unitDefinition = manager.GetUnitDefinition(attribute.DimensionName, unit);
                        if (null != unitDefinition)
                        {
                            // Converts into SI by removing the unit's offset and then scaling.
                            // With Offset 0 and ToSI 0.001, a Max of 20 becomes 0.02.
                            e.Min = (e.Min - unitDefinition.Offset) * unitDefinition.ToSI;
                            e.Max = (e.Max - unitDefinition.Offset) * unitDefinition.ToSI;
                        }
                    }
                }
            }
            catch
            {
                throw new NotSupportedException("Expecting a list of 2 numerical values.");
            }
            return e;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (null == value) return base.ConvertTo(context, culture, value, destinationType);

            if (destinationType == typeof(string))
            {
                UnitScaleManager manager = UnitScaleManager.Current;
                if (null != context)
                {
                    UnitAttribute attribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
                    if (null != attribute)
                    {
                        Extent1d e = value as Extent1d;
                        if (null == e)
                            throw new NotSupportedException("Invalid type for Extents1d conversion.");
                        // The display unit is chosen from the larger signed bound, not the larger
                        // magnitude, so {-500,2} picks its unit from 2.
                        double largestValue = e.Min;
                        if (e.Max > largestValue)
                            largestValue = e.Max;
                        double scalevalue;
                        string format = manager.DefaultFormatString;
                        UnitDefinition unit = manager.SelectUnitDefinition(attribute.DimensionName, 
                            largestValue, out scalevalue);
                        double min = unit.ConvertFromSI(e.Min);
                        double max = unit.ConvertFromSI(e.Max);
                        // The numbers use the invariant culture, so the comma only separates the
                        // two bounds and the text parses back under any culture.
                        return string.Format("{{{0},{1}}} {2}",                             
                            min.ToString(format, CultureInfo.InvariantCulture), 
                            max.ToString(format, CultureInfo.InvariantCulture), 
                            unit.Symbol);
                    }
                }

            }
            // Other destination types, and strings when there is no context or no UnitAttribute,
            // fall to ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, 
            object value, Attribute[] attributes)
        {
            UnitAttribute attribute = null;
            bool isReadOnly = false;
            if (null != context)
            {
                attribute = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
                isReadOnly = context.PropertyDescriptor.IsReadOnly;
            }
            
            ReadOnlyAttribute ra = new ReadOnlyAttribute(isReadOnly);

            // Use our unit converter instead of the base class converter
            TypeConverterAttribute ca = new TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter));
            // Without a UnitAttribute the children get only the converter, so the owning
            // property's read-only state is not passed down in that case.
            Attribute[] propertyattributes = (null != attribute) ? 
                new Attribute[] { ra, attribute, ca } : new Attribute[] { ca }; 

            List<PropertyDescriptor> newproperties = new List<PropertyDescriptor>();

            PropertyDescriptorCollection basecollection = base.GetProperties(context, value, attributes);

            foreach (PropertyDescriptor pd in basecollection)
            {
                // Only Min and Max are rebuilt with the extra attributes; every other child
                // descriptor is passed through as the base returned it.
                if (pd.Name == "Max" || pd.Name == "Min")
                {
                    PropertyDescriptor newpd = TypeDescriptor.CreateProperty(pd.ComponentType, pd, propertyattributes);
                    newproperties.Add(newpd);
                }
                else
                {
                    newproperties.Add(pd);
                }
            }
            // The collection is created read-only, so callers cannot add or remove child
            // descriptors.
            return new PropertyDescriptorCollection(newproperties.ToArray(), true);
        }
    }
}

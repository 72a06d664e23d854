/*
 * Turns a wrapped coefficients attribute into display text by handing the work to the converter
 * that TypeDescriptor finds for the wrapped data. Every other request falls back to the sorted,
 * globalized base converter.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class ILinearManeuveringCoefficientsAttributeConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is ILinearManeuveringCoefficientsAttribute))
            {
                // The converter is looked up from the wrapped Data. However, the attribute itself,
                // not its Data, is passed on as the value to convert.
                return TypeDescriptor.GetConverter(((ILinearManeuveringCoefficientsAttribute)value).Data).ConvertTo(context, culture, value, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

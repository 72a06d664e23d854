/*
 * Gives any linear maneuvering coefficients object the fixed string label shown below. Every other
 * conversion is left to the expandable base converter.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class ILinearManeuveringCoefficientsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is ILinearManeuveringCoefficients))
            {
                // Every coefficients object gets this same label, whatever its contents.
                return "Linear Maneuvering Coefficients Converter";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Gives PropellerInflowInstanceAttribute objects a fixed text label when a property grid or
 * another type-descriptor consumer converts them to a string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class PropellerInflowInstanceAttributeConverter : SortedGlobalizedObjectConverter
    {
        /// <summary>
        /// Any other destination type or value, including null, is passed to the base converter
        /// unchanged.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PropellerInflowInstanceAttribute)
            {
                return "Propeller Inflow Attribute";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides type conversion for <see cref="ShipParticulars"/> class to a user-friendly form.
    /// </summary>
    public class ShipParticularsConverter : SortedGlobalizedObjectConverter
    {
        /// <summary>
        /// Overloaded to provide specific name for the design condition.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A design condition is shown under a fixed label instead of its type name.
            if (destinationType == typeof(String) && value is ShipParticulars)
                return "Design Condition";

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

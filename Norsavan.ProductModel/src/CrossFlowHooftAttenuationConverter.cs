using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Shows the Hooft cross flow attenuation, which has no parameters of its own.
    /// </summary>
    public class CrossFlowHooftAttenuationConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowHooftAttenuation)
            {
                return "{Hooft Attenuation}";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

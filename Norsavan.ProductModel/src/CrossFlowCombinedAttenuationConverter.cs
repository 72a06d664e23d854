using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Shows a combined cross flow attenuation: the imported table inside its drift angle range, Hooft outside.
    /// </summary>
    public class CrossFlowCombinedAttenuationConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowCombinedAttenuation)
            {
                return "{Combined Attenuation, External Table with Hooft Fallback}";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Shows a constant cross flow attenuation by its factor.
    /// </summary>
    public class CrossFlowConstantAttenuationConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowConstantAttenuation constant)
            {
                // Doubled braces print literal ones, giving "{Constant Attenuation, Factor = 0.5}"
                // for a factor of 0.5. A null culture falls back to the current one.
                return string.Format(culture ?? CultureInfo.CurrentCulture, "{{Constant Attenuation, Factor = {0}}}", constant.Constant);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

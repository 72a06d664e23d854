using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Shows an imported cross flow attenuation table by its size.
    /// </summary>
    public class CrossFlowExternalAttenuationConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowExternalAttenuation external)
            {
                try
                {
                    return string.Format(culture ?? CultureInfo.CurrentCulture, "{{External Attenuation, {0} Drift Angles x {1} Sections}}",
                        external.DriftAngles.Count, external.SectionXs.Count);
                }
                catch (ArgumentNullException)
                {
                    // No table has been imported yet.
                    return "{External Attenuation, No Table}";
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

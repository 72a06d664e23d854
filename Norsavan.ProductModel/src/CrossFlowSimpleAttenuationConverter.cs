using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Shows a simple cross flow attenuation by its transition X location, in the display unit of length.
    /// </summary>
    public class CrossFlowSimpleAttenuationConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowSimpleAttenuation simple)
            {
                string x = UnitScaleManager.Current.GetDisplayedValue(new UnitAttribute(BaseDimension.Length), simple.TransitionX);
                return string.Format("{{Simple Attenuation, Transition X = {0}}}", x);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Formats a PIDControllerValues as a one-line summary of its four values for property display.
 * Because it derives from ExpandableObjectConverter, the gains can also be expanded as
 * sub-properties.
 */
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A TypeConverter for the PIDControllerValues class.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public class PIDControllerValuesConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Performs the actual conversion to the destination type.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PIDControllerValues)
            {
                PIDControllerValues pidcv = (PIDControllerValues)value;
                // Gives text such as "P=1, I=0.5, D=0, MaxI=10", in the order proportional,
                // integral, derivative, max integral.
                return String.Format("P={0}, I={1}, D={2}, MaxI={3}", pidcv.ProportionalGain, pidcv.IntegralGain, pidcv.DerivativeGain, pidcv.MaxIntegral);
            }
            // Other destination types, or values that are not PIDControllerValues, go to the base
            // conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

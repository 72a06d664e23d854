using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// Converts the Gravity type to the more friendly string form "{g = value unit}".
/// </summary>
public class GravityConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Converts the specified value.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The gravity value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>Friendlier string value of gravity.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is Gravity)
        {
            var g = value as Gravity;

            // Gravity is stored as a 3-dimensional vector; only its vertical component is displayed.
            UnitDefinition scaledG = UnitScaleManager.Current.SelectUnitDefinition(nameof(Acceleration), g!.GravitationalConstant.Z, out double dispValue);

            // dispValue is formatted with the current culture's defaults, with no fixed number of
            // decimal places.
            return String.Format("{{g = {0} {1}}}", dispValue, scaledG.Symbol);
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel;

/// <summary>
/// Provides the standard representational string form for the Total Model, Hughes Model, ITTC 1957, and ITTC 1978 resistance models.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class ResistanceModelConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the specified resistance model types to a clean string format.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>(string)Resistance model.  The base conversion if destination type isn't a string or value isn't a known resistance model type.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // Only the four listed model types get a label. Any other IResistanceModel goes to the
        // base conversion.
        if (destinationType == typeof(string) && value is IResistanceModel)
        {
            if (value is TotalResistanceModel)
            {
                // The braces in the format string are doubled so that they appear in the output.
                // No values are shown for a resistance model.
                return string.Format("{{Total Resistance Model}}");
            }
            else if (value is HughesModel)
            {
                return string.Format("{{Hughes Resistance Model}}");
            }
            else if (value is ITTC1957Model)
            {
                return string.Format("{{ITTC 1957 Resistance Model}}");
            }
            else if (value is ITTC1978Model)
            {
                return string.Format("{{ITTC 1978 Resistance Model}}");
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

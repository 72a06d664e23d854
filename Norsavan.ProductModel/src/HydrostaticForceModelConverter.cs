using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel;

/// <summary>
/// Provides a user-friendly string conversion for a the Hydrostatic force model.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class HydrostaticForceModelConverter : SortedGlobalizedObjectConverter
{
    /// <inheritdoc />
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is HydrostaticForceModel)
        {
            // This is a fixed label, because the model has no values to summarise here.
            return string.Format("{{Hydrostatic Force Model}}");
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

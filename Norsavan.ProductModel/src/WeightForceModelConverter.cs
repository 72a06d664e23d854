using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel;

/// <summary>
/// Provides a standardized representation of the weight force model to a string.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class WeightForceModelConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the weight force model to a representational string format.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>(string)"Weight force model."</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // Any other type goes to the base converter, which uses its own formatting.
        if (destinationType == typeof(string) && value is WeightForceModel)
        {
            // The doubled braces print as literal braces, which gives this label the same look as
            // the other model summaries.
            return string.Format("{{Weight Force Model}}");
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

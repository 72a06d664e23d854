using System.ComponentModel;
using System.Globalization;

namespace Norsavan.ProductModel;

/// <summary>
/// Manages unit conversion for propeller blade radial distributions in which the type is expandable.
/// </summary>
/// <seealso cref="System.ComponentModel.ExpandableObjectConverter" />
public class BladeGeometryExpandableConverter : ExpandableObjectConverter
{
    /// <inheritdoc />
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destType)
    {
        if (destType == typeof(string) && value is PropulsorBladeRadialDistributions)
        {
            // The distributions are summed up by a fixed label. Their contents appear when the row
            // is expanded.
            return "Radial Blade Geometry";
        }

        return base.ConvertTo(context, culture, value, destType);
    }
}

/*
 * Turns each known drag component object into a fixed, brace-wrapped display label such as "{Form
 * Drag}", and hands every other request to the inherited converter. Only the value's runtime type
 * is examined and no property of the drag component is read, so two instances of the same type
 * always show the same text.
 */
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;

namespace Norsavan.ProductModel;

/// <summary>
/// Converts the various drag component types to a user-friendly string representation.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class DragComponentConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the specified instance to a user-friendly representation.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>(string)drag component.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // Only string conversions of IDragComponent values are handled here; any other destination
        // type or value goes straight to the base call at the end.
        if (destinationType == typeof(string) && value is IDragComponent)
        {
            // The type tests run top to bottom and the first match returns, so if one listed type
            // derived from another listed type, the earlier branch would decide its label.
            if (value is AddedWaveDrag)
            {
                // Doubled braces are escapes in the format string, so the result is "{Added Wave
                // Drag}" with single braces and no arguments substituted.
                return string.Format("{{Added Wave Drag}}");
            }
            else if (value is AppendageDrag)
            {
                return string.Format("{{Appendage Drag}}");
            }
            else if (value is BlockageDrag)
            {
                return string.Format("{{Blockage Drag}}");
            }
            else if (value is CorrelationDrag)
            {
                return string.Format("{{Correlation Drag}}");
            }
            else if (value is ExternalAppliedDrag)
            {
                return string.Format("{{External Applied Drag}}");
            }
            else if (value is FormDrag)
            {
                return string.Format("{{Form Drag}}");
            }
            else if (value is FrictionalDrag)
            {
                return string.Format("{{Frictional Drag}}");
            }
            else if (value is InterferenceDrag)
            {
                return string.Format("{{Interference Drag}}");
            }
            else if (value is MarginDrag)
            {
                return string.Format("{{Margin Drag}}");
            }
            else if (value is MomentumDrag)
            {
                return string.Format("{{Momentum Drag}}");
            }
            else if (value is ResiduaryDrag)
            {
                return string.Format("{{Residuary Drag}}");
            }
            else if (value is RoughnessDrag)
            {
                return string.Format("{{Roughness Drag}}");
            }
            else if (value is ShallowWaterDrag)
            {
                return string.Format("{{Shallow Water Drag}}");
            }
            else if (value is SprayDrag)
            {
                return string.Format("{{Spray Drag}}");
            }
            else if (value is SteeringDrag)
            {
                return string.Format("{{Steering Drag}}");
            }
            else if (value is TotalDrag)
            {
                // TotalDrag is matched by type like the others and gets a fixed label; nothing
                // here sums or inspects its parts.
                return string.Format("{{Total Drag}}");
            }
            else if (value is TowingDrag)
            {
                return string.Format("{{Towing Drag}}");
            }
            else if (value is ViscousPressureDrag)
            {
                return string.Format("{{Viscous Pressure Drag}}");
            }
            else if (value is WaveBreakingDrag)
            {
                return string.Format("{{Wave Breaking Drag}}");
            }
            else if (value is WaveMakingDrag)
            {
                return string.Format("{{Wave Making Drag}}");
            }
            else if (value is WindDrag)
            {
                return string.Format("{{Wind Drag}}");
            }
        }

        // Reached for non-string destinations, for values that are not drag components, and for
        // any IDragComponent type not named in the chain above.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}

using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// Converts a fluid properties object to a user-friendly string representation that happens to explicitly include units.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class FluidPropertiesConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the given value to its user-friendly representation.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Type of the destination.</param>
    /// <returns>The density and kinematic viscosity with their unit symbols.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is FluidProperties)
        {
            var fluidProps = value as FluidProperties;
            // Each property picks its own display unit, so density and viscosity can be scaled
            // independently.
            UnitDefinition scaledRho = UnitScaleManager.Current.SelectUnitDefinition(nameof(MassDensity), fluidProps!.MassDensity, out double displayRho);
            UnitDefinition scaledNu = UnitScaleManager.Current.SelectUnitDefinition(nameof(KinematicViscosity), fluidProps.KinematicViscosity, out double displayNu);
            // The raw scaled doubles are printed with their unit symbols, using the current
            // culture's default number format.
            return String.Format("{{rho = {0} {1}, nu = {2} {3}}}", displayRho, scaledRho.Symbol, displayNu, scaledNu.Symbol);
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// Provides a type converter to convert wave component values to and from string format.
/// </summary>
public class WaveComponentConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Converts the given wave component object to a text string, using the IFormatProvider to format
    /// displayed floating point values according to current locale's regional and number/date/time conventions.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The wave component value.</param>
    /// <param name="destinationType">Type of the destination.</param>
    /// <returns>String formatted for current local based on format provider.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // Only string output is customised. Other wave component types and other destination types
        // go to the expandable base converter.
        if (destinationType == typeof(string) && value is IWaveComponent waveComp)
        {
            if (value is StokesWaveComponent stokesWave)
            {
                string a = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), stokesWave.A);
                string omega = UnitScaleManager.Current.GetDisplayedValue(nameof(CircularFrequency), stokesWave.Omega);
                // The phase is shown under the label Epsilon, so the text matches the symbol used
                // for it in the model.
                string epsilon = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), stokesWave.Phase);

                return string.Format("{{Stokes - A = {0}, Omega = {1}, Epsilon = {2}}}", a, omega, epsilon);
            }
            else if (value is DeepWaterWave deepWave)
            {
                string a = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), deepWave.A);
                // K is shown with the None quantity, so the unit manager formats it without any
                // unit scaling.
                string k = UnitScaleManager.Current.GetDisplayedValue(nameof(None), deepWave.K);
                string epsilon = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), deepWave.Phase);
                // Deep, intermediate and shallow waves also show their heading Beta, which the
                // Stokes summary leaves out.
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), deepWave.Beta);

                return string.Format("{{Deep - A = {0}, K = {1}, Epsilon = {2}, Beta = {3}}}", a, k, epsilon, beta);
            }
            else if (value is IntermediateWaterWave intWave)
            {
                string a = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), intWave.A);
                string k = UnitScaleManager.Current.GetDisplayedValue(nameof(None), intWave.K);
                string epsilon = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), intWave.Phase);
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), intWave.Beta);

                return string.Format("{{Intermediate - A = {0}, K = {1}, Epsilon = {2}, Beta = {3}}}", a, k, epsilon, beta);
            }
            else if (value is ShallowWaterWave shallowWave)
            {
                string a = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), shallowWave.A);
                string k = UnitScaleManager.Current.GetDisplayedValue(nameof(None), shallowWave.K);
                string epsilon = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), shallowWave.Phase);
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), shallowWave.Beta);

                return string.Format("{{Shallow - A = {0}, K = {1}, Epsilon = {2}, Beta = {3}}}", a, k, epsilon, beta);
            }

            // Don't throw an exception if the generator does not support our preferred type converter; just call the base and let them fail.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        return base.ConvertTo(context, culture, value, destinationType);
    }
}

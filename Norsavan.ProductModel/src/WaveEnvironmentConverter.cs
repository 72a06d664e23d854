/*
 * Produces a short display string for a wave environment, choosing the wording from the
 * environment's runtime type and then from its component count or direction type. Heading, ramp
 * time and wave count are each formatted through the current UnitScaleManager before the branch
 * picks which of them appear. Any combination not matched, including an unlisted environment type
 * or a direction type other than long- or short-crested, drops through to the inherited converter.
 */
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// Converts wave environment objects to a user-friendly string representation.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class WaveEnvironmentConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the given wave environment to a user-friendly representation.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value to convert.</param>
    /// <param name="destinationType">Type of the destination.</param>
    /// <returns>(string)value.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is IWaveEnvironment waveEnvironment)
        {
            if (value is IrregularWaveEnvironment irregularWaveEnv)
            {
                if (!(irregularWaveEnv is IrregularWaveEnvironment wc))
                {
                    throw new NotSupportedException("Invalid type for LongCrestedWaveEnvironment conversion.");
                }

                // These three strings are built before the branch below, even though the
                // single-component form uses only two of them; WaveCount goes through the None
                // category as a plain count.
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), irregularWaveEnv.Beta);
                string numWaveComps = UnitScaleManager.Current.GetDisplayedValue(nameof(None), irregularWaveEnv.WaveCount);
                string waveTime = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), irregularWaveEnv.RampTime);

                // Return a short string for a single component
                if (1 == irregularWaveEnv.WaveComponents.Count)
                {
                    // The component-count test comes before the direction tests, so an irregular
                    // environment with exactly one entry in WaveComponents is always labelled
                    // regular whatever its direction type; this test reads WaveComponents.Count,
                    // not WaveCount.
                    return String.Format("{{Regular Wave Env, Beta = {0}, Ramp Time = {1}}}", beta, waveTime);
                }
                else if (irregularWaveEnv.DirectionType == WaveDirectionType.LongCrested)
                {
                    // The long- and short-crested irregular strings differ only in the crest
                    // label.
                    return String.Format("{{Irregular Wave Env, Long-Crested, Beta = {0}, Ramp Time = {1}, Wave Comps = {2}}}",
                                         beta, waveTime, numWaveComps);
                }
                else if (irregularWaveEnv.DirectionType == WaveDirectionType.ShortCrested)
                {
                    return String.Format("{{Irregular Wave Env, Short-Crested, Beta = {0}, Ramp Time = {1}, Wave Comps = {2}}}",
                                         beta, waveTime, numWaveComps);
                }
            }
            else if (value is SpectralWaveEnvironment spectralWaveEnvironment)
            {
                if (!(spectralWaveEnvironment is SpectralWaveEnvironment wc))
                {
                    throw new NotSupportedException("Invalid type for ShortCrestedWaveEnvironment conversion.");
                }

                // Spectral environments have no single-component shortcut; the direction type
                // alone selects the wording.
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), spectralWaveEnvironment.Beta);
                string numWaveComps = UnitScaleManager.Current.GetDisplayedValue(nameof(None), spectralWaveEnvironment.WaveCount);
                string waveTime = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), spectralWaveEnvironment.RampTime);

                if (spectralWaveEnvironment.DirectionType == WaveDirectionType.LongCrested)
                {
                    return String.Format("{{Spectral Wave Env, Long-Crested, Beta = {0}, Ramp Time = {1}, Wave Comps = {2}}}",
                                         beta, waveTime, numWaveComps);
                }
                else if (spectralWaveEnvironment.DirectionType == WaveDirectionType.ShortCrested)
                {
                    // Only the short-crested spectral form reads and shows the spreading angle,
                    // scaled as a PlaneAngle like the heading.
                    string spread = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), spectralWaveEnvironment.SpreadingAngle);

                    return String.Format("{{Spectral Wave Env, Short-Crested, Beta = {0}, Ramp Time = {1}, Wave Comps = {2}, Spreading = {3}}}",
                                         beta, waveTime, numWaveComps, spread);
                }
            }
        }

        // Don't throw an exception; just let the base class do whatever it's going to do and fail as it likes.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}

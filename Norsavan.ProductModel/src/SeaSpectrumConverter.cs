/*
 * Builds a one-line summary of a sea spectrum for display, naming the spectrum kind and its main
 * parameters, each passed through the current UnitScaleManager so values appear in the user's
 * chosen units. The spectrum's runtime type picks the branch and so decides which fields are read.
 * A request that is not for a string, a value that is not a spectrum, or a spectrum type not
 * listed here is passed to the inherited converter.
 */
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// Converts a Sea Spectrum, which has a representational string beginning with a '(', into a clean representation.  Source data formats
/// unit data.
/// </summary>
/// <seealso cref="SortedGlobalizedObjectConverter" />
public class SeaSpectrumConverter : SortedGlobalizedObjectConverter
{
    /// <summary>
    /// Converts the given value to a clean representation.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>(string)value.</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is ISeaSpectrum seaSpec)
        {
            if (value is Bretschneider bretSpec)
            {
                // Significant height is scaled under the Length category and modal period under
                // Time, and the already formatted strings are inserted as they are, so
                // String.Format applies no numeric format of its own.
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), bretSpec.SigHeight);
                string tm = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), bretSpec.ModalPeriod);

                return String.Format("{{Bretschneider, Hs = {0}, Tm = {1}}}", hs, tm);
            }
            else if (value is PiersonMoskowitz pmSpec)
            {
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), pmSpec.SigHeight);
                // Pierson Moskowitz shows only the significant height; no period is read for it
                // here.
                return String.Format("{{Pierson Moskowitz, Hs = {0}}}", hs);
            }
            else if (value is OchiHubble ochiSpec)
            {
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), ochiSpec.SigHeightPrimary);
                // Ochi-Hubble holds modal frequencies rather than periods, so the period is
                // derived as 2π divided by frequency before scaling; for example a primary
                // frequency of 0.5 gives 6.2832 / 0.5 ≈ 12.57 in the stored time unit.
                string tm = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), MathUtil.TwoPi / ochiSpec.ModalFreqPrimary);

                string hs2 = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), ochiSpec.SigHeightSecondary);
                string tm2 = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), MathUtil.TwoPi / ochiSpec.ModalFreqSecondary);

                // Peaking factors carry no physical unit, so they are passed under the None
                // category.
                string gamma = UnitScaleManager.Current.GetDisplayedValue(nameof(None), ochiSpec.PeakingFactorPrimary);
                string gamma2 = UnitScaleManager.Current.GetDisplayedValue(nameof(None), ochiSpec.PeakingFactorSecondary);

                return String.Format("{{Ochi-Hubble, Hs1 = {0}, Tm1 = {1}, Gamma1 = {2}, Hs2 = {3}, Tm2 = {4}, Gamma2 = {5}}}", hs, tm, gamma, hs2, tm2, gamma2);
            }
            else if (value is JONSWAP jonSpec)
            {
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), jonSpec.SigHeight);
                string tm = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), jonSpec.ModalPeriod);
                // JONSWAP adds its Gamma factor, also formatted under the None category.
                string gamma = UnitScaleManager.Current.GetDisplayedValue(nameof(None), jonSpec.Gamma);
                return String.Format("{{JONSWAP, Hs = {0}, Tm = {1}, Gamma = {2}}}", hs, tm, gamma);
            }
            else if (value is HurricaneCamille camSpec)
            {
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), camSpec.SigHeight);
                string tm = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), camSpec.ModalPeriod);
                return String.Format("{{Hurricane-Camille, Hs = {0}, Tm = {1}}}", hs, tm);
            }
            else if (value is CustomSeaSpectrum custSpec)
            {
                // Custom spectra are summarised with the same Hs and Tm pair as Bretschneider and
                // Hurricane-Camille, so none of their other settings appear in the text.
                string hs = UnitScaleManager.Current.GetDisplayedValue(nameof(Length), custSpec.SigHeight);
                string tm = UnitScaleManager.Current.GetDisplayedValue(nameof(Time), custSpec.ModalPeriod);
                return String.Format("{{Custom Sea Spectrum, Hs = {0}, Tm = {1}}}", hs, tm);
            }
        }

        // Don't throw an exception; just let the base class do whatever it's going to do and fail as it likes.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}

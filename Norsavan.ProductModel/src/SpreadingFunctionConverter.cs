using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;

namespace Norsavan.ProductModel;

/// <summary>
/// A converter that allows spreading function implementations to be converted to string formatted using FormatProvider so that data types such as
/// PlaneAngleVal can be formatted according to the current locale settings.
/// </summary>
/// <seealso cref="FenleLio.Framework.SortedGlobalizedObjectConverter" />
public class SpreadingFunctionConverter : SortedGlobalizedObjectConverter
{
    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // Only string output is customised. A spreading function of a type not listed below falls
        // through to the base converter.
        if (destinationType == typeof(string) && value is ISpreadingFunction spreadingFn)
        {
            if (value is CosineSquaredSpreadingFunction csq)
            {
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), csq.Beta0);
                string betaA = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), csq.BetaA);

                // Doubled braces are escapes in string.Format, so the summary shows with literal
                // curly braces around it.
                return string.Format("{{Cosine^2 Spreading Function, Beta = {0}, Spreading Angle = {1}}}", beta, betaA);
            }
            else if (value is CosineFourthSpreadingFunction cf)
            {
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), cf.Beta0);
                string betaA = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), cf.BetaA);
                return string.Format("{{Cosine^4 Spreading Function, Beta = {0}, Spreading Angle = {1}}}", beta, betaA);
            }
            else if (value is FrequencyDependentSpreadingFunction fd)
            {
                // Beta0 is shown as a plane angle and ModalFrequency as a circular frequency, each
                // in the user's chosen display unit.
                string beta = UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), fd.Beta0);
                string freqp = UnitScaleManager.Current.GetDisplayedValue(nameof(CircularFrequency), fd.ModalFrequency);

                // MaxExponent is not given a unit, so it goes through plain ToString with the
                // current culture.
                string expm = fd.MaxExponent.ToString();

                return string.Format("{{Frequency Dependent Spreading Function, Beta = {0}, Modal Frequency = {1}, Max. Exponent = {2}}}", beta, freqp, expm);
            }


            // Don't throw an exception if the generator does not support our preferred type converter; just call the base and let them fail.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

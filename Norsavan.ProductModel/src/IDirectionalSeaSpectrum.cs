using System.Collections.Generic;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a sea spectrum with a heading component.
    /// </summary>
    public interface IDirectionalSeaSpectrum
    {
        /// <summary>
        /// Returns the value of the spectrum density function at the specified frequency and heading.
        /// </summary>
        /// <param name="frequency">The angular frequency to evaluate the function at.</param>
        /// <param name="heading">The heading to evaluate the function at.</param>
        double Evaluate(double frequency, double heading);

        /// <summary>
        /// Evaluates many frequency and heading pairs in one call, returning the values in the same
        /// order as the input list.
        /// </summary>
        IList<double> Evaluate(IList<PersistableTuple<double, double>> freqHeadingPairs);

        /// <summary>
        /// Gets the point spectrum that this spectrum was derived from.
        /// </summary>
        ISeaSpectrum PointSpectrum { get; }

        /// <summary>
        /// Function that spreads the point spectrum energy across headings.
        /// </summary>
        ISpreadingFunction SpreadingFunction { get; }

        /// <summary>
        /// Principal wave heading about which the spreading function is centred.
        /// </summary>
        double Beta { get; }

        /// <summary>
        /// Range of headings over which the directional spectrum is defined.
        /// </summary>
        IExtent1d BetaRange { get; }

        /// <summary>
        /// Range of angular frequencies over which the spectrum is defined.
        /// </summary>
        IExtent1d FrequencyRange { get; }
    }
}

using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a sea spectrum variance density.
    /// </summary>
    public interface ISeaSpectrum : ISpectrum, IPersistable
    {
        /// <summary>Gets the type of spectrum model this object implements.</summary>
        SeaSpectrumType Type { get; }

        /// <summary>Gets the significant wave height in seakeeping units.</summary>
        /// <remarks>Significant due to being the mean of the highest one-third of waves.
        /// This is not the same thing as the standard deviation of the surface height.</remarks>
        double SigHeight { get; }

        /// <summary>Gets the (actual) frequency at which the variance is highest for this spectrum; see also ModalPeriod.</summary>
        double ModalFreq { get; }

        /// <summary>Gets the (actual) period at which the variance is highest for this spectrum.</summary>
        double ModalPeriod { get; }

        /// <summary>
        /// Gets the maximum value of the spectrum.
        /// </summary>
        double MaxValue { get; }

        /// <summary>
        /// Gets the minimum and maximum frequencies represented by a fraction of the total area of the curve.
        /// </summary>
        /// <param name="fraction">The area fraction percent (0,1].</param>
        /// <param name="minFreq">The minimum frequency.</param>
        /// <param name="maxFreq">The maximum frequency.</param>
        void GetFreqRangeForAreaFraction(double fraction, out double minFreq, out double maxFreq);

        /// <summary>
        /// Computes the maximum frequency bounding the specified area fraction above the specified min-frequency.
        /// </summary>
        /// <param name="minFreq">The minimum frequency.</param>
        /// <param name="areaFraction">The area fraction percent (0,1].</param>
        /// <returns>The maximum frequency.</returns>
        /// <remarks>When method fails, returned value is NaN.</remarks>
        double GetMaximumFrequency(double minFreq, double areaFraction);

        /// <summary>
        /// Computes the minimum frequency bounding the specified area fraction below the specified max-frequency.
        /// </summary>
        /// <param name="maxFreq">The maximum frequency.</param>
        /// <param name="areaFraction">The area fraction percent (0,1].</param>
        /// <returns>The minimum frequency.</returns>
        /// <remarks>When method fails, returned value is NaN.</remarks>
        double GetMinimumFrequency(double maxFreq, double areaFraction);

        /// <summary>
        /// Computes a list of frequencies spaced to best represent the "energy" using the frequency-area divisions method.
        /// </summary>
        /// <param name="count">The desired count of frequencies.</param>
        /// <param name="minFreq">The minimum frequency to consider.</param>
        /// <param name="maxFreq">The maximum frequency to consider.</param>
        /// <param name="area">The total area under the curve.</param>
        /// <param name="frequencies">The collection of frequencies.</param>
        /// <param name="divisions">The collection of divisions (interfaces between frequency at equal areas).</param>
        void ComputeEqualAreaFrequencyList(int count, double minFreq, double maxFreq,
            out double area, out IList<double> frequencies, out IList<double> divisions);

        /// <summary>Gets the significant wave height using the zeroth moment of the spectrum (which is the "variance" of the surface).</summary>
        double SigHeightFromMoments { get; }

        /// <summary>Gets the average wave period  using z0 and z2 moments of the spectrum.</summary>
        double AveragePeriodFromMoments { get; }

        /// <summary>Gets the zero-crossing wave period  using z0 and z2 moments of the spectrum.</summary>
        double ZeroCrossingPeriodFromMoments { get; }
    }
}

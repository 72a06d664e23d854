/*
 * Builds a transfer function split into three encounter-frequency regions from a set of
 * regular-wave simulation runs, and multiplies it with a regioned input spectrum to give a
 * regioned output spectrum. The data constructor checks the runs first. It then takes one
 * amplitude and phase per run from HarmonicAnalysis at that run's encounter frequency and stores
 * the value under the region the run falls in. The multiplication operator works region by region
 * over the input's frequencies, so both operands need the same speed and heading for their regions
 * to line up.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Manages a regioned complex spectrum for the harmonic analysis. Contains multiplkication
    /// methods for performing the harmonic analysis procedure.
    /// </summary>
    public class RegionedTransferFunction : RegionedSpectrum
    {
        /// <summary>
        /// Chains to the base constructor, which allocates the three empty regions that
        /// AddDataToRegionedSpectrum fills.
        /// </summary>
        private RegionedTransferFunction()
        {
        }

        public RegionedTransferFunction(IList<TimeDomainRegularWaveResult> data)
            : this()
        {
            // Throws if speed or heading differ between runs or a wave frequency repeats, so
            // reading them from the first run below holds for every run; an empty list passes this
            // check, and then data[0] throws.
            HarmonicAnalysis.CheckDataConsistency(data);

            _speed = data[0].Speed;
            _waveHeading = data[0].WaveHeading;
            _scaleType = SpectrumScaleType.Amplitude;
            // Throws unless the cosine of the heading is positive beyond a 1e-10 tolerance.
            AssertRegioned(_waveHeading);

            foreach (var result in data)
            {
                double omegaE;
                double amplitude;
                double phase;
                int region;

                HarmonicAnalysis.CalculateTransferFunction(result, out amplitude, out phase, out omegaE, out region);
                AddDataToRegionedSpectrum(amplitude, phase, omegaE, region);
            }

            // Adds a point just past the region-2 boundary g / (4·speed·cos heading) when region 2
            // extends beyond it.
            InsertAsymptoteCorrector();
        }

        public RegionedTransferFunction(ContinuousDistributionComplex[] spectrum, double speed, double heading, SpectrumScaleType scale)
            : base(spectrum, speed, heading, scale)
        {

        }
        /// <summary>
        /// Multiplies two regioned trasnfer functions
        /// </summary>
        /// <param name="tf">Transfer function to multiply</param>
        /// <param name="inputSpec">Input spectrum to multiple</param>
        /// <returns>Output spectrum</returns>
        public static RegionedSpectrum operator *(RegionedTransferFunction tf, RegionedSpectrum inputSpec)
        {
            var retSpectrum = new ContinuousDistributionComplex[inputSpec.Count];
            int operation;
            SpectrumScaleType retType = default(SpectrumScaleType);

            // Determine operation
            if (tf.SpectrumType == SpectrumScaleType.Amplitude && inputSpec.SpectrumType == SpectrumScaleType.Amplitude)
            {
                // Amplitude times amplitude is a plain complex product and keeps the amplitude
                // scale.
                operation = 0;
                retType = SpectrumScaleType.Amplitude;
            }
            else if (tf.SpectrumType == SpectrumScaleType.Amplitude && inputSpec.SpectrumType == SpectrumScaleType.Spectral)
            {
                // An amplitude transfer function applied to a spectral input squares its magnitude
                // and drops the phase: |H| = 2 and S = 0.5 give 2² · 0.5 = 2.
                operation = 1;
                retType = SpectrumScaleType.Spectral;
            }
            else if (tf.SpectrumType == SpectrumScaleType.Spectral && inputSpec.SpectrumType == SpectrumScaleType.Spectral)
            {
                operation = 2;
                retType = SpectrumScaleType.Spectral;
            }
            else
            {
                throw new ArgumentException("Operation not supported");
            }

            // Perform operation
            for (int region = 0; region < 3; region++)
            {
                if (retSpectrum[region] == null)
                {
                    retSpectrum[region] = new ContinuousDistributionComplex();
                }

                foreach (var omegaE in inputSpec[region].Abscissae)
                {
                    var amp = Complex.Zero;

                    // Frequencies outside the open range covered by this region of the transfer
                    // function give zero, so the output still keeps every input abscissa.
                    if (tf[region].AbscissaExtents.StrictlyContains(omegaE))
                    {
                        if (operation == 1)
                        {
                            amp = Complex.Polar(Math.Pow(tf[region].EvaluateAbs(omegaE), 2) * inputSpec[region].EvaluateAbs(omegaE), 0);
                        }
                        else
                        {
                            amp = tf[region].Evaluate(omegaE) * inputSpec[region].Evaluate(omegaE);
                        }
                    }

                    retSpectrum[region].AddDataPoint(omegaE, amp);
                }
            }

            // The public base constructor checks the heading again and inserts the asymptote point
            // for the product.
            return new RegionedSpectrum(retSpectrum, tf.Speed, tf.WaveHeading, retType);
        }
    }
}

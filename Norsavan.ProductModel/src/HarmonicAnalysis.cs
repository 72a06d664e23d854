using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

/// This class contains the function that is requires to do the proper transfer
/// function for calculating the RAO.
namespace Norsavan.ProductModel
{
    public static class HarmonicAnalysis
    {
        public static void CalculateTransferFunction(TimeDomainRegularWaveResult result, out double amplitude, out double phase, out double omegaE, out int region)
        {
            CalculateTransferFunction(result.Input, result.Output, result.Speed, result.WaveHeading, result.WaveFrequency, out amplitude, out phase, out omegaE, out region);
        }
        
        public static void CalculateTransferFunction(TimeSeries input, TimeSeries output,
                                                     double speed, double heading, double waveFrequency,
                                                     out double amplitude, out double phase, out double omegaE, out int region)
        {
            TransferFunction tf;
            // A null return means the two spectra had different frequency grids, and tf is then
            // left null.
            var ret = CalculateTransferFunction(input, output, out tf);

            if (ret == null)
            {
                throw new ArgumentException("Transfer function could not be calculated");
            }

            // Encounter frequency |ω − ω²U cosβ / g|. For example, ω = 0.5, U = 5, β = 0 gives
            // |0.5 − 0.25·5/9.81| ≈ 0.373. The absolute value folds the negative branch back onto
            // the positive axis, and the region keeps track of which branch was used.
            omegaE = Math.Abs(waveFrequency - waveFrequency * waveFrequency * speed / Gravity.StandardG * Math.Cos(heading));
            // The transfer function is sampled at the encounter frequency, because that is the
            // frequency the ship sees in the time series.
            amplitude = tf.EvaluateAbs(omegaE);
            phase = tf.EvaluateArg(omegaE);
            region = GravityWaveHelper.DetermineRegion(heading, speed, waveFrequency);
        }

        /// <summary>
        /// Calculates the transfer function given input and output as arguments
        /// </summary>
        /// <param name="input"> The input signal </param>
        /// <param name="output"> The output signal </param>
        /// <param name="transferFunction"> The calculated transfer function </param>
        /// <returns> The input and output spectra, or null if they do not match </returns>
        public static PersistableTuple<Spectrum, Spectrum> CalculateTransferFunction(TimeSeries input, TimeSeries output, 
            out TransferFunction transferFunction)
        {
            // Both checks come before any FFT, so mismatched series fail with an exception and
            // never return null.
            if (input.Count != output.Count)
            {
                throw new ArgumentException("CalculateTransferFunction: input and output signals must have same number of samples");
            }

            if (input.DeltaTime != output.DeltaTime)
            {
                throw new ArgumentException("CalculateTransferFunction: input and output signals must have same sampling frequency");
            }

            transferFunction = null;
            // Get the spectrum of input
            Spectrum inSpectrum = new Spectrum(input, SpectrumScaleType.Amplitude, SpectrumFFTType.Standard);
            // Get the spectrum of output
            Spectrum outSpectrum = new Spectrum(output, SpectrumScaleType.Amplitude, SpectrumFFTType.Standard);

            // Warnings! This only emulates an inout of stationary inputs and stationary outputs. If we have a
            // transient problem is does not work.
            // Divide the two (must be the real, not the signed values)
            var inSpec = inSpectrum.ComplexSpectrum;
            var outSpec = outSpectrum.ComplexSpectrum;

            // A null return signals incompatible spectra. Callers must check it before using
            // transferFunction.
            if (inSpec.Count != outSpec.Count
                || outSpec.LowerBound != inSpec.LowerBound
                || outSpec.UpperBound != inSpec.UpperBound)
            {
                return null;
            }

            // We know what we need at this point
            transferFunction = new TransferFunction();
            for (int i = 0; i < outSpec.Count; i++)
            {
                if (inSpec.Abscissae[i] == outSpec.Abscissae[i])
                {
                    // Abscissae are the same, proceed with division
                    double abs = inSpec.Abscissae[i];
                    Complex ret = Complex.Zero;
                    // Bins with zero input are given a zero ratio instead of being divided by
                    // zero.
                    if (inSpec.Evaluate(abs) != Complex.Zero)
                    {
                        ret = outSpec.Evaluate(abs) / inSpec.Evaluate(abs);
                    }
                    // A NaN magnitude, for example from NaN samples, is also replaced by zero, so
                    // the curve holds only finite or infinite values.
                    if (Double.IsNaN(Complex.Abs(ret)))
                    {
                        ret = Complex.Zero;
                    }
                    transferFunction.AddDataPoint(abs, ret);
                }
                else
                {
                    return null;
                }
            }

            return new PersistableTuple<Spectrum, Spectrum>(inSpectrum, outSpectrum);
        }

        public static void CheckDataConsistency(IList<TimeDomainRegularWaveResult> data)
        {
            var tmp = new List<double>();

            for (int iterator = 0; iterator < data.Count; iterator++)
            {
                // The last element has no successor to compare with, so it only goes through the
                // frequency check.
                if (iterator < data.Count - 1
                    && (data[iterator].Speed != data[iterator + 1].Speed || data[iterator].WaveHeading != data[iterator + 1].WaveHeading))
                {
                    throw new ArgumentException("Speeds and wave headings must be constant across all simulations");
                }

                // Frequencies are compared for exact equality, so values that differ only by
                // rounding both pass.
                if (!tmp.Contains(data[iterator].WaveFrequency))
                {
                    tmp.Add(data[iterator].WaveFrequency);
                }
                else
                {
                    throw new ArgumentException("Repeated wave frequencies are not permitted");
                }
            }
        }

        /// <summary>
        /// Tests whether an input signal is a harmonic sine wave within some support of inputAmp and inputOmega
        /// </summary>
        /// <param name="input"> The signal to test </param>
        /// <param name="inputOmega"> The expected frequency </param>
        /// <param name="inputAmp"> The expected amplitude </param>
        /// <returns> True if the signal is a harmonic sine wave </returns>
        public static bool IsSineWave(TimeSeries input, double inputOmega, double inputAmp)
        {
            bool isHarmonic = true;
            bool inFirstMax = false;

            var inSpec = new Spectrum(input, SpectrumScaleType.Amplitude, SpectrumFFTType.Standard);

            // If no bin equals the maximum, firstPeak stays at -1 and the final frequency check
            // fails.
            double firstPeak = -1;
            var maxAmp = inSpec.Max;


            for (int i = 0; i < inSpec.Count; i++)
            {
                var val = inSpec[i];
                // The frequency is taken as the bin index times the bin spacing, so the spectrum
                // is assumed to start at zero.
                var freq = i * inSpec.DeltaFrequency;

                // Only the first bin at the maximum counts as the peak. A later bin with the same
                // value falls to the other test.
                if (val == maxAmp && !inFirstMax)
                {
                    firstPeak = freq;
                    inFirstMax = true;
                }
                else if (val > 0.5 * maxAmp && Math.Abs(freq - inputOmega) > inSpec.DeltaFrequency * 0.8)
                {
                    isHarmonic = false;
                }
            }

            // The peak amplitude may differ from the expected amplitude by up to 50%. For example,
            // an expected amplitude of 2 accepts peaks from 1 to 3.
            if (Math.Abs(maxAmp - inputAmp) > 0.5 * inputAmp)
            {
                isHarmonic = false;
            }

            if (Math.Abs(firstPeak - inputOmega) > 0.75 * inSpec.DeltaFrequency)
            {
                isHarmonic = false;
            }

            return isHarmonic;
        }
    }
}

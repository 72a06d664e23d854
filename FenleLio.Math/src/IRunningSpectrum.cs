using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A wrapper of spectral algorithms.
    /// </summary>
    public interface IRunningSpectrum
    {
        /// <summary>
        /// Evaluates the amplitude of the spectrum at a frequency.
        /// </summary>
        /// <param name="omega">Frequency to evaluate at.</param>
        /// <returns>The amplitude at the frequency.</returns>
        double EvaluateAmplitude(double omega);
        /// <summary>
        /// Gets/Sets the sample frequency used to compute the spectrum.
        /// </summary>
        double SampleFrequency { get; set; }
        /// <summary>
        /// Gets/Sets the length of the window to use for fft computation.
        /// </summary>
        int WindowLength { get; set; }
        /// <summary>
        /// Initializes the spectral analyzer with an initial amplitude and frequency.
        /// </summary>
        /// <param name="a">Initial amplitude</param>
        /// <param name="omega">Initial frequency</param>
        void InitializeSpectrum(double a, double omega);
        /// <summary>
        /// Provides the dominant frequency of the current spectrum.
        /// </summary>
        /// <returns>The current dominant frequency spectrum to wthin the bandwidth of the analyzer.</returns>
        double CurrentDominantFrequency();
        /// <summary>
        /// Provides the amplitude of the current computed dominant frequency of the current spectrum.
        /// </summary>
        /// <returns>The amplitude of the current dominant frequency</returns>
        double CurrentDominantAmplitude();
        /// <summary>
        /// Used to add a new data point to the spectrum.
        /// </summary>
        /// <param name="value">Value observed.</param>
        void Update(double value);
        /// <summary>
        /// Provides the frequencies of the current spectrum.
        /// </summary>
        IList<double> Frequencies { get; }
        /// <summary>
        /// Provides an enumeration of the buffer for analysis
        /// </summary>
        /// <returns>An enumeration of the data in the buffer in order.</returns>
        IEnumerable<double> EnumeratedBuffer();

    }
}

using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Class for constructing IRunningWindowedSpectra
    /// </summary>
    public static class RunningWindowSpectrumFactory
    {
        /// <summary>
        /// Creates an IRunningWindowedSpectrum of the specified type
        /// </summary>
        /// <param name="type">Type of spectrum to create</param>
        /// <returns>IRunningWindowedSpectrum with the specified type</returns>
        public static IRunningWindowedSpectrum Create(RunningWindowSpectrumTypes type)
        {
            switch (type)
            {
                case RunningWindowSpectrumTypes.GoertzelDFT: return new RunningGoertzelDFT();
                case RunningWindowSpectrumTypes.FFT: return new RunningFFT();
            }
            // Any type not listed above, including new enum members, throws here.
            throw new ArgumentException("Type not recognized");
        }

        
    }
}

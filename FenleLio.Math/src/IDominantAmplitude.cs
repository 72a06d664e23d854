using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A generic dominant amplitude interface.
    /// </summary>
    public interface IDominantAmplitude
    {
        /// <summary>
        /// This overload provides dominant amplitude calcuation for all frequencies in this instance.
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="dominantAmplitude"></param>
        /// <param name="dominantFrequency"></param>
        void DominantFrequencyAmplitude(double fs, out double dominantAmplitude, out double dominantFrequency);
        /// <summary>
        /// This overload provides dominant amplitude calcuation for all externally provided frequencies
        /// </summary>
        /// <param name="frequencies"></param>
        /// <param name="fs"></param>
        /// <param name="dominantAmplitude"></param>
        /// <param name="dominantFrequency"></param>
        void DominantFrequencyAmplitude(IList<double> frequencies, double fs, out double dominantAmplitude, out double dominantFrequency);
    }
}

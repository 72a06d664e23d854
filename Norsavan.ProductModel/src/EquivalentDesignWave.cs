using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    ///  Wrapper class to manage the two parameters of EquivalentDesign Wave (amplitude, wave frequency)
    /// </summary>
    public class EquivalentDesignWave
    {
        private double _amplitude;
        private double _waveFrequency;

        public EquivalentDesignWave(double amplitude, double waveFrequency)
        {
            _amplitude = amplitude;
            _waveFrequency = waveFrequency;
        }
        
        public double WaveFrequency
        {
            get { return _waveFrequency; }
        }
        
        public double Amplitude
        {
            get { return _amplitude; }
        }

        public double WaveLength
        {
            // Deep-water dispersion: length = 2πg/ω². For example, ω = 0.5 rad/s gives
            // 2π·9.81/0.25 ≈ 246.6 m. A frequency of zero gives infinity.
            get { return 2 * Math.PI * Gravity.StandardG / _waveFrequency / _waveFrequency; }
        }

        public double WavePeriod
        {
            get { return 2 * Math.PI / _waveFrequency; }
        }

        public class Equality : IEqualityComparer<EquivalentDesignWave>
        {
            /// <summary>
            /// Default equality Comparer.
            /// </summary>
            /// <param name="x"> The first wave </param>
            /// <param name="y"> The second wave </param>
            /// <returns> True if amplitude and wave length are equal </returns>
            bool IEqualityComparer<EquivalentDesignWave>.Equals(EquivalentDesignWave x, EquivalentDesignWave y)
            {
                // Waves are compared by the derived length, not by the stored frequency, using
                // exact double equality.
                if (x.Amplitude == y.Amplitude && x.WaveLength == y.WaveLength)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns the hash code for this instance.
            /// </summary>
            /// <param name="obj">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
            /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
            int IEqualityComparer<EquivalentDesignWave>.GetHashCode(EquivalentDesignWave obj)
            {
                // The hash comes from the text form of amplitude and length, so waves that compare
                // equal produce the same string and the same hash.
                return obj.ToString().GetHashCode();
            }
        }

        public override string ToString()
        {
            // Uses the current culture, so the text, and with it the hash, can differ between
            // locales.
            return "Amplitude = " + Amplitude.ToString() + ", Wave Length = " + WaveLength.ToString();
        }

    }
}

/*
 * Holds one regular-wave simulation run: the input and output time series, forward speed, wave
 * heading and wave frequency. These are stored in the five tuple slots and exposed under those
 * names. HarmonicAnalysis reads them to evaluate the transfer function for the run.
 */
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class TimeDomainRegularWaveResult : PersistableTuple<TimeSeries, TimeSeries, double, double, double>
    {
        public TimeDomainRegularWaveResult()
        {

        }

        public TimeDomainRegularWaveResult(TimeSeries input, TimeSeries output, double speed, double waveHeading, double waveFrequency)
            : base(input, output, speed, waveHeading, waveFrequency)
        {
        }

        public TimeSeries Input
        {
            get
            {
                return Item1;
            }
            set
            {
                Item1 = value;
            }
        }

        public TimeSeries Output
        {
            get
            {
                return Item2;
            }
            set
            {
                Item2 = value;
            }
        }

        public double Speed
        {
            get
            {
                return Item3;
            }
            set
            {
                Item3 = value;
            }
        }

        /// <summary>
        /// HarmonicAnalysis takes the cosine of this value, so it is in radians.
        /// </summary>
        public double WaveHeading
        {
            get
            {
                return Item4;
            }
            set
            {
                Item4 = value;
            }
        }

        /// <summary>
        /// Combined with Speed and WaveHeading to give the encounter frequency |ω −
        /// ω²·speed/g·cos(heading)|.
        /// </summary>
        public double WaveFrequency
        {
            get
            {
                return Item5;
            }
            set
            {
                Item5 = value;
            }
        }
    }
}

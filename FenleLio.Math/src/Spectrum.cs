using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Encapsulates a 1-sided spectrum
    /// 
    /// The input time series is optionally detrended before performing the Fourier transform
    /// 
    /// Object maintains the complex spectrum, which is generated in the constructor.
    /// </summary>
    [Serializable]
    public class Spectrum : ISpectrum, ISequence<double, double>
    {
        /// <summary>
        /// The input series; after detrending the transform is run on its residual instead.
        /// </summary>
        private TimeSeries                _timeSeries;
        private IList<double>             _trendLine;
        private bool                      _removeTrend;
        /// <summary>
        /// Two-sided FFT output; its Count is the padded length N that every scaling divides by.
        /// </summary>
        private IList<Complex>            _complexSpectrum;
        /// <summary>
        /// One-sided values: only the first N/2 bins of the complex spectrum.
        /// </summary>
        private IList<double>             _spectrum;
        private ContinuousDistribution    _continuousSpectrum;
        private double                    _deltaFrequency;
        /// <summary>
        /// Layout: [0] max, [1] min, [2] mean, [3] index of significant amplitude.
        /// </summary>
        private double[]                  _stats;
        private SpectrumScaleType         _scaleType;
        private SpectrumFFTType           _fftType;

        /// <summary>
        /// Constructor to initialize an empty Spectrum object.
        /// </summary>
        public Spectrum()
        {
            _scaleType = SpectrumScaleType.Power;
            _fftType = SpectrumFFTType.PowerOfTwo;
            _removeTrend = false;
            _trendLine = new List<double>();
            _complexSpectrum = null;
            _spectrum = null;
            _deltaFrequency = 0.0;
            // With no computation done, _spectrum is null and _stats is empty, so Count, the
            // indexer and the stats getters throw until a series is supplied.
            _stats = new double[0];
        }

        /// <summary>
        /// Constructor
        /// 
        /// Default behavior is not to remove the trend before computing the FFT and to determine the
        /// length of time series that is used in the computation by padding the time series
        /// with 0s up to the length required by the FFT algorithm (i.e. a power of 2).
        /// </summary>
        /// <param name="ts"></param>
        public Spectrum(TimeSeries ts)
        {
            SpectrumScaleType scaleType = SpectrumScaleType.Power;
            SpectrumFFTType fftType = SpectrumFFTType.PowerOfTwo;
            bool removeTrend = false;

            this.computeSpectrum(ts, scaleType, fftType, removeTrend);
        }

        /// <summary>
        /// Constructor
        /// 
        /// Default behavior is to use the scale type to compute the spectrum.  Options are Amplitude, Power
        /// or LogPower
        /// 
        /// The length of the time series that is used in the FFT computation.  If the number of points
        /// in the time series is not a power of 2, the time series will be padded with 0s up to the next
        /// power of 2.
        /// 
        /// The trend is not removed before doing the computation
        /// 
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="scaleType">Either Amplitude, Power or LogPower</param>
        public Spectrum(TimeSeries ts, SpectrumScaleType scaleType)
        {
            SpectrumFFTType fftType = SpectrumFFTType.PowerOfTwo;
            bool removeTrend = false;

            this.computeSpectrum(ts, scaleType, fftType, removeTrend);
        }

        /// <summary>
        /// Constructor
        /// 
        /// Default behavior is to use the scale type to compute the spectrum.  Options are Amplitude, Power
        /// or LogPower
        /// 
        /// The trend is not removed before doing the computation
        /// 
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="scaleType">Either Amplitude, Power or LogPower</param>
        /// <param name="fftType">PowerOfTwo or MixedRadix</param>
        public Spectrum(TimeSeries ts, SpectrumScaleType scaleType, SpectrumFFTType fftType)
        {
            bool removeTrend = false;

            this.computeSpectrum(ts, scaleType, fftType, removeTrend);
        }
        /// <summary>
        /// Constructor
        /// 
        /// Default behavior is to use the scale type to compute the spectrum.  Options are Amplitude, Power
        /// or LogPower.  
        /// 
        /// Optionally, removes the trend before doing the computation
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="scaleType">Either Amplitude, Power or LogPower</param>
        /// <param name="fftType">PowerOfTwo or MixedRadix</param>
        /// <param name="removeTrend">Whether the time series should be detrended before the computation</param>
        public Spectrum(TimeSeries ts, SpectrumScaleType scaleType, SpectrumFFTType fftType, bool removeTrend)
        {
            this.computeSpectrum(ts, scaleType, fftType, removeTrend);
        }

        /// <summary>
        /// Key value pair collection of frequency, spectrum
        /// </summary>
        public IDictionary<double, double> RealSpectrum
        {
            // Builds a new dictionary on each call, keyed by bin index times DeltaFrequency.
            get
            {
                IDictionary<double, double>    ret = new Dictionary<double, double>();

                for (int i = 0; i < _spectrum.Count; i++)
                {
                    ret.Add((double)i * _deltaFrequency, _spectrum[i]);
                }

                return ret;
            }
        }

        /// <summary>
        /// Package the complex spectrum as a ContinuousDistributionComplex object
        /// </summary>
        public ContinuousDistributionComplex ComplexSpectrum
        {
            get
            {
                ContinuousDistributionComplex cdc = new ContinuousDistributionComplex();

                // Only the positive-frequency half is exposed, matching the length of the real
                // spectrum.
                for (int i = 0; i < _complexSpectrum.Count / 2; i++)
                {
                    cdc.AddDataPoint((double)i * _deltaFrequency, _complexSpectrum[i]);
                }

                return cdc;
            }
        }

        /// <summary>
        /// The raw list of 2-sided complex spectrum used to compute the 1-sided spectrum (with positive frequencies).
        /// </summary>
        public IList<Complex> ComplexList
        {
            // Returns a copy, so callers cannot alter the stored two-sided data.
            get { return new List<Complex>(_complexSpectrum); }
        }

        /// <summary>
        /// The interval of frequency between values in the 1-sided spectrum
        /// </summary>
        public double DeltaFrequency 
        {
            get { return _deltaFrequency; }
        }

        /// <summary>
        /// The way that the spectral density function is scaled.
        /// 
        /// None: |E(f)| / N
        /// 
        /// Amplitude: |E(f)| * 2 / N
        /// 
        /// Power: |E(f)|^2 / (4 * PI * N)
        /// 
        /// LogPower: log_10(|E(f)|^2 / N)
        /// </summary>
        public SpectrumScaleType ScaleType
        {
            get { return _scaleType; }
            set {
                _scaleType = value;
                // Changing the scale reuses the stored FFT output and rescales it without redoing
                // the transform.
                _spectrum = computeRealSpectrum(_complexSpectrum, value);
                // Stats depend on the scale because the tolerance used for the significant index
                // is scale-specific.
                _stats = computeStats(_spectrum, value);
            }
        }

        /// <summary>
        /// Specify the type of FFT (Fast Fourier Transform) algorithm to use to compute the transform
        /// 
        /// The PowerOfTwo is a Cooley-Tukey algorithm
        /// The MixedRadix algorithm allows you to use any number of points in the time series
        /// </summary>
        public SpectrumFFTType FFTType
        {
            get { return _fftType; }
            set { 
                _fftType = value;
                // Changing the algorithm reruns the whole pipeline, because the padded length, and
                // with it the frequency step, may change.
                this.computeSpectrum(_timeSeries, _scaleType, value, _removeTrend);
            }
        }

        /// <summary>
        /// The number of points in the spectrum
        /// </summary>
        public int Count
        {
            get { return _spectrum.Count; }
        }

        /// <summary>
        /// The maximum value of the spectral density function
        /// </summary>
        public double Max    { get { return _stats[0]; }}
        
        /// <summary>
        /// The minimum value of the spectral density function
        /// </summary>
        public double Min    { get { return _stats[1]; }}
        
        /// <summary>
        /// The mean value of the spectral density function
        /// </summary>
        public double Mean    { get { return _stats[2]; }}
        
        /// <summary>
        /// The index of the first significant amplitude. i.e. the largest peak rooted at zero
        /// </summary>
        public int   IndexSignificantAmplitude { get { return (int)_stats[3]; }}
        
        /// <summary>
        /// Indicates if the trend was Linearly removed before performing the FFT
        /// </summary>
        public bool  RemoveTrend    
        { 
            get { return _removeTrend; } 
            set {
                _removeTrend = value;
                // Reruns the whole pipeline using the series held in _timeSeries.
                this.computeSpectrum(_timeSeries, _scaleType, _fftType, value);
            }
        }

        /// <summary>
        /// Returns the linear trend that was removed when the spectrum was computed
        /// </summary>
        public IList<double> TrendLine 
        {
            get {
                // The trend line is only meaningful when detrending was requested.
                if (!_removeTrend)
                {
                    throw new System.ArgumentException("RemoveTrend is false.  There is no TrendLine");
                }
                return _trendLine; 
            }
        }

        /// <summary>
        /// Returns the value of the spectral density function at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double this[int index] { get { return _spectrum[index]; } }

        /// <summary>
        /// Retrieves the area of the spectral density function between the given lower and upper frequencies
        /// </summary>
        /// <param name="lowFrequency"></param>
        /// <param name="highFrequency"></param>
        /// <returns></returns>
        public double GetAreaBetweenFrequencies(double lowFrequency, double highFrequency)
        {
            return _continuousSpectrum.Integrate(lowFrequency, highFrequency);
        }

        /// <summary>
        /// Retrieves the area of the spectral density function between zero and the given frequency
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public double GetAreaFromZeroToFrequency(double frequency)
        {
            return _continuousSpectrum.Integrate(0.0, frequency);
        }

        /// <summary>
        /// Retrieves the area of the spectral density function between the given lower frequency and Infinity
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public double GetAreaFromFrequencyToInfinity(double frequency)
        {
            // The upper limit is the highest sampled frequency, so "infinity" is bounded by the
            // last bin.
            return _continuousSpectrum.Integrate(frequency, this.UpperBound);
        }

        /*
         * The following methods are implemented from the IContinuousDistribution Interface.
         * 
         * They allow the resulting Spectrum object to be treated as a discrete spectrum function
         * that can be integrated and sampled as though it is a function.
         */

        /// <summary>
        /// Evaluate the discrete spectrum at the given frequency
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public double Evaluate(double frequency)
        {
            // Outside the sampled band the spectrum is treated as zero instead of extrapolated.
            if (frequency < this.LowerBound || frequency > this.UpperBound) return 0.0;
            return _continuousSpectrum.Evaluate(frequency);
        }

        /// <summary>
        /// The lowest frequency of the discrete spectrum function (i.e. not including points that were set to 0.0)
        /// </summary>
        public double LowerBound { get { return _continuousSpectrum.LowerBound; } }

        /// <summary>
        /// The area under the spectrum as a function of frequency
        /// </summary>
        public double M0 { get { return _continuousSpectrum.M0; } }

        /// <summary>
        /// The area under the spectrum * frequency as a function of frequency
        /// </summary>
        public double M1 { get { return _continuousSpectrum.M1; } }

        /// <summary>
        /// The area under the spectrum * frequency^2 as a function of frequency
        /// </summary>
        public double M2 { get { return _continuousSpectrum.M2; } }
        
        /// <summary>
        /// The highest frequency of the discrete spectrum function (i.e. not including points that were set to 0.0)
        /// </summary>
        public double UpperBound { get { return _continuousSpectrum.UpperBound; } }

        /// <summary>
        /// Overridden ToString method to return TimeSeries ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this._timeSeries.ToString();
        }

        /*
         * Private methods to perform the internal operations
         */

        private TimeSeries RemoveTrendFromTimeSeries(TimeSeries ts, out IList<double> trendLine)
        {
            IList<double> ts2 = new List<double>();

            trendLine = new List<double>();
            
            // y = mx + b   Let's do a least-squared-error computation to get the m, b
            double n = (double) ts.Count;
            // Sum of x over 1..n, e.g. n = 4 gives 10.
            double deSum = (n * (n + 1.0)) / 2.0;
            double sumY = ts.Sum;
            double sumX2 = 0;
            double sumXY = 0;
            double C, D;
            for (int y = 1; y < ts.Count + 1; y++)
            {
                sumXY += (double)y * (double)ts[y - 1];
                sumX2 += (double)(y * y);
            }
            // Slope from the normal equations: (n*Sxy - Sx*Sy) / (n*Sxx - Sx^2).
            C = (n * sumXY - deSum * sumY) / (n * sumX2 - deSum * deSum);
            // Intercept from the same normal equations and the same denominator.
            D = (sumY * sumX2 - deSum * sumXY) / (n * sumX2 - deSum * deSum);

            for (int i = 1; i < ts.Count + 1; i++)
            {
                trendLine.Add((C * (double)(i)) + D);
                ts2.Add(ts[i - 1] - _trendLine[i - 1]);
            }

            return new TimeSeries(ts2, ts.DeltaTime);
        }

        /// <summary>
        /// Sets every field in dependency order: series, FFT, scaled spectrum, frequency step,
        /// continuous form, then stats.
        /// </summary>
        private void    computeSpectrum(TimeSeries ts, 
                                        SpectrumScaleType scaleType,
                                        SpectrumFFTType fftType,
                                        bool removeTrend)
        {
            _scaleType = scaleType;
            _fftType = fftType;
            _removeTrend = removeTrend;
            _timeSeries = ts;
            TimeSeries series;

            // Detrending happens before the FFT, so the transform sees only the residual.
            if (_removeTrend)
            {
                series = RemoveTrendFromTimeSeries(ts, out _trendLine);
            }
            else
            {
                series = ts;
            }

            switch (_fftType)
            {
                case SpectrumFFTType.PowerOfTwo:
                    _complexSpectrum = powerOfTwoFFT(series);
                    break;
                case SpectrumFFTType.MixedRadix:
                    _complexSpectrum = mixedRadixFFT(series);
                    break;
                default:
                    // An unknown FFT type falls back to PowerOfTwo and records it, so FFTType
                    // reports what was actually used.
                    _fftType = SpectrumFFTType.PowerOfTwo;
                    _complexSpectrum = powerOfTwoFFT(series);
                    break;
            }

            _spectrum = computeRealSpectrum(_complexSpectrum, _scaleType);

            // The frequency step uses the padded length N, not the original sample count.
            _deltaFrequency = computeDeltaFreq(_complexSpectrum.Count, _timeSeries.DeltaTime);

            _continuousSpectrum = new ContinuousDistribution();

            // Each bin is placed at frequency i*DeltaFrequency, starting at zero.
            for (int i = 0; i < _spectrum.Count; i++)
            {
                _continuousSpectrum.AddDataPoint((double)i * _deltaFrequency, _spectrum[i]);
            }

            _stats = computeStats(_spectrum, _scaleType);
        }

        private IList<double> computeRealSpectrum(
                                    IList<Complex> complexSpectrum,
                                    SpectrumScaleType scaleType)
        {
            IList<double> ret = new List<double>();

            switch (scaleType)
            {
                case SpectrumScaleType.None:
                    // None scaling: |E(f)| / N.
                    for (int i = 0; i < complexSpectrum.Count / 2; i++)
                    {
                        ret.Add(Complex.Abs(complexSpectrum[i]) / (double)complexSpectrum.Count);
                    }
                    break;

                case SpectrumScaleType.Amplitude:
                    for (int i = 0; i < complexSpectrum.Count / 2; i++)
                    {
                        // Amplitude scaling: a factor of 2 accounts for the discarded
                        // negative-frequency half.
                        ret.Add(2.0 * Complex.Abs(complexSpectrum[i]) / (double)complexSpectrum.Count);
                    }
                    break;

                case SpectrumScaleType.Power:
                    for (int i = 0; i < complexSpectrum.Count / 2; i++)
                    {
                        // Power scaling: |E|^2 / N / 2 / (2*PI), which equals |E|^2 / (4*PI*N).
                        ret.Add(System.Math.Pow(Complex.Abs(complexSpectrum[i]), 2.0) / (double)complexSpectrum.Count / 2.0 / (2.0 * System.Math.PI));
                    }
                    break;

                case SpectrumScaleType.LogPower:
                    for (int i = 0; i < complexSpectrum.Count / 2; i++)
                    {
                        // A bin with zero magnitude gives Log10(0), which is negative infinity.
                        ret.Add(System.Math.Log10(System.Math.Pow(Complex.Abs(complexSpectrum[i]), 2.0) / (double)complexSpectrum.Count));
                    }
                    break;

            }

            return ret;
        }

        /// <summary>
        /// Zero-pads the series to closestPowerOfTwo(Count) before the Cooley-Tukey transform.
        /// </summary>
        private IList<Complex>    powerOfTwoFFT(TimeSeries ts)
        {
            int power = closestPowerOfTwo(ts.Count);

            IList<Complex>    list = ts.Complex();

            for (int i = 0; i < power - ts.Count; i++)
            {
                list.Add(new Complex(0.0));
            }

            CooleyTukeyFFT     dft = new CooleyTukeyFFT(list);

            dft.Compute(FFTTransformType.Forward);

            return dft.Data;
        }

        private IList<Complex> mixedRadixFFT(TimeSeries ts)
        {
            MixedRadixFFT     dft = new MixedRadixFFT(ts.Complex());

            // The mixed-radix transform uses the series length as it is, with no padding, and
            // throws when Compute reports failure.
            if (!dft.Compute(FFTTransformType.Forward))
            {
                throw new ArithmeticException("The MixedRadix FFT computation failed");
            }

            return dft.Data;
        }

        /// <summary>
        /// Returns the step in angular frequency, 2*PI / (N*dt); for example N = 8 and dt = 0.5
        /// give PI/2, about 1.571.
        /// </summary>
        private double    computeDeltaFreq(double spectrumCount, double deltaTime)
        {
            double    ret;

            ret = (2.0 * System.Math.PI)  / (spectrumCount * deltaTime);

            return ret;
        }

        /// <summary>
        /// Examples: 5 gives 8, 8 gives 8, 9 gives 16, and both 1 and 2 give 2.
        /// </summary>
        private int    closestPowerOfTwo(double value)
        {
            int    power = 1;

            while (value > 2.0)
            {
                value /= 2.0;
                power++;
            }
            return (int)System.Math.Pow(2.0, power);
        }

        private double[]    computeStats(IList<double> spectrum, SpectrumScaleType scaleType)
        {
            double    max = System.Double.MinValue;
            double    min = System.Double.MaxValue;
            double    sum = 0.0;
            double    mean = 0.0;
            double    tolerance = 0.01;
            // If no crossing is found below, the index defaults to the last bin.
            int        index = spectrum.Count - 1;
            double[]    ret = new double[4];

            // The whole one-sided spectrum is scanned, and the mean divides by its count.
            for (int i = 0; i < spectrum.Count; i++)
            {
                if (spectrum[i] > max) max = spectrum[i];
                if (spectrum[i] < min) min = spectrum[i];
                sum += spectrum[i];
            }

            mean = sum / (double)(spectrum.Count);

            switch(scaleType)
            {
                case SpectrumScaleType.Power:
                    // The threshold is 1% of the peak in amplitude terms, converted to each scale:
                    // Power gives 1e-4/(2*PI), LogPower gives -4, and None gives 1e-4.
                    tolerance = System.Math.Pow(tolerance, 2) / (2.0 * System.Math.PI);
                    break;
                case SpectrumScaleType.LogPower:
                    tolerance = System.Math.Log10(System.Math.Pow(tolerance, 2));
                    break;
                case SpectrumScaleType.Amplitude:
                    break;
                default:
                    tolerance = System.Math.Pow(tolerance, 2);
                    break;
            }

            double threshold = (scaleType == SpectrumScaleType.LogPower) ? max + tolerance : tolerance * max;

            // Scans downward for the highest bin below the threshold whose lower neighbour is
            // above it, which marks the upper edge of the peak rooted at zero.
            for (int i = spectrum.Count / 2 - 1; i > 0; i--)
            {
                if (spectrum[i] < 
                        threshold && 
                        spectrum[i-1] > threshold)
                {
                    index = i;
                    break;
                }
            }
            
            ret[0] = max;
            ret[1] = min;
            ret[2] = mean;
            ret[3] = (double)index;

            return ret;
        }

        #region ISequence<double,double> Members

        void ISequence<double, double>.Add(double item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void ISequence<double, double>.AddRange(ISequence<double, double> sequence)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IContinuousDistribution<double,double> Members

        /// <summary>
        /// The interface step is the angular frequency step.
        /// </summary>
        public double Delta
        {
            get { return this.DeltaFrequency; }
        }

        public double StartValue
        {
            get { return this.LowerBound; }
        }

        #endregion

        #region IEnumerable<double> Members

        public IEnumerator<double> GetEnumerator()
        {
            // Enumerates the scaled one-sided values, without their frequencies.
            return _spectrum.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Base class for estimating the spectrum and dominant amplitudes and frequencies of a time series.
    /// </summary>
    /// <remarks>Note: Inheriting subclasses may choose to throw InvalidOperationExceptions for some of the methods because they do not support some parameters</remarks>
    public abstract class RunningWindowSpectrumBase : IRunningWindowedSpectrum, IRunningSpectrum
    {
        /// <summary>
        /// The internal buffer which frequency computations are performed upon
        /// </summary>
        protected TimeSeriesWindowBuffer _buffer;

        /// <summary>
        /// The collection of frequencies over which amplitude calculations are performed.  Not nessisarily the frequencies at which the DFT is computed.
        /// </summary>
        protected List<double> _frequencies;

        /// <summary>
        /// The single greatest amplitude over the spectrum estimation
        /// </summary>
        protected double _dominantAmp;

        /// <summary>
        /// The single dominnat frequency over the spectrum estimaion
        /// </summary>
        protected double _dominantFreq;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public RunningWindowSpectrumBase()
        {
            // The default window is 32 samples with a sampling frequency of 5.
            _buffer = new TimeSeriesWindowBuffer(0, 1 << 5, 0, WindowingType.None);
            _buffer.SamplingFrequency = 5;
            // This must follow the sampling frequency assignment, because the default bins depend
            // on it.
            SetDefaultFrequencies();
            _dominantAmp = 0;
            _dominantFreq = 0;
        }

        public virtual int PrePad
        {
            get
            {
                return _buffer.PrePad;
            }
            set
            {
                _buffer.PrePad = value;
            }
        }

        public virtual int PostPad
        {
            get
            {
                return _buffer.PostPad;
            }
            set
            {
                _buffer.PostPad = value;
            }
        }


        #region IRunningWindowedSpectrum Members

        public virtual WindowingType Window 
        { 
            get 
            { 
                return _buffer.WindowType; 
            } 
            set 
            { 
                _buffer.WindowType = value; 
            } 
        }

        public double CurrentDominantAmplitude()
        {
            return _dominantAmp;
        }

        public double CurrentDominantFrequency()
        {
            return _dominantFreq;
        }

        /// <summary>
        /// Initializes the internal data buffer with samples from a sinusoid
        /// </summary>
        /// <param name="amplitude">The amplitude of a cosine.  This value is the peak value of the oscillation</param>
        /// <param name="omega">The frequency to set with rad/s (note: not Hz).</param>
        protected void InitializeBuffer(double amplitude, double omega)
        {
            // The buffer is cleared first so that only the synthetic sinusoid remains.
            _buffer.ResetData();
            int N = _buffer.DataCount;
            // The sample spacing is 1/fs, and exactly N samples are produced starting at t = 0.
            double delta = 1 / _buffer.SamplingFrequency;
            foreach (double time in MathUtil.LinearSpace(0, delta * (N - 1), N))
            {
                _buffer.Update(amplitude * System.Math.Cos(omega * time));
            }
        }
        /// <summary>
        /// Gets or sets the localization window length of time which amplitude computations are performed upon.
        /// </summary>
        public virtual int WindowLength
        {
            get
            {
                return _buffer.DataCount;
            }
            set
            {
                // The bins are rebuilt only on a real change, so setting the same length keeps
                // custom frequencies.
                if (_buffer.DataCount != value)
                {
                    _buffer.DataCount = value;
                    OnWindowLengthChanged();
                }
            }
        }

        /// <summary>
        /// Handle changes to the ring buffer size
        /// </summary>
        private void OnWindowLengthChanged()
        {
            SetDefaultFrequencies();
        }

        /// <summary>
        /// Gets the frequencies attended to by this spectrum estimator in rad/s
        /// </summary>
        public virtual IList<double> Frequencies
        {
            get { return _frequencies; }
        }

        /// <summary>
        /// Sets the default frequencies to evenly spaced over the sampling frequency
        /// </summary>
        private void SetDefaultFrequencies()
        {
            _frequencies = DefaultBins();
        }

        /// <summary>
        /// Default spectrum bins to evaluate parameters over given the window size and sampling frequency
        /// </summary>
        /// <returns>Frequencies in rad/s</returns>
        private List<double> DefaultBins()
        {
            // The bins run evenly from 0 to half the sampling frequency, with half as many bins as
            // buffer entries.
            return new List<double>(MathUtil.LinearSpace(0, SampleFrequency * .5, (int)(_buffer.Count * .5)));
        }

        /// <summary>
        /// Handles changes in the sampling frequency
        /// </summary>
        private void OnSampleFrequencyChanged()
        {
            // Samples taken at the old spacing cannot be reused, so the data is discarded before
            // the bins are rebuilt.
            _buffer.ResetData();
            SetDefaultFrequencies();
        }

        /// <summary>
        /// Gets or sets the time sampling frequency of this spectrum estimator instance.  This should be invariant during the otherwise running operation of the algorithm.
        /// </summary>
        public double SampleFrequency
        {
            get
            {
                return _buffer.SamplingFrequency;
            }
            set
            {
                if (value != _buffer.SamplingFrequency)
                {
                    _buffer.SamplingFrequency = value;
                    OnSampleFrequencyChanged();
                }
            }
        }

        public IEnumerable<double> EnumeratedBuffer()
        {
            // This returns the live buffer rather than a copy, so enumeration reflects later
            // updates.
            return _buffer;
        }

        public abstract void InitializeSpectrum(double a, double omega);

        public abstract void Update(double val);

        public abstract RunningWindowSpectrumTypes RunningSpectrumType
        {
            get;
        }

        /// <summary>
        /// Evaluate the spectrum amplitude at a given frequency in rad/s
        /// </summary>
        /// <param name="omega">Frequency</param>
        /// <returns>Amplitude, units depend on sqrt(sample frequency) and sqrt(buffer size)</returns>
        public abstract double EvaluateAmplitude(double omega);
    
        #endregion
    }
}

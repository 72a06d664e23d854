using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Enables the tracking of instantaneous frequencies of a 6-DOF
    /// solution time history.  The calculations are performed with a
    /// sliding discrete Fourier transform on each channel.
    /// </summary>
    public class Running6DOFInstantFrequencies 
    {
        /// <summary>
        /// Each of the twelve channels has its own sliding transform, and channel i reads element i
        /// + 1 of the state vector.
        /// </summary>
        private SlidingDFT[] _instantSpectrum;
        private double[] _initialFrequencies;
        private double[] _initialAmplitudes;
        private bool[] _channelsUpdated;
        private double _time;
        private int _signalSampleWindow;
        private double[] _initialFFTFrequencies;
        private double[] _initialFFTAmplitudes;

        /// <summary>
        /// Long used to delay the reporting of fft transformed value
        /// </summary>
        private long _initialFFTSampleWindow;

        /// <summary>
        /// bool used to indicate the completion of the fft delay
        /// </summary>
        private bool _isDelayComplete;

        /// <summary>
        /// Default empty constructor.
        /// </summary>
        public Running6DOFInstantFrequencies()
        {
            // Every array here is sized to this channel count, so all of them must change
            // together.
            int N = 12;
            _instantSpectrum = new SlidingDFT[N];
            _initialFrequencies = new double[N];
            _initialAmplitudes = new double[N];
            _initialFFTFrequencies = new double[N];
            _initialFFTAmplitudes = new double[N];
            _channelsUpdated = new bool[N];
            _signalSampleWindow = 64;

            for (int i = 0; i < N; i++)
            {
                _initialAmplitudes[i] = 1.0;
                _initialFrequencies[i] = 1.0;
                _initialFFTFrequencies[i] = -1.0;
                _initialFFTAmplitudes[i] = -1.0;
                // The default is a 64-sample window at a sampling frequency of 0.2. The (N,
                // samplingF) constructor replaces these spectra.
                _instantSpectrum[i] = new SlidingDFT(_signalSampleWindow, 0.2);
                _channelsUpdated[i] = true;
            }
        }

        /// <summary>
        /// Create a running fourier transform object with the supplied
        /// window length and sampling frequency
        /// </summary>
        /// <param name="N">The window length</param>
        /// <param name="samplingF">The sampling frequency</param>
        public Running6DOFInstantFrequencies(int N, double samplingF) : this()
        {
            // this() runs first, so the arrays and initial values already exist. Only the spectra
            // are rebuilt here.
            for (int idx=0; idx < _instantSpectrum.Length; idx++)
            {
                _instantSpectrum[idx] = new SlidingDFT(N, samplingF);
            }
        }

        /// <summary>
        /// Gets and sets the signal window to be used by the
        /// running fourier transform
        /// </summary>
        public int SignalSampleWindowLength
        {
            get
            {
                return _signalSampleWindow;
            }
            set
            {
                // Re-initialize the fft
                if(value != _signalSampleWindow)
                {
                    _signalSampleWindow = value;
                    // The new length is pushed to every channel so that all spectra keep the same
                    // window.
                    for(int i=0; i<_instantSpectrum.Length; i++)
                        _instantSpectrum[i].WindowLength = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the sample frequency
        /// </summary>
        public double SampleFrequency
        {
            // Channel 0 stands in for all channels, because the setter always assigns the same
            // value to each one.
            get { return _instantSpectrum[0].SampleFrequency; }
            set
            {
                if (value != this.SampleFrequency)
                {
                    for(int i=0; i<_instantSpectrum.Length; i++)
                        _instantSpectrum[i].SampleFrequency = value;
                }
            }
        }

        /// <summary>
        /// Updates the instantaneous frequencies based upon the dynamic state.
        /// </summary>
        /// <param name="state">The dynamic state</param>
        public void Update(IDynamicState state)
        {
            UpdateInstantFrequencies(state);
        }

        /// <summary>
        /// Initialize the instant spectrum
        /// </summary>
        public void InitializeInstantFrequencies()
        {
            _time = 0.0;
            // The countdown starts at the window length. HasBufferRefilled stays false until that
            // many new time steps have been taken.
            if (DelayUpdatedFFTOutput)
            {
                _initialFFTSampleWindow = _signalSampleWindow;
                _isDelayComplete = false;
            }

            //Set the frequencies and amplitudes to thier initial values
            for (int i = 0; i < this._instantSpectrum.Length; i++)
            {
                if (_instantSpectrum[i] != null)
                {
                    _instantSpectrum[i].InitializeSpectrum(InitialOscillationAmplitudes[i], InitialOscillationFrequencies[i]);
                }
                // The dominant frequency is converted from cycles to radians, so 0.5 becomes about
                // 3.1416.
                this._initialFFTFrequencies[i] = this._instantSpectrum[i].CurrentDominantFrequency() * 2.0 * System.Math.PI;
                this._initialFFTAmplitudes[i] = this._instantSpectrum[i].CurrentDominantAmplitude();
            }
        }

        /// <summary>
        /// Updates the instant frequencies
        /// </summary>
        /// <param name="dynamicState">Current dynamic state</param>
        public void UpdateInstantFrequencies(IDynamicState dynamicState)
        {
            var currentState = new EulerDynamicState(dynamicState);
            // A second call at the same simulation time is ignored, so a sample is never pushed
            // twice.
            if (MathUtil.IsZero(_time - currentState.Time))
                return;

            _time = currentState.Time;

            for (int i = 0; i < _instantSpectrum.Length; i++)
            {
                if (!_channelsUpdated[i] || _instantSpectrum[i] == null) continue;

                // Every channel is taken from the state vector, with the index offset by one.
                _instantSpectrum[i].Update(((State)currentState).StateVector[i + 1]);
            }
            if (DelayUpdatedFFTOutput && !_isDelayComplete)
            {
                // The countdown stops at zero, and HasBufferRefilled reads that zero.
                if (_initialFFTSampleWindow > 0)
                    _initialFFTSampleWindow--;
                // Once the buffer has refilled, each spectrum is recomputed, its peak buffered
                // sample is stored, and the delay handling ends for good.
                if (HasBufferRefilled)
                {
                    for (int i = 0; i < _instantSpectrum.Length; i++)
                    {
                        _instantSpectrum[i].Recalc();
                        _initialFFTAmplitudes[i] = MathUtil.Max(_instantSpectrum[i].OrderedBuffer);
                    }
                    _isDelayComplete = true;
                    return;
                }
                // While the buffer is still filling, the amplitude reported is the largest sample
                // buffered so far.
                for (int i = 0; i < _instantSpectrum.Length; i++)
                {
                    _initialFFTAmplitudes[i] = MathUtil.Max(_instantSpectrum[i].OrderedBuffer);
                }
            }
        }

        /// <summary>
        /// Returns the dominant amplitude for the given axis
        /// </summary>
        /// <param name="i">The axis</param>
        /// <returns>The amplitude</returns>
        public double GetDominantAmplitude(int i)
        {
            if (_instantSpectrum != null)
            {
                if (_instantSpectrum[i] != null)
                {
                    if (_instantSpectrum[i].Spectrum != null)
                    {
                        // Until the buffer refills, the value stored at initialization or during
                        // the delay is returned instead.
                        if (this.HasBufferRefilled)
                            return _instantSpectrum[i].CurrentDominantAmplitude();
                        return _initialFFTAmplitudes[i];
                    }

                }
            }
            return 0.0;
        }

        /// <summary>
        /// Returns the spectrum for the given axis
        /// </summary>
        /// <param name="i">The axis</param>
        /// <returns>The complex spectrum</returns>
        public ContinuousDistributionComplex GetSpectrum(int i)
        {
            return _instantSpectrum[i].ComplexDistribution;
        }

        /// <summary>
        /// Returns the dominant frequency for the given axis
        /// </summary>
        /// <param name="i">The axis</param>
        /// <returns>The frequency</returns>
        public double GetDominantFrequency(int i)
        {
            if (_instantSpectrum != null)
            {
                if (_instantSpectrum[i] != null)
                {
                    if (_instantSpectrum[i].Spectrum != null)
                    {
                        // This uses the same cycles-to-radians scaling as the initial frequencies.
                        if (this.HasBufferRefilled)
                            return _instantSpectrum[i].CurrentDominantFrequency() * 2.0 * System.Math.PI;
                        return _initialFFTFrequencies[i];
                    }
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Gets the flags of channels that are updated
        /// </summary>
        public bool[] EnabledChannels
        {
            // This returns the live array, so setting an entry to false stops that channel from
            // being updated.
            get { return _channelsUpdated; }
        }

        /// <summary>
        /// Gets the initial oscillation amplitudes.  Useful
        /// in quickly "pushing" from known oscillation amplitudes
        /// </summary>
        public double[] InitialOscillationAmplitudes
        {
            // This is the live array. Edit it before InitializeInstantFrequencies, which copies
            // the values into each spectrum.
            get { return _initialAmplitudes; }
        }

        /// <summary>
        /// Gets the initial oscillation frequencies.  Useful
        /// in quickly "pushing" from known oscillation frequencies
        /// </summary>
        public double[] InitialOscillationFrequencies
        {
            get { return _initialFrequencies; }
        }

        /// <summary>
        /// Gets the dominant frequency of U
        /// </summary>
        public double DominantFrequencyU
        {
            get { return GetDominantFrequency(6); }
        }

        /// <summary>
        /// Gets the dominant frequency of V
        /// </summary>
        public double DominantFrequencyV
        {
            get { return GetDominantFrequency(7); }
        }

        /// <summary>
        /// Gets the dominant frequency of W
        /// </summary>
        public double DominantFrequencyW
        {
            get { return GetDominantFrequency(8); }
        }

        /// <summary>
        /// Gets the dominant frequency of P
        /// </summary>
        public double DominantFrequencyP
        {
            get { return GetDominantFrequency(9); }
        }

        /// <summary>
        /// Gets the dominant frequency of Q
        /// </summary>
        public double DominantFrequencyQ
        {
            get { return GetDominantFrequency(10); }
        }

        /// <summary>
        /// Gets the dominant frequency of R
        /// </summary>
        public double DominantFrequencyR
        {
            get { return GetDominantFrequency(11); }
        }

        /// <summary>
        /// Gets or sets bool that controls whether the fft is delayed until completion
        /// for updating the amplitude of fft response.
        /// </summary>
        public bool DelayUpdatedFFTOutput { get; set; }

        /// <summary>
        /// Gets bool that indicates whether the fft buffer has refilled
        /// and that the fft is producing current results.
        /// </summary>
        public bool HasBufferRefilled
        {
            // The countdown field starts at zero and is set only when DelayUpdatedFFTOutput is on.
            // Without a delay, this reads true from the start.
            get { return _initialFFTSampleWindow == 0; }
        }

        public SlidingDFT[] spectrums
        {
            get { return _instantSpectrum; }
        }
    }
}

/*
 * Tracks a running windowed spectrum for 24 channels of a dynamic state and reports each channel's
 * dominant frequency in rad/s and its amplitude. Channels 0–11 read StateVector[1..12] and
 * channels 12–23 read RateVector[1..12]. The configuration properties only set fields;
 * InitializeInstantFrequencies builds the spectrums from them, Update feeds one sample per
 * distinct time, and CleanUp drops the spectrums until the next initialization. With
 * DelayUpdatedFFTOutput on, the getters report start values until a countdown of one window length
 * of updates reaches zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class Running6DOFWindowedFrequencies : PersistableBase, IRunningFrequencies
    {
        public Running6DOFWindowedFrequencies() : this(0, 64, 0, FenleLio.Math.WindowingType.HammingWindow, 5.0, RunningWindowSpectrumTypes.ExponentialAverageDFT) { }

        /// <summary>
        /// Sets each channel's initial guess to amplitude 1.0 and frequency 1.0, marks the FFT
        /// start values -1.0, enables every channel and turns the delay on. No spectrum exists
        /// until InitializeInstantFrequencies runs.
        /// </summary>
        public Running6DOFWindowedFrequencies(int prepad, int dataCount, int postpad, WindowingType windowType, double sampleF, RunningWindowSpectrumTypes type)
        {
            // 12 state channels plus 12 rate channels.
            int channelCount = 6 * 2 + 6 * 2;//24
            _delayInitialResponse = true;
            _spectrums = new IRunningWindowedSpectrum[channelCount];
            _initialFrequencies = new double[channelCount];
            _initialAmplitudes = new double[channelCount];
            _initialFFTFrequencies = new double[channelCount];
            _initialFFTAmplitudes = new double[channelCount];
            _channelsUpdated = new bool[channelCount];
            _signalSampleWindow = dataCount;
            _prepad = prepad;
            _postpad = postpad;
            _windowType = windowType;
            _sampleFrequency = sampleF;
            _runningType = type;
            // build data
            for (int i = 0; i < channelCount; i++)
            {
                _initialAmplitudes[i] = 1.0;
                _initialFrequencies[i] = 1.0;
                _initialFFTFrequencies[i] = -1.0;
                _initialFFTAmplitudes[i] = -1.0;
                _channelsUpdated[i] = true;
            }
        }

        //Configs
        public RunningWindowSpectrumTypes RunningSpectrumType
        {
            get { return _runningType; }
            // A new setting takes effect only at the next InitializeInstantFrequencies; spectrums
            // that already exist keep their old settings.
            set 
            {
                _runningType = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        public WindowingType Window
        {
            get { return _windowType;}
            set 
            {
                _windowType = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        public int PostPad
        {
            get { return _postpad; }
            set
            {
                _postpad = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }
        public int PrePad
        {
            get { return _prepad; }
            set
            {
                _prepad = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int SignalSampleWindowLength
        {
            get { return _signalSampleWindow; }
            set
            {
                _signalSampleWindow = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public double SamplingFrequency
        {
            get { return _sampleFrequency; }
            set
            {
                _sampleFrequency = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// This class performs all of its updates from seaways.
        /// Whether a channel is operational or not is to be picked up from
        /// the core, not the spectral analysis itself.
        /// </summary>
        /// <param name="state"></param>
        public void Update(IDynamicState state)
        {
            // track our running state
            UpdateInstantFrequencies(state);
        }

        /// <summary>
        /// Resets the time and replaces every spectrum, which discards all buffered samples. This
        /// must run before Update has any effect, and again after CleanUp or a configuration
        /// change.
        /// </summary>
        public void InitializeInstantFrequencies()
        {
            _time = 0.0;

            // The countdown is reset only when delaying; otherwise it keeps its current value,
            // which is zero on a new instance, so the getters use the live spectra at once.
            if(DelayUpdatedFFTOutput)
            {
                _initialFFTSampleWindow = this._signalSampleWindow;
                _isDelayComplete = false;
            }

            for (int i = 0; i < _spectrums.Length; i++)
            {
                // create a new spectrum
                _spectrums[i] = RunningWindowSpectrumFactory.Create(_runningType);
                _spectrums[i].PostPad = _postpad;
                _spectrums[i].PrePad = _prepad;
                _spectrums[i].SampleFrequency = _sampleFrequency;
                _spectrums[i].Window = _windowType;
                _spectrums[i].WindowLength = _signalSampleWindow;

                double initialAmplitude = _initialAmplitudes[i];
                double initialFreuency = _initialFrequencies[i];

                // make sure the initial values are finite.
                if(double.IsNaN(initialAmplitude) || double.IsInfinity(initialAmplitude))
                {
                    // Throws at the first non-finite guess; the spectrums of lower-numbered
                    // channels have already been replaced by then.
                    throw new InvalidOperationException(string.Format("Invalid initial amplitude {0} for channel {1}", initialAmplitude.ToString(), i.ToString()));
                }
                if (double.IsNaN(initialFreuency) || double.IsInfinity(initialFreuency))
                {
                    throw new InvalidOperationException(string.Format("Invalid initial frequency {0} for channel {1}", initialFreuency.ToString(), i.ToString()));
                }
                // create the instant frequency
                _spectrums[i].InitializeSpectrum(initialAmplitude, initialFreuency);

                //if we don't delay we set the ffts to have representative initial condition
                if(DelayUpdatedFFTOutput)
                {
                    // While delaying, the reported start values are the guesses; the amplitude is
                    // then refreshed from the buffer during the countdown.
                    _initialFFTAmplitudes[i] = _initialAmplitudes[i];
                    _initialFFTFrequencies[i] = _initialFrequencies[i];
                }
                else
                {
                    //Initialize at data
                    _initialFFTFrequencies[i] = _spectrums[i].CurrentDominantFrequency() * 2.0 * System.Math.PI;
                    // Without the delay, both start values come straight from the newly
                    // initialized spectrum.
                    _initialFFTAmplitudes[i] = _spectrums[i].CurrentDominantAmplitude();
                }
            }
        }
        public void UpdateInstantFrequencies(IDynamicState dynamicState)
        {
            EulerDynamicState euler = new EulerDynamicState(dynamicState);
            // make sure we don't update at the same time.
            if (MathUtil.IsZero(_time - euler.Time))
            {
                // A sample whose time differs from the last one by an amount MathUtil.IsZero
                // treats as zero is ignored, so repeated calls within one step add nothing.
                // Because initialization sets _time to 0.0, a first state at time 0.0 is also
                // ignored.
                return;
            }
            _time = euler.Time;

            // increment the buffer
            for (int i = 0; i < _spectrums.Length; i++)
            {
                // if this spectrum is enabled...
                if (_channelsUpdated[i] && _spectrums[i] != null)
                {
                    if (i < 12)
                    {
                        // Channel i reads StateVector[i + 1]; for example, channel 0 reads index
                        // 1.
                        _spectrums[i].Update(euler.StateVector[i+1]);
                    }
                    else
                    {

                        // Rate channels are shifted back by 12 and forward by 1: channel 15 reads
                        // RateVector[15 - 12 + 1] = RateVector[4].
                        _spectrums[i].Update(euler.RateVector[i - 12 + 1]);
                    }
                }
            }

            //delayed initial response was requested
            if (DelayUpdatedFFTOutput && !_isDelayComplete)
            {
                //Countdown the delay until initial FFT values are updated once the buffers are complete.
                if(_initialFFTSampleWindow > 0)
                {
                    // With a window of 64, the counter reaches zero on the 64th counted update,
                    // which switches the getters to the live spectra. The 65th update sets
                    // _isDelayComplete, and amplitudes are refreshed on each of those 65 updates.
                    _initialFFTSampleWindow--;
                }
                else
                {
                    _isDelayComplete = true;
                }

                for (int i = 0; i < _spectrums.Length; i++)
                {
                    //the maximum absolute value is assumed to be the representative initial amp
                    if (_spectrums[i] != null)
                    {
                        // Only the amplitudes are refreshed, so the start frequencies keep the
                        // guesses. Disabled channels are refreshed as well, as long as their
                        // spectrum exists.
                        _initialFFTAmplitudes[i] = MathUtil.MaxAbs(_spectrums[i].EnumeratedBuffer());
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns 0.0 when channel i has no spectrum (before initialization or after CleanUp), the
        /// start amplitude while the countdown is non-zero, and otherwise the spectrum's amplitude
        /// at its dominant frequency.
        /// </summary>
        public double GetDominantAmplitude(int i)
        {
            if (_spectrums != null && _spectrums[i] != null)
            {
                //second order system requires at least SignalWindow samples before it can return the a valid spectrum
                //though updates are inhibited until the "ramp" is complete which generates a step to step like response.
                if (this.HasBufferRefilled)
                {
                    return EvaluateSpectrumAmplitude(i);
                }
                else
                {
                    return _initialFFTAmplitudes[i];
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Instant amplitude for the given state
        /// </summary>
        public double EvaluateAmplitude(StateRate stateType, double omega)
        {
            // The StateRate value is used directly as the channel index; the call throws if that
            // spectrum has not been created.
            return _spectrums[(int)stateType].EvaluateAmplitude(omega);
        }

        /// <summary>
        /// Instant dominant frequency for the given index, in rad/sec
        /// </summary>
        public double EvaluateSpectrumFrequency(int index)
        {
            // Converts the dominant frequency from Hz to rad/s by multiplying by 2π: 0.5 Hz
            // becomes about 3.1416 rad/s.
            return _spectrums[index].CurrentDominantFrequency() * 2.0 * System.Math.PI;
        }

        /// <summary>
        /// Instant coefficient
        /// </summary>
        public double EvaluateSpectrumAmplitude(int index)
        {
            // The amplitude is evaluated at the rad/s value from EvaluateSpectrumFrequency.
            return _spectrums[index].EvaluateAmplitude(EvaluateSpectrumFrequency(index));
        }

        /// <summary>
        /// Use for display. Frequencies are expressed in rad/sec, not HZ
        /// </summary>
        public double GetDominantFrequency(int i)
        {
            // Same three cases as GetDominantAmplitude, using the frequency values instead.
            if (_spectrums != null && _spectrums[i] != null)
            {
                //second order system requires at least SignalWindow samples before it can return the a valid spectrum
                //though updates are inhibited until the "ramp" is complete which generates a step to step like response.
                if (this.HasBufferRefilled)
                {
                    return EvaluateSpectrumFrequency(i);
                }
                else
                {
                    return _initialFFTFrequencies[i];
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Export buffers for diagnostics
        /// </summary>
        public void WriteBuffers(string filename)
        {
            // Writes one CSV column per StateRate name, with column i taken from spectrum i's
            // buffer. The number of rows comes from the p channel's buffer and every column is
            // read to that length, so the spectrums must have been initialized.
            string[] names = Enum.GetNames(typeof(StateRate));
            List<double[]> rows = new List<double[]>();
            Dictionary<StateRate, double[]> dict = new Dictionary<StateRate, double[]>();
            for (int i = 0; i < names.Length; i++)
            {
                List<double> rl = new List<double>(this._spectrums[i].EnumeratedBuffer());
                dict.Add((StateRate)i, rl.ToArray());
            }
            
            int sl = dict[StateRate.p].Length;

            for (int i = 0; i < sl; i++)
            {
                double[] data = new double[names.Length];
                for (int j = 0; j < names.Length; j++)
                {
                    data[j] = dict[(StateRate)j][i];
                }
                rows.Add(data);
            }
            CSVData.Export(filename, rows, names);
        }

        //Getters: use with caution
        [System.ComponentModel.Browsable(false)]
        public bool[] EnabledChannels
        {
            // The live flag array; writing false stops that channel's spectrum from taking
            // samples.
            get { return _channelsUpdated; }
        }

        public double[] InitialOscillationAmplitudes
        {
            // A live array; values written here become the amplitude guesses at the next
            // InitializeInstantFrequencies, which rejects NaN or infinite entries.
            get { return this._initialAmplitudes; }
        }

        public double[] InitialOscillationFrequencies
        {
            // A live array of frequency guesses, used and checked in the same way as the
            // amplitudes.
            get { return this._initialFrequencies; }
        }

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyU
        {
            get { return GetDominantFrequency((int)StateRate.u); }
        }
       

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyV
        {
            get { return GetDominantFrequency((int)StateRate.v); }
        }

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyW
        {
            get { return GetDominantFrequency((int)StateRate.w); }
        }

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyP
        {
            get { return GetDominantFrequency((int)StateRate.p); }
        }

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyQ
        {
            get { return GetDominantFrequency((int)StateRate.q); }
        }

        [System.ComponentModel.Browsable(false)]
        public double DominantFrequencyR
        {
            get { return GetDominantFrequency((int)StateRate.r); }
        }

        /// <summary>
        /// When enabled, the INITIAL Fourier coefficients frequency and amplitudes will represent the operating
        /// conditions AFTER the buffers have been updated with genuine dynamic response, 
        /// not the initial guesses provided.
        /// </summary>
        public bool DelayUpdatedFFTOutput
        {
            get { return _delayInitialResponse; }
            set
            {
                _delayInitialResponse = value;
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Only true if enough samples were added into the buffer to compute and record the FFT.
        /// </summary>
        private bool HasBufferRefilled
        {
            get
            {
                // True only while the countdown stands at exactly zero.
                if (_initialFFTSampleWindow == 0)
                {
                    return true;
                }
                return false;
            }
        }

        public void CleanUp()
        {
            // Drops the spectrums but keeps the configuration and the initial guesses. Afterwards
            // the getters return 0.0 and Update skips every channel until the next initialization.
            _time = 0.0;
            for (int i = 0; i < _spectrums.Length; i++)
            {
                _spectrums[i] = null;
            }
        }

        private bool _delayInitialResponse;

        [NoAutoInitialize]
        private IRunningWindowedSpectrum[] _spectrums;
        [NoAutoInitialize]
        private bool[] _channelsUpdated;
        [NoAutoInitialize]
        private double[] _initialFrequencies;

        [NoAutoInitialize]
        private double[] _initialAmplitudes;
        
        [NoAutoInitialize]
        private double _time;

        [NoAutoInitialize]
        private double[] _initialFFTFrequencies;

        [NoAutoInitialize]
        private double[] _initialFFTAmplitudes;

        [NoAutoInitialize]
        private long _initialFFTSampleWindow;

        [NoAutoInitialize]
        private bool _isDelayComplete;

        private int _signalSampleWindow;
        private int _prepad;
        private int _postpad;
        private WindowingType _windowType;
        private RunningWindowSpectrumTypes _runningType;
        private double _sampleFrequency;

        /// <summary>
        /// Writes only the seven configuration values; initial guesses, enabled flags and runtime
        /// state are not written.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("signalSampleWindow", _signalSampleWindow);
            writer.WriteValue("prepad", _prepad);
            writer.WriteValue("postpad", _postpad);
            writer.WriteValue<WindowingType>("windowType", _windowType);
            writer.WriteValue<RunningWindowSpectrumTypes>("runningType", _runningType);
            writer.WriteValue("sampleFrequency", _sampleFrequency);
            writer.WriteValue("delayInitialResponse", _delayInitialResponse);
        }
        
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Keys and types match those written by SerializeSimpleTypeMembers. No spectrum is
            // rebuilt here, so InitializeInstantFrequencies is still needed afterwards.
            reader.ReadValue("signalSampleWindow", out _signalSampleWindow);
            reader.ReadValue("prepad", out _prepad);
            reader.ReadValue("postpad", out _postpad);
            reader.ReadValue<WindowingType>("windowType", out _windowType);
            reader.ReadValue<RunningWindowSpectrumTypes>("runningType", out _runningType);
            reader.ReadValue("sampleFrequency", out _sampleFrequency);
            reader.ReadValue("delayInitialResponse", out _delayInitialResponse);
        }

    }
}

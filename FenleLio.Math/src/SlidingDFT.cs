using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Math
{
  /// 
  /// The Sliding DFT is based upon the technique pioneered by Eric Jacobsen and coupled with an adaptation
  /// of the FFTW codelet for computing a size 2 DFT.  The method is a brother of the concept of using Goertzel's algorithm
  /// to compute a few frequencies at every sample rather than all frequencies at every sample.  In this case the method
  /// computes the entire DFT at every sample by computing a single term addition to the output of the previous DFT.  The method
  /// requires an initial DFT before it starts computing the real time version of the DFT.
  /// 
  /// As designed here, the method works with real time domain data (like the Goertzel method).  This has the benefit of not
  /// summing across a fictitous spectrum in order to properly incorporate the effects of a complex version of a real signal.
  /// It also recognizes that the negative frequency terms are the complex conjugates of the positive frequency terms.  In the case
  /// of the sliding DFT the spectrum is only computed to the Nyquist critical and there is no point in computing the negative
  /// frequencies since they are the complex conjugates of the positive freqeuency terms.  As with the Goertz,  this class uses
  /// caching to reduce the computational burdan as well, and computes and caches the Complex exponentials so that they are not computed at 
  /// every new time interval.  This leaves a three arithmetic operations per spectral bin -- two complex additions and one complex
  /// multiplication.
  /// 
  /// This class is still a draft -- and has not been profiled or had unit tests.
  /// 
  public class SlidingDFT : PersistableBase, IRunningSpectrum
  {
    #region Members

    /// 
    /// The current spectrum
    /// 
    private Complex[] _spectrum;

    /// 
    /// The sampling frequency applying to the time history data
    ///   
    private double _samplingF;

    /// 
    /// The number of time domain points to anchor the DFT
    /// 
    [NoAutoInitialize]
    private CircularBuffer<double> _buffer;

    /// 
    /// Omega associated with the spectrum bins
    /// 
    [Ignore]
    private double[] _omegas;

    /// 
    /// Total number of data points in the dft
    /// 
    [Ignore]
    private int _N;

    /// 
    /// The cached complex exponentials
    /// 
    [Ignore]
    private Complex[] _cachede2pi;

    /// 
    /// Temporary storage for a comlex piece of the SDFT calculation
    /// 
    [NoAutoInitialize]
    private Complex _diff;
    #endregion

    #region Constructor
    /// 
    /// Empty (default) constructor
    /// 
    public SlidingDFT()
    { 
      _spectrum = null;
      _diff = new Complex(0,0);
      _buffer = null;
    }
    /// 
    /// Constructor which initializes the size (dimensions) of the Cirular buffer by specifying the window size and the Complex spectrum 
    /// starts out having 0 magnitude at all bins. 
    /// 
    /// Buffer length (number of time domain points)
    /// Sampling frequency of the time domain signal
    public SlidingDFT(int N, double samplingFrequency) : this()
    {
      _buffer = new CircularBuffer<double>(N);    
      _samplingF = samplingFrequency;
    }
    #endregion

    #region Public Methods
    /// 
    /// Initialize the spectrum to a tuned wave with it's max amplitude and requested transient omega. 
    /// 
    /// Maximum amplitude of the tuned wave
    /// Transient frequency of the sampleed data
    public void InitializeSpectrum(double amplitude, double omega)
    {
      // The tuned wave fills the whole current buffer length P, sampled at 1/_samplingF.
      int P = _buffer.Count;
      double overW = 1.0 / _samplingF;

      // generate sample intervals for the time series based upon our sample frequency
      ISequence<double, double> ts = new Sequence<double, double>(overW);

      // create a time series which is tuned -- make sure there are as many data points as we need in our stable
      // (non-transient phase) time window for sampling
      foreach (var t in MathUtil.LinearSpace(0.0, overW*(P-1), P))
      {
        // A cosine, so the wave starts at its peak amplitude at t = 0.
        ts.Add(amplitude * System.Math.Cos(omega * t));
      }

      // initialize the spectrum from the time series
      InitializeSpectrum(ts);
    }

    /// 
    /// Compute the non-persisted state of the SDFT.  The state
    /// used in internal computations but not stored (exactly).
    /// 
    private void SetNonPersisted()
    {
      // All internal computations assume that the sampling rate is exactly double the maximum
      // central frequency at which we are computing the spectrum (the Nyquest critical sampling rate)
      _N = _spectrum.Length * 2;

      // compute the frequencies associated with the bins of our DFT
      _omegas = MathUtil.LinearSpace(0, 2 * System.Math.PI * _samplingF * (_spectrum.Length - 1) / _N, _spectrum.Length);

      // clear out the cached complex exponentials and re-initialize them to the proper
      // values given current user inputs
      _cachede2pi = new Complex[_spectrum.Length];

      for (int i = 0; i < _spectrum.Length; i++)
      {
        // e^{-i2πk/N}; the negative sign matches the Backward transform used when initializing, so
        // the recurrence S_k ← (S_k + Δ)·e^{-i2πk/N} stays consistent.
        _cachede2pi[i] = Complex.Polar(1.0, -(2.0 * System.Math.PI * i * (1.0/_N)));
      }
    }

    /// 
    /// Inililize the spectrum based upon a discrete time series of data.  The time series
    /// is used to compute a starting FFT that is then updated in real time.
    /// 
    /// The discrete time series of data with a specified time step
    public void InitializeSpectrum(ISequence<double,double> ts)
    {
      // create and anchor the buffer to a specific number of input values and prepopulate the buffer
      _buffer = new CircularBuffer<double>(ts.Count);
      for (int i = 0; i < ts.Count; i++)
      {
        // Prefilling the buffer with the same samples that the initial transform uses makes
        // _buffer[0] the sample due to leave on the first update.
        _buffer.Update(ts[i]);
      }

      // user the time step given to compute our sampling frequency
      var dF = 1 / ts.Delta;
      // Sampling frequency is taken from the series step, e.g. a step of 0.01 s gives 100 Hz; this
      // overrides any value passed to the constructor.
      _samplingF = dF;

      // FFT the time series data
      var einit = new CooleyTukeyFFT(ts, true);
      // Backward is used so that the kernel sign agrees with the cached exponentials in
      // SetNonPersisted.
      einit.Compute(FFTTransformType.Backward);

      // create the spectrum with as many bins as the FFT has computed.  We divide by two because the 
      // backward FFTW algorithm compute positive and negative frqeuncy values, and the top half (second half) 
      // of the returned array contains the negative frqeuency terms.
      _spectrum = new Complex[einit.Data.Count/2];

      // copy the fft output into a our spectrum
      for (int i = 0; i < einit.Data.Count / 2; i++)
      {
        // Only the first half of the bins is kept, up to the Nyquist bin, so _N = 2·Length
        // rebuilds the original transform length.
        _spectrum[i] = new Complex(einit.Data[i]);
      }

      // get the nonpersisted data
      SetNonPersisted();

      // raise persisted state changed because now the spectrum has changed
      this.RaiseNotifyPersistableStateChanged();
    }

    /// 
    /// Update from a new data point  
    /// 
    /// New data point from which to update the spectrum
    public void Update(double data)
    {
      // Throws if neither InitializeSpectrum nor a deserialization has set _spectrum.
      UpdateSDFT(data);
    }

    /// 
    /// Compute the sliding DFT.  This implementation compues the sliding DFT with a
    /// single complex addition and multiplication per spectrum bin.
    /// 
    private void UpdateSDFT(double data)
    {
      // make sure the spectrum has been initialized
      if (_spectrum == null) { throw (new NullReferenceException("Spectrum has not been initialized")); }

      // compute the univariate data diff -- s[n] - s[n-N]
      var diff = (data - _buffer[0])/_N;

      // Update the spectrum -- remove the old sample point.
      for (int i = 0; i < _spectrum.Length; i++)
      {
        // Δ is reset every bin because AssignMul changes _diff in place.
        _diff.SetCanonical(diff, 0.0);
        _diff.AssignMul(_cachede2pi[i]);
        // Multiplying before adding gives (S + Δ)·w as the net result of the two steps, since Δ
        // already carries w.
        _spectrum[i].AssignMul(_cachede2pi[i]);
        _spectrum[i].AssignAdd(_diff);
      }

      // update the buffer with the new data -- we lag the buffer by minus one index because of how we do the time
      // calculations in this implementation (we compute the value of the spectrum at the previous time (i.e. not of the
      // span of the buffer, but of the previous buffer)
      _buffer.Update(data);

      // notify persistable state changed since the spectrum has updated
      this.RaiseNotifyPersistableStateChanged();
    }

    /// 
    /// Completely recompute the FFT --  this should not be necessary.  This is 
    /// here for debugging and verification purposes.
    /// 
    public void Recalc()
    {
      // get the current buffer data in a list
      var data = new List<double>();
      for (int i = 0; i < _buffer.Count; i++) { data.Add(_buffer[i]); }
      
      // compute the FFT and use it to reset our speturm to it's actual values
      var e = new CooleyTukeyFFT(data, false);
      // Uses the same Backward transform as initialization so that its results can be compared
      // directly with the sliding values.
      e.Compute(FFTTransformType.Backward);

      for (int i = 0; i < e.Data.Count / 2; i++)
      {
        _spectrum[i].SetCanonical(e.Data[i]);
      }

      // notify that the persistable state has changed since we've updated the spectrum
      this.RaiseNotifyPersistableStateChanged();
    }

    /// 
    /// Returns the index of the point with maximum magnitude in the query.
    /// 
    /// 
    public int MaxMagnitudeI()
    {
      int i = -1;
      // The index comes from the magnitudes of ComplexDistribution, which is rebuilt from the
      // whole spectrum on each call.
      MathUtil.Max(new List<double>(ComplexDistribution.Abs.YValues), out i);
      return(i);
    }

    /// 
    /// Return the (omega,Complex) pair for the current maximum magnitude of the spectrum.
    /// 
    /// 
    public KeyValuePair<double,Complex> MaxMagSpectrumPair()
    {
      var i = MaxMagnitudeI();
      return(new KeyValuePair<double,Complex>(_omegas[i], _spectrum[i]));
    }

    /// 
    /// Current dominant frequency in the DFT -- at the bin of maximum amplitude
    /// 
    public double CurrentDominantFrequency()
    {
      return (_omegas[MaxMagnitudeI()]/(2.0*System.Math.PI));
    }

    /// 
    /// Current dominant amplitude in the DFT -- at the bin of maximum amplitude. 
    /// 
    /// 
    public double CurrentDominantAmplitude()
    {
      return(SpectrumAmplitude(MaxMagnitudeI()));
    }

    /// 
    /// One sided spectrum amplitude -- at the bin indicated, takes account fo the
    /// the complex conjugate term.
    /// 
    /// The index of the spectrum to return an amplitude for
    /// Amplitude of the associated spectral bin
    public double SpectrumAmplitude(int i)
    {
      // Doubled to account for the conjugate negative-frequency bin that is not stored; bin zero has none.
      return((i == 0 ? 1.0 : 2.0) * Complex.Abs(_spectrum[i]));
    }
    #endregion

    #region IRunningSpectrum Members

    /// 
    /// Returns the Complex spectrum 
    /// 
    public Complex[] Spectrum
    {
      get { return (_spectrum); }
    }
    
    /// 
    /// Returns a representation of the spectrum suitable for other spectral analysis tools.
    /// 
    public ContinuousDistributionComplex ComplexDistribution
    {
      get
      {
        ContinuousDistributionComplex cdc = new ContinuousDistributionComplex();

        for (int o = 0; o < this.Spectrum.Length; o++)
        {
          cdc.AddDataPoint(_omegas[o], this.Spectrum[o]);
        }
        return (cdc);
      }
    }
       
    /// 
    /// The current buffer (in cyclic order -- that is the order for which the buffer is currently aligned). 
    /// 
    public IList<double> CurrentBuffer
    { get { return(new List<double>(_buffer)); } }

    /// 
    /// The timeseries data -- ordered in time.  The SDFT impementation doesn't actually use this data
    /// to compute the DFT in realtime (the buffer is cyclic) but if one wants to look at the ordered data (assuming
    /// the buffer is full -- i.e. the buffer was correctly initialized) then this returns the ordered spectrum data.
    /// 
    public IList<double> OrderedBuffer
    {
      get
      {
        var retList = new List<double>();
        for (int i = 0; i < _buffer.Count; i++)
        {        
          retList.Add(_buffer[i]);
        }
        return(retList);
      }
    }

    /// 
    /// Included to be consistent with interface -- not applicable while this is a draft class.
    /// 
    public int WindowLength
    {
      get
      {
        return(_buffer.Count);
      }
      set
      {
        if (_buffer.Count != value)
        {
          // Replacing the buffer here leaves _spectrum and the cached exponentials sized for the
          // old length.
          _buffer = new CircularBuffer<double>(value);
        }
      }
    }

    /// 
    /// Included to be consistent with interface -- not applicable while this is a draft class.
    /// 
    public IList<double> Frequencies
    {
      get { throw new NotSupportedException(); }
    }

    /// 
    /// Gets or sets the sampling frequency
    /// 
    public double SampleFrequency
    {
      get
      {
        return (_samplingF);
      }
      set
      {
        if (value != _samplingF)
        {
          _samplingF = value;
          // Changing the rate zeroes the buffer and _spectrum and recomputes _omegas.
          OnSamplingFChanged();
        }
      }
    }

    /// 
    /// Returns the buffer in cyclic order.  This isn't used by the SDFT so the buffer actually contains cyclic 
    /// data and not ordered (by time) data.
    /// 
    /// 
    public IEnumerable<double> EnumeratedBuffer()
    {
      throw new NotSupportedException();
    }

    /// 
    /// Returns the amplitude subject to a finite window when the spectral bins are not of 
    /// infinitesimal size. That is, adjacent bins may have mutual influences.
    /// 
    /// The frequency of the bin
    /// The amplitude at that spectral bin index
    public double EvaluateAmplitude(double omega)
    {
      throw new NotSupportedException();
    }
    #endregion

    #region Persistence and Deserialization
    /// 
    /// Call back to implement non persisted computations 
    /// 
    public override void PostDeserialize()
    {
      base.PostDeserialize();

      // Rebuilds _N, _omegas and the exponentials from the restored spectrum and sampling
      // frequency; a missing spectrum makes this throw.
      SetNonPersisted();
    }

    /// 
    /// Fills in compound typed persisted members: 
    ///   cached complex spectrum 
    /// 
    /// Reader implementing compound type processing methods
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);

      List<Complex> values = new List<Complex>();
      if (SerializationHelper.ReadGenericCollection<Complex>(reader, "ComplexSpectrum", values))
      {
        _spectrum = values.ToArray();
      }      
    }

    /// 
    /// Desearilize simple typed persisted members:
    ///   Sampling frequency 
    ///   Time domain buffer
    ///   
    /// Reader implmenting simple type processing methods
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);

      double temp;

      // The sampling frequency is stored under the key "DeltaFrequency"; serialization must use
      // the same key.
      if (reader.ReadValue("DeltaFrequency", out temp)) { _samplingF = temp; }

      // The window is read back oldest first, so _buffer[0] is again the sample due to leave.
      if (SerializationHelper.ReadValueArray(reader, "Buffer", out double[] samples))
      {
        _buffer = new CircularBuffer<double>(samples.Length);
        foreach (var s in samples) { _buffer.Update(s); }
      }
    }

    /// 
    /// Serialize simple typed persisted members:
    ///   Sampling frequency
    ///   Time domain buffer
    ///   
    /// Writer implmenting simple type processing methods
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);

      writer.WriteValue("DeltaFrequency", _samplingF);
      if (_buffer != null) { writer.WriteValueCollection("Buffer", new List<double>(_buffer)); }
    }
    
    /// 
    /// Serialize compound typed persisted members:
    ///   Cached complex exponentials
    ///   
    /// Writer implmenting simple type processing methods
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);

      if (_spectrum != null)
      {
        SerializationHelper.WriteGenericCollection<Complex>( writer, "ComplexSpectrum",
          new List<Complex>(_spectrum));
      }      
    }
    #endregion

    #region Private Methods
    /// 
    /// Event call back to process extra work that needs to be done whe the sampling frequency is specified
    /// 
    private void OnSamplingFChanged()
    { 
      // required because we have a sampling frequency change  
      if (_buffer != null) { _buffer.Reset(0.0); }
      if (_spectrum != null)
      {
        for (int i = 0; i < _spectrum.Length; i++) { _spectrum[i].SetCanonical(0.0, 0.0); }
        SetNonPersisted();
      }
    }


    #endregion

  }
}

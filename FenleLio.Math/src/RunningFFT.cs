using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Math
{
  /// 
  /// RunningFFT Class computes the spectrum of the discrete time series from
  /// a specified buffered length.  The spectrum is recomputed for every new discrete measurement
  /// banked in the buffer.  The spectrum is computed using the Cooley Tuckey Sande 
  /// FFT algorithm.  The buffer is maintained by a TimeSeriesWindowBuffer.
  /// 
  public class RunningFFT : RunningWindowSpectrumBase
  {
    #region Constructors
    /// 
    /// Empty constructor
    /// 
    public RunningFFT() { }
    #endregion

    #region Public Methods
    /// 
    /// Update the spectrum
    /// 
    /// 
    public override void Update(double val)
    {
      _buffer.Update(val);
      // The full transform is rerun for every sample, so each update costs a complete FFT of the
      // buffer.
      RecalcFFT();
    }

    /// 
    /// Recalculate the FFT
    /// 
    private void RecalcFFT()
    {
      CooleyTukeyFFT fft = new CooleyTukeyFFT(_buffer, false);
      fft.Compute(FFTTransformType.Forward);

      // The previous dominant frequency is saved so that a zero result, such as from an all-zero
      // buffer, keeps the last known frequency.
      double omega = _dominantFreq;
      fft.DominantFrequencyAmplitude(this.SampleFrequency, out _dominantAmp, out _dominantFreq);

      if(MathUtil.IsZero(_dominantFreq)) { _dominantFreq = omega; }

      // Rescales the amplitude by total buffer length over data length to make up for the zero
      // padding, e.g. 256 points holding 200 samples gives a factor of 1.28.
      _dominantAmp = _dominantAmp * _buffer.Count / _buffer.DataCount;
    }


    /// 
    /// Initialize the spectrum to a set of samples regularly spaced in time so that the max amplitude
    /// and frequency of the samples can be specified.  This is especially useful for initilizing the spectrum
    /// such that a user can see the spectrum respond to a tuned wave.
    /// 
    /// The maximum amplitude
    /// The associated frequency for the sampled time series
    public override void InitializeSpectrum(double a, double omega)
    {
      // initialize the buffer to a pure sine wave
      InitializeBuffer(a, omega);

      // recaclulate the spectrum
      RecalcFFT();
    }

    /// 
    /// Lookup the type of this spectrum
    /// 
    public override RunningWindowSpectrumTypes RunningSpectrumType
    {
      get { return(RunningWindowSpectrumTypes.FFT);}
    }

    /// 
    /// Evaluate the failure metric at the specified frequencies.
    /// 
    /// 
    /// 
    public override double EvaluateAmplitude(double omega)
    {
      CooleyTukeyFFT fft = new CooleyTukeyFFT(_buffer, false);
      fft.Compute(FFTTransformType.Forward);
      return(fft.EvaluateAmplitude(omega, this.SampleFrequency));
    }
    #endregion
  }
}

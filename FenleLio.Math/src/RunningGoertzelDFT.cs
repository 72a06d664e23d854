using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Math
{
  /// 
  /// The RunningGoertzelDFT is an implementation of a running spectrum with a buffer like FFT but instead
  /// of using a CooleyTukeySandeFFT to update the spectrum, it uses a GoertzelFFT to update the DFT at specified
  /// frequency points.  The Goertzel algorithm can be orders of magnitude more efficient than the CooleyTukeySande algorithm
  /// for sparse DFTs (i.e. a DFT for which you only need a few specific frequencies).
  /// The downside is that when you don't need a sparse DFT the Goertzel algorithm can be orders of magnitude slower in 
  /// execution.
  /// 
  public class RunningGoertzelDFT : RunningWindowSpectrumBase
  {
    #region Constructors
    /// 
    /// Constructor
    /// 
    public RunningGoertzelDFT() : base()
    {      
    }

    /// 
    /// Constructor
    /// 
    /// Same as TimeSeriesWindowBuffer constructor
    /// Equal to the number of time sample points in the buffer wind
    /// Same as TimeSeriesWindowBuffer constructor
    /// The type of weighting applied to the data
    /// The frequencies in the DFT which are of interest and need to be updated
    /// The sample frequency of the time series
    public RunningGoertzelDFT(int prepad, int dataCount, int postpad, WindowingType windowType, IList<double> frequencies, double samplingF)
      : this()
    {           
      _buffer = new TimeSeriesWindowBuffer(prepad, dataCount, postpad, windowType);
      this.SampleFrequency = samplingF;
      _frequencies = new List<double>(frequencies);
    }
    #endregion

    #region Public Methods
    /// 
    /// Update the DFT at the specified frequencies using a Goertzel algorithm.
    /// 
    /// 
    public override void Update(double val)
    {
      _buffer.Update(val);
      UpdateFrequencyAmplitude();
    }


    /// 
    /// Update the magnitude of the DFT at the frequencies selected
    /// 
    private void UpdateFrequencyAmplitude()
    {
      // WindowingType.None is passed here, presumably because the buffer has already been weighted
      // by its own window type.
      GoertzelFFT fft = new GoertzelFFT(_buffer, WindowingType.None);
      fft.DominantFrequencyAmplitude(_frequencies, this.SampleFrequency, out _dominantAmp, out _dominantFreq);
      // Applies the same padding correction as RunningFFT: Count/DataCount.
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
      UpdateFrequencyAmplitude();
    }
    #endregion

    #region Public Properties
    /// 
    /// Look up the type of this spectrum
    /// 
    public override RunningWindowSpectrumTypes RunningSpectrumType
    {
      get { return (RunningWindowSpectrumTypes.Goertzel); }
    }

    /// 
    /// Evaluates the spectrum amplitude at specified frequency.  This implementation may not allow one to make a good
    /// assessment of a detection principle unless a full DFT spectrum is being evaluated (becuase the algorithm doesn't 
    /// mind that fact).
    /// 
    /// The frequency to evaluate
    public override double EvaluateAmplitude(double omega)
    {
      GoertzelFFT fft = new GoertzelFFT(_buffer, WindowingType.None);
      // The input omega is in rad/s and is converted to Hz for Compute; dividing by Count and
      // multiplying by 2 gives a one-sided amplitude.
      return Complex.Abs(fft.Compute(omega / 2 / System.Math.PI, this.SampleFrequency)) / _buffer.Count * 2;
    }
    #endregion
  }
}

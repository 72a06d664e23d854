namespace FenleLio.Math
{
  /// <summary>
  /// The Goertzel entry computes spectra incrementally, while FFT computes them all at once.
  /// </summary>
  public enum RunningWindowSpectrumTypes
  { 
    Goertzel,  // calculate spectra using running Goertzel algorithm
    FFT       // calculate the mixed-radix spectrum (it is not running).
  };
}

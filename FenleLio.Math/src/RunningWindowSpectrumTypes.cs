namespace FenleLio.Math
{
  /// <summary>
  /// The Goertzel entry computes spectra incrementally, while FFT computes them all at once.
  /// </summary>
  public enum RunningWindowSpectrumTypes
  { 
    Goertzel,  // calculate spectra using running Goertzel algorithm
    FFT,      // calculate the mixed-radix spectrum (it is not running).
    GoertzelDFT = Goertzel,  // the name the factory uses for the running Goertzel DFT
    ExponentialAverageDFT = Goertzel  // the running DFT of the windowed frequencies: the running Goertzel DFT
  };
}

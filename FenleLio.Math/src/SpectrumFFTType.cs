namespace FenleLio.Math
{
  /// <summary>
  /// PowerOfTwo is listed first, so it is the default value.
  /// </summary>
  public enum SpectrumFFTType
  { 
    PowerOfTwo, // Use the power-of-two FFT calculation (for time-histories whose length is a power of two)
    MixedRadix,  // Use the mixed-radix FFT algorithm. This algorithm is slower, but necessary for time-histories not of length of a power of 2.
    Standard = MixedRadix // Named as part 003's callers spell it: the FFT that takes any length
  };
}

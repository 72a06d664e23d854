namespace FenleLio.ProductModel
{
  /// <summary>
  /// Methods for calculating the frequency of a time history.
  /// </summary>
  public enum FrequencyCalculationMethod
  {
    /// <summary>
    /// Counts zero up-crossings.
    /// </summary>
    ZeroUpCrossing,

    /// <summary>
    /// Uses a running FFT.
    /// </summary>
    RunningFFT,

    /// <summary>
    /// Uses local extrema.
    /// </summary>
    LocalExtrema,

    /// <summary>
    /// The name part 003's callers use for ZeroUpCrossing.
    /// </summary>
    Upcrossings = ZeroUpCrossing
  }
}

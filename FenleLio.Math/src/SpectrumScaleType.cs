namespace FenleLio.Math
{
  /// <summary>
  /// None is first, so a default value applies no scaling.
  /// </summary>
  public enum SpectrumScaleType
  { 
    None, 
    Amplitude, // Scale as Amplitude
    Power, // Scale in terms of Power
    LogPower, // Scale by the log of the Power
    Spectral = Power // Named as part 003's callers spell it: a spectral (power) density scale
  }
}

namespace FenleLio.Math
{
  /// <summary>
  /// Enumeration of the possible SpacingType.
  /// </summary>
  public enum SpacingType
  { 
    /// <summary>
    /// Unknown is first, so it is the default value of this enum.
    /// </summary>
    Unknown,   // Unspecified/Unknown
    Regular,   // The items are known to be regularly spaced.
    Irregular,  // The items are irregularly spaced.
    Linear = Regular,  // Evenly spaced on a linear scale, another name for Regular.
    Equal = Regular,   // Equally spaced, another name for Regular.
    Log   // Evenly spaced on a logarithmic scale.
  };
}

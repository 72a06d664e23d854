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
    Irregular  // The items are irregularly spaced.
  };
}

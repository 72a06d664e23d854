namespace FenleLio.Math
{
  /// <summary>
  /// This enumeration provides a list of the possible
  /// Windowing types. A windowing type provides a way to
  /// window the nodalValues of a function.
  /// Each windowing function assumes that there is a one-to-one
  /// relationship between the "components" of ShockResponse Functions
  /// and "Samples" in a TimeHistory. As such, the WindowBase
  /// Abstract Class provides four ways to expose the Windowed
  /// data set.
  /// </summary>
  public enum WindowingType
  { 
    /// <summary>
    /// None has value 0, so a default WindowingType applies no window; later members take implicit
    /// values that shift if the list is reordered.
    /// </summary>
    None, 
    Hann, 
    Hamming,
    Cosine,
    Nutall,
    BlackmanHarris,
    BlackmanNutall,
    HammingWindow = Hamming
  };
}

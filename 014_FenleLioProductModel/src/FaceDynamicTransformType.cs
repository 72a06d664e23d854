namespace FenleLio.ProductModel
{
  /// <summary>
  /// Whether a face moves with its body or stays fixed.
  /// </summary>
  public enum FaceDynamicTransformType
  {
    /// <summary>
    /// The face moves with its body.
    /// </summary>
    Movable,

    /// <summary>
    /// The face stays fixed.
    /// </summary>
    Fixed
  }
}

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
    Fixed,

    /// <summary>
    /// Names part 003's control surfaces use: the rudder blade (RudderBody, Parent) moves with the
    /// rudder angle; the horn and stool (RudderHorn, Child) stay fixed.
    /// </summary>
    RudderBody = Movable,
    Parent = Movable,
    RudderHorn = Fixed,
    Child = Fixed
  }
}

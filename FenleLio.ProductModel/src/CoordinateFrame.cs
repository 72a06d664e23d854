using FenleLio.Framework.AnnotationInterfaces;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An enumeration of coordinate frames for measuring object lengths.
  /// </summary>
  public enum CoordinateFrame
  {
    /// <summary>
    /// The universally fixed inertial frame.
    /// </summary>
    Inertial,
    /// <summary>
    /// The body frame of a component.
    /// </summary>
    Body,
    /// <summary>
    /// The component's center of mass.
    /// </summary>
    CenterOfMass,
    /// <summary>
    /// The component's principal frame.
    /// </summary>
    Principal
  }
}

using FenleLio.Math;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// The six rigid-body motions: three translations, then three rotations.
  /// </summary>
  public enum DegreeOfFreedom
  {
    Surge, Sway, Heave, Roll, Pitch, Yaw,
  }

  /// <summary>
  /// The body-frame linear (U, V, W) and angular (P, Q, R) velocity components.
  /// </summary>
  public enum BodyDegreeOfFreedom
  {
    /// <summary>
    /// The body-frame velocities, in the same order as DegreeOfFreedom.
    /// </summary>
    U, V, W, P, Q, R,
  }
}

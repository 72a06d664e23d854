using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An enumeration of motion constraints types.
  /// </summary>
  public enum ConstraintType
  {
    /// <summary>
    /// Specifies an unconstrained DOF.
    /// </summary>
    None,
    
    /// <summary>
    /// Specifies a fixed displacement DOF.
    /// </summary>
    Fixed,
    
    /// <summary>
    /// Specifies a constant velocity DOF.
    /// </summary>
    ConstantVelocity,
    
    /// <summary>
    /// Specifies a DOF that is driven by a sinusoidal functional form.
    /// </summary>
    Sinusoidal
  }
}

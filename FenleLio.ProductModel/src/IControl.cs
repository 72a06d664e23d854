using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An object that provides the ability to control the position of another object.  For instance,
  /// this may be a robot member, a slide member, any object that has degrees of freedom.  Often these
  /// degrees of freedom will have a <see cref="IMathematicalObject"/> structure reflecting motion.
  /// </summary>
  public interface IControl : IPersistableEvents
  {
    /// <summary>
    /// Gets a descriptor of this control's input value.
    /// </summary>
    IStateVariableDescriptor Descriptor
    {
      // Describes the state variable that serves as this control's input.
      get;
    }
    
    /// <summary>
    /// Gets the commanded actuator output value.
    /// </summary>
    /// <value>The commanded actuator.</value>
    IActuator Actuator
    {
      // The actuator that produces the commanded output.
      get;
    }
  }
}

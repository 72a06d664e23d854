using FenleLio.Math;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// A state variable that has an input actuation input value.
  /// </summary>
  public interface IControlVariable : IStateVariable
  {
    /// <summary>
    /// Gets or sets the commanded value.
    /// </summary>
    /// <value>The commanded value.</value>
    double CommandedValue
    {
      // The value commanded to the actuator; it is bounded by the actuator's minimum and maximum.
      get; set;
    }

    /// <summary>
    /// Gets the actuator.
    /// </summary>
    /// <value>The actuator.</value>
    IActuator Actuator
    {
      // The actuator that applies CommandedValue.
      get;
    }
  }
}

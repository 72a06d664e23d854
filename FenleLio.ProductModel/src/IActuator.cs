using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Types implementing this interface are a reference in the component model for a physical actuator.
  /// </summary>
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public interface IActuator : IEntity, IReferenceable, IPersistableEvents, IAnnotatable
  {
    /// <summary>
    /// Gets a value indicating whether this instance is a dynamic actuator.
    /// ProductController doesn't evaluate a dynamic actuator when it fails - it assumes it won't work.
    /// Therefore any new dynamic types should return true.
    /// </summary>
    bool IsDynamic { get;}

    /// <summary>
    /// Evaluates this actuator.
    /// </summary>
    /// <param name="controlVariable">The control variable.</param>
    /// <param name="controlVariableRate">The control variable rate.</param>
    /// <returns>The result of controlVariable + controlVariableRate * Time Constant, bounded by min and max.</returns>
    double Evaluate(IControlVariable controlVariable, double controlVariableRate);

    /// <summary>
    /// Gets or sets the minimum value of the actuator.
    /// </summary>
    double MinimumValue { get; set; }
    
    /// <summary>
    /// Gets or sets the maximum value of the actuator.
    /// </summary>
    double MaximumValue { get; set; }
    
    /// <summary>
    /// Gets or sets the time constant of the actuator.  That is, the amount of time that the buildtime interval is 
    /// multiplied by to come up with a new value for the input variable.
    /// </summary>
    double TimeConstant { get; set; }
  }
}

using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Interface implemented by a constraint on motion that is imposed on a state variable (e.g., a variable
  /// in a state representing an <see cref="IDynamicRigidBody"/>).
  /// Note that these constraints are specified about state variable directions.  That is, the X direction defined 
  /// in a constraint about a linear constraint type refers to the expression of the state variable vector.
  /// For example, the out of plane direction is the third entry of the resultant vector; also note that the 
  /// in-plane directions are the first and second entries in the resultant vector.
  /// </summary>
  [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public interface IConstraint : IPersistable, IPersistableEvents
  {
    /// <summary>
    /// Evaluates this constraint at the specified time.
    /// </summary>
    /// <param name="time">The time.</param>
    /// <param name="velocity">The velocity.</param>
    /// <param name="acceleration">The acceleration.</param>
    double Evaluate(double time, out double velocity, out double acceleration);
  }
}

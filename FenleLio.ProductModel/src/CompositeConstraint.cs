/*
 * Combines several constraints into one by adding their value, velocity and acceleration at a
 * given time, so superposed motions can drive one degree of freedom.
 */
using System.Collections.Generic;
using FenleLio.Math;

#pragma warning disable CS1591

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  [System.ComponentModel.TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public class CompositeConstraint : LightWeightPersistableBase, IConstraint
  {
    private IConstraint[] _constraints;

    /// <summary>
    /// With no children, Evaluate returns zero for all three outputs.
    /// </summary>
    public CompositeConstraint() { _constraints = new IConstraint[0]; }

    public CompositeConstraint(params IConstraint[] constraints)
    {
      // Stores the array reference as passed; it is not copied.
      _constraints = constraints;
    }

    public double Evaluate(double time, out double velocity, out double acceleration)
    {
      double value = 0;
      double vel = 0;
      double acc = 0;

      foreach (IConstraint constraint in _constraints)
      {
        // Each child's outputs are summed: children giving 1.0 and 2.5 produce 3.5, and their
        // velocities and accelerations are added the same way.
        value += constraint.Evaluate(time, out velocity, out acceleration);
        vel += velocity;
        acc += acceleration;
      }
      velocity = vel;
      acceleration = acc;
      return value;
    }
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection(writer, "Constraints", _constraints);
    }
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      var constraints = new List<IConstraint>();
      // The stored constraints are replaced only when the collection was read.
      if (SerializationHelper.ReadGenericCollection(reader, "Constraints", constraints))
        _constraints = constraints.ToArray();
    }
  }
}

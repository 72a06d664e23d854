using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// This is a class whose main purpose is to make modifications
  /// to the output of an existing constraint.
  /// </summary>
  public abstract class ConstraintWrapper : PersistableBase, IConstraint
  {
    #region Constructor(s)

    /// <summary>
    /// Used for serialization
    /// </summary>
    public ConstraintWrapper()
    {
      _innerConstraint = null;
    }

    /// <summary>
    /// Main constructor takes the constraint that is to be wrapped as an argument;
    /// </summary>
    public ConstraintWrapper(IConstraint innerConstraint)
    {
      _innerConstraint = innerConstraint;
    }

    #endregion

    #region Public methods
    public virtual double Evaluate(double time, out double velocity, out double acceleration)
    {
      // Calling this on a wrapper built with the parameterless constructor and never deserialized
      // dereferences a null inner constraint.
      return _innerConstraint.Evaluate(time, out velocity, out acceleration);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      // The cast assumes the inner constraint is also IFenleLioSerializable; an inner constraint
      // that is not will throw here.
      writer.WriteSerializableInstance("InnerConstraint", (IFenleLioSerializable)_innerConstraint);
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      IFenleLioSerializable tempConstraint = null;
      if (reader.ReadAndCreateInstance("InnerConstraint", out tempConstraint))
      {
        // A stored instance that is not an IConstraint becomes null.
        _innerConstraint = tempConstraint as IConstraint;
      }
    }
    #endregion

    #region Protected fields
    IConstraint _innerConstraint;
    #endregion
  }
}

/*
 * Keeps one constraint slot for each of the six rigid-body degrees of freedom. Slots 0 to 2 are
 * the translations and 3 to 5 the rotations, as Initialize and SetConstraintType treat them. Each
 * slot is a tuple of a constraint type and the function that drives it, and None marks a free
 * degree of freedom. The class re-raises every tuple's change event as its own, so edits reach
 * whoever watches this object. Derived classes supply AlignState and ComputeAccelerations, using
 * the initial pose in _x0 and the _lastTime cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
  [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public abstract class SixDOFMotionConstraintsBase : LightWeightPersistableBase, ISixDOFMotionConstraints
  {
    /// <summary>
    /// _x0 and _u0 hold the pose and rates captured by Initialize, in the order X, Y, Z, Phi,
    /// Theta, Psi and U, V, W, P, Q, R.
    /// </summary>
    [NoAutoInitialize]
    #region Fields
    protected double[] _x0 = new double[] { 0, 0, 0, 0, 0, 0 };
    [NoAutoInitialize]
    protected double[] _u0 = new double[] { 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Always six entries, one per degree of freedom. The array itself is kept, while
    /// ResetConstraint and deserialization may swap individual tuples.
    /// </summary>
    protected PersistableTuple<ConstraintType,IConstraint>[] _constraints;
    [NoAutoInitialize]
    protected Vector3DVal _constraintForce;
    [NoAutoInitialize]
    protected Vector3DVal _constraintMoment; 
    [NoAutoInitialize]
    protected double _lastTime;
    #endregion

    public abstract void AlignState(IDynamicState dynamicState);
    public abstract ColumnVector ComputeAccelerations(IDynamicState dynamicState, ColumnVector rhs, IMatrix massMatrix, double mass = 1);

    public SixDOFMotionConstraintsBase()
    {
      _constraintForce = new Geometry.Vector3DVal();
      _constraintMoment = new Geometry.Vector3DVal();

      // NaN never compares equal to any time, so the first time-cached computation in a derived
      // class always runs.
      _lastTime = double.NaN;

      // Create a constraint for each degree of freedom
      _constraints = new PersistableTuple<ConstraintType, IConstraint>[]
        { new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()),
          new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()),
          new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()),
          new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()),
          new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()),
          new PersistableTuple<ConstraintType,IConstraint>(ConstraintType.None, new FixedConstraint()) };
      // Each tuple's change event is hooked, so changes reported by a tuple are re-raised by this
      // object.
      foreach(PersistableTuple<ConstraintType,IConstraint> t in _constraints)
      {
        t.PersistableStateChanged += constraintTuple_PersistableStateChanged;
      }
    }
    /// <summary>
    /// The index must be 0 to 5; any other value throws from the array access. A slot counts as
    /// constrained whenever its type is not None, whatever its function.
    /// </summary>
    public bool IsModeConstrained(int index) { return _constraints[index].Item1 != ConstraintType.None; }
    public bool HasMotionConstraints { get { return IsModeConstrained(0) || IsModeConstrained(1) || IsModeConstrained(2) || IsModeConstrained(3) || IsModeConstrained(4) || IsModeConstrained(5); } }
    /// <summary>
    /// Captures the current pose and rates. WorldFramePositionPhysicalConstraints adds _x0 to each
    /// evaluated constraint, so this call fixes the point each motion is measured from.
    /// </summary>
    public void Initialize(IDynamicState dynamicState)
    {
      _x0[0] = dynamicState.X;
      _x0[1] = dynamicState.Y;
      _x0[2] = dynamicState.Z;
      _x0[3] = dynamicState.Phi;
      _x0[4] = dynamicState.Theta;
      _x0[5] = dynamicState.Psi;

      _u0[0] = dynamicState.U;
      _u0[1] = dynamicState.V;
      _u0[2] = dynamicState.W;
      _u0[3] = dynamicState.P;
      _u0[4] = dynamicState.Q;
      _u0[5] = dynamicState.R;
    }
    public void SetConstraint(DegreeOfFreedom dof, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true)
    {
      SetConstraint((int)dof, constraintType, constraint, notifyChanged);
    }
    /// <summary>
    /// The tuple object stays in place and only its two items change. The handler is removed and
    /// added again around the change, so the tuple ends with one subscription. With notifyChanged
    /// false, no notification is raised here.
    /// </summary>
    public void SetConstraint(int index, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true)
    {
      // Unhook the current handler
      _constraints[index].PersistableStateChanged -= constraintTuple_PersistableStateChanged;

      _constraints[index].Item1 = constraintType;
      _constraints[index].Item2 = constraint;

      // Reattach the handler
      _constraints[index].PersistableStateChanged += constraintTuple_PersistableStateChanged;

      if (notifyChanged) { RaiseNotifyPersistableStateChanged(); }
    }
    public void ResetConstraint(DegreeOfFreedom dof)
    {
      ResetConstraint((int)dof);
    }

    /// <summary>
    /// Unlike SetConstraint, this swaps in a new tuple, so the handler must move from the old
    /// object to the new one. The slot returns to None with a zero FixedConstraint, and no change
    /// notification is raised.
    /// </summary>
    public void ResetConstraint(int index)
    {

      // Unhook the current handler
      _constraints[index].PersistableStateChanged -= constraintTuple_PersistableStateChanged;


      _constraints[index] = new PersistableTuple<ConstraintType, IConstraint>(ConstraintType.None, new FixedConstraint());

      // Reattach the handler
      _constraints[index].PersistableStateChanged += constraintTuple_PersistableStateChanged;
    }
    public Vector3DVal ConstraintForce { get { return _constraintForce; } }
    public Vector3DVal ConstraintMoment { get { return _constraintMoment; } }
    #region User Presentation
    /// <summary>
    /// Choosing the type the slot already has returns early, keeping the existing function and its
    /// parameters.
    /// </summary>
    private void SetConstraintType(int index, ConstraintType constraintType)
    {
      if (constraintType == _constraints[index].Item1) { return; }

      // Example: index 2, a translation, gets "Length"; index 4, a rotation, gets "PlaneAngle".
      // The new function uses this name to label its unit.
      string dimensionName = index < 3 ? "Length" : "PlaneAngle";
      switch (constraintType)
      {
        case ConstraintType.None:
          break;
        case ConstraintType.Fixed:
          SetConstraint(index, constraintType, new FixedConstraint(dimensionName)); return;
        case ConstraintType.ConstantVelocity:
          SetConstraint(index, constraintType, new ConstantVelocityConstraint(dimensionName)); return;
        case ConstraintType.Sinusoidal:
          SetConstraint(index, constraintType, new SinusoidalConstraint(dimensionName)); return;
      }
      // Reached for None and for any type not listed in the switch; the slot then holds no
      // function.
      SetConstraint(index, constraintType, null);
    }
    /// <summary>
    /// RefreshProperties.All makes the property grid re-read all properties after a type change, so
    /// the matching function property shows the newly created object. Odd PropertyOrder values
    /// place each type just before its function, which takes the next even value.
    /// </summary>
    [Framework.PropertyOrder(1)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Surge")]
    [Framework.DisplayName("Surge Constraint Type")]
    public ConstraintType SurgeConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.X].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.X, value); }
    }
    [Framework.PropertyOrder(3)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Sway")]
    [Framework.DisplayName("Sway Constraint Type")]
    public ConstraintType SwayConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.Y].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.Y, value); }
    }
    [Framework.PropertyOrder(5)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Heave")]
    [Framework.DisplayName("Heave Constraint Type")]
    public ConstraintType HeaveConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.Z].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.Z, value); }
    }
    [Framework.PropertyOrder(7)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Roll")]
    [Framework.DisplayName("Roll Constraint Type")]
    public ConstraintType RollConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.Phi].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.Phi, value); }
    }
    [Framework.PropertyOrder(9)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Pitch")]
    [Framework.DisplayName("Pitch Constraint Type")]
    public ConstraintType PitchConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.Theta].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.Theta, value); }
    }
    [Framework.PropertyOrder(11)]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.Description("Type of constraint function for Yaw")]
    [Framework.DisplayName("Yaw Constraint Type")]
    public ConstraintType YawConstraintType
    {
      get { return _constraints[(int)WorldDegreeOfFreedom.Psi].Item1; }
      set { SetConstraintType((int)WorldDegreeOfFreedom.Psi, value); }
    }
    /// <summary>
    /// The function properties have no setter; a new function object comes only from the type
    /// properties, SetConstraint or ResetConstraint.
    /// </summary>
    [Framework.PropertyOrder(2)]
    [System.ComponentModel.Description("Constraint function for Surge")]
    [Framework.DisplayName("Surge Constraint Function")]
    public IConstraint SurgeConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.X].Item2; } }
    [Framework.PropertyOrder(4)]
    [System.ComponentModel.Description("Constraint function for Sway")]
    [Framework.DisplayName("Sway Constraint Function")]
    public IConstraint SwayConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.Y].Item2; } }
    [Framework.PropertyOrder(6)]
    [System.ComponentModel.Description("Constraint function for Heave")]
    [Framework.DisplayName("Heave Constraint Function")]
    public IConstraint HeaveConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.Z].Item2; } }
    [Framework.PropertyOrder(8)]
    [System.ComponentModel.Description("Constraint function for Roll")]
    [Framework.DisplayName("Roll Constraint Function")]
    public IConstraint RollConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.Phi].Item2; } }
    [Framework.PropertyOrder(10)]
    [System.ComponentModel.Description("Constraint function for Pitch")]
    [Framework.DisplayName("Pitch Constraint Function")]
    public IConstraint PitchConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.Theta].Item2; } }
    [Framework.PropertyOrder(12)]
    [System.ComponentModel.Description("Constraint function for Yaw")]
    [Framework.DisplayName("Yaw Constraint Function")]
    public IConstraint YawConstraint { get { return _constraints[(int)WorldDegreeOfFreedom.Psi].Item2; } }
    #endregion

    /// <summary>
    /// Any change reported by a slot's tuple is re-raised as a change of this object.
    /// </summary>
    private void constraintTuple_PersistableStateChanged(object sender, EventArgs e)
    {
      RaiseNotifyPersistableStateChanged();
    }
    #region Serialization
    /// <summary>
    /// The slots are compound members, so the simple-member pass adds nothing beyond the base.
    /// </summary>
    public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
    }
    public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
    }
    public override void SerializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection(writer, "Constraints", _constraints);
    }
    public override void DeserializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      List<PersistableTuple<ConstraintType, IConstraint>> constraintList = new List<PersistableTuple<ConstraintType, IConstraint>>(6);
      if (SerializationHelper.ReadGenericCollection(reader, "Constraints", constraintList))
      {
        // A collection of any other length is ignored and the constructed slots stay, which keeps
        // the six-entry rule that IsModeConstrained relies on.
        if (constraintList.Count == 6)
        {
          for(int i = 0; i < 6; i++)
          {
            // Loaded tuples replace the constructed ones, and the change handler moves to the loaded
            // tuple so later edits to their functions are forwarded.
            _constraints[i].PersistableStateChanged -= constraintTuple_PersistableStateChanged;
            _constraints[i] = constraintList[i];
            _constraints[i].PersistableStateChanged += constraintTuple_PersistableStateChanged;
          }
        }
      }
    }
    #endregion
  }
}

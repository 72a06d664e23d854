/*
 * Sets body-frame velocities on any of six degrees of freedom and works out the force and moment
 * needed to hold them. ComputeConstraints evaluates each constrained mode's constraint at the
 * state time and caches the velocity and its rate in _u and _udot. AlignState writes those
 * velocities into the state. ComputeAccelerations solves the free accelerations, replaces the
 * constrained ones, and multiplies the difference by the mass matrix. Both methods share the
 * cache, keyed on _lastTime.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Summary description for BodyFrameVelocityController.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(SortedGlobalizedObjectConverter))]
#pragma warning disable CS1591
  public class BodyFrameVelocityController : SixDOFMotionConstraintsBase
  {
    /// <summary>
    /// Prescribed body-frame velocities for indices 0 to 5, in the U, V, W, P, Q, R order that
    /// AlignState uses; zero for free modes.
    /// </summary>
    private double[] _u = new double[6];
    /// <summary>
    /// Rate of each prescribed velocity, taken from the constraint's velocity output;
    /// ComputeAccelerations uses it as the required acceleration.
    /// </summary>
    private double[] _udot = new double[6];

    public BodyFrameVelocityController() { }

    public void SetConstraint(BodyDegreeOfFreedom dof, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true) => base.SetConstraint((int)dof, constraintType, constraint, notifyChanged);

    public void ResetConstraint(BodyDegreeOfFreedom dof) => base.ResetConstraint((int)dof);

    private void ComputeConstraints(double time)
    {
      // Exact-time cache: a second call at the same time, such as AlignState followed by
      // ComputeAccelerations, reuses _u and _udot without evaluating the constraints again.
      if (_lastTime == time)
        return;
      double[] acceleration = new double[6];

      for (int ndx = 0; ndx < 6; ++ndx)
      {
        if (IsModeConstrained(ndx))
        {
          // The constraint value is offset by _u0, so a constraint giving 2.0 with _u0 of 0.5 sets
          // _u to 2.5; its velocity output becomes _udot and its acceleration output is dropped.
          _u[ndx] = _constraints[ndx].Item2.Evaluate(time, out _udot[ndx], out acceleration[ndx]) + _u0[ndx];
        }
        else
        {
          // Free modes are zeroed so values from an earlier constrained evaluation are not carried
          // into later reads.
          _u[ndx] = 0.0;
          _udot[ndx] = 0.0;
        }
      }
      _lastTime = time;
    }

    /// <summary>
    /// ISixDOFMotionConstraints.AlignState
    /// Align the angular and/or translational velocity in the dynamic state according to the
    /// angular and/or translational constraints.
    /// </summary>
    /// <param name="dynamicState"></param>
    public override void AlignState(IDynamicState dynamicState)
    {
      ComputeConstraints(dynamicState.Time);
      EulerDynamicState edm = new EulerDynamicState(dynamicState);
      // Only constrained modes take the cached velocity; free modes copy the current state value,
      // so Update writes them back unchanged.
      edm.U = IsModeConstrained(0) ? _u[0] : dynamicState.U;
      edm.V = IsModeConstrained(1) ? _u[1] : dynamicState.V;
      edm.W = IsModeConstrained(2) ? _u[2] : dynamicState.W;
      edm.P = IsModeConstrained(3) ? _u[3] : dynamicState.P;
      edm.Q = IsModeConstrained(4) ? _u[4] : dynamicState.Q;
      edm.R = IsModeConstrained(5) ? _u[5] : dynamicState.R;
      dynamicState.Update(edm);
    }

    /// <summary>
    /// ISixDOFMotionConstraints.ComputeAccelerations
    /// Resolve the accelerations from the equations of motion per the ISixDOFMotionConstraint
    /// object's constraint.
    /// </summary>
    /// <param name="dynamicState"></param>
    /// <param name="rhs"></param>
    /// <param name="massMatrix"></param>
    /// <returns></returns>
    public override ColumnVector ComputeAccelerations(IDynamicState dynamicState, ColumnVector rhs, IMatrix massMatrix, double mass = 1.0)
    {
      ComputeConstraints(dynamicState.Time);
      // Unconstrained solution of massMatrix * uda = rhs, one row per degree of freedom.
      IMatrix uda = massMatrix.Solve(rhs);
      var udot = new ColumnVector(uda);
      var constraintAcceleration = new ColumnVector(6);

      for (int ndx = 0; ndx < 6; ++ndx)
      {
        if (IsModeConstrained(ndx))
        {
          udot[ndx] = _udot[ndx];
          // Extra acceleration the constraint demands beyond the free solution: with a free heave
          // acceleration of -9.8 and a prescribed rate of 0, this entry is 9.8; free modes stay 0.
          constraintAcceleration[ndx] = _udot[ndx] - uda[ndx, 0];
        }
      }
      // The mass matrix times the extra acceleration gives the generalized constraint load: rows 0
      // to 2 are force and rows 3 to 5 are moment.
      IMatrix force = massMatrix.MatrixMultiply(constraintAcceleration);
      _constraintForce = new Geometry.Vector3DVal(force[0, 0], force[1, 0], force[2, 0]);
      _constraintMoment = new Geometry.Vector3DVal(force[3, 0], force[4, 0], force[5, 0]);
      // write these values to the dynamic state for debugging purposes and analysis
      dynamicState.FindVariable(ConstraintForceSvd, true).Value = _constraintForce * mass;
      dynamicState.FindVariable(ConstraintMomentSvd, true).Value = _constraintMoment * mass;
      return udot;
    }

    /// <summary>
    /// Each get builds a new descriptor; the fixed Guid identifies the variable and differs from
    /// the physical-constraints class, so the two classes keep separate entries.
    /// </summary>
    public static StateVariableDescriptor ConstraintForceSvd
    {
      get
      {
        return new StateVariableDescriptor(new Guid("{EC57A808-45CF-4706-8760-4A4A18E2A426}"),
                                           "BodyFrameVelocityController.Force", Extent1d.Open, new UnitAttribute(DerivedDimension.Force), null);
      }
    }

    public static StateVariableDescriptor ConstraintMomentSvd
    {
      get
      {
        return new StateVariableDescriptor(new Guid("{8C9E5518-3EBC-4C23-A03B-35989F0F1698}"),
                                           "BodyFrameVelocityController.Moment", Extent1d.Open, new UnitAttribute(DerivedDimension.Moment), null);
      }
    }


    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValueCollection("U", _u);
      writer.WriteValueCollection("Udot", _udot);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      // One list serves both reads and is cleared after each; an array is replaced only when its
      // key was read, otherwise the six zeros it was created with remain.
      var value = new List<double>();
      if (reader.ReadValueCollection("U", value))
        _u = value.ToArray();
      value.Clear();
      if (reader.ReadValueCollection("Udot", value))
        _udot = value.ToArray();
      value.Clear();
    }
  }
#pragma warning restore CS1591
}

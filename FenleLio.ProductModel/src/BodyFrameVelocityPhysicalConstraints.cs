/*
 * Sets body-frame velocities on chosen degrees of freedom, but gets the accelerations and
 * constraint loads from a solver for a physically constrained system instead of overwriting rows.
 * ComputeConstraints caches, by time, each constrained mode's velocity and rate. AlignState pushes
 * those velocities into the state. ComputeAccelerations passes the mass matrix, the prescribed
 * rates, the right-hand side and the constrained indices to MatrixUtility, then stores the
 * returned force and moment, scaled by mass, in the state.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Summary description for BodyFrameVelocityPhysicalConstraints.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(SortedGlobalizedObjectConverter))]
#pragma warning disable CS1591
  public class BodyFrameVelocityPhysicalConstraints : SixDOFMotionConstraintsBase
  {
    /// <summary>
    /// Cached prescribed velocities in U, V, W, P, Q, R order; zero for unconstrained modes.
    /// </summary>
    private double[] _u = new double[6];
    private double[] _udot = new double[6];

    public BodyFrameVelocityPhysicalConstraints() { }

    public void SetConstraint(BodyDegreeOfFreedom dof, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true) => base.SetConstraint((int)dof, constraintType, constraint, notifyChanged);

    public void ResetConstraint(BodyDegreeOfFreedom dof) => base.ResetConstraint((int)dof);

    private void ComputeConstraints(double time)
    {
      // Repeated calls at exactly the same time skip evaluation and keep the cached _u and _udot.
      if (_lastTime == time)
        return;
      double[] acceleration = new double[6];
      for (int ndx = 0; ndx < 6; ++ndx)
      {
        if (IsModeConstrained(ndx))
        {
          // Value plus the _u0 offset becomes the velocity, and the constraint's velocity output
          // becomes the required rate; its acceleration output is not used.
          _u[ndx] = _constraints[ndx].Item2.Evaluate(time, out _udot[ndx], out acceleration[ndx]) + _u0[ndx];
        }
        else
        {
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
      // Constrained modes take the prescribed velocity; free ones keep the state's current value.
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
      // Indices of constrained modes in ascending order; for example, fixing V and Q gives {1, 4}.
      IList<int> constrainedModes = new List<int>();
      for (int ndx = 0; ndx < 6; ++ndx)
      {
        if (IsModeConstrained(ndx))
          constrainedModes.Add(ndx);
      }
      var alpha = new double[6];
      var force = new double[6];
      // The full _udot vector is passed, including zeros for free modes; the solver receives
      // constrainedModes to tell which rows are prescribed and returns both the accelerations and
      // the generalized load.
      MatrixUtility.SolvePhysicallyConstrainedSystem(massMatrix, new ColumnVector(_udot), rhs, constrainedModes, out alpha, out force);
      // Entries 0 to 2 of the load are translational force and entries 3 to 5 are moment.
      _constraintForce = new Geometry.Vector3DVal(force[0], force[1], force[2]);
      _constraintMoment = new Geometry.Vector3DVal(force[3], force[4], force[5]);
      // Stored values are multiplied by mass.
      dynamicState.FindVariable(ConstraintForceSvd, true).Value = _constraintForce * mass;
      dynamicState.FindVariable(ConstraintMomentSvd, true).Value = _constraintMoment * mass;
      return new ColumnVector(alpha);
    }

    /// <summary>
    /// A fresh descriptor is built on every get and matched by its fixed Guid, which is separate
    /// from the velocity controller's.
    /// </summary>
    public static StateVariableDescriptor ConstraintForceSvd
    {
      get
      {
        return new StateVariableDescriptor(new Guid("{0708196D-DD11-464D-B607-0F6D58B0EA0F}"),
                                           "BodyFrameVelocityPhysicalConstraints.Force", Extent1d.Open, new UnitAttribute(DerivedDimension.Force), null);
      }
    }

    public static StateVariableDescriptor ConstraintMomentSvd
    {
      get
      {
        return new StateVariableDescriptor(new Guid("{93845A4B-A0BB-41FD-9AA6-FA28CB31D116}"),
                                           "BodyFrameVelocityPhysicalConstraints.Moment", Extent1d.Open, new UnitAttribute(DerivedDimension.Moment), null);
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
      // The list is shared by both reads and cleared in between; a missing key leaves the existing
      // array in place.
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

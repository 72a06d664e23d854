/*
 * Drives each constrained degree of freedom in world coordinates. The slot's function, evaluated
 * at the state time and offset by the pose captured in _x0, prescribes position, velocity and
 * acceleration. AlignState writes these into the dynamic state, converting world velocities to
 * body axes and Euler rates to angular velocity. ComputeAccelerations solves the motion equations
 * with the prescribed accelerations imposed and stores the constraint force and moment as state
 * variables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
  [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public class WorldFramePositionPhysicalConstraints : SixDOFMotionConstraintsBase
  {
    // These hold the results
    private double[] _x = new double[] { 0, 0, 0, 0, 0, 0 };
    private double[] _xdot = new double[] { 0, 0, 0, 0, 0, 0 };
    private double[] _xddot = new double[] { 0, 0, 0, 0, 0, 0 };



    public WorldFramePositionPhysicalConstraints() { }
    public void SetConstraint(WorldDegreeOfFreedom dof, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true)
    {
      base.SetConstraint((int)dof, constraintType, constraint, notifyChanged);
    }
    public void ResetConstraint(WorldDegreeOfFreedom dof)
    {
      base.ResetConstraint((int)dof);
    }

    private void ComputeConstrainedMotions(double time)
    {
      // Results are reused while the time is unchanged, so AlignState and ComputeAccelerations at
      // the same time share one evaluation.
      if (_lastTime == time) { return; }
      for (int i = 0; i < 6; i++)
      {
        if (IsModeConstrained(i))
        {
          // Example: a sinusoidal Z slot with amplitude 0.5, angular velocity 2, phase 0 and
          // _x0[2] = 10 gives, at time 0, position 10, velocity 1 and acceleration 0.
          _x[i] = _constraints[i].Item2.Evaluate(time, out _xdot[i], out _xddot[i]) + _x0[i];
        }
        else
        {
          _x[i] = _xdot[i] = _xddot[i] = 0;
        }
      }
      _lastTime = time;
    }
    public override void AlignState(IDynamicState dynamicState)
    {
      ComputeConstrainedMotions(dynamicState.Time);

      EulerDynamicState edState = new EulerDynamicState(dynamicState);
      IList<double> stateVectorAccess = edState.StateVector;
      // State vector positions sit at indices 1 to 6 in slot order. Only constrained slots are
      // overwritten; free ones keep their current values.
      for (int i = 0; i < 6; i++)
      {
        if (IsModeConstrained(i))
        {
          stateVectorAccess[i + 1] = _x[i];
        }
      }
      // Positions are applied first, so WorldToBody and the Euler-rate conversion below use the
      // constrained attitude.
      edState.Update(stateVectorAccess); // Propagate all the position updates

      // Convert velocities to World and Euler
      Geometry.Vector3DVal worldXdot = new Geometry.Vector3DVal(IsModeConstrained(0) ? _xdot[0] : dynamicState.Xdot, 
                                                                IsModeConstrained(1) ? _xdot[1] : dynamicState.Ydot, 
                                                                IsModeConstrained(2) ? _xdot[2] : dynamicState.Zdot);
      Geometry.Vector3DVal euRateXdot = new Geometry.Vector3DVal(IsModeConstrained(3) ? _xdot[3] : dynamicState.PhiDot,
                                                          IsModeConstrained(4) ? _xdot[4] : dynamicState.ThetaDot,
                                                          IsModeConstrained(5) ? _xdot[5] : dynamicState.PsiDot);
      // Free translational rates come from the state's world rates and free rotational rates from
      // its Euler rates, so the mixed vectors convert together. Body velocities then go to indices
      // 7 to 9 and angular velocity to indices 10 to 12.
      Geometry.Vector3DVal bodyXdot = worldXdot * edState.WorldToBody; // transform to what dynamic state expects
      Geometry.Vector3DVal angularVelocity = edState.ConvertEulerRatesToAngularVelocity(euRateXdot);
      stateVectorAccess[7] = bodyXdot.X;
      stateVectorAccess[8] = bodyXdot.Y;
      stateVectorAccess[9] = bodyXdot.Z;
      stateVectorAccess[10] = angularVelocity.X;
      stateVectorAccess[11] = angularVelocity.Y;
      stateVectorAccess[12] = angularVelocity.Z;

      dynamicState.Update(stateVectorAccess); // we are only interested in the linear and angular velocity parts of the state vector

      // We can't just update the inertial rate vector because we also computed the state vector, so updates would screw it up.
    }
    public override ColumnVector ComputeAccelerations(IDynamicState dynamicState, ColumnVector rhs, IMatrix massMatrix, double mass = 1)
    {
      ComputeConstrainedMotions(dynamicState.Time);

      // This is done in world co-ordinates through the IDynamicState interface rather than the dynamic state object
      IMatrix phi;
      ColumnVector psi;
      EulerDynamicState edState = new EulerDynamicState(dynamicState);
      edState.ComputeInertialEOM(massMatrix, rhs, out phi, out psi);

      // Collect the constrained indices from 0 to 5 
      List<int> constrainedIndices = new List<int>();
      for (int i = 0; i < 6; i++)
      {
        if (IsModeConstrained(i)) { constrainedIndices.Add(i); }
      }

      // Now compute
      double[] w1ddot = new double[6];
      double[] g1 = new double[6];
      // The solver receives the inertial equation terms phi and psi, the prescribed accelerations
      // in _xddot and the list of constrained slots. It returns six accelerations in w1ddot and
      // six loads in g1; the first three loads are used as force and the last three as moment.
      MatrixUtility.SolvePhysicallyConstrainedSystem(phi, new ColumnVector(_xddot), psi, constrainedIndices, out w1ddot, out g1);

      edState.UpdateFromInertialAccelerations(dynamicState.Time, edState.StateVector.Slice(1,6).ToArray(), edState.RateVector.Slice(1,6).ToArray(), w1ddot);
      // The loads are transformed with the placement built from WorldToCenterOfMass before being
      // stored.
      Geometry.IAxis2Placement w1ToCgAxis = new Geometry.Axis2Placement(edState.WorldToCenterOfMass);
      _constraintForce = w1ToCgAxis.TransformVector(new Geometry.Vector3DVal(g1[0], g1[1], g1[2]));
      _constraintMoment = w1ToCgAxis.TransformVector(new Geometry.Vector3DVal(g1[3], g1[4], g1[5]));

      // Dimensionalize the force and moment by multiplying by mass
      dynamicState.FindVariable(ConstraintForceSvd, true).Value = _constraintForce * mass;
      dynamicState.FindVariable(ConstraintMomentSvd, true).Value = _constraintMoment * mass;

      return new ColumnVector(edState.RateVector.Slice(7, 12).ToArray()); // Don't need linear and angular velocities
    }


    /// <summary>
    /// Each access builds a new descriptor, with the same Guid, name and unit every time.
    /// </summary>
    public static StateVariableDescriptor ConstraintForceSvd { get { return new StateVariableDescriptor(new Guid("{8f024906-0604-4eed-8ccc-4a961a966a81}"), "WorldFramePositionPhysicalConstraints.Force", Extent1d.Open, new Framework.UnitAttribute(Framework.DerivedDimension.Force)); } }
    public static StateVariableDescriptor ConstraintMomentSvd { get { return new StateVariableDescriptor(new Guid("{b3b76084-4222-4b67-ade2-336c72dd2374}"), "WorldFramePositionPhysicalConstraints.Moment", Extent1d.Open, new Framework.UnitAttribute(Framework.DerivedDimension.Torque)); } }

    public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValueCollection("X", _x);
      writer.WriteValueCollection("Xdot", _xdot);
      writer.WriteValueCollection("Xddot", _xddot);
    }
    /// <summary>
    /// Each array is replaced by whatever was read, whatever its length; a missing key keeps the
    /// current array.
    /// </summary>
    public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      List<double> valueList = new List<double>();
      if (reader.ReadValueCollection("X", valueList)) { _x = valueList.ToArray(); }
      valueList.Clear();
      if (reader.ReadValueCollection("Xdot", valueList)) { _xdot = valueList.ToArray(); }
      valueList.Clear();
      if (reader.ReadValueCollection("Xddot", valueList)) { _xddot = valueList.ToArray(); }
      valueList.Clear();
    }
  }
  

}

using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using System.Linq;
using FenleLio.Math;
using System.ComponentModel;

namespace FenleLio.ProductModel
{
	// Repeat of the enum DegreesOfFreedom.cs declares (the one its callers use); built once from there.
#if WORLD_DEGREE_OF_FREEDOM_REPEAT
	/// <summary>
	/// Specifies the world frame position degrees of freedom.
	/// </summary>
	public enum WorldDegreeOfFreedom
	{
		/// <summary>
		/// The world-frame x position.
		/// </summary>
		XPosition = 0,

		/// <summary>
		/// The world-frame y position.
		/// </summary>
		YPosition,

		/// <summary>
		/// The world-frame z position.
		/// </summary>
		ZPosition,

		/// <summary>
		/// The Euler first angle in body-frame rotation sequence.
		/// </summary>
		FirstAngle,

		/// <summary>
		/// The Euler second angle in body-frame rotation sequence.
		/// </summary>
		SecondAngle,

		/// <summary>
		/// The Euler third angle in body-frame rotation sequence.
		/// </summary>
		ThirdAngle
	}
#endif

	/// <summary>
	/// Positions an object with respect to the lab frame (a.k.a. "world frame", <see cref="StateBase.WorldToInertial"/>).
	/// </summary>
	/// <remarks>
	/// The initial condition of the object is given by <see cref="StateBase.InitialState"/>  By default, the [first, second, third]
	/// angles are interpreted in the  body-frame order [<see cref="SixDOFMotionConstraintsBase.X3"/>, <see cref="SixDOFMotionConstraintsBase.X2"/>, <see cref="SixDOFMotionConstraintsBase.X1"/>]
	/// </remarks>
	[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
	public class WorldFramePositionController : SixDOFMotionConstraintsBase
	{
		/// <summary>
		/// Constructs a new instance of <see cref="WorldFramePositionController"/>
		/// </summary>
		public WorldFramePositionController() : base() { }
		
		#region Implementation & Protected
		/// <summary>
		/// Indices 0..5 follow WorldDegreeOfFreedom: x, y, z, then the first, second and third
		/// Euler angles.
		/// </summary>
		private double[] _x = new double[6]; // position of the point (world-frame position)
		private double[] _xdot = new double[6]; // velocity of the point (world-frame velocity)
		private double[] _xddot = new double[6]; // acceleration of the point (world-frame acceleration)		
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Sets the constraint for the given degree of freedom.
		/// </summary>
		/// <remarks>
		/// Certain constraint forms are not consistent with certain six-degree-of-freedom forms.
		/// </remarks>
		public void SetConstraint(WorldDegreeOfFreedom dof, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true)
		{
			base.SetConstraint((int)dof,constraintType,constraint,notifyChanged);
		}

		/// <summary>
		/// Resets the constraint from a 6-dof-specified mode.
		/// </summary>
		public void ResetConstraint(WorldDegreeOfFreedom dof)
		{
			base.ResetConstraint((int)dof);
		}

		/// <summary>
		/// Computes the constrained motions at hte given time.
		/// </summary>
		void ComputeConstrainedMotions(double time)
		{
			// Results are cached per time value, so repeated calls at one solver time evaluate
			// each constraint only once.
			if (_lastTime == time)
				return;
			for (int i = 0; i < 6; i++)
				if (IsModeConstrained(i))
				{
					// Each constraint gives an offset from the initial value _x0, and fills in its
					// rate and second derivative through the out parameters.
					_x[i] = _constraints[i].Item2.Evaluate(time, out _xdot[i], out _xddot[i]) + _x0[i];
				}
				else
				{
					// Free degrees are zeroed so that no value from an earlier time is left over;
					// callers check IsModeConstrained before reading these.
					_x[i] = 0.0;
					_xdot[i] = 0.0;
					_xddot[i] = 0.0;
				}
			// The time is stored only after all six entries are filled, so an exception part way
			// through leaves the cache stale, not marked current.
			_lastTime = time;
		}

		/// <summary>
		/// Aligns the state with this constraint.  
		/// </summary>
		/// <remarks>
		/// The problem, of course, is that the state is an over specified system.  We simply 
		/// take one choice: that the position values and velocities as defined by the
		/// constraint are obeyed, but the other degrees of freedom are left alone.
		/// </remarks>
		public override void AlignState(IDynamicState dynamicState)
		{
			// Refreshes the cached constraint values before they are copied into the state.
			ComputeConstrainedMotions(dynamicState.Time);
			EulerDynamicState edynamicState = new EulerDynamicState(dynamicState);
			// State slot 0 is skipped, so degree i is stored at slot i + 1 (x, y, z, then the
			// angles in slots 4..6).
			IList<double> xold = edynamicState.StateVector;
			Vector3DVal xdotb, wb, xdot, w;

			// <PHASE 1> -- State Vector Formation
			// Positions x,y,z
			for (int i = 0; i < 6; i++)
				if (IsModeConstrained(i))
					xold[i + 1] = _x[i];
			// Positions phi, theta, psi -- Note: the position terms are Euler angles, 
			// but velocities are global angular rates!

			// Only positions set in the interim...
			edynamicState.Update(xold);

			// <PHASE 2> -- Velocities
			// velocities are inertial terms, not affected by the filter
			xdotb = new Vector3DVal(IsModeConstrained(0) ? this._xdot[0] : dynamicState.Xdot,
				IsModeConstrained(1) ? this._xdot[1] : dynamicState.Ydot,
				IsModeConstrained(2) ? this._xdot[2] : dynamicState.Zdot);
			// These are Euler angle rates, not body rates; line 149 converts them to an angular
			// velocity.
			wb = new Vector3DVal(IsModeConstrained(3) ? _xdot[3] : dynamicState.PhiDot, IsModeConstrained(4) ? _xdot[4] : dynamicState.ThetaDot,
				IsModeConstrained(5) ? _xdot[5] : dynamicState.PsiDot);
			// The translational rates are in the world frame, while slots 7..9 are in the body
			// frame, so they are rotated by WorldToBody.
			xdot = xdotb * edynamicState.WorldToBody;

			w = edynamicState.ConvertEulerRatesToAngularVelocity(wb);

			// Slots 7..12 hold the body-frame velocity and angular velocity, following the
			// positions in slots 1..6.
			xold[7] = xdot.X;
			xold[8] = xdot.Y;
			xold[9] = xdot.Z;
			xold[10] = w.X;
			xold[11] = w.Y;
			xold[12] = w.Z;
			// The caller's state is updated, not the EulerDynamicState copy, so the aligned
			// positions and rates reach the solver.
			dynamicState.Update(xold);

		}

		/// <summary>
		/// Computes the constraint accelerations from the constraint force and moment.
		/// </summary>
		public override ColumnVector ComputeAccelerations(IDynamicState dynamicState,  ColumnVector rhs, IMatrix massMatrix, double mass = 1.0)
		{
			ComputeConstrainedMotions(dynamicState.Time);			
			IList<double> xold = dynamicState.StateVector;
			IList<double> xdotold = dynamicState.RateVector;
			// Gives the unconstrained accelerations M^-1 * rhs, the motion the body would have
			// with no constraint.
			IMatrix appliedForce = massMatrix.Solve(rhs);
			double[] xold1 = new double[6];
			double[] xdotold1 = new double[6];

			for (int i = 0; i < 6; i++)
			{
				xold1[i] = xold[i + 1];
				xdotold1[i] = xdotold[i + 1];
				// The rate slots 7..12 are overwritten with the unconstrained accelerations before
				// the copy is built, so the extended quantities use them.
				xdotold[i + 7] = appliedForce[i, 0];
			}

			// Positions/Velocities phi, theta, psi -- Note: the position terms are Euler angles, 
			// whereas the velocities are global angular rates!			
			EulerDynamicState edynamicState = new EulerDynamicState(dynamicState); // make a copy
			// This must be set before Update, or the inertial accelerations below are not
			// computed.
			edynamicState.ComputeExtendedQuantities = true;
			edynamicState.Update(xold, xdotold);

			Vector3DVal acceleration = edynamicState.ComputeInertialAccelerations();
			Vector3DVal angularAcceleration = edynamicState.ComputeInertialAngularAccelerations();

			double[] inertialAccels = new double[6] { acceleration.X, acceleration.Y, acceleration.Z, angularAcceleration.X  //	World-frame (inertial) acceleration
				, angularAcceleration.Y, angularAcceleration.Z };

			// compare these to the actual accelerations!
			inertialAccels[0] = IsModeConstrained(0) ? _xddot[0] : acceleration.X;
			inertialAccels[1] = IsModeConstrained(1) ? _xddot[1] : acceleration.Y;
			inertialAccels[2] = IsModeConstrained(2) ? _xddot[2] : acceleration.Z;
			inertialAccels[3] = IsModeConstrained(3) ? _xddot[3] : angularAcceleration.X;
			inertialAccels[4] = IsModeConstrained(4) ? _xddot[4] : angularAcceleration.Y;
			inertialAccels[5] = IsModeConstrained(5) ? _xddot[5] : angularAcceleration.Z;

			// Free degrees keep their computed inertial acceleration and constrained degrees take
			// the prescribed one; the mixed set is then converted back to body-frame rates.
			edynamicState.UpdateFromInertialAccelerations(xold[0], xold1, xdotold1, inertialAccels);
			ColumnVector xdotdot1 = new ColumnVector(6);
			xdotdot1[0] = edynamicState.Udot;
			xdotdot1[1] = edynamicState.Vdot;
			xdotdot1[2] = edynamicState.Wdot;
			xdotdot1[3] = edynamicState.Pdot;
			xdotdot1[4] = edynamicState.Qdot;
			xdotdot1[5] = edynamicState.Rdot;

			ColumnVector trueForce = new ColumnVector(6);
			for (int i = 0; i < 6; i++)
				trueForce[i] = xdotdot1[i] - appliedForce[i, 0];
			// Multiplying by the mass matrix turns that gap into a generalized force: rows 0..2
			// are force, rows 3..5 are moment.
			IMatrix dynamicForce = massMatrix.MatrixMultiply(trueForce);
			_constraintForce = new Vector3DVal(dynamicForce[0, 0], dynamicForce[1, 0], dynamicForce[2, 0]);
			_constraintMoment = new Vector3DVal(dynamicForce[3, 0], dynamicForce[4, 0], dynamicForce[5, 0]);

			// The stored values are scaled by mass; with the default mass of 1.0 they equal the
			// raw results of the mass matrix product.
			dynamicState.FindVariable(ConstraintForceSvd,true).Value = _constraintForce * mass;
			dynamicState.FindVariable(ConstraintMomentSvd,true).Value = _constraintMoment * mass;
			return xdotdot1;
		}

		/// <summary>
		/// Gets a state variable descriptor for the constraint force.
		/// </summary>
		public static StateVariableDescriptor ConstraintForceSvd
		{
			get
			{
				// The fixed Guid identifies this variable across sessions; a new descriptor is
				// built on every get, but the id never changes.
				var id = new Guid("{AE6EDA9C-FEA7-44BF-AA0D-A81E1F812E76}");
				return new StateVariableDescriptor(id, "WorldFramePositionController.Force", Extent1d.Open, new UnitAttribute(DerivedDimension.Force), null);
			}
		}

		/// <summary>
		/// Gets a state variable descriptor for the constraint moment.
		/// </summary>
		public static StateVariableDescriptor ConstraintMomentSvd
		{
			get
			{
				var id = new Guid("{F948F06E-DA88-4265-88FB-9782470F2971}");
				return new StateVariableDescriptor(id, "WorldFramePositionController.Moment", Extent1d.Open, new UnitAttribute(DerivedDimension.Torque), null);
			}
		}
		#endregion
		#region Persistence
		/// <summary>
		/// Serializes the members of this instance to <param name="writer"/>.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			// The cached world-frame values are saved with the base constraint data.
			writer.WriteValueCollection("X", _x);
			writer.WriteValueCollection("Xdot", _xdot);
			writer.WriteValueCollection("Xddot", _xddot);
		}

		/// <summary>
		/// Deserializes the simple traits.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			List<double> vs = new List<double>();
			// Each array is replaced only when its key is present; the read array length is taken
			// as written, and the loops elsewhere index up to 6.
			if (reader.ReadValueCollection("X", vs))
				_x = vs.ToArray();
			// The same list is reused for each key, so it has to be cleared before the next read.
			vs.Clear();

			if (reader.ReadValueCollection("Xdot", vs))
				_xdot = vs.ToArray();
			vs.Clear();
			if (reader.ReadValueCollection("Xddot", vs))
				_xddot = vs.ToArray();
			vs.Clear();
		}
		#endregion
	}
}

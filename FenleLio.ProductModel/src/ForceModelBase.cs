using System;
using System.ComponentModel;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Linq;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines the frame in which a <see cref="IForceModel"/> can be solved.
	/// </summary>
	public enum CoordinateFrame
	{
		/// <summary>
		/// Specifies the inertial frame, which is aligned with the global reference.  It is non-rotating with respect to the global frame.
		/// This is the ECI frame of the body.
		/// </summary>
		Inertial,

		/// <summary>
		/// Specifies the body frame, which is aligned with the ICS frame of the body.
		/// It is non-rotating with respect to the body frame.
		/// </summary>
		Body,

		/// <summary>
		/// Gets center of mass frame of the entity.  The frame is non-rotating with respect to<see cref="Inertial"/> and used internally for dynamics solution.
		/// <see cref="StateBase.State_WorldToCenterOfMass"/>.
		/// </summary>
		CenterOfMass,

		/// <summary>
		/// Names part 003's callers use: World for the inertial frame; Local, BodyLocal, Ship, Hull
		/// and Propulsor for the body frame of the entity in hand.
		/// </summary>
		World = Inertial,
		Local = Body,
		BodyLocal = Body,
		Ship = Body,
		Hull = Body,
		Propulsor = Body
	}
	/// <summary>
	/// Interface that defines a dynamics force model that can be evaluated.
	/// </summary>
	public abstract class ForceModelBase : PersistableBase, IForceModel
	{
		#region Fields

		/// <summary>
		/// Stores the last computed transform.
		/// </summary>
		[NoAutoInitialize]
		protected IAxis2Placement _worldToEvaluate;

		/// <summary>
		/// Stores the last computed force.
		/// </summary>
		[NoAutoInitialize]
		protected Vector3DVal _force;

		/// <summary>
		/// Stores the force descriptor so that it can be enumerated elsewhere.
		/// </summary>
		[NoAutoInitialize]
		protected IStateVariableDescriptor[] _forceDescriptor;

		/// <summary>
		/// Stores the last computed moment.
		/// </summary>
		[NoAutoInitialize]
		protected Vector3DVal _moment;

		/// <summary>
		/// Stores the moment descriptor so that it can be enumerated elsewhere.
		/// </summary>
		[NoAutoInitialize]
		protected IStateVariableDescriptor[] _momentDescriptor;

		/// <summary>
		/// Stores an out matrix.
		/// </summary>
		[NoAutoInitialize]
		protected IMatrix _outMatrix;

		/// <summary>
		/// Stores last computed out matrix descriptor.
		/// </summary>
		[NoAutoInitialize]
		protected IStateVariableDescriptor[] _outMatrixDescriptor;

		/// <summary>
		/// Attached entity.
		/// </summary>
		[NoAutoInitialize]
		protected IRigidBody _body;

		/// <summary>
		/// Dependencies.  
		/// </summary>
		[NoAutoInitialize]
		protected List<string> _dataElementDependencies;

		/// <summary>
		/// The provider of all data services in the system.
		/// </summary>
		[NoAutoInitialize]
		protected IDataService _mediatorService;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructs a new instance of <see cref="ForceModelBase"/>.
		/// </summary>
		public ForceModelBase()
		{
			_force = new Vector3DVal(); 
			_moment = new Vector3DVal(); 

			// The descriptors hold only the component suffixes; consumers combine them with the
			// element name, such as "Force".
			_forceDescriptor = new IStateVariableDescriptor[]{
				 new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
				 new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
				 new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null)};
			_momentDescriptor = new IStateVariableDescriptor[]{
				 new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Torque), null),
				 new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Torque), null),
				 new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Torque), null)};
			SetupOutParameters();
			_body = null;
			_dataElementDependencies = new List<string>();
		}

		private void SetupOutParameters()
		{
			// out matrix
			int ctr = 0;
			// There are 36 descriptors in row-major order, named "[i, j]"; entry 7 is "[1, 1]".
			_outMatrixDescriptor = new IStateVariableDescriptor[6 * 6];
			for (int i = 0; i < 6; i++)
				for (int j = 0; j < 6; j++)
					_outMatrixDescriptor[ctr++] = new StateVariableDescriptor("[" + i.ToString() + ", " + j.ToString() + "]", new Extent1d(), null);
			// This stays null until the first Evaluate, so EvaluateOutMatrix returns null before
			// then.
			_outMatrix = null;
		}		
		#endregion

		#region Evaluators
		/// <summary>
		/// Actually performs the logic of the evaluation.
		/// </summary>
		/// <param name="worldToEvaluate">The transform from world to the evaluation frame.</param>
		/// <param name="state">The state from which the can access the internal states evaluation of the forces.</param>
		/// <param name="force">Out parameter gets the evaluated force vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		/// <param name="moment">Out parameter gets the evaluated moment vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		/// <param name="outMatrix">Out parameter outMatrix is an output containing <b>upsilon</b>, see <see cref="IStaticForceModel.HasJacobian"/>.</param>
		protected abstract void InternalEvaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix outMatrix);

		/// <summary>
		/// Called to retrieve the stored transform from world to the evaluation frame.
		/// </summary>
		protected virtual IAxis2Placement EvaluateWorldToEvaluate()
		{
			return _worldToEvaluate;
		}
	
		/// <summary>
		/// Called to retrieve the force in the evaluated frame that corresponds to the last <see cref="Evaluate"/> call.
		/// </summary>
		/// <remarks>
		/// Callers of the Evaluate method no longer need to maintain a reference to the
		/// <param name="force" /> out parameters.  This method can be used to provide a formulaic call.
		/// </remarks>
		protected virtual Vector3DVal EvaluateForce()
		{
			return _force;
		}

		/// <summary>
		/// Called to retrieve the moment in the evaluated frame that corresponds to the last <see cref="Evaluate"/> call.
		/// </summary>
		/// <remarks>
		/// Callers of the Evaluate method no longer need to maintain a reference to the
		/// <see cref="Vector3DVal" /> out parameters.  This method can be used to provide a formulaic call.
		/// </remarks>
		protected virtual Vector3DVal EvaluateMoment()
		{
			return _moment;
		}

		/// <summary>
		/// Called to retrieve the outMatrix that corresponds to the last <see cref="Evaluate"/> call.
		/// </summary>
		/// <remarks>
		/// Callers of the Evaluate method no longer need to maintain a reference to the
		/// outMatrix out parameter.  This method can be used to provide a formulaic call.
		/// Not all force models provide jacobians.
		/// </remarks>
		protected IMatrix EvaluateOutMatrix()
		{
			return _outMatrix;
		}
		#endregion
		#region IForceModel Members

		/// <summary>
		/// Initializes the force model so <see cref="Evaluate(FenleLio.Geometry.IAxis2Placement,IStaticState,out Vector3DVal,out Vector3DVal,out IMatrix)" /> can be called.
		/// </summary>
		/// <remarks>
		/// Sets this instance into an initialized state.
		/// If the <param name="body" /> is null , we set our state (<see cref="WorldToBody" />, etc.) to an initial state.
		/// When body is not null, this method attempts to connect with an <see cref="IDataService" /> (required for <see cref="IEnvironmentForceModel" />) but not
		/// for <see cref="IRelationshipForceModel" />.
		/// </remarks>
		/// <returns>True if initialization was successful.</returns>
		public virtual bool Initialize(IRigidBody body)
		{
			if (body == null)
				throw new ArgumentNullException("body");
			_body = body;
			return true;
		}

		/// <summary>
		/// Restores this instance to its uninitialized state.
		/// </summary>
		public virtual void Cleanup()
		{
			_body = null;
			_force = new Vector3DVal();
			_moment = new Vector3DVal();
			_outMatrix = null;
		}

		/// <summary>
		/// Clears any internal buffers (cache) including all derived state variables.
		/// </summary>
		public virtual void ResetSynchronization()
		{
		}

		/// <summary>
		/// Evaluates the force model and makes the result available to other clients.
		/// </summary>
		public void Evaluate(CoordinateFrame outputFrame, IStaticState state, out Vector3DVal force, out Vector3DVal moment)
		{
			// Body and CenterOfMass frames need a state; Inertial uses the identity and can take a
			// null state.
			var worldToEvaluate = CoordinateFrameToPlacement(outputFrame, state);
			Evaluate(worldToEvaluate, state, out force, out moment);
		}
		public void Evaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment)
		{
			IMatrix outMatrix;
			InternalEvaluate(worldToEvaluate, state, out force, out moment, out outMatrix);
			// Results are cached so the element accessors can return the latest evaluation without
			// the caller keeping the out values.
			_worldToEvaluate = worldToEvaluate;
			_force = force;
			_moment = moment;
			_outMatrix = outMatrix;
		}
		#endregion

		#region IDataService Members
		/// <summary>
		/// Key/Value pair that provides the name and an element.
		/// </summary>
		[Browsable(false)]
		public virtual IDictionary<string, IElement> Elements
		{
			get
			{
				// A new dictionary is built on every get, so the derived class can add to it
				// without changing the base.
				Dictionary<string, IElement> elements = new Dictionary<string, IElement>();
				elements.Add("Force", new Element<Vector3DVal>(true, true, EvaluateForce, _forceDescriptor));
				elements.Add("Moment", new Element<Vector3DVal>(true, true, EvaluateMoment, _momentDescriptor));
				return elements;
			}
		}
		#endregion

		#region IForceModelDataUser Memebers
		/// <summary>
		/// Provides an enumeration of the names of all dependencies of this instance.
		/// </summary>
		public IEnumerable<string> DataElementDependencies
		{
			get { return _dataElementDependencies; }
		}

		/// <summary>
		/// The mediator that is hosting this instance.  Will be null if no host.
		/// </summary>
		public IDataService MediatorService
		{
			get { return _body; }
			// Any value that is not an IRigidBody, null included, is ignored and leaves the
			// current body unchanged.
			set { if (value is IRigidBody) _body = value as IRigidBody; }
		}
		#endregion
		#region Operations
		/// <summary>
		/// Converts a <paramref name="outputFrame"/> into an <see cref="Placement"/> for use in the Evaluate method.
		/// </summary>
		/// <param name="outputFrame">The frame of the output vector/matrix.</param>
		/// <param name="state">The state from which to base the transform.</param>
		/// <returns><see cref="Placement"/> that aligns the output vector/matrix forces.</returns>
		public static IAxis2Placement CoordinateFrameToPlacement(CoordinateFrame outputFrame, IStaticState state)
		{
			AffineMatrix3DVal worldToEvaluate;
			switch (outputFrame)
			{
				case CoordinateFrame.Body:
					if (state == null)
						throw new ArgumentException("state may not be null");
					worldToEvaluate = state.WorldToBody;
					break;
				case CoordinateFrame.CenterOfMass:
					if (state == null)
						throw new ArgumentException("state may not be null");
					worldToEvaluate = state.WorldToCenterOfMass;
					break;
				case CoordinateFrame.Inertial:
					worldToEvaluate = AffineMatrix3DVal.Identity;
					break;
				default:
					throw new ArgumentException("Illegal value", "outputFrame");
			}
			// The case order does not matter; an unknown enum value throws, and no default frame
			// is assumed.
			return new Axis2Placement(worldToEvaluate);
		}

		/// <summary>
		/// Converts the given force and moment given in a local frame (<paramref name="internalToWorld"/>) into the evaluated frame (<paramref name="worldToEvaluate"/>).
		/// </summary>
		/// <param name="internalToWorld">The transform that dictates how the internal coordinates are aligned.</param>
		/// <param name="worldToEvaluate">The transform from world to the evaluation frame.</param>
		/// <param name="internalForce">The force vector to be transformed and is given in the frame of <paramref name="internalToWorld"/>.</param>
		/// <param name="internalMoment">The moment vector to be transformed and is given in the frame of <paramref name="internalToWorld"/>.</param>
		/// <param name="evaluateForce">The evaluated force vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		/// <param name="evaluateMoment">The evaluated moment vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		public static void ConvertForceAndMomentBetweenFrames(
			AffineMatrix3DVal internalToWorld, AffineMatrix3DVal worldToEvaluate,
			Vector3DVal internalForce, Vector3DVal internalMoment,
			out Vector3DVal evaluateForce, out Vector3DVal evaluateMoment)
		{
			(internalToWorld * worldToEvaluate).TransformForceMoment(internalForce, internalMoment, out evaluateForce, out evaluateMoment);
		}

		/// <summary>
		/// Converts the given force and moment given in a local frame (<paramref name="internalToWorld"/>) into the evaluated frame (<paramref name="worldToEvaluate"/>).
		/// </summary>
		/// <param name="internalToWorld">The transform that dictates how the internal coordinates are aligned.</param>
		/// <param name="worldToEvaluate">The transform from world to the evaluation frame.</param>
		/// <param name="internalForce">The force vector to be transformed and is given in the frame of <paramref name="internalToWorld"/>.</param>
		/// <param name="internalMoment">The moment vector to be transformed and is given in the frame of <paramref name="internalToWorld"/>.</param>
		/// <param name="evaluateForce">The evaluated force vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		/// <param name="evaluateMoment">The evaluated moment vector.  The frame of the vector is given in <paramref name="worldToEvaluate"/>.</param>
		public static void ConvertForceAndMomentBetweenFrames(
			IAxis2Placement internalToWorld, IAxis2Placement worldToEvaluate,
			Vector3DVal internalForce, Vector3DVal internalMoment,
			out Vector3DVal evaluateForce, out Vector3DVal evaluateMoment)
		{
			(internalToWorld.Value * worldToEvaluate.Value).TransformForceMoment(internalForce, internalMoment, out evaluateForce, out evaluateMoment);
		}
		#endregion
	}
}

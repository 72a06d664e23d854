using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Base class for all controllers.
	/// </summary>
	/// <remarks>
	/// A control law is the requested value of one or more <see cref="IControlVariable"/>s.
	/// A controller dictates these values for use during the solution of the state variables over time.
	/// </remarks>
	public abstract class ControllerBase : EntityBase, IController
	{
		#region Protected Members
		/// <summary>
		/// The Id of the tracked state variable.
		/// </summary>
		protected Guid _guidOfTrackedStateVariable;

		/// <summary>
		/// The name of the tracked state variable.
		/// </summary>
		protected string _trackedStateVariableName;

		/// <summary>
		/// The target value of the control law.
		/// </summary>
		protected double _setPoint;

		/// <summary>
		/// The control variables associated with a specific state variable.
		/// </summary>
		protected List<IControlVariable> _controlVariables;

		/// <summary>
		/// Leave this flag clear when the objective is a function, such as simple tracking of a value.
		/// This way the solution proceeds normally for the whole interval.
		/// Set it when the objective reaches a certain value and then terminate when it has been reached.
		/// </summary>
		[NoAutoInitialize]
		protected bool _hasDefinedObjective;

		/// <summary>
		/// Set to True to terminate when the objective is attained.
		/// </summary>
		[NoAutoInitialize]
		protected bool _objectiveCompleted;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructs an instance of <see cref="ControllerBase"/>.
		/// </summary>
		public ControllerBase()
		{
			_guidOfTrackedStateVariable = Guid.Empty;
			_trackedStateVariableName = string.Empty;
			_setPoint = 0.0;
			_controlVariables = new List<IControlVariable>();
			_hasDefinedObjective = false;
			_objectiveCompleted = false;
		}

		/// <summary>
		/// Constructs an instance of <see cref="ControllerBase"/> using value semantics.
		/// </summary>
		public ControllerBase(ControllerBase other)
		{
			_guidOfTrackedStateVariable = other._guidOfTrackedStateVariable;
			_trackedStateVariableName = other._trackedStateVariableName;
			_setPoint = other._setPoint;
			// The list is shared, so adding or removing control variables through either
			// controller also changes the other.
			_controlVariables = other._controlVariables; // share object, but no internal changes
			_hasDefinedObjective = other._hasDefinedObjective;
			_objectiveCompleted = other._objectiveCompleted;
		}

		/// <summary>
		/// Constructs a new instance of a ControlLawController.
		/// </summary>
		public ControllerBase(Guid guidOfTrackedStateVariable, IEnumerable<IControlVariable> controlVariables = null, double setPoint = 0.0, bool hasDefinedObjective = false, bool objectiveCompleted = false)
		{
			_guidOfTrackedStateVariable = guidOfTrackedStateVariable;
			// The name is looked up from the Guid here; Initialize refreshes it from the actual
			// state.
			_trackedStateVariableName = State.DescriptrNameFromGuid(_guidOfTrackedStateVariable);
			_setPoint = setPoint;

			_controlVariables = new List<IControlVariable>();
			if (controlVariables != null)
				_controlVariables.AddRange(controlVariables);
			_hasDefinedObjective = hasDefinedObjective;
			_objectiveCompleted = objectiveCompleted;
		}
		#endregion
		#region Helper Methods
		/// <summary>
		/// Performs some verification of the ID of the tracked state variable.
		/// </summary>
		private void CheckForTrackedStateVariable(IState state)
		{
			// The lookup runs only when both control variables and a tracked Guid are present;
			// otherwise nothing is checked.
			if (_controlVariables.Count > 0 && Guid.Empty != _guidOfTrackedStateVariable)
			{
				int index;
				IVariable var = state.FindVariableByGuid(_guidOfTrackedStateVariable, out index);
				if (var == null)
					throw new InvalidOperationException("The Guid of the tracked state variable was not found in the initial state.");
				_trackedStateVariableName = var.Descriptor.Name;
			}			
		}


		#endregion
		#region IControlLawController Members
		/// <summary>
		/// Gets a reference to the tracked StateVariable.
		/// </summary>
		[Browsable(false)]
		public virtual Guid GuidOfTrackedStateVariable
		{
			get { return _guidOfTrackedStateVariable; }
			// The event name differs from the property name GuidOfTrackedStateVariable, and the
			// event is raised even when the value does not change.
			set { _guidOfTrackedStateVariable = value; _trackedStateVariableName = State.DescriptrNameFromGuid(value); RaiseNotifyPersistablePropertyChanged("GuidOfTrackedVariable"); }
		}

		/// <summary>
		/// Gets the name of the tracked StateVariable.
		/// </summary>
		public virtual string TrackedStateVariableName
		{
			get { return _trackedStateVariableName; }
		}

		/// <summary>
		/// Gets or sets the target value for the controlled object.  
		/// </summary>
		/// <remarks>
		/// The direct influence of the getting and setting of this value is dependent upon the specific controller.
		/// </remarks>
		public virtual double SetPoint
		{
			get { return _setPoint; }
			set
			{
				// An exact comparison is used, so setting an equal value raises no change
				// notification.
				if (value != _setPoint)
				{
					_setPoint = value;
					RaiseNotifyPersistablePropertyChanged("SetPoint");
				}
			}
		}

		/// <summary>
		/// Gets the collection of control variables associated with this controller <see cref="IControlVariable"/>.
		/// </summary>
		[DecomposedPart("Control Variables")]
		public virtual IList<IControlVariable> ControlVariables
		{
			// Returns a copy; changes to the returned list do not affect the controller, so use
			// AddControlVariable or RemoveControlVariable.
			get { return new List<IControlVariable>(_controlVariables); }
		}

		/// <summary>
		/// Adds a <see cref="IControlVariable"/> to the <see cref="ControlVariables"/> collection.
		/// </summary>
		public virtual void AddControlVariable(IControlVariable controlVariable)
		{
			_controlVariables.Add(controlVariable);
		}

		/// <summary>
		/// Removes a <see cref="IControlVariable"/> from the <see cref="ControlVariables"/> collection, returning if the element was 
		///  contained/removed.
		/// </summary>
		public bool RemoveControlVariable(IControlVariable controlVariable)
		{
			return _controlVariables.Remove(controlVariable);
		}

		/// <summary>
		/// Removes a <see cref="IControlVariable"/> from the <see cref="ControlVariables"/> collection at the specified <param name="index"/>.
		/// </summary>
		public void RemoveControlVariableAt(int index)
		{
			_controlVariables.RemoveAt(index);
		}

		/// <summary>
		/// Called once before the solver is run to allow the controller to perform any model-dependent initialization.
		/// </summary>
		public virtual void Initialize(IState initialState)
		{
			// The completion flag is cleared so each solver run starts with the objective still
			// open.
			_objectiveCompleted = false;
			CheckForTrackedStateVariable(initialState);
		}

		/// <summary>
		/// When True, a defined objective exists for the controller.
		/// </summary>
		/// <remarks>
		/// Leave this flag clear when the objective is a function, such as simple tracking of a value.
		/// This way the solution proceeds normally for the whole interval.
		/// Set it when the objective reaches a certain value and then terminate when it has been reached.
		/// </remarks>
		public virtual bool HasDefinedObjective
		{
			get { return _hasDefinedObjective; }
		}

		/// <summary>
		/// When True, the objective of this controller is completed and control of the system can be released.
		/// In such a case, leave the control variables in a safe state, e.g., set thrust to zero.
		/// </summary>
		/// <remarks>
		/// This property can be used in conjunction with ISolver.Terminated to stop an optimization prematurely.
		/// </remarks>
		public virtual bool ObjectiveCompleted
		{
			get { return _objectiveCompleted; }
			protected set { _objectiveCompleted = value; }
		}
		#endregion
		#region IControlLawController Members
		/// <summary>
		/// Gets the client system of equations served by this controller.
		/// </summary>
		public abstract ISystemOfEquations SystemOfEquations { get; }

		/// <summary>
		/// Performs the calculations making this a specific kind of control law controller.
		/// </summary>
		/// <param name="state">This parameter is the current state of the system being optimized.</param>
		/// <param name="equationIndex">
		/// The index of the equation in the client system of equations (<see cref="SystemOfEquations"/>) that corresponds to the call to this function.
		/// </param>
		/// <returns>The value of the return is usually the commanded value of <see cref="TrackedStateVariableName"/> for the given <param name="equationIndex"/>.</returns>
		public abstract double ComputeCommandedValue(IState state, int equationIndex);
		#endregion
		#region Persistence
		/// <summary>
		/// Initializes classTypeName from the reader.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			System.Guid gd;
			// Each field is overwritten only when its key exists, so a missing key keeps the value
			// set by the constructor.
			if (reader.ReadValue("guidOfTrackedStateVariable", out gd))
				_guidOfTrackedStateVariable = gd;
			string name;
			if (reader.ReadValue("trackedStateVariableName", out name))
				_trackedStateVariableName = name;
			double sp;
			if (reader.ReadValue("setPoint", out sp))
				_setPoint = sp;
		}

		/// <summary>
		/// Serializes the members of this instance to the writer.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("guidOfTrackedStateVariable", _guidOfTrackedStateVariable);
			writer.WriteValue("trackedStateVariableName", _trackedStateVariableName);
			writer.WriteValue("setPoint", _setPoint);
		}

		/// <summary>
		/// Initializes classTypeName from the <see cref="IFenleLioCompoundTypeReader"/>.
		/// </summary>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			IList<IControlVariable> cvs = new List<IControlVariable>();
			// Replaces the whole list, and any list shared with another controller, only when the
			// collection key is present.
			if (SerializationHelper.ReadGenericCollection(reader, "ControlVariables", cvs))
				_controlVariables = new List<IControlVariable>(cvs);
		}

		/// <summary>
		/// Serializes the members of this instance to the reader.
		/// </summary>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
			SerializationHelper.WriteGenericCollection(writer, "ControlVariables", _controlVariables);
		}
		#endregion
	}
}

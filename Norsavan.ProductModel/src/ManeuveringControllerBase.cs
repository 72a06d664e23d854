/*
 * Drives a maneuvering controller through phases by delegating to a swappable control-logic
 * object. Each call to ComputeCommandedValue first lets the current logic replace itself on the
 * controller, then asks whichever logic is current for the value. The pre-maneuver logic returns a
 * fixed value until the state time reaches InitiateManeuverTime and then installs its successor.
 * The terminal logic returns a fixed value and flags its objective as completed.
 */
using System;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	public abstract class ManeuveringControllerBase : ControllerBase, IManeuveringController
	{
		/// <summary>
		/// Null after construction, so it must be assigned before ComputeCommandedValue is called.
		/// It is neither serialized nor announced by change notifications.
		/// </summary>
		protected ControlLogicBase _phaseControlLogic;
		protected double _initiateManeuverTime;

		public ManeuveringControllerBase()
			: base()
		{
			_phaseControlLogic = null;
		}

		public double InitiateManeuverTime
		{
			get { return _initiateManeuverTime; }
			set
			{
				_initiateManeuverTime = value;
				RaiseNotifyPersistablePropertyChanged("InitiateManeuverTime");
			}
		}

		public ControlLogicBase PhaseControlLogic
		{
			get { return _phaseControlLogic; }
			set { _phaseControlLogic = value; }
		}

		public override double ComputeCommandedValue(IState state, int equationIndex)
		{
			IDynamicState dynamicState = state as IDynamicState;
			if (dynamicState == null)
			{
				throw new ArgumentException("State argument does not implement IDynamicState.");
			}
			// Must run first because it may swap _phaseControlLogic. The next line then reads the
			// field again, so on the step where a switch happens the new logic supplies the value.
			// With InitiateManeuverTime = 10, a call at time 9.9 returns the initial value, and a
			// call at 10.0 switches and returns the successor's value.
			_phaseControlLogic.SetPhaseControlLogic(this, dynamicState);
			return _phaseControlLogic.ComputeCommandedValue(dynamicState, equationIndex);
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			// Only the maneuver start time is persisted here. The phase logic chain is not
			// written.
			writer.WriteValue("initiateManeuverTime", _initiateManeuverTime);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			double dbl;
			if (reader.ReadValue("initiateManeuverTime", out dbl))
			{
				_initiateManeuverTime = dbl;
			}
		}
	}

	public abstract class ControlLogicBase
	{
		protected bool _objectiveCompleted;
		/// <summary>
		/// Called by the controller before every ComputeCommandedValue so the logic can install a
		/// different phase on the controller.
		/// </summary>
		public abstract void SetPhaseControlLogic(ManeuveringControllerBase controller, IDynamicState state);
		public abstract double ComputeCommandedValue(IDynamicState state, int equationIndex);

		public virtual bool ObjectiveCompleted
		{
			get { return _objectiveCompleted; }
		}

		protected ControlLogicBase()
		{
		}
	}

	public class PreManeuverPhaseControlLogic : ControlLogicBase
	{
		private double _initialControlValue;
		private ControlLogicBase _initiateManeuverControlLogic;

		public PreManeuverPhaseControlLogic(double initialControlValue, ControlLogicBase initiateManeuverControlLogic)
			: base()
		{
			_initialControlValue = initialControlValue;
			_initiateManeuverControlLogic = initiateManeuverControlLogic;
		}

		public override void SetPhaseControlLogic(ManeuveringControllerBase controller, IDynamicState state)
		{
			// The switch uses >=, so a time exactly equal to InitiateManeuverTime already starts
			// the maneuver.
			if (state.Time >= controller.InitiateManeuverTime)
			{
				controller.PhaseControlLogic = _initiateManeuverControlLogic;
			}
		}

		public override double ComputeCommandedValue(IDynamicState state, int equationIndex)
		{
			return _initialControlValue;
		}
	}

	public class TerminalPhaseControlLogic : ControlLogicBase
	{
		private double _terminalControlValue;

		public TerminalPhaseControlLogic(double terminalControlValue)
			: base()
		{
			_terminalControlValue = terminalControlValue;
		}

		public override void SetPhaseControlLogic(ManeuveringControllerBase controller, IDynamicState state)
		{
			// Since this runs at the start of the following call rather than on the switching
			// step, ObjectiveCompleted becomes true one call after this logic is installed.
			_objectiveCompleted = true;
		}

		public override double ComputeCommandedValue(IDynamicState state, int equationIndex)
		{
			return _terminalControlValue;
		}
	}
}

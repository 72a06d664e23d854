using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines a fundamental state whose coordinates are implied by the environment entities, 
	/// such as time, environment parameters, and planning state vriables.
	/// </summary>
	public class EnvironmentState : FenleLio.Math.State, IEnvironmentState
	{
		private int _positionIndex;

		/// <summary>
		/// Variable GUID.
		/// </summary>
		/// <remarks>
		/// The GUID value corresponds to "{FD80BF9A-3291-45c3-8D93-F0DE04FAC07C}".
		/// </remarks>
		public static Guid WhereArrayDescriptorGuid
		{
			get { return new Guid("{FD80BF9A-3291-45c3-8D93-F0DE04FAC07C}"); }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EnvironmentState()
		{
			// Time must stay at index 0; the When property reads _stateVariables[0] directly.
			_stateVariables.Add(new StateVariable(new StateVariableDescriptor(TimeDescriptorGuid, "When", Extent1d.OpenPositive, new UnitAttribute(BaseDimension.Time), null), 0.0, true));

			// The index returned by registration is the only way to reach the Where list, and it
			// is saved with the state.
			_positionIndex = RegisterAuxilaryVariableCallback(new StateVariableListDescriptor(WhereArrayDescriptorGuid, "Where", Extent1d.Open, new UnitAttribute(BaseDimension.Length)), null);
			_auxilaryVariables[_positionIndex].Value = new List<IPoint3d>();
		}
		#region IEnvironmentState Members

		/// <summary>
		/// The current time of the environment [s].
		/// </summary>
		/// <remarks>
		/// We use this prosaic name to ease the user interface experience.
		/// </remarks>
		public double When
		{
			get { return _stateVariables[0].Value; }
			set
			{
				if (_stateVariables[0].Value != value)
				{
					_stateVariables[0].Value = value;
					this.RaiseNotifyPersistablePropertyChanged("When");
				}
			}
		}

		/// <summary>
		/// The descriptor of the <see cref="Where"/> auxilary variable.
		/// </summary>
		public IVariableListDescriptor WhereListDescriptor
		{
			get { return _auxilaryVariables[_positionIndex].Descriptor as IVariableListDescriptor; }
		}

		/// <summary>
		/// Gets the current positions of objects in [m], each under the index given by <see cref="FenleLio.Math.IStateVariableDescriptor.Tag"/>.
		/// </summary>
		/// <remarks>
		/// The tags ('Positions[].Tag') are referenced when forming distances.  Distances between collections of position centers
		/// are achieved by assinging a collection of positions at once.  The Product Definition defines these collections, but only
		/// the first is used to launch the solution.
		/// </remarks>
		public IList<IPoint3d> Where
		{
			get { return _auxilaryVariables[_positionIndex].Value as IList<IPoint3d>; }
			set
			{
				// This is a reference comparison, so a different list with equal contents still
				// counts as a change and gets copied.
				if (_auxilaryVariables[_positionIndex].Value != value)
				{
					// The given list is copied, so later changes to the caller's list have no
					// effect; a null value throws here.
					_auxilaryVariables[_positionIndex].Value = new List<IPoint3d>(value);
					this.RaiseNotifyPersistablePropertyChanged("Where");
				}

			}
		}
		#endregion

		#region Persistence
		/// <summary>
		/// Serializes the members of this instance to <param name="writer" />.
		/// </summary>
		public override void SerializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("PositionIndex", _positionIndex);
		}

		/// <summary>
		/// Deserialize the given member from the <param name="reader" />.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			// The index is restored from storage and has to match the order in which the base
			// deserializer rebuilt the auxiliary variables.
			reader.ReadValue("PositionIndex", out _positionIndex);			
		}
		#endregion
	}
}

using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Implements a control that is associated with the mass of a rigid
	/// body.
	/// </summary>
	public class MassControl : PersistableBase, IControl
	{
		private IStateVariableDescriptor _descriptor;
		private double _value;
		private double _commandedValue;
		private IActuator _actuator;
		private LateBoundObject<IMass> _mass = new LateBoundObject<IMass>();

		/// <summary>
		/// Creates a control with no initial value and no mass.
		/// </summary>
		public MassControl()
		{
			// The default control uses a fixed identifier for its descriptor, while the body
			// constructor gets one without it.
			_descriptor = new StateVariableDescriptor(new Guid("{6AF339D7-9F80-4d97-B92F-AA0512802821}"), "Mass Property", Extent1d.Open);
			_value = 0.0;
			_commandedValue = _value;
			_actuator = new InstantaneousActuator();
		}

		/// <summary>
		/// Creates a control with no initial value operating on the given body.
		/// </summary>
		/// <param name="body">Non-null body on which to operate.</param>
		public MassControl(IRigidBody body)
		{
			if (body == null)
			{
				// A null body is refused because every mass property reads through it.
				throw new ArgumentException("Cannot create mass control with null rigid body.");
			}

			_descriptor = new StateVariableDescriptor("Mass Property", Extent1d.Open);
			_value = 0.0;
			_commandedValue = _value;
			_actuator = new InstantaneousActuator();

			// The body is held through a late-bound reference that is saved and restored with the
			// control.
			_mass.Data = body;
		}

		/// <summary>
		/// Gets or sets the control variable, which reflects the change to the value from baseline.
		/// </summary>
		public double DeltaMass
		{
			get
			{
				return _value;
			}
			set
			{
				if (value != _value)
				{
					_value = value;
					RaiseNotifyPersistablePropertyChanged("DeltaMass");
				}
			}
		}

		public double Mass
		{
			get
			{
				// Mass is the body's mass plus the stored change, so the body itself is never
				// altered.
				return _mass.Data.Mass + DeltaMass;
			}
			set
			{
				// Setting the mass stores only the difference from the body's mass. Example: body
				// 100 and a set value of 120 give DeltaMass 20.
				if (value != Mass)
				{
					DeltaMass = value - _mass.Data.Mass;
				}
			}
		}

		public double LCG
		{
			// The centre of gravity and inertia come straight from the body and ignore DeltaMass.
			get { return _mass.Data.CenterOfMass.X; }
		}

		public double TCG
		{
			get { return _mass.Data.CenterOfMass.Y; }
		}

		public double VCG
		{
			get { return _mass.Data.CenterOfMass.Z; }
		}

		public double Ixx
		{
			get { return _mass.Data.Ixx; }
		}

		public double Iyy
		{
			get { return _mass.Data.Iyy; }
		}

		public double Izz
		{
			get { return _mass.Data.Izz; }
		}

		public double Ixy
		{
			get { return _mass.Data.Ixy; }
		}

		public double Ixz
		{
			get { return _mass.Data.Ixz; }
		}

		public double Iyz
		{
			get { return _mass.Data.Iyz; }
		}

		#region Serialization
		/// <summary>
		/// Deserialize any simple type data members in order per member version.
		/// </summary>
		/// <param name="reader">Input stream to read simple types from.</param>
		/// <remarks>
		/// Derived classes should call the base class version of this method first.
		/// </remarks>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			double d;

			if (reader.ReadValue("value", out d))
			{
				_value = d;
			}

			if (reader.ReadValue("commandedValue", out d))
			{
				_commandedValue = d;
			}
		}

		/// <summary>
		/// Deserializes the compound types.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable instance = null;
			if (reader.ReadAndCreateInstance("Descriptor", out instance))
			{
				_descriptor = (IStateVariableDescriptor)instance;
			}
			if (reader.ReadAndCreateInstance("Actuator", out instance))
			{
				_actuator = (IActuator)instance;
			}
			// The body reference, descriptor and actuator are kept as built when the stream lacks
			// them.
			if (reader.ReadAndCreateInstance("Mass", out instance))
			{
				_mass = (LateBoundObject<IMass>)instance;
			}
		}

		/// <summary>
		/// Serialize any simple type data members, in order per member version.
		/// </summary>
		/// <param name="writer">Stream to write simple types to.</param>
		/// <remarks>
		/// Derived classes MUST call the base class version of this method first!
		/// </remarks>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			writer.WriteValue("value", _value);
			writer.WriteValue("commandedValue", _commandedValue);
		}

		/// <summary>
		/// Serializes the compound types used.
		/// </summary>
		/// <param name="writer">Stream to write simple types to.</param>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			writer.WriteSerializableInstance("Descriptor", _descriptor);
			writer.WriteSerializableInstance("Actuator", _actuator);
			writer.WriteSerializableInstance("Mass", _mass);
		}
		#endregion

		#region IControl Members
		/// <summary>
		/// Gets the descriptor of the control variable.
		/// </summary>
		/// <value>The descriptor of the control variable.</value>
		public IStateVariableDescriptor Descriptor
		{
			get { return _descriptor; }
		}

		/// <summary>
		/// Gets the actuator for the control.
		/// </summary>
		/// <value>The associated actuator.</value>
		public IActuator Actuator
		{
			get { return _actuator; }
		}
		#endregion
	}
}

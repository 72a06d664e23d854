using System;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Actuator that drives a control variable toward its commanded value at a limited rate.
	/// </summary>
	public class FixedRateActuator : EntityBase, IActuator
	{
		#region Data members
		private double _fixedRate;
		private double _timeConstant;
		private Extent1d _validExtent;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary> 
		public FixedRateActuator() : base()
		{
			_fixedRate = 0.0;
			// The time constant stays at zero here, so Evaluate divides by zero until it is set; a
			// nonzero distance then gives an infinite quotient and the fixed rate wins.
			_validExtent = new Extent1d(0.0);
		}

		/// <summary>
		/// Copy constructor.
		/// </summary> 
		public FixedRateActuator(FixedRateActuator other) : base(other.Notes)
		{
			_fixedRate = other._fixedRate;
			_timeConstant = other._timeConstant;
			// The extent is copied rather than shared so that changing the minimum or maximum on
			// one actuator leaves the other unchanged.
			_validExtent = new Extent1d(other._validExtent);
		}

		/// <summary>
		/// Constructor that initializes all members with the specified value.
		/// </summary>
		/// <param name="fixedRate">The fixed rate value.</param>
		/// <param name="timeConstant">The time constant.</param>
		/// <param name="minValue">Minimum control variable value.</param>
		/// <param name="maxValue">Maximum control variable value.</param>
		public FixedRateActuator(double fixedRate, double timeConstant, double minValue, double maxValue) : base()
		{
			_fixedRate = fixedRate;
			_timeConstant = timeConstant;
			_validExtent = new Extent1d(minValue, maxValue);

		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the maximum rate of change of the control variable.
		/// </summary>
		public double FixedRate
		{
			get { return _fixedRate; }
			set
			{
				_fixedRate = value;
				RaiseNotifyPersistablePropertyChanged("FixedRate");
			}
		}

		/// <summary>
		/// Minimum control variable value
		/// </summary>
		public double MinimumValue
		{
			get
			{
				return _validExtent.Min;
			}

			set
			{
				_validExtent.Min = value;
				RaiseNotifyPersistablePropertyChanged("MinimumValue");
			}
		}

		/// <summary>
		/// Maximum control variable value
		/// </summary>
		public double MaximumValue
		{
			get
			{
				return _validExtent.Max;
			}

			set
			{
				_validExtent.Max = value;
				RaiseNotifyPersistablePropertyChanged("MaximumValue");
			}
		}
		#endregion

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

			// Each field is kept at its current value when the stream lacks its entry, so older
			// saved data still loads.
			if (reader.ReadValue("fixedRate", out d))
			{
				_fixedRate = d;
			}

			if (reader.ReadValue("timeConstant", out d))
			{
				_timeConstant = d;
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

			writer.WriteValue("fixedRate", _fixedRate);
			writer.WriteValue("timeConstant", _timeConstant);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			writer.WriteSerializableInstance("ValidExtent", _validExtent);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable instance = null;
			// The extent is written as a compound member, not a simple value, so it is read back
			// here and not in DeserializeSimpleTypeMembers.
			if (reader.ReadAndCreateInstance("ValidExtent", out instance))
			{
				_validExtent = (Extent1d)instance;
			}

		}
		#endregion

		#region IActuator Members

		/// <summary>
		/// Always true: the result of Evaluate is a rate to integrate, not a value to assign at
		/// once.
		/// </summary>
		public bool IsDynamic
		{
			get { return true; }
		}

		public double Evaluate(IControlVariable controlVariable, double controlVariableRate)
		{
			// The commanded value is clamped to the valid extent first, so the actuator never
			// drives toward a value outside the minimum and maximum.
			double delta = _validExtent.ClampValue(controlVariable.CommandedValue) - controlVariable.Value;
			if (delta == 0.0)
			{
				return 0.0;
			}
			// The rate points toward the clamped commanded value and is the smaller of the fixed
			// rate and the distance divided by the time constant, so motion slows as the target
			// nears. Example: fixed rate 2, time constant 0.5, distance 0.4 gives 0.8; distance 3
			// gives 2.
			double newRate = System.Math.Sign(delta) * System.Math.Min(_fixedRate, System.Math.Abs(delta) / _timeConstant);
			return newRate;
		}

		#endregion

		/// <summary>
		/// The time constant raises a plain property change, not a persistable one like the other
		/// setters.
		/// </summary>
		public double TimeConstant
		{
			get
			{
				return _timeConstant;
			}
			set
			{
				_timeConstant = value;
				RaiseNotifyPropertyChanged("TimeConstant");
			}
		}
	}
}

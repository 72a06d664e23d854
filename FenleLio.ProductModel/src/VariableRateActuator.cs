using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This actuator returns a variable rate based on a control variable time constant and a maximum rate.  The actuator also implements limits on the actuator rate.
    /// Actuator rate limits (i.e. control variable rate limits) are typically used to simulate physical limits associated with the actuator/user being simulated.
    /// </summary>
    public class VariableRateActuator : EntityBase, IActuator
    {
        protected double _maximumRate;
        protected double _timeConstant;
        protected Extent1d _validExtent;

        public VariableRateActuator()
        {
            _maximumRate = 0.0;
            // A time constant of 1 makes the unlimited rate equal the gap itself; zero would
            // divide by zero in Evaluate.
            _timeConstant = 1.0;
            // The extent starts at a single point, so every command clamps to that value until
            // limits are set.
            _validExtent = new Extent1d(0.0);
        }

        public VariableRateActuator(VariableRateActuator other)
        {
            _maximumRate = other._maximumRate;
            _timeConstant = other._timeConstant;
            // The extent is copied so the two actuators do not share limits; changing one leaves
            // the other as it was.
            _validExtent = new Extent1d((IExtent1d)other._validExtent);
        }

        public VariableRateActuator(double maximumRate, double timeConstant, double minValue, double maxValue)
        {
            _maximumRate = maximumRate;
            _timeConstant = timeConstant;
            _validExtent = new Extent1d(minValue, maxValue);
        }

        /// <summary>
        /// Gets or sets the time constant for the actuator's variable rate.
        /// </summary>
        [Description("Get or set the time constant used to compute the variable rate")]
        [DisplayName("Time Constant")]
        public double TimeConstant
        {
            get { return _timeConstant; }
            set
            {
                _timeConstant = value;
                RaiseNotifyPersistablePropertyChanged("TimeConstant");
            }
        }

        /// <summary>
        /// Gets or sets the maximum rate for the actuator
        /// </summary>
        [Description("Gets or sets the actuator's fixed rate")]
        [DisplayName("Maximum Rate")]
        public double MaximumRate
        {
            get { return _maximumRate; }
            set
            {
                _maximumRate = value;
                RaiseNotifyPersistablePropertyChanged("MaximumRate");
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the actuator's and it's associated control variable
        /// </summary>
        [Description("Gets or sets the minimum value for the actuator's output")]
        [DisplayName("Minimum Value")]
        public double MinimumValue
        {
            get { return _validExtent.Min; }
            set
            {
                // Edits the extent in place, so Min may be set above Max; no ordering check is
                // made here.
                _validExtent.Min = value;
                RaiseNotifyPersistablePropertyChanged("MinimumValue");
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the actuator's and it's associated control variable
        /// </summary>
        [Description("Gets or sets the maximum value for the actuator's output")]
        [DisplayName("Maximum Value")]
        public double MaximumValue
        {
            get { return _validExtent.Max; }
            set
            {
                _validExtent.Max = value;
                RaiseNotifyPersistablePropertyChanged("MaximumValue");
            }
        }

        #region FenleLio.Framework.IPersisable implementation               
        /// <summary>
        /// Read the values for the simple type members
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            if (reader.ReadValue("maximumRate", out double maximumRate))
                _maximumRate = maximumRate;

            if (reader.ReadValue("timeConstant", out double timeConstant))
                _timeConstant = timeConstant;
        }

        /// <summary>
        /// Serialize the members into a collection of simple types
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("maximumRate", _maximumRate);
            writer.WriteValue("timeConstant", _timeConstant);
        }

        /// <summary>
        /// Serialize the members into a collection of compound types
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("ValidExtent", _validExtent);
        }

        /// <summary>
        /// Read the values for the compound type members
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Limits are kept as a compound member, so they are restored only when the compound
            // pass runs, not with the rate and time constant.
            if (reader.ReadAndCreateInstance("ValidExtent", out IFenleLioSerializable obj))
                _validExtent = (Extent1d)obj;
        }
        #endregion

        #region IActuator implementation
        /// <summary>
        /// Gets a boolean indication of whether an actuator is dynamic (i.e. time dependent) or static (i.e. time independent)
        /// </summary>
        [Description("Get indication of whether or not this actuator is dyanamic (time dependent)")]
        [DisplayName("Is Dynamic")]
        public bool IsDynamic
        {
            get { return true; }
        }

        /// <summary>
        /// Evaluate the control variable's rate commanded by this actuator taking into account it's maximum rate, commanded value and time constant,
        /// in addition to the maximum rate of change of the control variable
        /// </summary>
        public virtual double Evaluate(IControlVariable controlVariable, double controlVariableRate)
        {
            // The commanded value is clamped before the difference is taken, so the actuator never
            // drives toward a value outside the extent.
            double valueDelta = _validExtent.ClampValue(controlVariable.CommandedValue)- ((IStateVariable)controlVariable).Value;
            int valueDeltaSign = System.Math.Sign(valueDelta);

            // For example, with a gap of 4 and a time constant of 2 this gives 2; a maximum rate
            // of 1.5 then limits the output to 1.5 in the gap's direction.
            double variableRate = System.Math.Abs(valueDelta / _timeConstant);
            // The sign is applied after Min, so MaximumRate is expected to be non-negative; a zero
            // gap gives zero whatever the limits.
            double actuatorRate = System.Math.Min(_maximumRate, variableRate) * valueDeltaSign;

            return actuatorRate;
        }
        #endregion
    }
}

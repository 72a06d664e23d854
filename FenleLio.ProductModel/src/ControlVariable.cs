/*
 * Extends a state variable with a commanded value, which can differ from the actual value, and
 * with the actuator that acts on it. The commanded value is persisted as a simple member. The
 * actuator is written as a nested instance only when it is present, so reading restores it only if
 * it was saved. Setting the commanded value raises a property-changed notification only when the
 * new value differs from the old one.
 */
using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class ControlVariable : StateVariable, IControlVariable
    {
        ///<summabstract>
        ///The commanded value, which may differ from the actual value.
        ///</summabstract>
        protected double _commandedValue;
        protected IActuator _actuator;

        public ControlVariable()
        {
            _commandedValue = 0;
            _actuator = null;
        }

        public ControlVariable(IStateVariableDescriptor descriptor, double value, bool isComputed, double commandedValue, IActuator actuator)
            : base(descriptor, value, isComputed)
        {
            _commandedValue = commandedValue;
            _actuator = actuator;
        }

        public ControlVariable(IControlVariable other)
        {
            // The descriptor is cloned, so the copy owns its own descriptor while the actuator
            // instance is shared. If the descriptor of other is not ICloneable, the as cast yields
            // null and Clone throws NullReferenceException.
            _descriptor = (other.Descriptor as ICloneable).Clone() as IStateVariableDescriptor;
            _value = other.Value;
            _isComputed = other.IsComputed;
            _commandedValue = other.CommandedValue;
            _actuator = other.Actuator;
        }

        ///<inheritdoc/>
        public double CommandedValue
        {
            get { return _commandedValue; }
            set
            {
                // The comparison is exact, and NaN never equals itself, so assigning NaN again
                // still counts as a change and raises the notification each time.
                if (value != _commandedValue)
                {
                    _commandedValue = value;
                    RaiseNotifyPersistablePropertyChanged("CommandedValue");
                }
            }
        }


        ///<inheritdoc/>
        public IActuator Actuator
        {
            get { return _actuator; }
        }

        ///<inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("CommandedValue", _commandedValue);
        }

        ///<inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            if (_actuator != null)
                writer.WriteSerializableInstance("Actuator", (IFenleLioSerializable)_actuator);
        }

        ///<inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double value = 0;
            // When the key is absent, the field keeps whatever value it already had, which is 0
            // after the default constructor.
            if (reader.ReadValue("CommandedValue", out value))
                _commandedValue = value;
        }

        ///<inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable;
            // The direct cast throws if the stored instance is not an IActuator.
            if (reader.ReadAndCreateInstance("Actuator", out serializable))
                _actuator = (IActuator)serializable;
        }
    }
}

/*
 * Pairs a state-variable descriptor with the actuator that acts on it, as a persistable object
 * that expands in property grids. The actuator can be replaced after construction and raises a
 * property-changed notification. The descriptor is fixed except through deserialization. Both
 * references are written and read as nested serializable instances under the names Actuator and
 * Descriptor.
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Control : PersistableBase, IControl
    {
        ///<summabstract>
        ///Should be masked by derived classes.
        ///</summabstract>
        protected IStateVariableDescriptor _descriptor;
        ///<summabstract>
        ///Should be masked by derived classes.
        ///</summabstract>
        protected IActuator _actuator;

        public Control()
        {
            _descriptor = null;
            _actuator = null;
        }

        public Control(IStateVariableDescriptor descriptor, IActuator actuator)
        {
            _descriptor = descriptor;
            _actuator = actuator;
        }

        /// <summary>
        /// Only the references are taken, so the new control shares the descriptor and actuator
        /// instances of other.
        /// </summary>
        public Control(Control other)
        {
            _descriptor = other.Descriptor;
            _actuator = other.Actuator;
        }

        /////<inheritdoc/>
        public IActuator Actuator
        {
            get { return _actuator; }

            set
            {
                _actuator = value;
                RaiseNotifyPersistablePropertyChanged("Actuator");
            }
        }

        /////<inheritdoc/>
        public IStateVariableDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        /////<inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable;
            // A stored instance of another type leaves the field null because of the as cast,
            // rather than throwing.
            if (reader.ReadAndCreateInstance("Actuator", out serializable))
                _actuator = serializable as IActuator;
            if (reader.ReadAndCreateInstance("Descriptor", out serializable))
                _descriptor = serializable as IStateVariableDescriptor;
        }

        /////<inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The casts need both objects to implement IFenleLioSerializable; a non-null object
            // that does not throws InvalidCastException here.
            writer.WriteSerializableInstance("Actuator", (IFenleLioSerializable)_actuator);
            writer.WriteSerializableInstance("Descriptor", (IFenleLioSerializable)_descriptor);
        }
    }
}

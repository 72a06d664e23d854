/*
 * Holds a value of arbitrary type together with its descriptor, and saves both through the
 * FenleLio simple and compound serializer interfaces. The Value setter admits only values the
 * serializers can handle: IFenleLioSerializable objects, round-trippable types and lists
 * recognised by SerializationHelper. Anything else is stored as null. Round-trippable values are
 * written as a type name plus a string in the simple pass. Persistable objects and lists go in the
 * compound pass, where a list instance created during simple deserialization is filled. State
 * changes of an IPersistable value are forwarded as this variable's own, and PostDeserialize
 * restores that subscription after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Concrete object implementing IVariable
    /// </summary>
    [DebuggerDisplay("Name = {_descriptor.Name} Value={Value}")]
    public class Variable : PersistableBase, IVariable
    {

        /// <summary>
        /// Variable descriptor object
        /// </summary>
        protected IVariableDescriptor _descriptor;

        /// <summary>
        /// The variable value associated with this object.
        /// </summary>
        protected object _value;

        /// <summary>
        /// Null constructor
        /// </summary>
        public Variable()
        {
            _descriptor = new VariableDescriptor();
            _value = null;
        }

        /// <summary>
        /// Constructor given another (read-only) variable
        /// </summary>
        /// <param name="variable"></param>
        public Variable(IVariable variable)
        {
            // Reuses the other variable's descriptor object rather than cloning it. The value is
            // assigned through the Value setter, so the type filter and the event subscription
            // apply.
            _descriptor = variable.Descriptor;
            Value = variable.Value;
        }

        /// <summary>
        /// Constructor given variable guid, name, and value
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public Variable(Guid guid, string name, object value)
        {
            _descriptor = new VariableDescriptor(guid, name); ;
            Value = value;
        }

        /// <summary>
        /// Constructor given a variable descriptor and value.
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="value"></param>
        public Variable(IVariableDescriptor descriptor, object value)
        {
            _descriptor = descriptor;
            Value = value;
        }

        /// <summary>
        /// Constructor given a variable descriptor.
        /// </summary>
        /// <param name="descriptor"></param>
        public Variable(IVariableDescriptor descriptor)
        {
            // Sets the field directly, so no property-changed notification is raised during
            // construction.
            _descriptor = descriptor;
            _value = null;
        }

        #region IVariable Members

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public IVariableDescriptor Descriptor
        {
            get { return _descriptor; }
        }
        /// <summary>
        /// Value of the variable.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                // This is a reference comparison on object, so assigning an equal boxed number
                // again still counts as a change and raises a notification.
                if (_value != value)
                {
                    // The old value's handler is removed before the value is replaced, so a
                    // discarded object no longer forwards state changes to this variable.
                    if ((null != _value) && (_value is IPersistable) )
                    {
                        (_value as IPersistable).PersistableStateChanged -= Variable_PersistableStateChanged;
                    }
                    // Values of any other type are replaced by null rather than rejected, and the
                    // notification below is still raised.
                    if ((value is IFenleLioSerializable) || (null != value && RoundTrip.CanRoundTrip(value.GetType())) ||
                         (null != SerializationHelper.GetListType(value)))
                        _value = value;
                    else
                        _value = null;
                    SubscribeValueEvents();
                    RaiseNotifyPersistablePropertyChanged("Value");
                }
            }
        }

        private void SubscribeValueEvents()
        {
            if ((null != _value) && (_value is IPersistable))
            {
                (_value as IPersistable).PersistableStateChanged += Variable_PersistableStateChanged;
            }
        }

        /// <summary>
        /// Any state change inside a persistable value is reported as a state change of this
        /// variable.
        /// </summary>
        private void Variable_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string svalue = string.Empty;
            // With no stored type, as when a null value was saved, _value keeps its current
            // contents.
            if (reader.ReadValue("variableType", out svalue))
            {
                Type type = Type.GetType(svalue);
                if (RoundTrip.CanRoundTrip(type) && reader.ReadValue("variableValue", out svalue))
                {
                    // Parsing writes straight into the field, bypassing the setter, so no
                    // notification is raised and no event is subscribed here.
                    if (!RoundTrip.TryParseRoundTripString(svalue, type, out _value))
                        throw new FormatException("Failed to parse the value");
                }
                else
                {
                    if (!typeof(IFenleLioSerializable).IsAssignableFrom(type))
                    {
                        // A list type gets an empty default instance now, and
                        // DeserializeCompoundTypeMembers then fills it from "ValueList". This pass
                        // therefore has to run before the compound one.
                        if (null != SerializationHelper.GetListType(type))
                        {
                            SerializationHelper.CreateDefaultInstance<object>(out _value, type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable thsValue;
            // A persistable value written under "Value" replaces whatever the simple pass left in
            // the field.
            if (reader.ReadAndCreateInstance("Value", out thsValue))
            {
                _value = thsValue;
            }
            Type listType = SerializationHelper.GetListType(_value);
            if (null != listType)
            {
                // Elements that are IFenleLioSerializable are read into a temporary list and then
                // appended one by one to the existing list instance.
                if (typeof(IFenleLioSerializable).IsAssignableFrom(listType))
                {
                    IList targetList = _value as IList;
                    var valueList = new List<IFenleLioSerializable>();
                    if (null != targetList)
                    {
                        if (SerializationHelper.ReadGenericCollection(reader, "ValueList", valueList))
                        {
                            if (null != targetList)
                            {
                                foreach (object o in valueList)
                                {
                                    targetList.Add(o);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (RoundTrip.CanRoundTrip(listType))
                    {
                        // The element type is only known at run time. A SerializationAdaptor
                        // closed over that type is therefore created by reflection, and it calls
                        // the generic round-trip reader with the list cast to ICollection of that
                        // type.
                        Type convertType = typeof(SerializationAdaptor<>);
                        if (null != convertType)
                        {
                            Type targetType = convertType.MakeGenericType(new Type[] { listType });
                            if (null != targetType)
                            {
                                var constructor = Activator.CreateInstance(targetType) as SerializationAdaptorBase;
                                if (null != constructor)
                                {
                                    constructor.CallReadGenericValueTypeList(reader, "ValueList", _value);
                                }
                            }
                        }
                    }
                }
            }
            // The stored descriptor, when present, replaces the one set by the constructor.
            if (reader.ReadAndCreateInstance("Descriptor", out thsValue))
            {
                _descriptor = (IVariableDescriptor)thsValue;
            }
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            if (null != _value)
            {
                // For a round-trippable type, both the type name and its string form are written.
                // For any other type only the type name is written, which lets the reader recreate
                // an empty list before the compound pass.
                Type thstype = _value.GetType();
                writer.WriteValue("variableType", thstype);
                if (RoundTrip.CanRoundTrip(thstype))
                {
                    writer.WriteValue("variableValue", RoundTrip.ConvertToRoundTripString(_value));
                }
            }
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Round-trippable values were fully written in the simple pass, so only other types
            // are handled here. IPersistable objects are written as a nested instance, and lists
            // are written by element kind under "ValueList".
            if (null != _value && !RoundTrip.CanRoundTrip(_value.GetType()))
            {
                if (_value is IPersistable )
                    writer.WriteSerializableInstance("Value", _value as IPersistable);
                else
                {
                    Type listType = SerializationHelper.GetListType(_value);
                    if (null != listType)
                    {
                        if (typeof(IFenleLioSerializable).IsAssignableFrom(listType))
                        {
                            var genericList = new List<IFenleLioSerializable>();
                            foreach (IFenleLioSerializable s in (IEnumerable)_value)
                            {
                                genericList.Add(s);
                            }
                            SerializationHelper.WriteGenericCollection(writer, "ValueList", genericList);
                        }
                        else
                        {
                            if (RoundTrip.CanRoundTrip(listType))
                            {
                                var genericList = new List<object>();
                                foreach (object s in (IEnumerable)_value)
                                {
                                    genericList.Add(s);
                                }
                                SerializationHelper.WriteGenericRoundTrippableTypeCollection(writer, "ValueList", genericList);

                            }
                        }
                    }
                }
            }
            // The descriptor is written in every case, even when the value is null.
            writer.WriteSerializableInstance("Descriptor", _descriptor as IFenleLioSerializable);
        }
        ///<inheritdoc/>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Deserialization assigns _value directly, so the forwarding subscription is made here
            // once loading is complete.
            SubscribeValueEvents();
        }

        /// <summary>
        /// Lets non-generic code call the generic round-trip list reader for an element type chosen
        /// at run time.
        /// </summary>
        private abstract class SerializationAdaptorBase
        {
            public abstract bool CallReadGenericValueTypeList(IFenleLioCompoundTypeReader reader, string listName, object list);
        }

        private class SerializationAdaptor<TToParam> : SerializationAdaptorBase
        {
            public override bool CallReadGenericValueTypeList(IFenleLioCompoundTypeReader reader, string listName, object list)
            {
                return SerializationHelper.ReadGenericRoundTrippableTypeCollection<TToParam>(reader, listName, list as ICollection<TToParam>);
            }

        }
    }
}

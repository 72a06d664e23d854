using System;
using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.Math
  {/// <summary>Class provides a simple object for persisting \ref IStateVariable properties.</summary>
   /// <threadsafe static="true" instance="false"/>
   /// <autodocument value="true" />
   [TypeConverter(typeof(ExpandableObjectConverter)),
    System.Diagnostics.DebuggerDisplay("Name = {_descriptor.Name} Value={Value}")]
   public class StateVariable : PersistableBase, IStateVariable
      {protected IStateVariableDescriptor _descriptor;
       /// <summary>
       /// Holds the raw double; IVariable.Value converts incoming objects to this type.
       /// </summary>
       protected double _value;
       protected bool _isComputed;

      /// <summary>Create an instance of the <see cref="StateVariable"/> object.</summary>
      public StateVariable() : base()
         {_descriptor = new StateVariableDescriptor();}


      /// <summary>Create an instance of the <see cref="StateVariable"/> object.</summary>
      /// <param name="descriptor">State variable descriptor for new state variable.</param>
      /// <param name="value">Initial value of the state variable.</param>
      /// <param name="isComputed">Initial value of the variable's isComputed flag. (<b>True</b> if this value is computed, <b>false</b> otherwise.)</param>
      public StateVariable(IStateVariableDescriptor descriptor, double value, bool isComputed)
         {_descriptor = descriptor.Clone() as IStateVariableDescriptor;
          // The descriptor is cloned, so the new variable does not share its descriptor with the
          // caller.
          _value = value;
          _isComputed = isComputed;
         }


      /// <summary>Create a state variable that is not computed (<see cref="IsComputed"/> false).</summary>
      /// <param name="descriptor">State variable descriptor for new state variable.</param>
      /// <param name="value">Initial value of the state variable.</param>
      public StateVariable(IStateVariableDescriptor descriptor, double value)
         : this(descriptor, value, false)
         {}


      /// <summary>Clone the given state variable.</summary>
      /// <param name="stateVariable">State variable to clone.</param>
      public StateVariable(StateVariable stateVariable)
         {_descriptor = stateVariable.Descriptor.Clone() as IStateVariableDescriptor;
          // Copies the source variable's value and computed flag; only the descriptor is cloned.
          _value = stateVariable.Value;
          _isComputed = stateVariable.IsComputed;
         }


      /// <summary>Provide the state variable descriptor associated with this object.</summary>
      /// <remarks>The \ref IStateVariableDescriptor describes the name, guid, and extent for this state variable.</remarks>
      public IStateVariableDescriptor Descriptor { get => _descriptor; }

      /// <summary>Property provides the value of this state variable.</summary>
      /// <value>The current value of the state variable.</value>
      [TypeConverter(typeof(UnitConverter))]
      public double Value
         {get => _value;
          // The change notification is raised only when the value actually differs. Because NaN
          // never equals NaN, setting NaN raises it every time.
          set
             {if (value != _value)
                 {_value = value;
                  RaiseNotifyPersistablePropertyChanged(@"Value");
                 }
             }
         }

      /// <summary>Property provides the is &quot;computed&quot; flag of this state variable.</summary>
      /// <value><b>True</b> if this state is computed and cannot be set by <see cref="State.Update(System.Collections.Generic.IList{double})"/>, <b>false</b> otherwise.</value>
      public bool IsComputed
         {get => _isComputed;
          // As with Value, setting the same flag again raises no change notification.
          set
             {if (value != _isComputed)
                 {_isComputed = value;
                  RaiseNotifyPersistablePropertyChanged(@"IsComputed");
                 }
             }
         }


      /// <summary>Provide the descriptor object associated with this variable.</summary>
      /// <remarks>The <see cref="IVariableDescriptor"/> describes the name and guid for this variable.</remarks>
      IVariableDescriptor IVariable.Descriptor { get => _descriptor; }

      /// <summary>Provide the value object of this variable.</summary>
      object IVariable.Value
         {get => _value;
          set
             {double val;
              try
                 {val = Convert.ToDouble(value);}
              catch (Exception e)
                 {throw new ArgumentException(@"StateVariable values must be convertable to doubles.", e);
                 }

              if (val != _value)
                 {_value = val;
                  RaiseNotifyPersistablePropertyChanged(@"Value");
                 }
             }

         }


      /// <summary>Serialize simple type properties to XML.</summary>
      /// <param name="writer">An instance of <see cref="IFenleLioSimpleTypeWriter"/> used to write the data to the XML stream.</param>
      public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
         {base.SerializeSimpleTypeMembers(writer);
          // These element names must match the ones read in DeserializeSimpleTypeMembers.
          writer.WriteValue(@"value", _value);
          writer.WriteValue(@"isComputed", _isComputed);
         }


      /// <summary>Serialize complex type members to XML.</summary>
      /// <param name="writer">An instance of <see cref="IFenleLioCompoundTypeWriter"/> used to write the data to the XML stream.</param>
      public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
         {base.SerializeCompoundTypeMembers(writer);
          writer.WriteSerializableInstance(@"Descriptor",  _descriptor);
         }


      /// <summary>Deserialize simple type properties from serialized XML.</summary>
      /// <param name="reader">An instance of <see cref="IFenleLioSimpleTypeReader"/> used to read the data from the XML stream.</param>
      public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
         {base.DeserializeSimpleTypeMembers(reader);

          // A missing element leaves the value set by the constructor in place.
          if (reader.ReadValue("value", out double val))
             _value = val;

          if (reader.ReadValue("isComputed", out bool _isComputedVal))
             _isComputed = _isComputedVal;
         }


      /// <summary>Deserialize complex type members from serialized XML.</summary>
      /// <param name="reader">An instance of <see cref="IFenleLioCompoundTypeReader"/> used to read the data from the XML stream.</param>
      public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
         {base.DeserializeCompoundTypeMembers(reader);

          // The cast is to the concrete StateVariableDescriptor type, so any other serialized
          // descriptor type makes this throw.
          if (reader.ReadAndCreateInstance("Descriptor", out IFenleLioSerializable shape))
             _descriptor = (StateVariableDescriptor) shape;
         }
   }
}

using System;
using FenleLio.Framework;

namespace FenleLio.Math
  {/// <summary>Class provides a simple object for persisting \ref IStateVariable properties.</summary>
   /// <threadsafe static="true" instance="false"/>
   /// <autodocument value="true" />
   public class StateVariableDescriptor : VariableDescriptor, IStateVariableDescriptor
      {private IExtent1d _extent;
       /// <summary>
       /// Both fields are always set to non-null values by every constructor.
       /// </summary>
       private UnitAttribute _unitAttribute;

      /// <summary>Create an instance of the <see cref="StateVariableDescriptor"/> object.</summary>
      public StateVariableDescriptor() : base()
         {_extent = Extent1d.Open;
          // A default descriptor has an open extent and a default unit attribute.
          _unitAttribute = new UnitAttribute();
         }


      /// <summary>Create an instance of the <see cref="StateVariableDescriptor"/> object.</summary>
      /// <param name="name">The name of the state variable.</param>
      /// <param name="extent">The extent of the state variable.</param>
      /// <param name="unitAttribute">The unit attribute for the state vector.</param>
      /// <param name="displayName">The nickname for the variable.</param>
      public StateVariableDescriptor(string name, IExtent1d extent, UnitAttribute unitAttribute = null, string? displayName = null) : base(name, displayName)
         {_extent = extent ?? Extent1d.Open;

          // The unit attribute is copied, so the caller's instance is never shared.
          if (unitAttribute == null)
             _unitAttribute = new UnitAttribute();
          else
             _unitAttribute = new UnitAttribute(unitAttribute);
         }


      /// <summary>Clone the given state variable descriptor.</summary>
      /// <param name="stateVariableDescriptor">State variable descriptor to clone.</param>
      public StateVariableDescriptor(StateVariableDescriptor stateVariableDescriptor) : base(stateVariableDescriptor)
         {if (stateVariableDescriptor.Extent == null)
             _extent = new Extent1d();
          else
              _extent = stateVariableDescriptor.Extent.Clone() as IExtent1d;
          // Unlike the extent, a missing unit attribute is replaced by a new default instead of
          // being copied.
          if (stateVariableDescriptor.UnitsAttribute == null)
             _unitAttribute = new UnitAttribute();
          else
             _unitAttribute = new UnitAttribute(stateVariableDescriptor.UnitsAttribute);
         }

      /// <summary>Create an instance of the <see cref="StateVariableDescriptor"/> object.</summary>
      /// <param name="guid">The guid for the state variable.</param>
      /// <param name="name">The name of the state variable.</param>
      /// <param name="extent">The extent of the state variable.</param>
      /// <param name="unitAttribute">The unit attribute to use for the extent.</param>
      /// <param name="displayName">The nickname for the variable.</param>
      public StateVariableDescriptor(Guid guid, string name, IExtent1d extent, UnitAttribute unitAttribute = null, string? displayName = null) : base(guid, name, displayName)
         {if (extent == null)
             _extent = new Extent1d();
          else
             _extent = extent;

          // Here the extent is stored by reference, not cloned, so the new descriptor shares it
          // with the caller; Clone(bool) passes its own extent through this constructor.
          if (unitAttribute == null)
             _unitAttribute = new UnitAttribute();
          else
             _unitAttribute = new UnitAttribute(unitAttribute);
         }


      /// <summary>Provide the extent associated with this state variable.</summary>
      public virtual IExtent1d Extent { get => _extent; }

      /// <summary>Provide the unit attribute associated with this state variable.</summary>
      public virtual UnitAttribute UnitsAttribute { get => _unitAttribute; }


      /// <summary>Clone this state variable descriptor.</summary>
      /// <param name="newGuid">Create a new Guid for the state variable descriptor if <b>true</b>.</param>
      /// <returns>The cloned descriptor.</returns>
      public override IVariableDescriptor Clone(bool newGuid)
         {return new StateVariableDescriptor((newGuid == true) ? Guid.NewGuid() : Guid, Name, _extent, _unitAttribute, DisplayName);}


      /// <summary>Deserialize complex type properties from serialized XML.</summary>
      /// <param name="reader">An instance of <see cref="IFenleLioCompoundTypeReader"/> used to read the data from the XML stream.</param>
      public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
         {base.DeserializeCompoundTypeMembers(reader);

          // The stored extent is replaced only when the element is present and holds an IExtent1d;
          // otherwise the current one stays.
          if (reader.ReadAndCreateInstance("Extent", out IFenleLioSerializable storedExtent) && storedExtent is IExtent1d)
             _extent = storedExtent as IExtent1d;

          // The unit attribute is reset to a default before reading, so a missing element produces
          // a default rather than the old value.
          _unitAttribute = new UnitAttribute();
          reader.ReadSerializableInstance("UnitAttribute",  _unitAttribute);
         }


      /// <summary>Serialize complex type members to XML.</summary>
      /// <param name="writer">An instance of <see cref="IFenleLioCompoundTypeWriter"/> used to write the data to the XML stream.</param>
      public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
         {base.SerializeCompoundTypeMembers(writer);
          writer.WriteSerializableInstance(@"Extent",  _extent);
          // These element names must match the ones read in DeserializeCompoundTypeMembers.
          writer.WriteSerializableInstance(@"UnitAttribute",  _unitAttribute, false);
         }
   }
}

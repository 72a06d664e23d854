using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class describes the metadata relationship from one component to another based upon supplied relationship type.
    /// 
    /// This class implements a late-bound relationship, meaning the specified object can exist in any document and is discovered
    /// to exist or not at runtime using the object's globally unique ID.
    /// </summary>
    public class ComponentRelationship : PersistableBase, IComponentRelationship
    {
        /// <summary>
        /// Holds the target by globally unique ID, so it can resolve to an object in any loaded
        /// document or to none.
        /// </summary>
        private LateBoundMoniker<IComponent> _component;
        private ComponentRelationshipType _relationship;

        #region Constructors
        public ComponentRelationship()
        {
            // Left null by this constructor; reading Component throws until a component is
            // assigned or deserialized.
            _component = null;
            _relationship = ComponentRelationshipType.Unknown;
        }

        public ComponentRelationship(IComponent component, ComponentRelationshipType relationship)
        {
            _component = new LateBoundMoniker<IComponent>(component);
            _relationship = relationship;
        }
        #endregion

        #region IComponentRelationship Members

        public IComponent Component
        {
            get
            {
                return _component.Data;
            }
            set
            {
                _component = new LateBoundMoniker<IComponent>(value);
                RaiseNotifyPersistablePropertyChanged("Component");
            }
        }

        public ComponentRelationshipType RelationshipType
        {
            get
            {
                return _relationship;
            }
            set
            {
                _relationship = value;
                RaiseNotifyPersistablePropertyChanged("RelationshipType");
            }
        }

        /// <summary>
        /// Throws if other is null. Components are compared by reference, not by value.
        /// </summary>
        public bool Equals(IComponentRelationship other)
        {
            return (RelationshipType == other.RelationshipType) && (Component == other.Component);
        }
        #endregion

        #region IPersistable Members

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<ComponentRelationshipType>("relationship", _relationship);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("component", _component);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            if (reader.ReadValue<ComponentRelationshipType>("relationship", out ComponentRelationshipType relationship))
            {
                _relationship = relationship;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            if (reader.ReadAndCreateInstance("component", out IFenleLioSerializable component))
            {
                // Becomes null if the stored instance is not a LateBoundMoniker of IComponent.
                _component = component as LateBoundMoniker<IComponent>;
            }
        }
        #endregion
    }

    /// <summary>
    /// This class describes the metadata relationship from one component to another based upon supplied relationship type, conveyed via an instance attribute.
    /// 
    /// This class implements a late-bound relationship, meaning the specified object can exist in any document and is discovered
    /// to exist or not at runtime using the object's globally unique ID.
    /// </summary>
    public class ComponentRelationshipInstanceAttribute : InstanceAttributeBase<IComponentRelationship>
    {
        public ComponentRelationshipInstanceAttribute() { }
        public ComponentRelationshipInstanceAttribute(IComponentRelationship relationship) : base(relationship) { }
    }
}

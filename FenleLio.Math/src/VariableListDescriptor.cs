/*
 * Extends a variable descriptor with an ordered list of item names that is copied in from the
 * caller, carried into clones and serialized as a compound member named ItemNames. Constructors
 * and the setter copy entries into the descriptor's own list, while the getter returns that list
 * itself.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public class VariableListDescriptor : VariableDescriptor, IVariableListDescriptor
    {
        private readonly List<string> _names = new List<string>();

        public VariableListDescriptor() : base() { }

        /// <summary>
        /// The names are copied in, so later changes to itemNames do not reach this descriptor.
        /// </summary>
        public VariableListDescriptor(string name, IList<string> itemNames)
            :base(name, null)
        {
            _names.AddRange(itemNames);
        }

        public VariableListDescriptor(IVariableListDescriptor variableDescriptor)
            :base(variableDescriptor.Guid, variableDescriptor.Name, null)
        {
            _names.AddRange(variableDescriptor.ItemNames);
        }

        public VariableListDescriptor(Guid guid, string name)
            :base(guid, name, null)
        {
        }

        /// <summary>
        /// The setter replaces the contents and raises a change notification; edits made through
        /// the returned list raise none.
        /// </summary>
        public IList<string> ItemNames { get { return _names; } set { _names.Clear();_names.AddRange(value);RaiseNotifyPersistableStateChanged(); } }

        ///<inheritdoc/>
        public override IVariableDescriptor Clone(bool newGuid)
        {
            // Set through the property, an unset display name stays unset in the clone, as in the base.
            return new VariableListDescriptor((newGuid) ? Guid.NewGuid() : Guid, Name) { DisplayName = DisplayName, ItemNames = _names };
        }

        #region IFenleLioSerializable Members

        /// <summary>
        /// Writes the names under the key ItemNames, which DeserializeCompoundTypeMembers reads
        /// back.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericRoundTrippableTypeCollection(writer, "ItemNames", _names);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // try to read
            if (!SerializationHelper.ReadGenericRoundTrippableTypeCollection(reader, "ItemNames", _names))
            {
                // failed so just make sure our collection is empty
                _names.Clear();
            }
        }

        #endregion
    }
}

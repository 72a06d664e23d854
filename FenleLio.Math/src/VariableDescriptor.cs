/*
 * Identifies a variable by a Guid and a name, with an optional display name that falls back to the
 * name when unset. Name and DisplayName raise property-changed notifications only when the
 * effective value changes, and the Guid has no setter. Only simple members are serialized, and the
 * display name is stored only when it was explicitly set.
 */
using System;
using System.Diagnostics;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Concrete class implementing an IVariableDescriptor
    /// </summary>
    [DebuggerDisplay("Name = {Name} Guid={Guid}")]
    public class VariableDescriptor : PersistableBase, IVariableDescriptor
    {
        /// <summary>
        /// Variable guid
        /// </summary>
        private Guid _guid;
        /// <summary>
        /// Variable name
        /// </summary>
        private string _name;

        /// <summary>
        /// Variable display name
        /// </summary>
        private String _displayName;

        /// <summary>
        /// Public null constructor
        /// </summary>
        public VariableDescriptor()
        {
            // Each new descriptor gets a fresh Guid; the constructors taking a Guid chain through
            // here and then overwrite it.
            _guid = Guid.NewGuid();
            _name = string.Empty;
            _displayName = null;
        }

        /// <summary>
        /// Constructor with name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        public VariableDescriptor(String name, String displayName = null)
            :this()
        {
            // _name must be set before DisplayName, because the setter compares against the
            // effective display name. Passing null, or the name itself, then leaves _displayName
            // null, so later renames still show through.
            _name = name;
            DisplayName = displayName;
        }

        /// <summary>
        /// Constructor with guid and name
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        public VariableDescriptor(Guid guid, String name, String displayName = null)
            : this(name, displayName)
        {
            _guid = guid;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public VariableDescriptor( VariableDescriptor other)
            :this( other.Guid, other.Name, other.DisplayName )
        {
        }

        #region IVariableDescriptor Members

        /// <summary>
        /// Variable guid
        /// </summary>
        public virtual Guid Guid
        {
            get { return _guid; }
        }
        /// <summary>
        /// Variable name
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    RaiseNotifyPersistablePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Variable display name
        /// </summary>
        public virtual string DisplayName
        {
            // A null or empty stored display name yields the name: with name "x" and no display
            // name, DisplayName is "x".
            get { return (string.IsNullOrEmpty(_displayName)) ? _name : _displayName; }
            set
            {
                // Comparing with the effective value means that setting DisplayName equal to the
                // current name, when none is stored, changes nothing.
                if (DisplayName != value)
                {
                    _displayName = value;
                    RaiseNotifyPersistablePropertyChanged("DisplayName");
                }
            }
        }
        ///<inheritdoc/>
        public virtual IVariableDescriptor Clone(bool newGuid)
        {
            // Passes the raw stored display name, so an unset display name stays unset in the
            // clone. newGuid chooses between a fresh identity and the same one.
            return new VariableDescriptor((newGuid) ? Guid.NewGuid() : _guid, _name, _displayName);
        }

        #endregion

        ///<inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("name", out _name);
            reader.ReadValue("guid", ref _guid);
            reader.ReadValue("displayName", out _displayName);
        }
        ///<inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
        ///<inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("name", _name);
            writer.WriteValue("guid", _guid);
            // Only an explicitly set display name is written; an empty one would read as the name
            // anyway through the getter's fallback.
            if (!string.IsNullOrEmpty(_displayName))
            {
                writer.WriteValue("displayName", _displayName);
            }
        }
        ///<inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
    }
}

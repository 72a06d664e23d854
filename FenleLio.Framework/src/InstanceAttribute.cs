/*
 * Two abstract bases for instance attributes that carry a guid, a data value and a list of notes.
 * The first stores a T directly and writes it as a simple value, adding its runtime type when that
 * differs from T so reading can restore the subclass. The second keeps a persistable T inside a
 * LateBoundObject wrapper and writes it as a compound instance. Both forward
 * PersistableStateChanged from their data and from every note added or read back, so an edit
 * anywhere marks the attribute changed. The writer and reader methods use matching names ("guid",
 * "attribType", "data", "Data", "Notes").
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public abstract class InstanceAttributeValueTypeBase<T> : PersistableBase, IInstanceAttribute
    {
        /// <summary>
        /// Used before deserialization: the guid stays empty and no data events are bound until
        /// PostDeserialize.
        /// </summary>
        public InstanceAttributeValueTypeBase()
        {
            _guid = Guid.Empty;
            _data = default(T);
            _notes = new List<INote>();
        }

        /// <summary>
        /// The copy keeps the same guid and the same data object; its note list is new but holds
        /// the same note instances.
        /// </summary>
        public InstanceAttributeValueTypeBase(InstanceAttributeValueTypeBase<T> other)
        {
            _guid = other._guid;
            _data = (T)other.Data;
            BindEvents();
            _notes = new List<INote>(other.Notes);
        }

        /// <summary>
        /// The check uses the runtime type of data, so a subclass instance is judged on its own
        /// type, not on T. A new guid is assigned, which sets this attribute apart from copies.
        /// </summary>
        public InstanceAttributeValueTypeBase(T data)
        {
            if (!RoundTrip.CanRoundTrip(data.GetType()))
            {
                throw new ArgumentException("Instance attribute data type is not round-trippable");
            }

            _guid = Guid.NewGuid();
            _data = data;
            BindEvents();
            _notes = new List<INote>();
        }

        /// <summary>
        /// Subscribes only when the data implements IPersistable. Plain values such as numbers get
        /// no handler.
        /// </summary>
        private void BindEvents()
        {
            IPersistable pData = _data as IPersistable;
            if (null != pData)
            {
                pData.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);
            }
        }

        private void _data_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region IInstanceAttribute Members

        [Browsable(false)]
        public Guid Guid
        {
            get { return _guid; }
        }
        
        [Browsable(false)]
        public Type DataType
        {
            get
            {
                // The runtime type wins. With T as object holding a string, this returns string; a
                // null value falls back to T.
                return _data?.GetType() ?? typeof(T);
            }
        }

        [Browsable(false)]
        public object Data
        {
            get { return _data; }
        }
        
        [Browsable(false)]
        public virtual bool IsCombinable
        {
            get { return false; }
        }

        /// <summary>
        /// Subclasses that return true from IsCombinable are expected to override this; the base
        /// always throws.
        /// </summary>
        public virtual IInstanceAttribute Combine(IInstanceAttribute attribute)
        {
            throw new NotImplementedException("This instance attribute is not combinable.");
        }

        [TypeConverter(typeof(NotesConverter))]
        [DisplayName("Notes")]
        [Category("Annotations")]
        [Description("The separator character to be used when concatenating full names.")]
        [PropertyOrder(-1)]
        public virtual INote[] Notes
        {
            get
            {
                // A new array is returned, so changing it leaves the stored list alone; use
                // AddNote and RemoveNote instead.
                return _notes.ToArray();
            }
        }

        [Browsable(false)]
        public int NoteCount
        {
            get { return _notes.Count; }
        }

        public void AddNote(INote item)
        {
            _notes.Add(item);
            // The subscription makes later edits inside the note raise this attribute's change
            // event.
            item.PersistableStateChanged += new EventHandler(OnNotesCollectionItemChanged);
            RaiseNotifyPersistableStateChanged();
        }

        private void OnNotesCollectionItemChanged(object sender, System.EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        public bool RemoveNote(INote item)
        {
            // When the note was not present, nothing is unsubscribed, no event is raised and false
            // is returned.
            bool removed = _notes.Remove(item);
            if (removed)
            {
                item.PersistableStateChanged -= OnNotesCollectionItemChanged;
                RaiseNotifyPersistableStateChanged();
            }
            return removed;
        }

        public void RemoveNoteAt(int index)
        {
            // An out-of-range index is ignored with no exception and no event.
            if (index >= 0 && index < _notes.Count)
            {
                _notes[index].PersistableStateChanged -= new EventHandler(OnNotesCollectionItemChanged);
                _notes.RemoveAt(index);
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion
        #region IFenleLio Members

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Write all class data in the order of its declaration...
            writer.WriteValue("guid", _guid);
            // The type is written only when it differs from T. For example, with T as object
            // holding an int, "attribType" records int.
            if (typeof(T) != _data.GetType())
                writer.WriteValue("attribType", _data.GetType());
            writer.WriteValue<T>("data", _data);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericCollection<INote>(writer, "Notes", Notes);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Read in all class data in the order of its declaration.
            Guid id = Guid.Empty;
            if (reader.ReadValue("guid", out id))
            {
                _guid = id;
            }
            Type attribType = null;
            // When the name is absent, the runtime type equaled T at write time.
            if (!reader.ReadValue("attribType", out attribType))
            {
                attribType = typeof(T);
            }
            object data;
            // When "data" is absent, the current value, default(T) after the parameterless
            // constructor, is kept.
            if (reader.ReadValue("data", attribType, out data))
            {
                _data = (T)data;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Notes read from storage are subscribed to, so edits inside them mark this attribute
            // as changed.
            _notes.Clear();
            // The list is cleared first so that reading into a used instance does not append
            // duplicates.
            SerializationHelper.ReadGenericCollection<INote>(reader, "Notes", _notes);
            foreach (INote note in _notes)
            {
                note.PersistableStateChanged += new EventHandler(OnNotesCollectionItemChanged);
            }
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Binding here, after the simple-member pass has set _data, attaches the handler to
            // the object that was read in.
            BindEvents();
        }

        #endregion

        private Guid _guid;
        private T _data;
        protected List<INote> _notes;
    }

    /// <summary>
    /// T must be a persistable reference type. The wrapper field is created at declaration, so
    /// every constructor can assign its Data directly.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public abstract class InstanceAttributeBase<T> : PersistableBase, IInstanceAttribute where T : class, IPersistable
    {
        public InstanceAttributeBase()
        {
            _guid = Guid.Empty;
            _notes = new List<INote>();
        }

        /// <summary>
        /// The copy keeps the same guid and places the other attribute's data object into its own
        /// wrapper.
        /// </summary>
        public InstanceAttributeBase(InstanceAttributeBase<T> other)
        {
            _guid = other._guid;
            _data.Data = other.Data as T;
            _data.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);
            _notes = new List<INote>(other.Notes);
        }

        public InstanceAttributeBase(T data)
        {
            _guid = Guid.NewGuid();
            // The guid is new, so this attribute is distinct from copies of any other.
            _data.Data = data;
            _data.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);
            _notes = new List<INote>();
        }

        private void _data_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region IInstanceAttribute Members

        [Browsable(false)]
        public Guid Guid
        {
            get { return _guid; }
        }

        [Browsable(false)]
        public Type DataType
        {
            get
            {
                // Reports the wrapper's DataType; the null branch covers _data having been set to
                // null.
                return _data == null ? typeof(T) : _data.DataType;
            }
        }

        [Browsable(false)]
        public T Data
        {
            // If the wrapper holds something that is not a T, this returns null.
            get { return _data.Data as T; }
        }

        object IInstanceAttribute.Data
        {
            // Routed through the typed property so both views return the same object.
            get { return Data; }
        }

        [Browsable(false)]
        public virtual bool IsCombinable
        {
            get { return false; }
        }

        public virtual IInstanceAttribute Combine(IInstanceAttribute attribute)
        {
            throw new NotImplementedException("This instance attribute is not combinable.");
        }

        [TypeConverter(typeof(NotesConverter))]
        [DisplayName("Notes")]
        [Category("Annotations")]
        [Description("The separator character to be used when concatenating full names.")]
        [PropertyOrder(-1)]
        public virtual INote[] Notes
        {
            get
            {
                return _notes.ToArray();
            }
        }

        [Browsable(false)]
        public int NoteCount
        {
            get { return _notes.Count; }
        }

        public void AddNote(INote item)
        {
            _notes.Add(item);
            item.PersistableStateChanged += new EventHandler(OnNotesCollectionItemChanged);
            RaiseNotifyPersistableStateChanged();
        }

        private void OnNotesCollectionItemChanged(object sender, System.EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        public bool RemoveNote(INote item)
        {
            bool removed = _notes.Remove(item);
            if (removed)
            {
                item.PersistableStateChanged -= OnNotesCollectionItemChanged;
                RaiseNotifyPersistableStateChanged();
            }
            return removed;
        }

        public void RemoveNoteAt(int index)
        {
            // An out-of-range index is ignored with no exception and no event.
            if (index >= 0 && index < _notes.Count)
            {
                _notes[index].PersistableStateChanged -= new EventHandler(OnNotesCollectionItemChanged);
                _notes.RemoveAt(index);
                RaiseNotifyPersistableStateChanged();
            }
        }


        #endregion

        #region IFenleLio Members

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Write all class data in the order of its declaration...
            writer.WriteValue("guid", _guid);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Unlike the value-type base, the data is written in the compound pass, so
            // DeserializeCompoundTypeMembers must read it under the same name "Data".
            writer.WriteSerializableInstance("Data", _data, false);

            SerializationHelper.WriteGenericCollection<INote>(writer, "Notes", Notes);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Read in all class data in the order of its declaration.
            Guid id = Guid.Empty;
            if (reader.ReadValue("guid", out id))
            {
                _guid = id;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // A fresh wrapper replaces the one subscribed in the constructor, and is subscribed
            // once the data has been read.
            _data = new LateBoundObject<T>();

            base.DeserializeCompoundTypeMembers(reader);

            // Fills the new wrapper; the handler is attached only afterwards, so reading does not
            // raise this attribute's change event.
            reader.ReadSerializableInstance("Data", _data);
            _data.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);

            // The list is cleared first so that reading into a used instance does not append
            // duplicates.
            _notes.Clear();
            SerializationHelper.ReadGenericCollection<INote>(reader, "Notes", _notes);
            foreach (INote note in _notes)
            {
                note.PersistableStateChanged += new EventHandler(OnNotesCollectionItemChanged);
            }
        }

        #endregion

        private Guid _guid;
        /// <summary>
        /// Notes on instance of the attribute
        /// </summary>
        protected List<INote> _notes;

        /// <summary>
        /// Protected, so subclasses share this wrapper. DeserializeCompoundTypeMembers replaces it.
        /// </summary>
        protected LateBoundObject<T> _data = new LateBoundObject<T>();
    }
}

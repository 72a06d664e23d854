/*
 * Holds a data object either directly or as a moniker that is bound to the object only when Data
 * is first read, and persists it by moniker when one exists or else as an embedded instance.
 * InternalSetObject drops the moniker and moves the state-change and property-change subscriptions
 * from the old object to the new one, so the held object's events resurface as this holder's own
 * notifications. Deserialization assigns fields directly without subscribing, so PostDeserialize
 * re-attaches the subscriptions.
 */
using System;
using System.Linq;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using System.ComponentModel;

namespace FenleLio.Framework
{
    public class LateBoundObject<T> : PersistableBase, IDataObjectHolder<T>, IDataObjectHolder
        where T : class, IFenleLioSerializable
    {
        public LateBoundObject()
        {
        }

        public LateBoundObject(T theObject)
        {
            InternalSetObject(theObject);
        }

        public LateBoundObject(IFenleLioMoniker theMoniker)
        {
            _theMoniker = theMoniker;
        }


        [NoAutoInitialize]
        [IgnoreAttribute]
        protected T _theObject;

        protected IFenleLioMoniker _theMoniker;
        /// <summary>
        /// True if an object is already held, or if the moniker reports itself bound; a moniker
        /// that exists but is unbound gives false, although HasDataObject would give true.
        /// </summary>
        public bool IsBound { get { return _theObject != null || (_theMoniker != null && _theMoniker.IsBound); } }
        public Type DataType
        {
            get
            {
                // Prefers the held object's runtime type; with only a moniker it takes the
                // moniker's InstanceType without loading anything, and with neither it stays null.
                Type t = null;
                if (_theObject != null)
                    t = _theObject.GetType();
                else if (_theMoniker != null)
                    t = _theMoniker.InstanceType;
                return t;
            }
        }
        public IFenleLioMoniker DataMoniker
        {
            get
            {

                // A held object that is referenceable and carries a valid moniker wins over the
                // stored moniker; otherwise the stored one, which may be null, is returned.
                IReferenceable r = _theObject as IReferenceable;
                if (r != null)
                {
                    IFenleLioMoniker m = r.Moniker;
                    if (m != null && m.IsValid)
                        return m;
                }
                return _theMoniker;
            }
        }


       
    /// <summary>
    /// True if there is a valid moniker to an object that we could load the DataObject with.  Note that we do
    /// not actually load the underlying data to tell if there is a data object.
    /// </summary>
        [Browsable(false)]
        [DisplayName("Has Data Object")]
        [Category("Taxon Info")]
        [Description("True if the late bound data object has a valid data object.")]
        [PropertyOrder(1)]
        public bool HasDataObject
        {
            get
            {
                return _theMoniker != null || _theObject != null;
            }
        }

        /// <summary>
        /// Handles the PersistableStateChanged event from the _theObject instance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnNotifyPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseNotifyPropertyChanged(e.PropertyName);
        }

        protected virtual void InternalSetObject(T newObject)
        {
            // Unsubscribing from the old object first stops it from raising notifications on this
            // holder after it has been replaced.
            IPersistable ip = _theObject as IPersistable;
            if (ip != null)
                ip.PersistableStateChanged -= OnNotifyPersistableStateChanged;
            INotifyPropertyChanged inp = _theObject as INotifyPropertyChanged;
            if(inp!=null)
                inp.PropertyChanged-=OnPropertyChanged;

            _theObject = newObject;
            // Clearing the stored moniker keeps object and moniker from disagreeing; DataMoniker
            // then derives a moniker from the object itself if it has one.
            _theMoniker = null;
            SubscribePersistableEvents();
        }
        private void SubscribePersistableEvents()
        {
            IPersistable ip = _theObject as IPersistable;
            if (ip != null)
                ip.PersistableStateChanged += OnNotifyPersistableStateChanged;
            INotifyPropertyChanged inp = _theObject as INotifyPropertyChanged;
            if(inp!=null)
                inp.PropertyChanged+=OnPropertyChanged;
        }

        public virtual T Data
        {
            get
            {

                // A bind is attempted only while no object is held and a moniker exists; if it
                // yields null, null is returned and the next read tries again, while success goes
                // through InternalSetObject, which clears the moniker and subscribes.
                if (_theObject == null && _theMoniker != null)
                {
                    object o;
                    _theMoniker.BindToObject(out o);
                    if (o != null)
                        InternalSetObject((T)o);
                }
                return _theObject;
            }
            set
            {
                InternalSetObject(value);
                // Only the setter raises a persistable change for Data; a lazy load in the getter
                // raises none.
                RaiseNotifyPersistablePropertyChanged("Data");
            }
        }

        object IDataObjectHolder.Data { get { return Data; } }

        public bool IsDataOfType(Type t)
        {
            // With neither object nor moniker, DataType is null and IsAssignableFrom returns
            // false.
            return t.IsAssignableFrom(DataType);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            IFenleLioMoniker m = DataMoniker;
            if (m != null)
                writer.WriteValue("lateBoundDataMoniker", m);
        }
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The embedded instance is written only when no moniker is available, so a holder is
            // stored in one of the two forms.
            if (DataMoniker == null)
                writer.WriteSerializableInstance("lateBoundData", _theObject);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            IFenleLioMoniker m;
            if (reader.ReadValue("lateBoundDataMoniker", out m))
                _theMoniker = m;
        }
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable s;
            // If a moniker was read, no embedded instance is looked for, matching the serialize
            // side.
            if (DataMoniker == null && reader.ReadAndCreateInstance("lateBoundData", out s))
                _theObject = (T)s;
        }

        /// <summary>
        /// Forces the subscription model to be created again.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            SubscribePersistableEvents();
        }
    }
}

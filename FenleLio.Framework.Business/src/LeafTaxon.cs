/*
 * Makes a leaf node of the taxon tree that carries one persistable data object inside a
 * LateBoundObject wrapper. Events from the wrapper are re-raised as this leaf's own property and
 * state changes. The wrapper is unsubscribed before deserialization and resubscribed afterwards,
 * because deserialization may replace it. For property grids, the leaf merges its own descriptors
 * with those of the data object, prefixing categories with "Leaf" or "Data" and renaming data
 * properties whose names clash. The generic subclass adds a typed Data property over the same
 * storage.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework.Business
{
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class LeafTaxon : TaxonBase, ILeafTaxon
    {
        /// <summary>
        /// Defaults to true in every constructor except the three-argument one, and is written and
        /// read with the leaf's simple members.
        /// </summary>
        protected bool _isDataContained = true;

        /// <summary>
        /// Subscribes to the wrapper, not to the data it holds, so assigning _data.Data later keeps
        /// the forwarding in place; only replacing _data itself needs a new subscription.
        /// </summary>
        private void SubscribeEvents()
        {
            if (_data != null)
            {
                _data.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);
                _data.PropertyChanged += new PropertyChangedEventHandler(_data_PropertyChanged);
            }
        }

        private void UnsubscribeEvents()
        {
            if (_data != null)
            {
                // Each -= removes a handler equal to one added by SubscribeEvents, since delegates
                // for the same method and target compare equal.
                _data.PersistableStateChanged -= new EventHandler(_data_PersistableStateChanged);
                _data.PropertyChanged -= new PropertyChangedEventHandler(_data_PropertyChanged);
            }
        }

        void _data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseNotifyPropertyChanged(e.PropertyName);
        }

        void _data_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Initialized at declaration, so it exists before any constructor body calls
        /// SubscribeEvents.
        /// </summary>
        protected LateBoundObject<IPersistable> _data = new LateBoundObject<IPersistable>();

        #region Constructors

        public LeafTaxon()
            : base()
        {
            SubscribeEvents();
            _isDataContained = true;
        }

        /// <summary>
        /// Initializes a new instance of the LeafTaxon class.
        /// </summary>
        /// <param name="name">The name of this leaf taxon.</param>
        /// <param name="data">The data that this leaf taxon represents.</param>
        public LeafTaxon(string name, IPersistable data)
            : base(name)
        {
            SubscribeEvents();
            _data.Data = data;
            _isDataContained = true;
        }

        /// <summary>
        /// Initializes a new instance of the LeafTaxon class.
        /// </summary>
        /// <param name="name">The name of this leaf taxon.</param>
        /// <param name="data">The data that this leaf taxon represents.</param>
        public LeafTaxon(string name, IPersistable data, bool isDataContained)
            : base(name)
        {
            SubscribeEvents();
            _data.Data = data;
            _isDataContained = isDataContained;
        }

        #endregion

        #region Data Transformation

        public override PropertyDescriptor GetDefaultProperty()
        {
            // The data object's default property wins when the data implements
            // ICustomTypeDescriptor and reports one; otherwise the leaf's own default is used.
            ICustomTypeDescriptor dataObjDesc = Data as ICustomTypeDescriptor;
            if (dataObjDesc != null)
            {
                PropertyDescriptor dataDefProp = dataObjDesc.GetDefaultProperty();
                if (dataDefProp != null)
                    return dataDefProp;
            }

            return base.GetDefaultProperty();
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // leafProps, from the parameterless overload, is used only to detect name clashes.
            // dataProps holds this leaf's own properties for the given attributes, which are
            // listed under "Leaf: ".
            PropertyDescriptorCollection leafProps = base.GetProperties();
            PropertyDescriptorCollection dataProps = base.GetProperties(attributes);
            PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd in dataProps)
            {
                AnnotatedPropertyDescriptor annpd = new AnnotatedPropertyDescriptor(pd);

                annpd.AnnotatedCategory = string.Format("{0}: {1}", "Leaf", pd.Category);

                result.Add(annpd);
            }

            ICustomTypeDescriptor dataObjDesc = Data as ICustomTypeDescriptor;
            if (dataObjDesc != null)
            {
                foreach (PropertyDescriptor dpd in dataObjDesc.GetProperties(attributes))
                {
                    bool isMangled = false;

                    // A data property whose name matches any leaf property gets a "?Mangled_"
                    // prefix so the two entries stay distinct: a clashing data property X is shown
                    // as "?Mangled_X" under a "Data: " category.
                    foreach (PropertyDescriptor lpd in leafProps)
                    {
                        if (lpd.Name == dpd.Name)
                        {
                            isMangled = true;
                            break;
                        }
                    }

                    AnnotatedPropertyDescriptor annpd = new AnnotatedPropertyDescriptor(dpd, Data);

                    annpd.AnnotatedCategory = string.Format("{0}: {1}", "Data", dpd.Category);

                    if (isMangled)
                    {
                        annpd.AnnotatedName = string.Format("{0}{1}", "?Mangled_", dpd.Name);
                    }

                    result.Add(annpd);
                }
            }

            return result;
        }

        public bool IsDataOfType(Type t)
        {
            IFenleLioMoniker dataMoniker = DataMoniker;
            // A bound, non-null object is checked by its runtime type, so subclasses of t pass.
            // Otherwise the moniker answers, which tests the type without a bound object; with
            // neither, the result is false.
            if (_data != null && _data.IsBound && _data.Data != null)
                return t.IsAssignableFrom(_data.Data.GetType());
            else if (dataMoniker != null)
                return dataMoniker.IsDataOfType(t);
            else
                return false;
        }

        [Browsable(false)]
        public IFenleLioMoniker DataMoniker
        {
            get {  return _data.DataMoniker; }
        }
        [Browsable(false)]
        public virtual bool IsDataContained
        {
            get { return _isDataContained; }
            // Notifies only on an actual change, unlike Data, whose setter notifies on every
            // assignment.
            set { if (_isDataContained != value) { _isDataContained = value; RaiseNotifyPersistablePropertyChanged("IsDataContained"); } }
        }
        object FenleLio.Framework.IDataObjectHolder.Data
        {
            get { return Data; }
        }

        [Browsable(false)]
        [DisplayName("Has Data Object")]
        [Category("Taxon Info")]
        [Description("True if the late bound data object has a valid data object.")]
        [PropertyOrder(1)]
        public bool HasDataObject
        {
            get { return _data != null && _data.HasDataObject; }
        }

        [Browsable(false)]
        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        [DisplayName("Taxon Data")]
        [Category("Taxon Info")]
        [Description("The data associated with this taxon.")]
        [PropertyOrder(1)]
        public virtual IPersistable Data
        {
            get { return _data.Data; }
            set 
            {
                _data.Data = value;
                RaiseNotifyPersistablePropertyChanged("Data");
            }
        }

        void OnNotifyPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        #region Implementation of IFenleLioSerializable

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            bool isDataContained;
            // A missing value leaves the current setting, which is true unless a constructor set
            // it otherwise.
            if (reader.ReadValue("isDataContained", out isDataContained))
            {
                _isDataContained = isDataContained;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Reads into a fresh wrapper and swaps it in only when the read succeeds, so a missing
            // entry keeps the existing _data.
            IFenleLioSerializable data = new LateBoundObject<IPersistable>();
            if (reader.ReadSerializableInstance("leafTaxonData", data))
            {
                _data = data as LateBoundObject<IPersistable>;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("isDataContained", _isDataContained);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("leafTaxonData", _data, false);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            SubscribeEvents();
        }

        /// <summary>
        /// Must run before PostDeserialize. It detaches the handlers from the wrapper that may be
        /// replaced, and PostDeserialize attaches them to whichever wrapper is then held; without
        /// this pairing, a kept wrapper would get its handlers twice.
        /// </summary>
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            UnsubscribeEvents();
        }
        #endregion
    }

    public class LeafTaxon<T> : LeafTaxon, ILeafTaxon<T> where T : IPersistable
    {
        public LeafTaxon()
            : base()
        {
            // Runs after the base constructor has subscribed, so assigning default(T), which is
            // null for reference types, goes through the wrapper already being watched.
            _data.Data = default(T);
        }

        #region Data Transformation

        [Browsable(false)]
        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        [DisplayName("Taxon Data")]
        [Category("Taxon Info")]
        [Description("The data associated with this taxon.")]
        [PropertyOrder(1)]
        public new virtual T Data
        {
            // Casts whatever the base-typed Data holds; if something other than a T was stored
            // through that setter, the cast throws InvalidCastException.
            get { return (T)base.Data; }
            // Assigns through the base setter, so the Data change notification is still raised.
            set { base.Data = value; }
        }
        #endregion
    }
}

/*
 * Base for catalog entries that refer to a catalogued object of type T through a LateBoundMoniker
 * rather than holding it directly. CatalogData reads and writes through that moniker. Setting it
 * raises a persistable property-changed notification only when the new value differs. Persistence
 * adds only the moniker, written as the compound member "catalogData" after the base members.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public abstract class CatalogInstanceBase<T> : EntityBase, ICatalogInstance<T>
        where T : class, IReferenceable
    {
        #region Constructors
        public CatalogInstanceBase() : 
            base()
        {
            // Starts with an empty moniker, so CatalogData yields whatever an empty moniker holds
            // until data is set or read.
            _catalogData = new LateBoundMoniker<T>();
        }
        public CatalogInstanceBase(T data) :
            base()
        {
            _catalogData = new LateBoundMoniker<T>(data);
        }
        #endregion // Constructors

        #region Data Members
        protected LateBoundMoniker<T> _catalogData;
        #endregion // Data Members

        #region Properties and related
        [ReadOnly(true)]
        public virtual T CatalogData
        {
            get
            {
                return _catalogData.Data;
            }
            set
            {
                // Equals is called on the new value, so value must not be null. A value equal to
                // the current data leaves the moniker unchanged and raises nothing.
                if (false == value.Equals(_catalogData.Data))
                {
                    _catalogData.Data = value;
                    RaiseNotifyPersistablePropertyChanged("CatalogData");
                }
            }
        }
        #endregion // Properties and related


        #region IPersistable implementation
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // A fresh moniker is created before reading, so nothing from the previous reference
            // carries over into the loaded one.
            _catalogData = new LateBoundMoniker<T>();
            reader.ReadSerializableInstance("catalogData", _catalogData);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("catalogData", _catalogData, false);
        }
        #endregion IPersistable


    }
}

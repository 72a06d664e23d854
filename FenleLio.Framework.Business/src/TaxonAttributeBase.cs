/*
 * Holds a persistable data object of type T as a taxon attribute, passing it in and out untyped
 * through GetData and SetData over the inherited _data holder.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework.Business
{
    public abstract class TaxonAttributeBase<T>
        : InstanceAttributeBase<T>,
        ITaxonAttribute
        where T : class, IPersistable
    {
        abstract public string PropertyName { get; }

        public TaxonAttributeBase()
        {
        }

        public TaxonAttributeBase(T data):base(data)
        {
        }

        #region Public API
        [Browsable(false)]
        virtual public Type PropertyConverterType
        {
            get
            {
                // Returns the runtime type of the converter the component model resolves for T,
                // not the converter itself.
                return (TypeDescriptor.GetConverter(typeof(T))).GetType();
            }
        }

        // Returns the associated data object.
        public object GetData()
        {
            return _data.Data;
        }

        public void SetData(object dataValue)
        {
            // The as-cast stores null when dataValue is not a T, so a value of the wrong type
            // clears the data instead of throwing.
            _data.Data = dataValue as T;
        }

        virtual public bool IsInherited
        {
            get
            {
                // True unless a subclass overrides it.
                return true;
            }
        }
        #endregion
    }
}

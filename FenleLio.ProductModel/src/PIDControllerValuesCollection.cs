using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A property descriptor for the collection.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public class PIDValuesCollectionPD : PropertyDescriptor
    {
        PIDControllerValuesCollection _coll;
        /// <summary>
        /// The index is fixed at creation, so after the collection shrinks this descriptor can
        /// point past the end; GetProperties rebuilds descriptors on every call to keep them in
        /// step.
        /// </summary>
        int _index = -1;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PIDValuesCollectionPD(PIDControllerValuesCollection coll, int index)
            : base("Item" + index.ToString(), null)
        {
            _coll = coll;
            _index = index;
        }
        /// <summary>
        /// Indicates whether the item at the index can be reset to the default value.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return true;
        }
        /// <summary>
        /// The component type for the current property.
        /// </summary>
        public override Type ComponentType
        {
            get { return _coll.GetType(); }
        }
        /// <summary>
        /// Gets the object at the index.
        /// </summary>
        public override object GetValue(object? component)
        {
            // The component argument is ignored; the value always comes from the collection
            // captured at construction.
            return _coll[_index];
        }
        /// <summary>
        /// Fetches a value indicating whether the item is read only.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// Gets the type of the PIDControllerValues in the collection.
        /// </summary>
        public override Type PropertyType
        {
            // Reports the runtime type of the element, so a derived PIDControllerValues gets its
            // own converter and properties in the grid.
            get { return _coll[_index].GetType(); }
        }
        /// <summary>
        /// Resets the item at the index to its default value.
        /// </summary>
        public override void ResetValue(object? component)
        {
        }
        /// <summary>
        /// Setting the item at the index is not supported.
        /// </summary>
        public override void SetValue(object? component, object? value)
        {
            // Whole entries cannot be replaced through the grid; only the gains inside an entry
            // are edited, via its expandable converter.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Seems to be needed to get the grid to show the values.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }

    /// <summary>
    /// An observable list of PIDControllerValues that can display its members
    /// in a PropertyGrid
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public class PIDControllerValuesCollection : PersistableEventList<PIDControllerValues>, ICustomTypeDescriptor
    {
        public PIDControllerValuesCollection()
        {
        }

        #region ICustomTypeDescriptor implementation for the collection class.
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[]? attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        public object GetPropertyOwner(PropertyDescriptor? pd)
        {
            // Returning the collection itself makes the grid pass the collection as the component
            // to each item descriptor.
            return this;
        }
        public PropertyDescriptorCollection GetProperties(Attribute[]? attributes)
        {
            // Attribute filters are ignored, so every element is always listed.
            return GetProperties();
        }
        public PropertyDescriptorCollection GetProperties()
        {
            // Builds one descriptor per element so the grid shows the list as expandable items
            // instead of the list's own properties.
            PropertyDescriptorCollection coll = new PropertyDescriptorCollection(null);
            for(int i=0;i<Count;i++)
            {
                PIDValuesCollectionPD pd = new PIDValuesCollectionPD(this, i);
                coll.Add(pd);
            }
            return coll;
        }
        #endregion
    }
}

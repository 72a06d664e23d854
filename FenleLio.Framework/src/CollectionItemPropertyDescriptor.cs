/*
 * Exposes one element of an indexable owner as a property-grid row, so each index shows as its own
 * entry named "Item 00", "Item 01" and so on. Every read and write goes through the owner's
 * reflected "Item" indexer at the fixed index, and the component passed in is ignored. The element
 * read at construction is kept so ResetValue can write it back. A cached copy of the current
 * element lets PropertyType follow the runtime type of whatever was last assigned.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public class CollectionItemPropertyDescriptor : PropertyDescriptor
    {
        private object _owner;
        private object _item;
        private object _originalItem;
        private int _index;
        private PropertyInfo _itemProperty;

        /// <summary>
        /// The index is formatted to two digits, so index 3 yields "Item 03" and index 12 yields
        /// "Item 12".
        /// </summary>
        public CollectionItemPropertyDescriptor(object owner, int index, Attribute[] attributes)
            : base(string.Format("Item {0}", index.ToString("00")), attributes)
        {
            _itemProperty = owner.GetType().GetProperty("Item");
            if (null == _itemProperty)
            {
                throw new ArgumentException("The owner object must support the 'Item' method.");
            }
            _owner = owner;
            // Captured once here; ResetValue writes this same object back, not a fresh read.
            _originalItem = _item = _itemProperty.GetValue(_owner, new object[] {index});
            _index = index;
        }

        public override Type ComponentType
        {
            get
            {
                return (_owner.GetType());
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // Read from the attributes passed to the constructor.
                System.ComponentModel.ReadOnlyAttribute attr =
                   (System.ComponentModel.ReadOnlyAttribute)
               this.Attributes[typeof(System.ComponentModel.ReadOnlyAttribute)];
                return attr.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                // Uses the runtime type of the element cached at construction or the last
                // SetValue; a null element falls back to the indexer's declared type.
                return (_item != null ? _item.GetType() : _itemProperty.PropertyType);
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }

        public override object GetValue(object o)
        {
            // The value is read live from the owner each call, not from the cached _item.
            return _itemProperty.GetValue(_owner, BindingFlags.GetProperty, null, new object[] { _index }, (CultureInfo)null);
        }

        public override void SetValue(object o, object value)
        {
            // The cache is updated before writing so PropertyType reports the new value's runtime
            // type.
            _item = value;
            _itemProperty.SetValue(_owner, _item, new object[] {_index});
        }

        public override void ResetValue(object o)
        {
            _item = _originalItem;
            _itemProperty.SetValue(_owner, _item, new object[] {_index});
        }

        public override bool CanResetValue(object component)
        {
            return (true);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Reporting false means designers never treat an item as changed from its default,
            // whatever is edited.
            return (false);
        }

        public override bool SupportsChangeEvents => true;
    }
}

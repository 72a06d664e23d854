/*
 * Lets a property grid show a list of wave components: collapsed, it reads "Wave Components", and
 * expanded, it gives one row per element. GetProperties builds one attribute set from the hosting
 * property and then creates a WaveCollectionPropertyDescriptor per element. Each row reads and
 * writes the list through its reflected "Item" indexer at a fixed position. Without a context or
 * an indexer, the base converter handles the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using FenleLio.Framework;
using System.ComponentModel;


namespace Norsavan.ProductModel
{
    public class WaveComponentsConverter : UnitizedCollectionConverter
    {
        /// <summary>
        /// <see cref="TypeConverter"/>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IList<IWaveComponent>)
                return "Wave Components";
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// <see cref="TypeConverter"/>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // With no context there is no hosting property to copy attributes from, so the base
            // converter handles the value.
            if (null != context)
            {
                List<Attribute> attrs = new List<Attribute>();

                // Category for new object.
                attrs.Add(CategoryAttribute.Data);

                // Copy attributes of property used to show collection.
                foreach (Attribute att in context.PropertyDescriptor.Attributes)
                {
                    // Existing converter attributes are dropped so that the one chosen below is
                    // the only converter attribute on each row.
                    if (!(att is TypeConverterAttribute))
                        attrs.Add(att);
                }

                // If there is an indexer available
                PropertyInfo prop = value.GetType().GetProperty("Item");
                // Only indexable collections are expanded; an empty one has no rows, since element
                // zero is read below.
                if (null != prop)
                {
                    if (!(value as IEnumerable).GetEnumerator().MoveNext())
                        return PropertyDescriptorCollection.Empty;

                    // The type converter is the converter for a measure.
                    TypeConverterAttribute tca = new TypeConverterAttribute(typeof(UnitConverter));

                    // Get the value of the collection at the zeroth position.
                    object firstElement = prop.GetValue(value, new object[] { 0 });

                    // Check to see if a converter is valid for this object.
                    if (!(firstElement is double))
                        tca = new TypeConverterAttribute(TypeDescriptor.GetConverter(firstElement).GetType());

                    // The converter is chosen from element zero alone and shared by every row. A
                    // double gets UnitConverter; any other type gets its own converter, which then
                    // applies to all elements.
                    attrs.Add(tca);
                    // Changing one row makes the grid re-query all properties, and the parent
                    // collection property is notified so its display updates too.
                    attrs.Add(new RefreshPropertiesAttribute(RefreshProperties.All));
                    attrs.Add(new NotifyParentPropertyAttribute(true));

                    List<PropertyDescriptor> pdList = new List<PropertyDescriptor>();

                    // Rows are numbered by enumeration position, so the indexer must accept the
                    // same zero-based order the enumerator yields.
                    int index = 0;
                    foreach (object element in value as IEnumerable)
                    {
                        WaveCollectionPropertyDescriptor newProp = new WaveCollectionPropertyDescriptor(value, index, attrs.ToArray());
                        pdList.Add(newProp);
                        index++;
                    }

                    return new PropertyDescriptorCollection(pdList.ToArray());
                }
            }

            return base.GetProperties(context, value, attributes);
        }
    }

    /// <summary>
    /// Represents one element of an indexable owner at a fixed position. It keeps the current item
    /// for PropertyType and the item seen at construction for ResetValue.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public class WaveCollectionPropertyDescriptor : PropertyDescriptor
    {
        #region Fields...

        object _owner;
        object _item;
        object _originalItem;
        int _index;
        PropertyInfo _itemProperty;

        #endregion

        #region Constructors...

        /// <summary>
        /// The display name is one-based and zero-padded: index 0 becomes "Wave 0001".
        /// </summary>
        public WaveCollectionPropertyDescriptor(object owner, int index, Attribute[] attributes)
            : base(string.Format("Wave {0}", (index + 1).ToString("0000")), attributes)
        {
            _itemProperty = owner.GetType().GetProperty("Item");

            // The owner must expose an indexer named "Item"; without one, construction throws
            // ArgumentException.
            if (null == _itemProperty) throw new ArgumentException("The owner object must support the 'Item' method.");

            _owner = owner;
            // The original item is captured once here; ResetValue writes this value back.
            _originalItem = _item = _itemProperty.GetValue(_owner, new object[] { index });
            _index = index;
        }

        #endregion

        #region PropertyDescriptor overrides...

        public override Type ComponentType
        {
            get { return _owner.GetType(); }
        }

        public override bool IsReadOnly
        {
            get
            {
                // When no ReadOnlyAttribute was copied in, the collection indexer returns the
                // default attribute, so the row is treated as editable.
                ReadOnlyAttribute attr = Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute;
                return attr.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            // Follows the cached item, which SetValue and ResetValue update, not the live value
            // read by GetValue.
            get { return _item.GetType(); }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }

        public override object GetValue(object o)
        {
            // Reads the owner's element live on each call; the component argument is ignored.
            return _itemProperty.GetValue(_owner, BindingFlags.GetProperty, null, new object[] { _index }, null);
        }

        public override void SetValue(object o, object value)
        {
            _item = value;
            // Writes through the owner's indexer at this row's index, so the change lands in the
            // list itself.
            _itemProperty.SetValue(_owner, _item, new object[] { _index });
        }

        public override void ResetValue(object o)
        {
            _item = _originalItem;
            _itemProperty.SetValue(_owner, _item, new object[] { _index });
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Rows never report a value to serialize, so the grid does not mark them as changed
            // from a default.
            return false;
        }

        public override bool SupportsChangeEvents
        {
            get { return true; }
        }

        #endregion
    }
}

using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using FenleLio.Framework;

namespace Norsavan.ProductModel;

/// <summary>
/// PropertyGrid support for the items within an Added Resistance.
/// </summary>
/// <seealso cref="UnitizedCollectionConverter" />
public class ResistanceComponentsConverter : UnitizedCollectionConverter
{
    /// <inheritdoc />
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        // The collapsed row shows a fixed label and not the number of items.
        if (destinationType == typeof(string) && value is IList<IDragComponent> dragList)
        {
            return "Resistance Components";
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Builds a property descriptor for each element of the resistance component collection.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="value">The collection.</param>
    /// <param name="attributes">The attributes.</param>
    /// <returns>One property descriptor per collection element.</returns>
    public override PropertyDescriptorCollection? GetProperties(ITypeDescriptorContext? context, object? value, Attribute[]? attributes)
    {
        if (context != null)
        {
            // These attributes are copied onto every element descriptor, so each row keeps the
            // category and the unit settings of its parent.
            var attrs = new List<Attribute>();

            // Extract some attributes from the parent that we need to push down to the collection element.
            attrs.Add(CategoryAttribute.Data);

            // And take others that we need to not wreck localization and unit settings.
            foreach (Attribute attr in context.PropertyDescriptor!.Attributes)
            {
                // Don't assign the default ExpandableObjectConverter to, or it will override our choice.
                if (attr is not TypeConverterAttribute)
                {
                    // Leaving out the parent's TypeConverterAttribute keeps it from replacing the
                    // element converter that is added below.
                    attrs.Add(attr);
                }
            }

            // Do a little funkiness to try to derive an appropriate UnitConverter; use our own if the ResistanceComponent is a double based
            // quantity, otherwise use the root unit converter
            PropertyInfo? itemProperty = value!.GetType().GetProperty("Item");
            if ((PropertyInfo?)null != itemProperty)
            {
                if (!(value as IEnumerable)!.GetEnumerator().MoveNext())
                {
                    return PropertyDescriptorCollection.Empty;
                }

                TypeConverterAttribute? unitConvAttr = new(typeof(UnitConverter));
                // The first element decides which converter every row gets. An empty collection
                // has no rows and is returned above.
                object? firstItem = itemProperty.GetValue(value, [0]);
                if (firstItem is not double)
                {
                    // A non-double element gets its own type's converter. A double gets
                    // UnitConverter, so it is shown in display units.
                    unitConvAttr = new(TypeDescriptor.GetConverter(firstItem!).GetType());
                }

                attrs.Add(unitConvAttr);

                // Refresh whole tree is necessary to show unit updates
                attrs.Add(new RefreshPropertiesAttribute(RefreshProperties.All));
                // Together with RefreshProperties.All, an edit to one element is reported to the
                // parent and the whole grid is refreshed.
                attrs.Add(new NotifyParentPropertyAttribute(true));

                // Loop through everything in the collection and build a property descriptor for it, then glom those together to return.
                var elements = new List<PropertyDescriptor>();
                var index = 0;
                foreach (object? o in (value as IEnumerable)!)
                {
                    // Normally, one would use the generic TypeConverter.SimplePropertyDescriptor as the item, but since we're coping with
                    // a scalar, we need to add the multiplier support.
                    var unitPd = new ResistanceCollectionPropertyDescriptor(value, index++, attrs.ToArray());

                    elements.Add(unitPd);
                }

                // The index passed to each descriptor matches the list order. The name it gets is
                // one-based, so element 0 is shown as Resistance Component 01.
                return new PropertyDescriptorCollection(elements.ToArray());
            }
        }

        return base.GetProperties(context, value, attributes);
    }
}

/// <summary>
/// Create a custom property descriptor for resistance components.  Based highly on the CollectionPropertyDescriptor, but with tweaks to support unit
/// converters.  Basically, this is a custom PD that allows us to edit a collection element.
/// </summary>
/// <remarks>
/// <b>N.B.</b> This is different than PropertyCollectionDescriptor, which is for an item that actually again is a collection.  Counter-intuitively, this
/// is for a scalar element within a collection.
/// </remarks>
/// <seealso cref="System.ComponentModel.PropertyDescriptor" />
[RefreshProperties(RefreshProperties.All)]
public class ResistanceCollectionPropertyDescriptor : PropertyDescriptor
{
    private object _owner;
    private object? _item;
    private object? _originalItem;
    private int _index;
    private PropertyInfo _itemProperty;

    /// <summary>
    /// Initializes a new instance of the <see cref="ResistanceCollectionPropertyDescriptor"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="index">The index.</param>
    /// <param name="attributes">The attributes.</param>
    public ResistanceCollectionPropertyDescriptor(object owner, int index, Attribute[] attributes)
        : base($"Resistance Component {(index + 1).ToString("00")}", attributes)
    {
        // The descriptor reads and writes through the owner's indexer by reflection. Without one
        // it cannot work at all, so construction fails straight away.
        _itemProperty = owner.GetType().GetProperty("Item") ?? throw new ArgumentException("The owner object must support the 'Item' method.");

        _owner = owner;
        // The value at construction is kept so that ResetValue can put it back later.
        _originalItem = _item = _itemProperty.GetValue(_owner, [index]);
        _index = index;
    }

    /// <inheritdoc />
    public override Type ComponentType => _owner.GetType();

    /// <inheritdoc />
    public override bool IsReadOnly => (this.Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute)!.IsReadOnly;

    /// <inheritdoc />
    public override Type PropertyType => _item!.GetType();

    /// <inheritdoc/>
    public override Object? GetEditor(Type editorBaseType) => base.GetEditor(editorBaseType);

    /// <inheritdoc/>
    public override Object? GetValue(Object? o) => _itemProperty.GetValue(_owner, BindingFlags.GetProperty, null, [_index], null);

    /// <inheritdoc/>
    public override void SetValue(Object? o, Object? value)
    {
        _item = value;
        // The cached item is updated as well, because PropertyType is worked out from it.
        _itemProperty.SetValue(_owner, _item, [_index]);
    }

    /// <inheritdoc/>
    public override void ResetValue(Object? o)
    {
        _item = _originalItem;
        // Reset writes back the value held when this descriptor was made, not a default value.
        _itemProperty.SetValue(_owner, _item, [_index]);
    }

    /// <inheritdoc/>
    public override Boolean CanResetValue(Object? component) => true;

    /// <inheritdoc/>
    public override Boolean ShouldSerializeValue(Object? component) => false;

    /// <inheritdoc/>
    public override Boolean SupportsChangeEvents => true;
}

/*
 * Hands all conversion to an internal CollectionCommandArgumentConverter, and lets a property grid
 * expand a collection into one property per element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Collections;

namespace FenleLio.Framework
{
  [RefreshProperties(RefreshProperties.All)]
  public class UnitizedCollectionConverter : SortedGlobalizedObjectConverter
  {
    private CollectionCommandArgumentConverter _internalConverter = new CollectionCommandArgumentConverter();
    public override object ConvertTo(ITypeDescriptorContext context,
        CultureInfo culture, object value, Type destinationType)
    {
      return _internalConverter.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context,
      CultureInfo culture, object value)
    {
      return _internalConverter.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return _internalConverter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return _internalConverter.CanConvertTo(context, destinationType);
    }

    public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context, object value, System.Attribute[] attributes)
    {
      // Without a context, or for a collection with no Item property or no elements, the base
      // converter's properties are returned.
      if (null != context)
      {
        var attrs = new List<Attribute>();
        // Element properties go in the Data category and take on the owning property's attributes,
        // except its TypeConverterAttribute, which is replaced below by one chosen for the
        // elements.
        attrs.Add(CategoryAttribute.Data);
        foreach (Attribute attr in context.PropertyDescriptor.Attributes)
        {
          if (!(attr is TypeConverterAttribute))
          {
            attrs.Add(attr);
          }
        }
        var indexer = value.GetType().GetProperty("Item");
        if (null != indexer && (value as System.Collections.IEnumerable).GetEnumerator().MoveNext())
        {
          // The converter is chosen from the first element only and applied to every element:
          // double values get UnitConverter, anything else gets the type of converter
          // TypeDescriptor returns for that first element.
          var converter = new TypeConverterAttribute(typeof(UnitConverter));
          var propertyValue = indexer.GetValue(value, new object[] { 0 });
          if (!(propertyValue is double))
            converter = new TypeConverterAttribute(
               TypeDescriptor.GetConverter(propertyValue).GetType()
            );
          attrs.Add(converter);
          attrs.Add(new RefreshPropertiesAttribute(RefreshProperties.All));
          attrs.Add(new NotifyParentPropertyAttribute(true));
          var props = new List<PropertyDescriptor>();
          var ix = 0;
          // Each element gets a CollectionItemPropertyDescriptor for its position, 0, 1, 2 and so
          // on, each with its own copy of the same attribute list.
          foreach (var item in value as System.Collections.IEnumerable)
          {
            var itemsPd = new CollectionItemPropertyDescriptor(value, ix++,
              attrs.ToArray());
            props.Add(itemsPd);
          }
          return new PropertyDescriptorCollection(props.ToArray());
        }
      }
      return base.GetProperties(context, value, attributes);
    }

  }

}

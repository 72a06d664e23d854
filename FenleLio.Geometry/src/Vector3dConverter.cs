/*
 * Lets property editors such as a property grid show three-dimensional vector and point values as
 * text and as expandable X, Y, Z rows. Vector3dConverterImpl does the parsing and formatting of
 * strings. A parsed Vector3d is then returned as Vector3DVal, Point3DVal, Point3d or Vector3d to
 * match the type of the property being edited. When expanded, the coordinate rows get a
 * UnitConverter and the property's UnitAttribute, the Length row is dropped, and read-only
 * properties do not expand.
 */
namespace FenleLio.Geometry
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Collections.Generic;

    using FenleLio.Framework;

    public class Vector3dConverter : ExpandableObjectConverter
    {
        #region TypeConverter implementation
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            if (typeof(string) == sourceType)
                return true;
            else
                return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                Vector3d newVector = Vector3dConverterImpl.ConvertFromString(context, culture, (string)value);
                // With no property to inspect, the parsed Vector3d is returned as is. If the
                // property's type is none of the four handled types, the string falls through to
                // the base converter.
                if (context == null || context.PropertyDescriptor == null)
                    return newVector;
                if (context.PropertyDescriptor.PropertyType == typeof(Vector3DVal))
                    return newVector.Value;
                else if (context.PropertyDescriptor.PropertyType == typeof(Point3DVal))
                    return new Point3DVal(newVector.Value);
                else if (context.PropertyDescriptor.PropertyType == typeof(Point3d))
                    return new Point3d(newVector);
                else if (context.PropertyDescriptor.PropertyType == typeof(Vector3d))
                    return newVector;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, System.Type destinationType)
        {
            if (value == null)
                return base.ConvertTo(context, culture, value, destinationType);

            if (typeof(string) == destinationType)
            {
                IVector3d iVect;

                // Value types are wrapped in a new Vector3d before formatting. IPoint3d is tested
                // before the final IVector3d cast, and any other type throws
                // NotSupportedException.
                if (value is Vector3DVal)
                    iVect = new Vector3d((Vector3DVal)value);
                else if (value is Point3DVal)
                    iVect = new Vector3d((Point3DVal)value);
                else if (value is IPoint3d)
                    iVect = new Vector3d((IPoint3d)value);
                else
                    iVect = value as IVector3d;

                if (iVect == null)
                    throw new System.NotSupportedException("Invalid type for Vector3d conversion.");

                return
                    Vector3dConverterImpl.ConvertToString(context, culture, iVect);
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return base.GetPropertiesSupported(context);

            // Read-only properties report no sub-properties, so they are shown without expansion
            // rows.
            if (context.PropertyDescriptor.IsReadOnly)
                return false;

            return base.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            UnitAttribute unitAttribute = null;
            if (context != null && context.PropertyDescriptor != null)
            {
                // The edited property's UnitAttribute, if any, is attached to each coordinate row,
                // so every row carries the same unit information as the parent property.
                unitAttribute =
                    context.PropertyDescriptor.Attributes[typeof(UnitAttribute)]
                    as UnitAttribute;
            }
            TypeConverterAttribute typeConverterAttribute =
                new TypeConverterAttribute(typeof(UnitConverter));
            System.Attribute[] converterAttributes =
                unitAttribute != null
                ? new System.Attribute[] { unitAttribute, typeConverterAttribute }
                : new System.Attribute[] { typeConverterAttribute };
            List<PropertyDescriptor> propertyList = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor propDesc in base.GetProperties(context, value, attributes))
            {
                // Length is omitted, X, Y and Z are rebuilt with the converter attributes, and
                // every other property passes through unchanged.
                if (propDesc.Name == "Length")
                    continue;
                if (propDesc.Name == "X" || propDesc.Name == "Y" || propDesc.Name == "Z")
                    propertyList.Add(
                        TypeDescriptor.CreateProperty(
                            propDesc.ComponentType,
                            propDesc,
                            converterAttributes));
                else
                    propertyList.Add(propDesc);
            }
            // The collection is created read-only.
            return new PropertyDescriptorCollection(propertyList.ToArray(), true);
        }
        #endregion
    }
}

/*
 * Exposes one taxon attribute as an editable property of an ITaxon, so property browsers show it
 * in the "Taxon Metadata" category under the attribute's PropertyName, with its declared type
 * converter. TaxonBase.GetProperties creates one of these per ITaxonAttribute instance attribute.
 * Values are not cached: each get or set looks the attribute up again on the component by the
 * attribute's runtime type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework.Business
{
    public class TaxonAttributePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Runtime type of the source attribute, used as the lookup key on each component; the
        /// descriptor keeps no reference to the attribute itself.
        /// </summary>
        private Type _attributeType;
        private Type _attributeDataType;

        public TaxonAttributePropertyDescriptor(ITaxonAttribute taxonAttribute) :
            base(taxonAttribute.PropertyName,
                new Attribute[] {
                    new BrowsableAttribute(true),
                    new CategoryAttribute("Taxon Metadata"),
                    new TypeConverterAttribute(taxonAttribute.PropertyConverterType.AssemblyQualifiedName)
            })
        {
            _attributeType = taxonAttribute.GetType();
            _attributeDataType = taxonAttribute.DataType;
        }


        public override void SetValue(object component, object value)
        {
            // Acts only when the component is an ITaxon holding exactly one instance attribute of
            // that type. Zero or several matches make the set a silent no-op.
            if (component is ITaxon)
            {
                List<IInstanceAttribute> attributes = new List<IInstanceAttribute>((component as ITaxon).GetInstanceAttributes(_attributeType));
                if (attributes.Count == 1 && attributes[0] is ITaxonAttribute)
                {
                    (attributes[0] as ITaxonAttribute).SetData(value);
                }
            }
        }

        /// <summary>
        /// Returns null for a non-taxon component, for no match and for several matches, which
        /// looks the same as a stored null.
        /// </summary>
        public override object GetValue(object component)
        {
            if (component is ITaxon)
            {
                List<IInstanceAttribute> attributes = new List<IInstanceAttribute>((component as ITaxon).GetInstanceAttributes(_attributeType));
                if (attributes.Count == 1 && attributes[0] is ITaxonAttribute)
                {
                    return (attributes[0] as ITaxonAttribute).GetData();
                }
            }
            return null;
        }

        public override Type ComponentType
        {
            get { return typeof(ITaxon); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return _attributeDataType; }
        }

        /// <summary>
        /// There is no reset or serialization support: CanResetValue and ShouldSerializeValue are
        /// false, and ResetValue does nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}

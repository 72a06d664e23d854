/*
 * Shows CrossFlowCollectionAttribute in property grids as a fixed caption that still expands into
 * its properties. Every other conversion goes to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Norsavan.ProductModel
{
    public class CrossFlowCollectionAttributeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowCollectionAttribute)
            {
                return "Cross Flow Collection Attribute";
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}

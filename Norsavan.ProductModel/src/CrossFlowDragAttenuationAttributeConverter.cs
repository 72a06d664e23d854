/*
 * Wraps a cross-flow drag attenuation instance as a model attribute and gives it a string form.
 * When asked for a string, the converter looks up the TypeConverter of the wrapped instance's
 * runtime type and delegates to it, so a wrapped CrossFlowConstantAttenuation displays through
 * CrossFlowConstantAttenuationConverter. Every other conversion falls to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.ProductModel;


namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowDragAttenuationAttributeConverter))]
    public class CrossFlowDragAttenuationAttribute : 
        InstanceAttributeBase<ICrossFlowDragAttenuation>
    {
        public CrossFlowDragAttenuationAttribute() { }
        public CrossFlowDragAttenuationAttribute(ICrossFlowDragAttenuation data) : 
            base(data) { }
    }

    public class CrossFlowDragAttenuationAttributeConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CrossFlowDragAttenuationAttribute)
            {
                ICrossFlowDragAttenuation instance = ((CrossFlowDragAttenuationAttribute)value).Data as ICrossFlowDragAttenuation;
                return TypeDescriptor.GetConverter(instance).ConvertTo(context, culture, instance, destinationType);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

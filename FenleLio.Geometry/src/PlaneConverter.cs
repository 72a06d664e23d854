using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace FenleLio.Geometry
{
	// ********************************************************************
	public class PlaneConverter : ExpandableObjectConverter
	{
        #region ITypeConverter implementation
        /// <summary>
        /// Returns whether this converter can convert an object of the specified type
        /// to the type used by this converter.
        /// </summary>
        /// <param name="context">A type descriptor through which additional context
        /// information can be obtained.</param>
        /// <param name="sourceType">A type that specifies the type to convert from.</param>
        /// <returns>True if this converter can perform the conversion; otherwise false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(string))
				return true;

			return base.CanConvertFrom (context, sourceType);
		}

		/// <summary>
		/// Converts the specified object value to a Plane object.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo object. If a null reference is passed,
        /// the current culture is assumed.</param>
		/// <param name="value">The object value to convert.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertFrom( ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value)
		{
			if(value is string) 
			{
				// Braces, spaces and tabs are stripped only at the two ends. Empty entries are
				// dropped, so "{1, 0, 0, 5 mm}" gives four parts and the fourth keeps its unit
				// text.
				string[] values = ((string) value).Trim(new char[] {'{', '}', ' ', '\t'}).Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				// Exactly four parts are required: three normal components followed by the plane
				// constant.
				if(values.Length != 4)
                    throw new ArgumentException("Plane requires three normals and a dimensional constant");

				try
				{
					// Normal components are parsed with the invariant culture and carry no
					// unit.
					double xvalue = double.Parse(values[0], CultureInfo.InvariantCulture);
					double yvalue = double.Parse(values[1], CultureInfo.InvariantCulture);
					double zvalue = double.Parse(values[2], CultureInfo.InvariantCulture);
					// Only the constant is dimensional. It is turned into an SI length using the
					// unit text in the fourth part.
					double dvalue = FenleLio.Framework.UnitScaleManager.Current.GetSIEquivalent(
						new FenleLio.Framework.UnitAttribute(FenleLio.Framework.BaseDimension.Length), values[3]);

					return new Plane(xvalue, yvalue, zvalue, dvalue);
				}
				catch(Exception exc)
				{
					// Any parse or unit failure is rethrown as one ArgumentException, with the
					// cause kept as the inner exception.
					throw new ArgumentException("Error parsing plane.", exc);
				}
			}

			return base.ConvertFrom (context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(string))
				return true;

			return base.CanConvertTo (context, destinationType);
		}

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IPlane)
            {
                IPlane plane = value as IPlane;
                double scaledValue;
                // The unit is picked from the negated PlaneConstant, and the displayed fourth
                // value is that negated constant scaled into the picked unit.
                FenleLio.Framework.UnitDefinition unitDef = FenleLio.Framework.UnitScaleManager.Current.SelectUnitDefinition(
                    "Length", -plane.PlaneConstant, out scaledValue);

                // The output looks like "{0, 0, 1, 5 mm}". Normal components use the invariant
                // culture and get no unit.
                return string.Format("{{{0}, {1}, {2}, {3} {4}}}",
                    plane.Normal.X.ToString(CultureInfo.InvariantCulture), plane.Normal.Y.ToString(CultureInfo.InvariantCulture), plane.Normal.Z.ToString(CultureInfo.InvariantCulture),
                    scaledValue.ToString(), unitDef.Symbol);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion

		#region overrides
		/// <summary>
		/// Only PlaneConstant is given UnitConverter and the owning property's UnitAttribute, so
		/// the expanded constant shows length units while the other child properties stay
		/// unchanged.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
            FenleLio.Framework.UnitAttribute attr = null;
            // Without a context or property descriptor no UnitAttribute can be found, and the
            // constant gets only the converter.
            if(context != null && context.PropertyDescriptor != null)
                attr = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;

			TypeConverterAttribute typeConverter = new TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter));
            Attribute[] overrideAttrs = attr != null ? new Attribute[] { attr, typeConverter } : new Attribute[] { typeConverter };

			List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor propertyDescriptor in base.GetProperties(context, value, attributes))
			{
				if(propertyDescriptor.Name == "PlaneConstant")
					propertyDescriptors.Add(TypeDescriptor.CreateProperty(propertyDescriptor.ComponentType, propertyDescriptor, overrideAttrs));
				else
					propertyDescriptors.Add(propertyDescriptor);
			}

			// The returned collection is read-only.
			return new PropertyDescriptorCollection(propertyDescriptors.ToArray(), true);
		}
		#endregion
	}
}

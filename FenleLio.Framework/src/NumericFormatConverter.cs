using System;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Resources;

namespace FenleLio.Framework
{
	/// <summary>
	/// A NumericFormatConverter formats numeric values using the standard .ToString attributes described in the FormatStringAttribute.
	/// </summary>
	public class NumericFormatConverter : DoubleConverter
	{
		/// <summary>
		/// Type convertor Convert to
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			string s = string.Empty;

			//Convert for other types
			if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);

			//Look for the FormatString attribute to apply in the attributes of the component
			FormatStringAttribute attribute = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.Attributes[typeof(FormatStringAttribute)] as FormatStringAttribute : null;
			if (attribute != null)
			{
				s = attribute.FormatString;
			}

			//No format specified so just return as is
			if (s == string.Empty)
			{
                return string.Format("{0}", value.ToString());
			}
			
			//Return formatted string
			double d = System.Convert.ToDouble(value);
            return string.Format("{0}",d.ToString(s));
		}
	}
}

using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
	/// <summary>
	/// Converts a property value of type T of a persistable entity to and from text, through the
	/// default converter of T.
	/// </summary>
	public class PersistableTypeConverter<T> : TypeConverter
	{
		private readonly TypeConverter _inner = TypeDescriptor.GetConverter (typeof (T));

		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType)
		{
			// The base converter's own rules are the fallback when the converter of T declines.
			return _inner.CanConvertFrom (context, sourceType) || base.CanConvertFrom (context, sourceType);
		}

		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType)
		{
			return _inner.CanConvertTo (context, destinationType) || base.CanConvertTo (context, destinationType);
		}

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A value that is already a T is returned as it is, without asking the converter of T
			// to accept its own type.
			if (value is T)
			{
				return value;
			}

			return _inner.ConvertFrom (context, culture, value);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return _inner.ConvertTo (context, culture, value, destinationType);
		}

		public override bool IsValid (ITypeDescriptorContext context, object value)
		{
			// Null is not a T here, so its validity is up to the converter of T.
			return value is T || _inner.IsValid (context, value);
		}
	}
}

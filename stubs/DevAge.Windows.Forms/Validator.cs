// A small stand-in for DevAge.ComponentModel.Validator (part of DevAge, used with SourceGrid),
// written from the project's calls: turns a cell value into text and text back into a value of
// the editor's type, through a TypeConverter.
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevAge.ComponentModel.Validator
{
	/// <summary>Checks and converts values of one type.</summary>
	public abstract class ValidatorBase
	{
		private readonly Type _valueType;

		protected ValidatorBase(Type valueType)
		{
			_valueType = valueType ?? typeof(object);
			// Reference types (such as string) may be left empty; value types (such as double)
			// need a value unless AllowNull is set.
			AllowNull = !_valueType.IsValueType;
		}

		/// <summary>The type that edited text is converted to.</summary>
		public Type ValueType { get { return _valueType; } }

		/// <summary>Whether empty text is accepted, giving a null value.</summary>
		public bool AllowNull { get; set; }

		/// <summary>Text shown for a value.</summary>
		public abstract string ValueToDisplayString(object value);

		/// <summary>Converts text to a value of ValueType; false when the text is not valid.</summary>
		public abstract bool TryStringToValue(string text, out object value);
	}

	/// <summary>A validator that converts through a TypeConverter.</summary>
	public class ValidatorTypeConverter : ValidatorBase
	{
		private TypeConverter _typeConverter;

		public ValidatorTypeConverter(Type valueType) : base(valueType)
		{
		}

		/// <summary>The converter used both ways; the type's default converter when not set.</summary>
		public TypeConverter TypeConverter
		{
			get { return _typeConverter ?? TypeDescriptor.GetConverter(ValueType); }
			set { _typeConverter = value; }
		}

		public override string ValueToDisplayString(object value)
		{
			if (value == null)
				return string.Empty;
			if (value is string)
				return (string)value;
			try
			{
				TypeConverter converter = TypeConverter;
				if (converter != null && converter.CanConvertTo(typeof(string)) && ValueType.IsInstanceOfType(value))
					return converter.ConvertToString(null, CultureInfo.CurrentCulture, value);
			}
			catch (Exception)
			{
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		public override bool TryStringToValue(string text, out object value)
		{
			value = null;
			if (string.IsNullOrWhiteSpace(text))
				return AllowNull;
			if (ValueType == typeof(string) || ValueType == typeof(object))
			{
				value = text;
				return true;
			}
			try
			{
				TypeConverter converter = TypeConverter;
				object converted = converter != null && converter.CanConvertFrom(typeof(string))
					? converter.ConvertFromString(null, CultureInfo.CurrentCulture, text.Trim())
					: Convert.ChangeType(text.Trim(), ValueType, CultureInfo.CurrentCulture);
				if (converted != null && !ValueType.IsInstanceOfType(converted))
					converted = Convert.ChangeType(converted, ValueType, CultureInfo.CurrentCulture);
				value = converted;
				return converted != null || AllowNull;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}

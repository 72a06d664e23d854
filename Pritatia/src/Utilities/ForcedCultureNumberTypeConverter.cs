using System;
using System.ComponentModel;
using System.Globalization;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Converts numbers to and from text in one fixed culture, whatever culture the caller passes,
    /// so grid cells show and parse numbers the way the plug-in's other fields do. An optional
    /// format (such as "F3") is used when writing.
    /// </summary>
    public class ForcedCultureNumberTypeConverter : TypeConverter
    {
        private readonly Type numberType;
        private readonly string format;
        private readonly CultureInfo culture;

        public ForcedCultureNumberTypeConverter(Type numberType, CultureInfo culture)
            : this(numberType, null, culture)
        {
        }

        public ForcedCultureNumberTypeConverter(Type numberType, string format, CultureInfo culture)
        {
            if (numberType == null)
                throw new ArgumentNullException(nameof(numberType));
            this.numberType = numberType;
            this.format = format;
            // A null culture means the invariant culture.
            this.culture = culture ?? CultureInfo.InvariantCulture;
        }

        public CultureInfo Culture
        {
            get { return culture; }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == numberType || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// The culture argument is ignored; text is always read in the fixed culture. Bad text or
        /// text out of the type's range throws from Parse, such as "1.5" for an int.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo ignored, object value)
        {
            if (value is string text)
            {
                text = text.Trim();
                if (numberType == typeof(double))
                    return double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture);
                if (numberType == typeof(float))
                    return float.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture);
                if (numberType == typeof(decimal))
                    return decimal.Parse(text, NumberStyles.Number, culture);
                if (numberType == typeof(int))
                    return int.Parse(text, NumberStyles.Integer | NumberStyles.AllowThousands, culture);
                if (numberType == typeof(long))
                    return long.Parse(text, NumberStyles.Integer | NumberStyles.AllowThousands, culture);
                // Number types not listed above go through Convert.ChangeType with the same
                // culture.
                return Convert.ChangeType(text, numberType, culture);
            }
            // Non-string values go to the base converter, with the fixed culture rather than the
            // caller's.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo ignored, object value, Type destinationType)
        {
            // Only IFormattable values are written this way. A null format gives the type's
            // general format; with "F3" in the invariant culture, 2.5 becomes "2.500".
            if (destinationType == typeof(string) && value is IFormattable formattable)
                return formattable.ToString(format, culture);
            if (destinationType == numberType && value != null)
                return Convert.ChangeType(value, numberType, culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

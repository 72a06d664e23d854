using System;
using System.Linq;
using System.Text;
using System.Globalization;


namespace FenleLio.Framework
{
    /// <summary>
    /// Contains a set of types that will parallel the non-culture sensitive everyday operations (e.g. ToString, Parsing ToString, etc.)  The are
    /// called 'Globalization' because they augment the capabilities of the base class library.  Bad name, whatever...
    /// </summary>
    public static class Globalization
    {
        /// <summary>
        /// The value as text for a file: culture-independent (invariant), empty for null.
        /// </summary>
        public static string GetObjectStringForFile(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #region Public properties

        /// <summary>
        /// The list separator from the current culture.
        /// </summary>
        public static String ListSeparator
        {
            get
            {
                // Reads CurrentCulture on every call, so a culture assigned later is picked up
                // without restarting; a null CurrentCulture throws here.
                return CurrentCulture.TextInfo.ListSeparator;
            }
        }

        /// <summary>
        /// The list separator from the invariant culture.
        /// </summary>
        public static String InvariantListSeparator
        {
            get
            {
                // Fixed regardless of CurrentCulture, so text joined with it reads the same on
                // every machine.
                return CultureInfo.InvariantCulture.TextInfo.ListSeparator;
            }

        }
        #endregion

        /// <summary>
        /// The culture that will be used for globalized operations.  This is assumed to be set in high level code.  It first
        /// obtains a reference to the the current culture from the well known instance, then sets it immediatley to permit
        /// further customization.
        /// </summary>
        public static CultureInfo CurrentCulture { get { return _currentCulture; } set { _currentCulture = value; } }

        // Used to insure that we actually create the current culture and assign it to a well-known variable.
        static CultureInfo _currentCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Returns a globalized representation as a string of the byte value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this byte value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this byte value, string format)
        { 
            return value.ToString(format, CurrentCulture);


        }

        /// <summary>
        /// Returns a globalized representation as a string of the byte value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this sbyte value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this sbyte value, string format)
        {
            return value.ToString(format, CurrentCulture);


        }

        /// <summary>
        /// Returns a globalized representation as a string of the short value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this short value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this short value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }
        /// <summary>
        /// Returns a globalized representation as a string of the ushort value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this ushort value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this ushort value, string format)
        {
            return value.ToString(format, CurrentCulture);

        }

        /// <summary>
        /// Returns a globalized representation as a string of the int value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this int value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this int value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the uint value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this uint value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this uint value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the long value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this long value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this long value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the ulong value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this ulong value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this ulong value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the char value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this char value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the float value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this float value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this float value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the double value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this double value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this double value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the bool value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this bool value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the decimal value.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this decimal value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this decimal value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }

       /// <summary>
        /// Returns a round trip representation of the Guid instance, but globalized.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this Guid value)
        {
            // An empty format gives the same "D" form (32 hex digits with hyphens) that
            // Guid.ToString() produces, so RoundTrip can read it back.
            return value.ToString(String.Empty, CurrentCulture);
        }
        /// <summary>
        /// Returns a round trip representation of the Guid instance, but globalized, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A format string to use.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this Guid value, string format)
        {
            return value.ToString(format, CurrentCulture);
        }


        /// <summary>
        /// Returns a globalized representation of the DateTime instance.  This uses the default string formats for
        /// the current culture.  It assumes that the DateTime represented is already globalized.
        /// To specify your own format, use the overload of this method with the 'format' parameter.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this DateTime value)
        {
            return value.ToString(CurrentCulture);
        }

        /// <summary>
        /// Returns a globalized representation, using the given format, of the DateTime instance.  This uses
        /// the current culture.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this DateTime value, string format)
        {
            return value.ToString(format, CurrentCulture);

        }
        /// <summary>
        /// Similar to the CLR ToString() method, but globalized.   Returns the assembly qualified
        /// name of the type instance.  As it does with the roundtrips, the
        /// handling of the roundtrip is symmetrice.  This doesn't specifically mimic the Type.ToString() method,
        /// because that returns the name of the type, not the assembly qualified name of the type.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ToGlobalizedString(this Type value)
        {
            // Uses the assembly-qualified name rather than Type.ToString(), so the type can be
            // resolved again when parsed. This is null for generic parameters and some constructed
            // types.
            return value.AssemblyQualifiedName;
        }

        /// <summary>
        /// Performs ToString operations, but using the globalization extension methods.
        /// </summary>
        /// <param name="value">The value to convert to a globalized string.</param>
        /// <returns>A string representing the value.  Enums return their ToString value.  Throws an ArgumentException
        /// if the value is not one of Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Char, Single, Double,
        /// Boolean, Decimal, Guid, DateTime, Type, String or StringBuilder.</returns>
        public static string ConvertToGlobalizedString(this object value)
        {
            // A null value throws NullReferenceException here, before any type test runs.
            Type t = value.GetType();

            // Enums are tested first and use plain ToString, which gives the member name and is
            // not affected by culture.
            if (t.IsEnum)
                return value.ToString();
            if (t.Equals(typeof(Byte)))
                return ((Byte)value).ToGlobalizedString();
            if (t.Equals(typeof(SByte)))
                return ((SByte)value).ToGlobalizedString();
            if (t.Equals(typeof(Int16)))
                return ((Int16)value).ToGlobalizedString();
            if (t.Equals(typeof(UInt16)))
                return ((UInt16)value).ToGlobalizedString();
            if (t.Equals(typeof(Int32)))
                return ((Int32)value).ToGlobalizedString();
            if (t.Equals(typeof(UInt32)))
                return ((UInt32)value).ToGlobalizedString();
            if (t.Equals(typeof(Int64)))
                return ((Int64)value).ToGlobalizedString();
            if (t.Equals(typeof(UInt64)))
                return ((UInt64)value).ToGlobalizedString();
            if (t.Equals(typeof(Char)))
                return ((Char)value).ToGlobalizedString();
            if (t.Equals(typeof(Single)))
                return ((Single)value).ToGlobalizedString();
            if (t.Equals(typeof(Double)))
                return ((Double)value).ToGlobalizedString();
            if(t.Equals(typeof(Boolean)))
                return ((Boolean)value).ToGlobalizedString();
            if (t.Equals(typeof(Decimal)))
                return ((Decimal)value).ToGlobalizedString();
            if (t.Equals(typeof(Guid)))
                return ((Guid)value).ToGlobalizedString();
            if (t.Equals(typeof(DateTime)))
                return ((DateTime)value).ToGlobalizedString();
            // The exact typeof(Type) test does not match at runtime, because a runtime type is a
            // subclass such as RuntimeType; the IsAssignableFrom test below handles those values.
            if (t.Equals(typeof(Type)))
                return ((Type)value).ToGlobalizedString();
            if (typeof(Type).IsAssignableFrom(t))
                return ((Type)value).ToGlobalizedString();
            // Exact type matches only; a subclass of a listed type, or a nullable or boxed struct
            // not in the list, reaches the ArgumentException.
            if (t.Equals(typeof(String)))
                return (String)value;
            if (t.Equals(typeof(StringBuilder)))
                return ((StringBuilder)value).ToString();
            else
                throw new ArgumentException(String.Format("Cannot convert value of type {0} to a globalized string.", new object[] { value.GetType().Name }), value.GetType().Name);
        }

        /// <summary>
        /// Returns a globalized representation as a string of the value, using the given format.
        /// </summary>
        /// <param name="value">The value to represent as a globalized string.</param>
        /// <param name="format">A numeric format string.</param>
        /// <returns>A globalized string for the value represented by this.</returns>
        public static string ConvertToGlobalizedString(this object value, string format)
        {
            Type t = value.GetType();

            // Enums ignore the format argument and give their name.
            if (t.IsEnum)
                return value.ToString();
            if (t.Equals(typeof(Byte)))
                return ((Byte)value).ToGlobalizedString(format);
            if (t.Equals(typeof(SByte)))
                return ((SByte)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Int16)))
                return ((Int16)value).ToGlobalizedString(format);
            if (t.Equals(typeof(UInt16)))
                return ((UInt16)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Int32)))
                return ((Int32)value).ToGlobalizedString(format);
            if (t.Equals(typeof(UInt32)))
                return ((UInt32)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Int64)))
                return ((Int64)value).ToGlobalizedString(format);
            if (t.Equals(typeof(UInt64)))
                return ((UInt64)value).ToGlobalizedString(format);
            // Char has no formatted ToString, so it is widened to its UInt16 code. For example,
            // 'A' with format "X" gives "41", not "A", which differs from the overload without a
            // format.
            if (t.Equals(typeof(Char)))
                return ((UInt16)(Char)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Single)))
                return ((Single)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Double)))
                return ((Double)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Decimal)))
                return ((Decimal)value).ToGlobalizedString(format);
            if (t.Equals(typeof(Guid)))
                return ((Guid)value).ToGlobalizedString(format);
            if (t.Equals(typeof(DateTime)))
                return ((DateTime)value).ToGlobalizedString(format);
            // Boolean and an exact Type reject a format. A runtime Type subclass skips this check
            // and is formatted without the format below.
            if (t.Equals(typeof(Boolean)) || t.Equals(typeof(Type)))
                throw new ArgumentException(String.Format("Cannot use a format string on type {0}.", new object[] { value.GetType().Name }), value.GetType().Name);
            if (typeof(Type).IsAssignableFrom(t))
                return ((Type)value).ToGlobalizedString();
            // Strings and StringBuilders pass through unchanged, and the format is ignored.
            if (t.Equals(typeof(String)))
                return (String)value;
            if (t.Equals(typeof(StringBuilder)))
                return ((StringBuilder)value).ToString();
            else
                throw new ArgumentException(String.Format("Cannot convert value of type {0} to a roundtrip string.", new object[] { value.GetType().Name }), value.GetType().Name);
        }
        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out byte value)
        {
            // NumberStyles.Integer allows surrounding white space and a leading sign, but not
            // thousands separators. For example, "1,000" fails.
            return byte.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out byte value)
        {
            return byte.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out sbyte value)
        {
            return sbyte.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out sbyte value)
        {
            return sbyte.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out short value)
        {
            return short.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out short value)
        {
            return short.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out ushort value)
        {
            return ushort.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out ushort value)
        {
            return ushort.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        ///  Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Int32 value)
        {
            return Int32.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out Int32 value)
        {
            return Int32.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        ///  Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out uint value)
        {
            return uint.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out uint value)
        {
            return uint.TryParse(s, style, CurrentCulture, out value);
        }
        /// <summary>
        ///  Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Int64 value)
        {
            return Int64.TryParse(s, NumberStyles.Integer, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out Int64 value)
        {
            return Int64.TryParse(s, style, CurrentCulture, out value);
        }

       /// <summary>
       /// Parses a globalized string
       /// </summary>
       /// <param name="s"></param>
       /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out ulong value)
        {
            // Unlike the other integer overloads, this default leaves out AllowLeadingSign, so
            // "+5" fails here while int accepts it.
            return ulong.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out ulong value)
        {
            return ulong.TryParse(s, style, CurrentCulture, out value);
        }

       /// <summary>
        /// Parses a globalized string
       /// </summary>
       /// <param name="s"></param>
       /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out char value)
        {
            // Culture plays no part. The string must be exactly one character, and null or ""
            // fails.
            return char.TryParse(s, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Single value)
        {
            // Allows thousands separators and exponents from CurrentCulture, but no currency
            // symbols and no parentheses for negatives. In a culture that uses a comma as the
            // decimal separator, "1.5" is read as thousands grouping and gives 15.
            return Single.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out Single value)
        {
            return Single.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Double value)
        {
            return Double.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out Double value)
        {
            return Double.TryParse(s, style, CurrentCulture, out value);
        }

       /// <summary>
        /// Parses a globalized string.
       /// </summary>
       /// <param name="s"></param>
       /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out bool value)
        {
            // Culture plays no part. Only "True" or "False" in any letter case, with optional
            // surrounding white space, are accepted.
            return bool.TryParse(s, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out decimal value)
        {
            // NumberStyles.Number also allows a trailing sign, which the float and double defaults
            // do not.
            return Decimal.TryParse(s, NumberStyles.Number, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, NumberStyles style, out decimal value)
        {
            return Decimal.TryParse(s, style, CurrentCulture, out value);
        }

        /// <summary>
        /// Parses a globalized string.  This overload doesn't take NumberStyles
        /// because those styles don't readily apply to Guids.  If you need more
        /// complex parsing, use .NET Guid parsing directly.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Guid value)
        {
            // Guids and Types are handed to RoundTrip, so the accepted text is set by that parser,
            // not by CurrentCulture.
            return RoundTrip.TryParseRoundTrip(s, out value);
        }
        /// <summary>
        /// Parses a globalized string.  This overload doesn't take NumberStyles
        /// because those styles don't readily apply to dates.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out DateTime value)
        {
            // With DateTimeStyles.None, a string without an offset gives Kind Unspecified.
            return DateTime.TryParse(s, CurrentCulture, DateTimeStyles.None, out value);
        }

        /// <summary>
        /// Parses a globalized string.  This overload uses DateTimeStyles instead of NumberStyles
        /// because it doesn't make sense to parse dates with leading/trailing white space or
        /// leading/trailing signs.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, DateTimeStyles style, out DateTime value)
        {
            return DateTime.TryParse(s, CurrentCulture, style, out value);
        }

        /// <summary>
        /// Parses a string generated by ToGlobalizedString for a Type, using the round trip parser.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalized(this String s, out Type value)
        {
            return RoundTrip.TryParseRoundTrip(s, out value);
        }

        /// <summary>
        /// Given a string, will attempt to parse the string as if it were a ToGlobalizedString
        /// of the type T.  See TryParseGlobalizedString(string, Type, out object) for details.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean TryParseGlobalizedString<T>(string s, out T value)
        {
            // On failure, value is default(T) rather than the object the untyped parse produced.
            object o;
            bool ok=TryParseGlobalizedString(s, typeof(T), out o);
            if (!ok)
            {
                value = default(T);
                return ok;
            }
            else
            {
                // This cast throws if T is a nullable type, because the untyped parse rejects
                // Nullable<> with ArgumentException.
                value = (T)o;
                return ok;
            }
        }

        /// <summary>
        /// Parses s as the given type. Returns false for null s or text that does not parse; throws
        /// ArgumentException for an unsupported type. For a string, s is returned as is and the
        /// result is always true.
        /// </summary>
        public static Boolean TryParseGlobalizedString(string s, Type valType, out object value)
        {
            value = null;
            if (s == null)
                return false;

            // Enums are parsed with the round trip parser.
            if (valType.IsEnum)
                return RoundTrip.TryParseRoundTripString(s, valType, out value);

            // Each branch stores its parsed value even when parsing fails, so on failure value
            // holds that type's default (0, Guid.Empty, and so on), not null.
            bool x;
            if (valType.Equals(typeof(Byte)))
            {
                Byte b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(SByte)))
            {
                SByte b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Int16)))
            {
                Int16 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(UInt16)))
            {
                UInt16 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Int32)))
            {
                Int32 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(UInt32)))
            {
                UInt32 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Int64)))
            {
                Int64 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(UInt64)))
            {
                UInt64 b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Char)))
            {
                Char b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Single)))
            {
                Single b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Double)))
            {
                Double b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Boolean)))
            {
                Boolean b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Decimal)))
            {
                Decimal b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(Guid)))
            {
                Guid b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(DateTime)))
            {
                DateTime b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else if (valType.Equals(typeof(String)))
            {
                value = s;
                x = true;
            }
            else if (typeof(Type).IsAssignableFrom(valType))
            {
                Type b;
                x = s.TryParseGlobalized(out b);
                value = b;
            }
            else
                throw new ArgumentException(String.Format("Cannot parse value of type {0}.", new object[] { valType.Name }), valType.Name);

            return x;
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Byte value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this SByte value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Int16 value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this UInt16 value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this int value)
        {
            return value.ToGlobalizedString();
        }
        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this UInt32 value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Int64 value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this UInt64 value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Char value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Single value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Double value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Boolean value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Decimal value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Guid value)
        {
            return value.ToGlobalizedString();
        }
        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this DateTime value)
        {
            return value.ToGlobalizedString();
        }

        /// <summary>
        /// This is for symmetricity; mimics the standard library.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToStringGlobalized(this Type value)
        {
            return value.ToGlobalizedString();
        }
            }
}

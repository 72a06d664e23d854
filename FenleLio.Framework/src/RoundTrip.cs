/*
 * Converts values to culture-invariant strings and parses them back to the same value. It covers
 * the integer types, char, float, double, bool, decimal, Guid, DateTime, Type, enums, strings,
 * nullables and arrays, plus types implementing ISimpleRoundTrip or IImmutableRoundTrip. The typed
 * extension methods do the per-type work. ConvertToRoundTripString and
 * TryParseRoundTripString(string, Type, out object) check the runtime type in a fixed order and
 * forward to those methods. Arrays go through private generic helpers reached by reflection, which
 * join elements with the character held in _splitChars and double that character inside an element
 * so the parser can split them apart again. CanRoundTrip reports, without converting anything,
 * whether a type falls into one of these cases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using  FenleLio.Framework;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace FenleLio.Framework
{
    /// <summary>
    /// This class provides a convention for converting value types to and from string
    /// representations without losing any precision. For simple types (all the number
    /// types, Guid, DateTime, decimal, etc.) it is usually unnecessary to provide special
    /// handling, but if a type implements the ISimpleRoundTrip or IImmutableRoundTrip
    /// interfaces, these methods will recognize that and call the appropriate methods.
    /// Known limitations:
    /// 
    /// ISimpleRoundTrip objects must have a default (parameterless) constructor. If a
    /// constructor is available for the object it will be called. This makes it possible
    /// to make it possible to make the parameterless constructor internal so that other
    /// mechanisms (including ISimpleRoundTrip) must be used to create instances of the
    /// type, and this is justified in the case where the design intention is that the
    /// objects are immutable, and intended to be explicitly constructed. In such a case
    /// the type may implement IImmutableRoundTrip, which will cause the StringConstructor
    /// to be used for reconstructing instances. Note that obfuscators may well damage
    /// these constructors as they will not be explicitly referenced, so use caution when
    /// obfuscating in such a case.
    /// </summary>
    public static class RoundTrip
    {
        #region ToRoundTripString extensions

        public static string ToRoundTripString(this byte value)
        {
            // Each integer overload formats with the invariant culture, so the output has no group
            // separators and uses '-' for negatives, matching what the TryParseRoundTrip overloads
            // accept.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this sbyte value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this short value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this ushort value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this ulong value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this char value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this float value)
        {
            // The "R" format produces enough digits for float.TryParse to give back the same bits.
            // Very small or large values come out in exponent form, such as 1E-05, which
            // NumberStyles.Float in the matching parser accepts.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this bool value)
        {
            // Produces "True" or "False"; bool.TryParse in the parser reads either, ignoring case.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this decimal value)
        {
            // Decimal formatting keeps the scale, so 1.50m becomes "1.50" and parses back as 1.50m
            // rather than 1.5m.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this Guid value)
        {
            // Format "B" wraps the 32 hex digits and hyphens in braces; the Guid string
            // constructor used by the parser accepts that form.
            return value.ToString("B");
        }

        public static string ToRoundTripString(this DateTime value)
        {
            // Format "O" writes an ISO 8601 string with seven fractional-second digits and the
            // offset or 'Z' that reflects Kind. Parsing with DateTimeStyles.RoundtripKind restores
            // both the ticks and the Kind.
            return value.ToString("O", CultureInfo.InvariantCulture);
        }

        public static string ToRoundTripString(this Type value)
        {
            // The assembly-qualified name lets the parser find the type in its assembly, not only
            // in the calling one.
            return value.AssemblyQualifiedName;
        }

        public static string ToRoundTripString<T>(this Nullable<T> value)
            where T : struct
        {
            // A missing value becomes the empty string, and the Nullable parsers turn an empty
            // string back into a null value. The inner value goes through the dynamic
            // ConvertToRoundTripString, since T is only known to be a struct.
            if (value.HasValue)
                return ConvertToRoundTripString(value.Value);
            else
                return string.Empty;
        }

        /// <summary>
        /// Joins the elements with the separator. Each element is first escaped by doubling any
        /// separator it contains, so {"a|b", "c"} gives "a||b|c".
        /// TryParseRoundTripString&lt;T&gt;(string, out T[]) undoes this.
        /// </summary>
        public static string ToRoundTripString<T>(this T[] values)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            // Counts emitted elements so the separator goes only between elements, never before
            // the first.
            int index = 0;
            foreach (T o in values)
            {
                string toAppend = o.ConvertToRoundTripString();
                // Escapes the separator character by doubling it, which the parser recognises
                // before splitting.
                toAppend = toAppend.Replace(string.Format("{0}", _splitChars[0]), string.Format("{0}{0}", _splitChars[0]));
                if (0 == index)
                {
                    sb.AppendFormat("{0}", toAppend);
                }
                else
                {
                    sb.AppendFormat("{0}{1}", _splitChars[0], toAppend);
                }
                ++index;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reached only by name from the array branch of ConvertToRoundTripString, so its name and
        /// single object parameter must stay in step with that lookup. The cast to T[] holds
        /// because the caller passes the array's own element type.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        private static string ReflectionToRoundTripString<T>(object values)
        {
            return ToRoundTripString((T[])values);
        }
        /// <summary>
        /// Serializes a value whose type is only known at runtime. The branch order matters: enums
        /// come first because their runtime type is the enum itself, not the underlying integer.
        /// Because ISimpleRoundTrip is tested before IImmutableRoundTrip, a type implementing both
        /// uses its ISimpleRoundTrip form. Any type not covered throws ArgumentException instead of
        /// returning a string.
        /// </summary>
        public static string ConvertToRoundTripString(this object value)
        { // Dynamic version of the extension methods
            // Null maps to the empty string. A boxed Nullable<T> without a value arrives here as
            // null, so it also becomes empty.
            if ((null == value))
            {
                return string.Empty;
            }

            Type valType = value.GetType();
            if (valType.IsEnum)
            {
                // Enum.ToString gives the member name, or a comma-separated list for combined
                // flags, which Enum.Parse in the parser reads back.
                return value.ToString();
            }
            else if (valType.Equals(typeof(byte)))
            {
                return ((byte)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(sbyte)))
            {
                return ((sbyte)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(short)))
            {
                return ((short)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(ushort)))
            {
                return ((ushort)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(int)))
            {
                return ((int)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(uint)))
            {
                return ((uint)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(long)))
            {
                return ((long)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(ulong)))
            {
                return ((ulong)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(char)))
            {
                return ((char)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(float)))
            {
                return ((float)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(double)))
            {
                return ((double)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(bool)))
            {
                return ((bool)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(decimal)))
            {
                return ((decimal)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(Guid)))
            {
                return ((Guid)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(DateTime)))
            {
                return ((DateTime)value).ToRoundTripString();
            }
            else if (valType.Equals(typeof(Type)))
            {
                return ((Type)value).ToRoundTripString();
            }
            else if (typeof(Type).IsAssignableFrom(valType))
            {
                return ((Type)value).ToRoundTripString();
            }
            else if (value is ISimpleRoundTrip)
            {
                return ((ISimpleRoundTrip)value).ToSimpleRoundTripString();
            }
            else if (value is IImmutableRoundTrip)
            {
                return ((IImmutableRoundTrip)value).ToSimpleRoundTripString();
            }
            else if (valType.Equals(typeof(string)))
            {
                // Strings pass through unchanged; the parser's string branch also returns its
                // input as is.
                return value as string;
            }
            else if (valType.Equals(typeof(StringBuilder)))
            {
                return ((StringBuilder)value).ToString();
            }
            else if (valType.IsArray)
            {
                Type roundTypeElement = valType.GetElementType();
                // Builds ReflectionToRoundTripString for the runtime element type, so an array
                // seen only as object still reaches the typed array overload. The lookup needs
                // non-public static binding and exactly one object parameter.
                string rtsVal = (string)typeof(RoundTrip).GetMethod("ReflectionToRoundTripString", BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(object) }, null).MakeGenericMethod(new Type[] { roundTypeElement }).Invoke(null, new object[] { value });
                return rtsVal;
            }
            else
            {
                throw new ArgumentException(string.Format("Cannot convert value of type {0} to a roundtrip string.", value.GetType().Name));
            }
        }

        #endregion ToRoundTripString extensions

        #region ExTryParse extensions
        /// <summary>
        /// Unsigned overloads allow only surrounding whitespace and no sign, so " 7 " parses but
        /// "+7" and "-0" fail. The signed overloads add NumberStyles.Integer, which also accepts a
        /// leading sign.
        /// </summary>
        public static bool TryParseRoundTrip(this string s, out byte value)
        {
            return byte.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out sbyte value)
        {
            return sbyte.TryParse(s, NumberStyles.Integer | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out short value)
        {
            return short.TryParse(s, NumberStyles.Integer | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out ushort value)
        {
            return ushort.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out int value)
        {
            return int.TryParse(s, NumberStyles.Integer | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out uint value)
        {
            return uint.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out long value)
        {
            return long.TryParse(s, NumberStyles.Integer | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out ulong value)
        {
            return ulong.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out char value)
        {
            // Succeeds only for a string of exactly one character; surrounding whitespace makes it
            // fail.
            return char.TryParse(s, out value);
        }

        public static bool TryParseRoundTrip(this string s, out float value)
        {
            // NumberStyles.Float accepts whitespace, a sign, a decimal point and an exponent, but
            // not thousands separators, which the "R" output never contains.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        }

        public static bool TryParseRoundTrip(this string s, out bool value)
        {
            return bool.TryParse(s, out value);

        }

        public static bool TryParseRoundTrip(this string s, out decimal value)
        {
            // NumberStyles.Number accepts a sign, decimal point and thousands separators but no
            // exponent, which matches the invariant decimal output.
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParseRoundTrip(this string s, out Guid value)
        {
            try
            {
                // Null, empty and whitespace input return false without constructing a Guid, so
                // the usual input failures avoid an exception.
                if (String.IsNullOrWhiteSpace(s))
                {
                    value = Guid.Empty;
                    return false;
                }
                // The Guid string constructor throws on a malformed string; the catch turns that
                // into false with Guid.Empty.
                value = new Guid(s);
            }
            catch
            {
                value = Guid.Empty;
                return false;
            }
            return true;
        }

        public static bool TryParseRoundTrip(this string s, out DateTime value)
        {
            // RoundtripKind keeps the Kind written by the "O" format: a trailing 'Z' gives Utc, an
            // offset gives Local and no suffix gives Unspecified.
            return DateTime.TryParse(s,
                CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind,
                out value);
        }

        public static bool TryParseRoundTrip(this string s, out Type value)
        {
            // An empty name returns false early; the resolution steps below need a non-empty name.
            if (String.IsNullOrEmpty(s))
            {
                value = null;
                return false;
            }
            try
            {
                // The first attempt uses plain name resolution, searching the calling assembly and
                // core library when the name has no assembly part. It is case-sensitive and
                // returns null instead of throwing.
                value = Type.GetType(s, false, false);
            }
            catch
            {
                value = null;
            }
            if (null == value)
            {
                try
                {
                    // The second attempt supplies an assembly resolver. A name referring to
                    // mscorlib is redirected to System.Private.CoreLib. Otherwise an already
                    // loaded assembly with the same full name is used, and Assembly.Load is the
                    // last resort. Any exception from loading leaves value null.
                    value = Type.GetType(s, (an) =>
                    {
                        if (string.Compare(an.Name, "mscorlib", true) == 0)
                            return Assembly.Load("System.Private.CoreLib");
                        foreach (Assembly domainAssm in AppDomain.CurrentDomain.GetAssemblies())
                            if (domainAssm.GetName().FullName == an.FullName)
                                return domainAssm;
                        return Assembly.Load(an);
                    }, null, false, false);
                }
                catch
                {
                    value = null;
                }
            }
            return (null != value);
        }

        /// <summary>
        /// Parses s into value; value is kept as it was when s does not parse.
        /// </summary>
        public static bool TryParseRoundTrip<T>(this string s, ref T value)
        {
            // Delegates to the dynamic parser, so T can be any type that method handles, including
            // arrays and nullables. The cast cannot fail because the parser builds a value of
            // typeof(T).
            if (!TryParseRoundTripString(s, typeof(T), out object parsed))
                return false;
            value = (T)parsed;
            return true;
        }

        #endregion ExTryParse extensions

        #region TryParseRoundTripString methods

        /// <summary>
        /// On failure value is default(T), so callers must check the result; a zero or null value
        /// does not by itself mean the input was absent.
        /// </summary>
        public static bool TryParseRoundTripString<T>(string s, out T value)
        {
            bool result = TryParseRoundTripString(s, typeof(T), out object objValue);
            if (!result)
            {
                value = default(T);
                return result;
            }
            value = (T)objValue;
            return result;
        }

        /// <summary>
        /// Reverses the array overload of ToRoundTripString. Each doubled separator is first
        /// replaced by the escape character \x1b, the string is split on the single separators
        /// left, and \x1b is turned back into one separator in each piece. For "a||b|c" this gives
        /// "a\x1bb" and "c", then "a|b" and "c".
        /// </summary>
        public static bool TryParseRoundTripString<T>(string toParse, out T[] values)
        {
            bool fReturn = true;
            List<T> parsed = new List<T>();
            string[] strVal = toParse.Replace(_splitChars[0].ToString() + _splitChars[0].ToString(), "\x1b").Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);
            foreach (string val in strVal)
            {
                T entry = default(T);
                // The && skips parsing once an element has failed: later pieces are still added to
                // the list but stay default(T). The method then returns false with an array of the
                // same length.
                fReturn = fReturn && TryParseRoundTripString<T>(val.Replace("\x1b", _splitChars[0].ToString()), out entry);
                parsed.Add(entry);
            }
            values = parsed.ToArray();
            return fReturn;
        }

        /// <summary>
        /// Found by name and signature from the array branch of the dynamic parser. The out
        /// parameter is matched there with MakeByRefType, and its value comes back through the
        /// invoke argument array.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        private static bool ReflectionTryParseRoundTripString<T>(string toParse, out object values)
        {
            T[] convtedValues;
            bool fReturn = TryParseRoundTripString<T>(toParse, out convtedValues);
            values = convtedValues;
            return fReturn;
        }

        /// <summary>
        /// A null string returns false and an empty string returns true, both with no value. Any
        /// other string is parsed as T and wrapped, even when parsing failed, in which case the
        /// wrapped value is default(T).
        /// </summary>
        public static bool TryParseRoundTripString<T>(string s, out Nullable<T> value)
                  where T : struct
        {
            if (String.IsNullOrEmpty(s))
            {
                value = new Nullable<T>();
                return (null != s);
            }
            T raw;
            bool fReturn = TryParseRoundTripString<T>(s, out raw);
            value = new Nullable<T>(raw);
            return fReturn;
        }

        /// <summary>
        /// Parses s as valType when the type is only known at runtime. It checks the same kinds of
        /// type as ConvertToRoundTripString, with ISimpleRoundTrip also before IImmutableRoundTrip.
        /// Null input returns false. Unknown types, and IImmutableRoundTrip types without a string
        /// constructor, throw instead of returning false.
        /// </summary>
        public static bool TryParseRoundTripString(string s, Type valType, out object value) // Dynamic version of parse method
        {
            value = null;
            if (null == s)
            {
                return false;
            }
            if (valType.IsGenericType && valType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // For a nullable type the empty string means no value and counts as success; any
                // other string is parsed as the underlying type.
                if (s.Equals(String.Empty))
                {
                    value = null;
                    return true;
                }
                else if (valType.IsGenericTypeDefinition)
                {
                    throw new ArgumentException(String.Format("Cannot parse nullable value without an underlying type."));
                }
                return TryParseRoundTripString(s, Nullable.GetUnderlyingType(valType), out value);
            }

            bool fReturn;
            if (valType.IsEnum)
            {
                try // First try the "static" way that works if unobfuscated
                {
                    // Enum.Parse accepts member names (case-sensitive), comma-separated flag names
                    // and plain numeric strings, and throws on anything else.
                    value = Enum.Parse(valType, s);
                    fReturn = true;
                }
                catch // Try a more "dynamic" way that allows us to handle obfuscated enums if possible
                {
                    // On a failed parse value becomes the enum's zero value, built by a
                    // parameterless constructor if one exists or by Activator. The result is
                    // false, so value is never left null for an enum.
                    ConstructorInfo ci = valType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                    if (null != ci)
                    {
                        value = ci.Invoke(null);
                    }
                    else
                    {
                        value = Activator.CreateInstance(valType, true);
                    }
                    fReturn = false;
                }
            }
            else if (valType.Equals(typeof(byte)))
            {
                fReturn = s.TryParseRoundTrip(out byte val);
                value = val;
            }
            else if (valType.Equals(typeof(sbyte)))
            {
                fReturn = s.TryParseRoundTrip(out sbyte val);
                value = val;
            }
            else if (valType.Equals(typeof(short)))
            {
                fReturn = s.TryParseRoundTrip(out short val);
                value = val;
            }
            else if (valType.Equals(typeof(ushort)))
            {
                fReturn = s.TryParseRoundTrip(out ushort val);
                value = val;
            }
            else if (valType.Equals(typeof(int)))
            {
                fReturn = s.TryParseRoundTrip(out int val);
                value = val;
            }
            else if (valType.Equals(typeof(uint)))
            {
                fReturn = s.TryParseRoundTrip(out uint val);
                value = val;
            }
            else if (valType.Equals(typeof(long)))
            {
                fReturn = s.TryParseRoundTrip(out long val);
                value = val;
            }
            else if (valType.Equals(typeof(ulong)))
            {
                fReturn = s.TryParseRoundTrip(out ulong val);
                value = val;
            }
            else if (valType.Equals(typeof(char)))
            {
                fReturn = s.TryParseRoundTrip(out char val);
                value = val;
            }
            else if (valType.Equals(typeof(float)))
            {
                fReturn = s.TryParseRoundTrip(out float val);
                value = val;
            }
            else if (valType.Equals(typeof(double)))
            {
                fReturn = s.TryParseRoundTrip(out double val);
                value = val;
            }
            else if (valType.Equals(typeof(bool)))
            {
                fReturn = s.TryParseRoundTrip(out bool val);
                value = val;
            }
            else if (valType.Equals(typeof(decimal)))
            {
                fReturn = s.TryParseRoundTrip(out decimal val);
                value = val;
            }
            else if (valType.Equals(typeof(Guid)))
            {
                fReturn = s.TryParseRoundTrip(out Guid val);
                value = val;
            }
            else if (valType.Equals(typeof(DateTime)))
            {
                fReturn = s.TryParseRoundTrip(out DateTime val);
                value = val;
            }
            else if (valType.Equals(typeof(string)))
            {
                // Any string, including an empty one, is accepted unchanged.
                value = s;
                fReturn = true;
            }
            else if (typeof(Type).IsAssignableFrom(valType))
            {
                fReturn = s.TryParseRoundTrip(out Type val);
                value = val;
            }
            else if (valType.IsArray)
            {
                Type roundTypeElement = valType.GetElementType();
                // The lookup must name the second parameter as a by-ref object so it matches the
                // out parameter of ReflectionTryParseRoundTripString. The result is then bound to
                // the runtime element type.
                MethodInfo gm = typeof(RoundTrip).GetMethod("ReflectionTryParseRoundTripString", BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(string), typeof(object).MakeByRefType() }, null);
                gm = gm.MakeGenericMethod(new Type[] { roundTypeElement });
                // Invoke writes the out argument back into this array, so the parsed array is read
                // from index 1 afterwards.
                object[] toInvoke = new object[] { s, null };
                fReturn = (bool)gm.Invoke(null, toInvoke);
                if (fReturn)
                {
                    // The array is copied out only on success; after a failure value stays null
                    // even though some elements were parsed.
                    value = toInvoke[1];
                }
            }
            else if (typeof(ISimpleRoundTrip).IsAssignableFrom(valType))
            {
                // CreateDefaultInstance reports through its result whether it could build an
                // instance of valType to parse into. When it cannot, false is returned and value
                // is left as that call set it.
                if (SerializationHelper.CreateDefaultInstance<object>(out value, valType))
                {
                    // The instance fills itself from the string; on failure the half-filled
                    // instance is dropped so callers get null with false.
                    fReturn = ((ISimpleRoundTrip)value).TryParseSimpleRoundTripString(s);
                    if (!fReturn)
                        value = null;
                }
                else
                { fReturn = false; }
            }
            else if (typeof(IImmutableRoundTrip).IsAssignableFrom(valType))
            {
                ConstructorInfo parser = GetStringConstructor(valType);
                if (null != parser)
                {
                    // The string constructor does the parsing, so success is always reported here.
                    // A constructor that throws makes Invoke throw a TargetInvocationException
                    // instead of returning false.
                    value = parser.Invoke(new object[] { s });
                    fReturn = true;
                }
                else
                {
                    throw new System.InvalidOperationException("The object implementing IImmutableRoundTrip (" + valType.FullName + ") must have a constructor taking a string as an argument.");
                }
            }
            else
            {
                throw new ArgumentException(String.Format("Cannot parse value of type {0}.", valType.Name), nameof(valType));
            }
            return fReturn;
        }
        #endregion TryParseRoundTripString methods

        #region Extensions for backward compatibility with "ToStringRoundTrip" and without static
        /// <summary>
        /// Each overload in this region forwards to the matching ToRoundTripString overload and
        /// returns the same string.
        /// </summary>
        public static string ToStringRoundTrip(this byte value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this sbyte value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this short value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this ushort value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this int value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this uint value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this long value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this ulong value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this char value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this float value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this double value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this bool value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this decimal value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this Guid value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this DateTime value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip(this Type value) { return value.ToRoundTripString(); }
        public static string ToStringRoundTrip<T>(this Nullable<T> value) where T : struct { return value.ToRoundTripString<T>(); }
        #endregion

        /// <summary>
        /// Mirrors the dynamic parser's type checks without converting anything. Only one level of
        /// array is unwrapped, so int[] gives true but int[][] gives false. ISimpleRoundTrip types
        /// qualify only if a default instance can be created, and IImmutableRoundTrip types only
        /// with a string constructor, matching what parsing needs.
        /// </summary>
        public static bool CanRoundTrip(Type theType) // Dynamic version of convenient extension method.
        {
            if (theType.IsArray)
            {
                theType = theType.GetElementType();
            }
            if (theType.Equals(typeof(byte))) { return true; }
            if (theType.Equals(typeof(sbyte))) { return true; }
            if (theType.Equals(typeof(short))) { return true; }
            if (theType.Equals(typeof(ushort))) { return true; }
            if (theType.Equals(typeof(int))) { return true; }
            if (theType.Equals(typeof(uint))) { return true; }
            if (theType.Equals(typeof(long))) { return true; }
            if (theType.Equals(typeof(ulong))) { return true; }
            if (theType.Equals(typeof(char))) { return true; }
            if (theType.Equals(typeof(float))) { return true; }
            if (theType.Equals(typeof(double))) { return true; }
            if (theType.Equals(typeof(bool))) { return true; }
            if (theType.Equals(typeof(decimal))) { return true; }
            if (theType.Equals(typeof(Guid))) { return true; }
            if (theType.Equals(typeof(DateTime))) { return true; }
            if (theType.IsEnum) { return true; }
            if (theType.Equals(typeof(string))) { return true; }
            if (typeof(Type).IsAssignableFrom(theType)) { return true; }
            if (typeof(ISimpleRoundTrip).IsAssignableFrom(theType))
            {
                if (SerializationHelper.CanCreateDefaultInstance(theType))
                    return true;
            }
            if (typeof(IImmutableRoundTrip).IsAssignableFrom(theType))
            {
                if (null != GetStringConstructor(theType))
                    return true;
            }
            // Only a closed nullable such as int? is checked, by testing its underlying type; the
            // open Nullable<> definition returns false.
            if (theType.IsGenericType && !theType.IsGenericTypeDefinition && theType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return CanRoundTrip(Nullable.GetUnderlyingType(theType));
            }
            return false;
        }

        /// <summary>
        /// Separator for array elements. The array overload of ToRoundTripString and
        /// TryParseRoundTripString&lt;T&gt;(string, out T[]) escape and unescape only element 0,
        /// while Split uses the whole array.
        /// </summary>
        private static readonly char[] _splitChars = new char[] { '|' };

        /// <summary>
        /// Finds a public or non-public instance constructor taking a single string, or returns
        /// null. Both CanRoundTrip and the IImmutableRoundTrip parse branch rely on that null
        /// result.
        /// </summary>
        private static ConstructorInfo GetStringConstructor(Type theType)
        {
            return theType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
        }

    }
}

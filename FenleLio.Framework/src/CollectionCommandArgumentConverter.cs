/*
 * Converts between a comma-separated, brace-wrapped string and a collection property's value,
 * using the element type's own converter for each item. ConvertFrom strips the outer braces,
 * splits the rest with ParseInput, converts each token and adds it to a fresh list of the
 * property's current runtime type when one can be created, or to an ArrayList otherwise. ConvertTo
 * does the reverse, joining each element's string form into "{a, b}". Double elements go through a
 * UnitConverter marked as being inside a collection, and on the way in they carry the property's
 * UnitAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;



namespace FenleLio.Framework
{
    /// <summary>
    /// Summary description for CollectionCommandArgumentConverter.
    /// </summary>
    public class CollectionCommandArgumentConverter : TypeConverter
    {
        #region CanConvertFrom

        /// <summary>
        /// Strings are accepted on top of whatever the base converter allows.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        #endregion

        #region CanConvertTo

        /// <summary>
        /// Strings are produced on top of whatever the base converter allows.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        #endregion

        #region ConvertFrom

        public override object ConvertFrom
            (
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value
            )
        {
            if (value is string)
            {
                string text = (value as string).Trim();
                UnitAttribute unit = null;
                Type convertToType = null;
                // Without a property descriptor there is no way to find the element type or the
                // target collection, so the base converter handles the value.
                if ((context == null) || (context.PropertyDescriptor == null))
                {
                    return base.ConvertFrom(context, culture, value);
                }
                unit = (context.PropertyDescriptor.Attributes[typeof(UnitAttribute)]) as UnitAttribute;
                // A property without a UnitAttribute gets a default one, so the element descriptor
                // built below always has a unit attribute to carry.
                if (unit == null)
                {
                    unit = new UnitAttribute();
                }
                // Unwrap context
                ITypeDescriptorContext context2 = context;
                // If we're being surfaced from an argument collection, the context
                // will be the correct collection type.  Otherwise, we need to figure out
                // what it is based on the property descriptor
                if ((context as ArgumentTypeDescriptorContext) != null)
                {
                    // In an argument context the descriptor's property type is used directly as
                    // the element type.
                    convertToType = context.PropertyDescriptor.PropertyType;
                }
                else
                {
                    // Get the collection type so that we can infer the contained type
                    var typename = context.PropertyDescriptor.PropertyType.AssemblyQualifiedName;
                    // The element type is cut from the generic argument in the assembly-qualified
                    // name, e.g. a List of Double gives "System.Double, mscorlib, ..." between the
                    // double brackets.
                    int startIndex = typename.IndexOf("[[") + 2;
                    int endIndex = typename.IndexOf("]]", startIndex);
                    convertToType = Type.GetType(typename.Substring(startIndex, endIndex - startIndex));
                    // Create a CustomTypeDescriptorContext with a property descriptor describing
                    // a single element (not a collection)
                    PropertyDescriptor descriptor = new ItemPropertyDescriptor(context.PropertyDescriptor.GetValue(context.Instance), 0, new Attribute[]{unit});
                    // Element converters then see a descriptor for item 0 of the current
                    // collection instead of the whole collection.
                    context2 = new CustomTypeDescriptorContext(context, null, null, descriptor);
                }
                // now get converter for the contained type
                TypeConverter typeConverter = TypeDescriptor.GetConverter(convertToType);
                if (typeConverter is DoubleConverter)
                {
                    // The unit-aware converter is flagged as within a collection for each element.
                    typeConverter = new UnitConverter();
                    (typeConverter as UnitConverter).IsWithinCollection = true;
                }
                text = text.Trim();
                int braceCount = 0;
                // Scans from the first '{' and tracks nesting depth to find its matching '}'; e.g.
                // "{1, {2,3}}" stops at the last character and leaves "1, {2,3}".
                int startOffset = text.IndexOf('{');
                // If no matching '}' is found, ccurl stays at the end, so the text runs from after
                // '{' to the end.
                int ccurl = text.Length;
                if (startOffset >= 0)
                {
                    for (int i = startOffset; i < text.Length; i++)
                    {
                        if (text[i] == '{') braceCount++;
                        if (text[i] == '}') braceCount--;
                        if (braceCount == 0)
                        {
                            ccurl = i;
                            break;
                        }
                    }
                    text = text.Substring(startOffset+1, ccurl - startOffset - 1);
                }
                string[] values = ParseInput(text, culture);
                // create an ArrayList for assignment
                IList list = null;
                if (context != null)
                {
                    object o = context.PropertyDescriptor.GetValue(context.Instance);
                    if (o != null)
                    {
                        object newInstance = null;
                        // The result list is a new instance of the existing value's runtime type,
                        // so the property keeps its own collection class.
                        if (SerializationHelper.CreateDefaultInstance<object>(out newInstance, o.GetType()))
                        {
                            list = newInstance as IList;
                        }
                    }
                }
                if (list == null)
                {
                    // If there is no current value, or no instance could be made, elements go into
                    // an ArrayList.
                    list = new ArrayList();
                }
                // Parse each value
                foreach (string v in values)
                {
                    object convertedValue = typeConverter.ConvertFromString(context2, culture, v);
                    // Tokens that convert to null are dropped, so the list can be shorter than the
                    // token array.
                    if (convertedValue != null)
                    {
                        list.Add(convertedValue);
                    }
                }
                return list;
               }
            return base.ConvertFrom(context, culture, value);
       }

        #endregion

        #region ConvertTo

        public override object ConvertTo
            (
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType
            )
        {
            if ((destinationType == typeof(string)) && (value is IEnumerable))
            {
                TypeConverter converter = null;
                IEnumerable list = value as IEnumerable;
                StringBuilder result = new StringBuilder("");

                foreach (object o in list)
                {
                    // Each element gets its own converter, so mixed element types each keep their
                    // own string form.
                    converter = TypeDescriptor.GetConverter(o);
                    if (converter is DoubleConverter)
                    {
                        converter = new UnitConverter();
                        (converter as UnitConverter).IsWithinCollection = true;
                    }
                    result.AppendFormat
                        (
                        "{0}{1}",
                        converter.ConvertToString(context, culture, o),
                        ", "
                        );
                }
                int n = result.Length;
                if (n != 0)
                {
                    // The trailing ", " becomes the closing brace; e.g. elements 1 and 2 give "1,
                    // 2, " then "1, 2}" and after the insert below "{1, 2}".
                    result.Replace(", ", "}", result.Length - 2, 2);
                }
                else
                {
                    // An empty collection yields "{}".
                    result.Append("}");
                }
                result.Insert(0, "{");
                return result.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion

        #region CreateInstance

        public override object CreateInstance
            (
            ITypeDescriptorContext context,
            IDictionary propertyValues
            )
        {
            // The overrides from here down pass straight to the TypeConverter base behaviour.
            return base.CreateInstance(context, propertyValues);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return base.GetCreateInstanceSupported(context);
        }

        #endregion

        #region GetProperties

        public override PropertyDescriptorCollection GetProperties
            (
            ITypeDescriptorContext context,
            object value,
            Attribute[] attributes
            )
        {
            return base.GetProperties(context, value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return base.GetPropertiesSupported(context);
        }

        #endregion

        #region IsValid

        public override bool IsValid
            (
            ITypeDescriptorContext context,
            object value
            )
        {
            return base.IsValid(context, value);
        }

        #endregion

        /// <summary>
        /// Splits collection text into element tokens without splitting inside nested braces or
        /// escaped quotes, so "{3,4}" stays one token.
        /// </summary>
        public static string[] ParseInput
            (
            String input,
            IFormatProvider formatProvider
            )
        {
            if (formatProvider == null)
            {
                formatProvider = Globalization.CurrentCulture;
            }

            List<string> result = new List<string>();

            // Regex for strings using commas containing strings using commas, single
            Regex regex = new Regex(
                        "([^\\{\\}\\\\\"',]*\\s*\\w+)|" +
                        "(\\\\\"[^\\\\\"]+\\\\\")|" +
                        @"(\{[^\{\}]+\}\s*\w*[\.\w*]*)|" +
                        "(\\\\\"[^\\\\\"]+$)|" +
                        @"(\{[^\{\}]+$)");
            // The regex alternatives match, in order: a plain token ending in a word character, a
            // backslash-escaped quoted string, a brace group with an optional word or dotted
            // suffix, and an escaped quote or brace left open to the end of input. Tokens are kept
            // as matched, e.g. "1, 2 m, {3,4}" yields "1", " 2 m" and "{3,4}" with the leading
            // space kept; commas between matches are skipped.
            Match m = regex.Match(input);
            while (m.Success)
            {
                result.Add(m.ToString());
                m = m.NextMatch();
            }
            return result.ToArray();
        }
    }
}

namespace FenleLio.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using FenleLio.Framework;
    using FenleLio.Math;

    /// <summary>
    /// A type converter for converting IAxis2Placement implementation instances to and from other (basic) types.
    /// </summary>
    public partial class Axis2PlacementConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether or not this class can convert from an instance of the specified type to an instance of IAxis2Placement.
        /// </summary>
        /// <returns>True if the conversion is possible, false otherwise.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (typeof(string) == sourceType)
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to type of IAxis2Placement using the specified context and culture information.
        /// </summary>
        /// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being called from. This may be null, so you should always check.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <param name="value">The object that will be converted.</param>
        /// <returns>An instance of IAxis2Placement that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only strings are parsed here; any other source type goes to the base converter.
            if (value is string)
            {
                // The text is expected as "{origin,{x,y,z},{x,y,z}}"; the first and last
                // characters are dropped unchecked, on the assumption that they are the outer
                // braces.
                var str = new StringBuilder((value as string).Trim());
                str.Remove(0, 1);
                str.Remove(str.Length - 1, 1);
                // The capturing group makes Regex.Split keep each "{...}" group as its own
                // element, with the text between groups as separate elements.
                var splitter = new Regex(@"(\{[^\}]*\})");

                // For "{1,2,3},{4,5,6},{7,8,9}" the result is ["", "{1,2,3}", ",", "{4,5,6}", ",",
                // "{7,8,9}", ""]; the odd indices hold the groups and the even indices hold the
                // separators.
                var components = splitter.Split(str.ToString());
                // Five elements are needed to reach the y-axis group at index 5; an input with
                // fewer groups is rejected before any indexing.
                if (components.Length < 5)
                {
                    throw new ArgumentException("String could not be parsed into an origin point, and x- and y-axes vectors");
                }

                // Index 0 is the text before the first brace group, which is empty when the string
                // opens with a brace.
                int i = 1;

                string originStr = components[i++];
                // If the origin text carries more than the brace group before its comma, that
                // extra text is appended here without its final character, which is taken to be
                // the separating comma.
                if (components[i] != ",")
                {
                    int indexEnd = components[i].Length;
                    originStr += components[i].Substring(0, indexEnd - 1);
                }

                var origin = Vector3dConverterImpl.ConvertFromString(context, culture, originStr);
                // Skips the separator between the origin and the x-axis.
                i++;

                var xAxis = Vector3dConverterImpl.ConvertFromString(context, culture, components[i++]);
                // Skips the separator between the x-axis and the y-axis.
                i++;

                var yAxis = Vector3dConverterImpl.ConvertFromString(context, culture, components[i++]);

                // The origin goes through the same vector parser and is then rebuilt as a point;
                // both axes are passed through as vectors without normalising them.
                return new Axis2Placement(new Point3DVal(origin.X, origin.Y, origin.Z), xAxis.Value, yAxis.Value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified destination type using the specified context and arguments.
        /// </summary>
        /// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being called from. This may be null, so you should always check.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <param name="value">The object that will be converted.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object of the specified type that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                // A null value is passed to the base converter rather than formatted.
                return base.ConvertTo(context, culture, value, destinationType);
            }

            if (typeof(string) == destinationType)
            {
                var axis = value as IAxis2Placement;
                if (axis == null)
                {
                    throw new NotSupportedException("Invalid type for Vector3d conversion.");
                }

                // The output uses the same "{origin,{x},{y}}" shape that ConvertFrom reads; "R"
                // keeps the axis doubles round-trippable.
                return string.Format(
                    "{{{0},{{{1},{2},{3}}},{{{4},{5},{6}}}}}",
                    TypeDescriptor.GetConverter(axis.Origin, true).ConvertTo(context, Globalization.CurrentCulture, axis.Origin, typeof(string)),
                    axis.XAxis.X.ToString("R", Globalization.CurrentCulture),
                    axis.XAxis.Y.ToString("R", Globalization.CurrentCulture),
                    axis.XAxis.Z.ToString("R", Globalization.CurrentCulture),
                    axis.YAxis.X.ToString("R", Globalization.CurrentCulture),
                    axis.YAxis.Y.ToString("R", Globalization.CurrentCulture),
                    axis.YAxis.Z.ToString("R", Globalization.CurrentCulture));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Overrides our behavior to ensure that read-only properties are not converted.
        /// </summary>
        /// <param name="context">The context in which this call is taking place.</param>
        /// <returns>True is properties are supported, false otherwise.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            if (context != null && context.PropertyDescriptor.IsReadOnly)
            {
                return false;
            }

            return base.GetPropertiesSupported(context);
        }
    }
}

/*
 * Converts Extent3d values to and from text for property grids, and exposes their Min and Max
 * corners as expandable sub-properties. ConvertTo writes the two corners as brace-delimited
 * triples. When the described property carries a UnitAttribute, the values are converted out of SI
 * and followed by a unit symbol. ConvertFrom splits such text into two triples and hands each to
 * Vector3dConverterImpl.ConvertFromString, which parses the numbers and converts them back to SI.
 * GetProperties gives the corner descriptors Point3dConverter and, when present, the parent's unit
 * attribute with its read-only state, so each corner formats the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using ConversionTypedef = FenleLio.Framework.UnitDefinition;

namespace FenleLio.Geometry
{
	/// <summary>
	/// A concrete <see cref="ExpandableObjectConverter"/> specific for 
	/// the Extent3d class.
	/// </summary>
	public class Extent3dConverter : ExpandableObjectConverter
	{
        /// <summary>
        /// Determines whether or not this type can be converted from a string.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that 
        /// describes the context of this converter.</param>
        /// <param name="sourceType">A <see cref="Type"/> that represents the 
        /// source type.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepting strings here is what makes the string branch of ConvertFrom reachable;
            // other source types are left to the base converter.
            if (typeof(string) == sourceType)
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string strVal = value as string;

                // Remove any whitespace.
                StringBuilder sb = new StringBuilder(strVal.Length);
                // Only spaces and tabs are removed, so a unit symbol ends up glued to the last
                // number and is recovered below by splitting on the closing brace.
                foreach (char chr in strVal)
                {
                    if ((chr != ' ') & (chr != '\t'))
                        sb.Append(chr);
                }

                // After whitespace removal the two triples must meet as "},{", and any other count
                // of that token fails. Example: "{1,2,3},{4,5,6} m" becomes "{1,2,3},{4,5,6}m" and
                // splits into "{1,2,3" and "4,5,6}m".
                string[] strVals = sb.ToString().Split(new string[] { "},{" }, StringSplitOptions.None);
                if (strVals.Length != 2)
                    throw new NotSupportedException("Expecting two vector lists");

                // Splitting the second half on '}' separates its numbers from a trailing unit.
                // "4,5,6}m" gives ["4,5,6", "m"], while the unit-less form "4,5,6}}" gives only
                // ["4,5,6"] because empty entries are dropped.
                string[] pt2 = strVals[1].Split(new char[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
                string units = string.Empty;
                // The unit is re-attached after a space because ConvertFromString takes everything
                // after the first space in the third value as the unit name.
                if (pt2.Length == 2)
                    units = " " + pt2[1];

                // Both triples get the same unit and are parsed with the invariant culture,
                // matching the invariant text ConvertTo writes. The first half "{1,2,3" plus " m"
                // still parses, because ConvertFromString strips the braces.
                return new Extent3d(new Point3DVal(Vector3dConverterImpl.ConvertFromString(context, CultureInfo.InvariantCulture, strVals[0] + units).Value),
                    new Point3DVal(Vector3dConverterImpl.ConvertFromString(context, CultureInfo.InvariantCulture, pt2[0] + units).Value));
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value goes straight to the base converter.
            if (null == value)
                return base.ConvertTo(context, culture, value, destinationType);

            if (destinationType == typeof(System.String))
            {
                Extent3d extents = value as Extent3d;
                if (null != extents)
                {
                    double minX = extents.Min.X;
                    double minY = extents.Min.Y;
                    double minZ = extents.Min.Z;

                    double maxX = extents.Max.X;
                    double maxY = extents.Max.Y;
                    double maxZ = extents.Max.Z;

                    // Unit conversion happens only when a context is supplied and its property
                    // carries a UnitAttribute; otherwise the stored values are written by the
                    // fallback format below.
                    if (context != null)
                    {
                        FenleLio.Framework.UnitScaleManager manager = FenleLio.Framework.UnitScaleManager.Current;

                        FenleLio.Framework.UnitAttribute unitAttr = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;
                        if (null != unitAttr)
                        {
                            if (null == extents)
                                throw new NotSupportedException("Invalid type for Extents3d conversion.");

                            // The unit is chosen from the longer of the two corners, each taken as
                            // a vector from the origin, so both corners share one unit and one
                            // symbol. Example: Min (0,0,0) and Max (3,4,0) give a length of 5.
                            double len = (new Vector3DVal(extents.Min)).Length;
                            if (((new Vector3DVal(extents.Max)).Length > len))
                            {
                                len = (new Vector3DVal(extents.Max)).Length;
                            }

                            string defaultFormatString = manager.DefaultFormatString;

                            double len1;
                            ConversionTypedef conv1 = manager.SelectUnitDefinition(unitAttr.DimensionName, len, out len1);

                            // Each coordinate is converted out of SI with the selected definition
                            // before it is formatted.
                            minX = conv1.ConvertFromSI(minX);
                            minY = conv1.ConvertFromSI(minY);
                            minZ = conv1.ConvertFromSI(minZ);

                            maxX = conv1.ConvertFromSI(maxX);
                            maxY = conv1.ConvertFromSI(maxY);
                            maxZ = conv1.ConvertFromSI(maxZ);

                            // Writes "{minX,minY,minZ},{maxX,maxY,maxZ} symbol" with the manager's
                            // default format string, which is the shape ConvertFrom splits on
                            // "},{".
                            return string.Format("{{{0},{1},{2}}},{{{3},{4},{5}}} {6}",
                                minX.ToString(defaultFormatString, CultureInfo.InvariantCulture),
                                minY.ToString(defaultFormatString, CultureInfo.InvariantCulture),
                                minZ.ToString(defaultFormatString, CultureInfo.InvariantCulture),

                                maxX.ToString(defaultFormatString, CultureInfo.InvariantCulture),
                                maxY.ToString(defaultFormatString, CultureInfo.InvariantCulture),
                                maxZ.ToString(defaultFormatString, CultureInfo.InvariantCulture),
                                conv1.Symbol);
                        }
                    }
                    // Without units the text gets an extra outer pair of braces,
                    // "{{minX,minY,minZ},{maxX,maxY,maxZ}}", with invariant numbers. ConvertFrom
                    // still accepts it because the braces are stripped during parsing.
                    return string.Format("{{{{{0},{1},{2}}},{{{3},{4},{5}}}}}",
                        minX.ToString(CultureInfo.InvariantCulture),
                        minY.ToString(CultureInfo.InvariantCulture),
                        minZ.ToString(CultureInfo.InvariantCulture),
                        maxX.ToString(CultureInfo.InvariantCulture),
                        maxY.ToString(CultureInfo.InvariantCulture),
                        maxZ.ToString(CultureInfo.InvariantCulture));
                }
            }

            // Non-string destinations, and values that are not Extent3d, fall through to the base
            // converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Describe subproperties.
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            FenleLio.Framework.UnitAttribute unitAttr = null;
            bool isReadOnly = false;
            // The unit attribute and the read-only flag come from the property that holds the
            // extent, when the context describes one.
            if (context != null && context.PropertyDescriptor != null)
            {
                unitAttr = context.PropertyDescriptor.Attributes[typeof(FenleLio.Framework.UnitAttribute)] as FenleLio.Framework.UnitAttribute;
                isReadOnly = context.PropertyDescriptor.IsReadOnly;
            }

            ReadOnlyAttribute readOnAttr = new ReadOnlyAttribute(isReadOnly);
            TypeConverterAttribute typeConverter = new TypeConverterAttribute(typeof(Point3dConverter));
            // The read-only and unit attributes are passed down only when the parent has a
            // UnitAttribute; otherwise the corners get just Point3dConverter.
            Attribute[] newAttrs = (null != unitAttr) ?
                new Attribute[] { readOnAttr, unitAttr, typeConverter } :
                new Attribute[] { typeConverter };

            List<PropertyDescriptor> new_props = new List<PropertyDescriptor>();
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
            // Only the descriptors named Max and Min are replaced with copies carrying the new
            // attributes; every other property is kept as the base converter returned it.
            foreach (PropertyDescriptor pd in properties)
            {
                if ((pd.Name == "Max") | (pd.Name == "Min"))
                    new_props.Add(TypeDescriptor.CreateProperty(pd.ComponentType, pd, newAttrs));
                else
                    new_props.Add(pd);
            }
            // The returned collection is created read-only.
            return new PropertyDescriptorCollection(new_props.ToArray(), true);
        }
    }
}

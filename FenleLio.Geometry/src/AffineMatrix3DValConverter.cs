using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using FenleLio.Utilities;
using FenleLio.Framework;
using FenleLio.Geometry;
using FrameworkGlobalization = FenleLio.Framework.Globalization;

namespace FenleLio.Geometry
{
  /// <summary>
  /// Converter to allow for parsing/display of an Axis2Placement
  /// </summary>
  public class AffineMatrix3DValConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Gives hint about the conversion ability of the converter for the particular type it handles.
    /// </summary>
    /// <param name="context">
    /// Provides information about the current usage context of a TypeConverter.
    /// </param>
    /// <param name="sourceType">Type being converted from.</param>
    /// <returns>True for string and Axis2Placement.</returns>
    /// <seealso cref="http://msdn2.microsoft.com/en-us/library/system.componentmodel.typeconverter.canconvertfrom.aspx"/>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if ((typeof(string) == sourceType) || typeof(Axis2Placement) == sourceType)
        return true;
      return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Converts a supplied string or Axis2Placement into an AffineMatrix3DVal.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        // The input must be wrapped in one outer pair of braces; the first and last characters are
        // taken off unchecked, so a string shorter than two characters throws.
        StringBuilder parseHelper = new StringBuilder((value as string).Trim());
        parseHelper.Remove(0, 1);
        parseHelper.Remove(parseHelper.Length - 1, 1);

        // The capturing group makes Split keep each {...} group as its own entry, alongside the
        // text between groups.
        System.Text.RegularExpressions.Regex expr = new System.Text.RegularExpressions.Regex(@"(\{[^\}]*\})");
        string[] coordLists = expr.Split(parseHelper.ToString());
        //we need four additional elements to that split - the center is actually
        //three segments itself.  Additionally, the splitting generates a valid
        //string at the start of the list,  so we need five entries total.
        if (coordLists.Length < 5)
          throw new ArgumentException("String could not be parsed into an origin point, and x- and y-axes vectors");

        //The first two positions are non-coordinate strings
        int index = 1;
        string s = coordLists[index++];
        // When the origin text runs on past its braces, for example with a unit, the extra text is
        // joined onto the origin and its final comma is dropped.
        if (coordLists[index] != ",")
        {
          int len = coordLists[index].Length;
          s += coordLists[index].Substring(0, len - 1);
        }
        IVector3d Origin = Vector3dConverterImpl.ConvertFromString(context, culture, s);
        // Each index++ on its own skips the comma entry that separates two groups.
        index++;
        IVector3d xAxis = Vector3dConverterImpl.ConvertFromString(context, culture, coordLists[index++]);
        index++;
        IVector3d yAxis = Vector3dConverterImpl.ConvertFromString(context, culture, coordLists[index++]);

        // The string gives origin, x-axis, y-axis, and the constructor takes them as x-axis,
        // y-axis, origin.
        return new AffineMatrix3DVal(xAxis.Value, yAxis.Value, new Point3DVal(Origin.Value));
      }
      if (value is Axis2Placement)
      {
        return (value as Axis2Placement).Value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Gives hint about the type for which this converter is designed.
    /// </summary>
    /// <param name="context">
    /// Provides information about the current usage context of a TypeConverter.
    /// </param>
    /// <param name="destinationType">Type to be converted into</param>
    /// <returns>True for String and Axis2Placement types.</returns>
    /// <seealso cref="http://msdn2.microsoft.com/en-us/library/system.componentmodel.typeconverter.canconvertto.aspx"/>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if ((typeof(string) == destinationType) || (typeof(Axis2Placement) == destinationType))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// A string representation of the property.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (typeof(Axis2Placement) == destinationType)
      {
        return new Axis2Placement((AffineMatrix3DVal)value);
      }

      if (typeof(string) == destinationType)
      {
        IAxis2Placement pAxis = value as IAxis2Placement;
        if (null == pAxis)
          throw new NotSupportedException("Invalid type for Vector3d conversion.");
        // The axes use the "R" format so that a later parse gives back the same doubles; '{{' and
        // '}}' are literal braces.
        return string.Format("{{{0},{{{1},{2},{3}}},{{{4},{5},{6}}}}}",
          TypeDescriptor.GetConverter(pAxis.Origin, true).ConvertTo(context, FrameworkGlobalization.CurrentCulture, pAxis.Origin, typeof(string)),
          //Get the string representation of each axis coordinate directly.
          pAxis.XAxis.X.ToString("R", FrameworkGlobalization.CurrentCulture),
          pAxis.XAxis.Y.ToString("R", FrameworkGlobalization.CurrentCulture),
          pAxis.XAxis.Z.ToString("R", FrameworkGlobalization.CurrentCulture),
          pAxis.YAxis.X.ToString("R", FrameworkGlobalization.CurrentCulture),
          pAxis.YAxis.Y.ToString("R", FrameworkGlobalization.CurrentCulture),
          pAxis.YAxis.Z.ToString("R", FrameworkGlobalization.CurrentCulture));
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

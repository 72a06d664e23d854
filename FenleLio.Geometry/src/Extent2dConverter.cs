using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Geometry
{
  /// <summary>
  /// Converter to allow for display/parsing of an Extent2d
  /// </summary>
  public class Extent2dConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Determines whether this converter can convert an object of the specified type to the type of this converter, using the specified context.
    /// </summary>
    /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
    /// <param name="sourceType">A System.Type that represents the type you wish to convert from.</param>
    /// <returns>
    ///     true if this converter can perform the conversion; otherwise, false.
    /// </returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (typeof(string) == sourceType)
        return true;
      return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Converts the specified value object to the type of this converter, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context. </param>
    /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The System.Object to convert.</param>
    /// <returns>
    /// An System.Object that represents the converted value.
    /// </returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        string s = value as string;
        StringBuilder cleaned = new StringBuilder(s.Length);
        foreach (char c in s)
        {
          // Spaces and tabs are removed everywhere, so "},{" can be split on the same way whatever
          // the spacing.
          if ((' ' != c) && ('\t' != c))
            cleaned.Append(c);
        }
        string[] pluralHelper = cleaned.ToString().Split(new[] { "},{" }, StringSplitOptions.None);
        if (pluralHelper.Length != 2)
          throw new NotSupportedException("Expecting two vector lists");
        // With a unit present, the second half is "x,y}unit", which splits into the coordinates
        // and the unit symbol.
        string[] unitPortion = pluralHelper[1].Split(new[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
        string postPend = string.Empty;
        // The unit is added to both halves, so Min and Max are read in the same unit.
        if (unitPortion.Length == 2)
          postPend = " " + unitPortion[1];

        Vector2d Min = Vector2dConverterImpl.ConvertFromString(context, CultureInfo.InvariantCulture, pluralHelper[0] + postPend);
        Vector2d Max = Vector2dConverterImpl.ConvertFromString(context, CultureInfo.InvariantCulture, unitPortion[0] + postPend);
        return new Extent2d(new Point2DVal(Min.X, Min.Y), new Point2DVal(Max.X, Max.Y));
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Converts the specified value object to the specified type using the specified context and culture information.
    /// </summary>
    /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context. </param>
    /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The System.Object to convert.</param>
    /// <param name="destinationType">The System.Type to convert the value parameter to.</param>
    /// <returns>
    /// An System.Object that represents the converted value.
    /// </returns>
    /// <exception cref="T:System.NotSupportedException">
    /// If the conversion cannot be performed.
    ///             </exception>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (null == value)
        return base.ConvertTo(context, culture, value, destinationType);

      if (destinationType == typeof(string))
      {
        // Only a property marked with UnitAttribute gets scaled text; anything else falls to the
        // base converter.
        UnitScaleManager units = UnitScaleManager.Current;

        if (null != context && null != context.PropertyDescriptor)
        {
          UnitAttribute unitAttrib = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
          if (null != unitAttrib)
          {
            Extent2d vector = value as Extent2d;
            if (null == vector)
              throw new NotSupportedException("Invalid type for Extents2d conversion.");
            Vector2DVal unscaled = new Vector2DVal(vector.Min);
            double length = unscaled.Length;
            unscaled = new Vector2DVal(vector.Max);
            // The unit is chosen from the longer of the two corners, so both are shown on one
            // scale that fits the larger.
            if (unscaled.Length > length)
            {
              unscaled = new Vector2DVal(vector.Max);
              length = unscaled.Length;
            }

            string formattingString = units.DefaultFormatString;
            UnitDefinition scale = units.SelectUnitDefinition(unitAttrib.DimensionName, length, out double unused);
            double x = scale.ConvertFromSI(vector.Min.X);
            double y = scale.ConvertFromSI(vector.Min.Y);
            double x2 = scale.ConvertFromSI(vector.Max.X);
            double y2 = scale.ConvertFromSI(vector.Max.Y);

            return string.Format("{{{0},{1}}},{{{2},{3}}} {4}", x.ToString(formattingString, CultureInfo.InvariantCulture),
              y.ToString(formattingString, CultureInfo.InvariantCulture),
              x2.ToString(formattingString, CultureInfo.InvariantCulture),
              y2.ToString(formattingString, CultureInfo.InvariantCulture),
              scale.Symbol);
          }
        }
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Returns a collection of properties for the type of value specified by the value parameter, using the specified context and attributes.
    /// </summary>
    /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context. </param>
    /// <param name="value">An System.Object that specifies the type of value to get the properties for.</param>
    /// <param name="attributes">An array of type System.Attribute that is used as a filter. </param>
    /// <returns>
    /// A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type, or null if there are no properties.
    /// </returns>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      UnitAttribute? unitAttrib = null;
      bool unitsIsReadOnly = false;
      if (null != context && null != context.PropertyDescriptor)
      {
        unitAttrib = context.PropertyDescriptor.Attributes[typeof(UnitAttribute)] as UnitAttribute;
        unitsIsReadOnly = context.PropertyDescriptor.IsReadOnly;
      }
      ReadOnlyAttribute isReadOnly = new ReadOnlyAttribute(unitsIsReadOnly);
      TypeConverterAttribute myPoint3dConverter = new TypeConverterAttribute(typeof(Point3dConverter));
      // Without a unit attribute, Min and Max get only the point converter, and the read-only flag
      // of the parent is not passed on.
      Attribute[] rwUnitAttrib = (null != unitAttrib)
        ? new Attribute[] { isReadOnly, unitAttrib, myPoint3dConverter }
        : new Attribute[] { myPoint3dConverter };

      List<PropertyDescriptor> newProperties = new List<PropertyDescriptor>();
      foreach (PropertyDescriptor d in base.GetProperties(context, value, attributes))
      {
        if (d.Name == "Max" || d.Name == "Min")
        {
          newProperties.Add(TypeDescriptor.CreateProperty(d.ComponentType, d,
            rwUnitAttrib));
        }
        else
        {
          newProperties.Add(d);
        }
      }
      // The second argument makes the collection read-only.
      return new PropertyDescriptorCollection(newProperties.ToArray(), true);
    }
  }//class
}

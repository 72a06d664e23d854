using System;
using System.ComponentModel;
using System.Collections.Generic;
namespace FenleLio.Framework
{
    /// <summary>
    /// General converter for measurement units.
    /// </summary>
    public class UnitConverter : DoubleConverter
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is within a collection.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is within a collection; otherwise, <c>false</c>.
        /// </value>
        public bool IsWithinCollection
        {
            get
            {
                return _isWithinCollection;
            }
            set
            {
                _isWithinCollection = value;
            }
        }
        private bool _isWithinCollection;

        /// <summary>
        /// Gets or sets the current unit in association with the current property descriptor.
        /// </summary>
        /// <value>The current key into UnitScaleManager's unitDefinitions.</value>
        public string CurrentUnitDefinitionKey
        {
            get { return _currentUnitDefinitionKey; }
            set { _currentUnitDefinitionKey = value; }
        }
        private string _currentUnitDefinitionKey = string.Empty;

        /// <summary>
        /// Converts the specified value to a double based on associated unit attribute and current unit definition.
        /// </summary>
        /// <param name="value">A string representation of the value (include unit symbol if other than 'default').</param>
        /// <param name="attribute">The UnitAttribute associated with the property descriptor.</param>
        /// <param name="currentUnitDefinitionKey">The 'explicit' unit to use when converting or 'string.Empty' if the 'default' is to be used.</param>
        /// <remarks>Two dimensional collections are not supported (<em>e.g.</em>, A -> B -> C) other than by the explicit receiver definitions.</remarks>
        public static double ConvertFrom(string value, UnitAttribute attribute, ref string currentUnitDefinitionKey)
        {
            if (attribute != null)
            {
                UnitScaleManager unitScaleManager = UnitScaleManager.Current;
                string systemName = unitScaleManager.DefaultSystemName;
                string[] fullUnit = value.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                double dimensionValue = System.Convert.ToDouble(fullUnit[0]);
                string symbol = fullUnit.Length > 1 ? fullUnit[1] : string.Empty;
                // With no symbol typed, the last used unit key is reused, so a plain number is
                // read in the unit shown before.
                if (string.IsNullOrEmpty(symbol) && !string.IsNullOrEmpty(currentUnitDefinitionKey))
                {
                    symbol = currentUnitDefinitionKey;
                }
                if (symbol.Length > 0)
                {
                    // A "system.symbol" key replaces the default system; a bare symbol keeps the
                    // default system.
                    fullUnit = symbol.Split(new char[] { '.' });
                    if (fullUnit.Length > 1)
                    {
                        systemName = fullUnit[0];
                        symbol = fullUnit[1];
                    }
                }
                if (attribute != null)
                {
                    // The ref key is always stored qualified as "system.symbol", so the next call
                    // can split it again.
                    currentUnitDefinitionKey = string.Format("{0}.{1}", systemName, symbol);
                }
                // Return the default value with unit conversion, if possible.
                return unitScaleManager.GetSIEquivalent(attribute.DimensionName, systemName, symbol, dimensionValue);
            }
            double d;
            // With no attribute the text is parsed as a plain number in the current culture, and
            // invalid text becomes 0 instead of an error.
            if (double.TryParse(value,  out d))
            {
                return d;
            }
            return 0d;
        }

        /// <summary>
        /// Converts the specified string (<em>e.g.</em>, <c>"3.2 in"</c>) to its SI value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns>The SI value of the supplied <paramref name="value" />, which is expected to be a string.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if ((context != null) && (value is string))
            {
                UnitAttribute unitAttribute = null;
                AttributeCollection attributes = null;
                // Collections are represented as a list of long strings.
                if (context.Instance is IList<string> && context.Instance is object[])
                {
                    // Display options require information that is not passed in the context.Instance, so we must get the
                    // attributes through a different route. This is expensive, but there really isn't any better way.
                    // It's only done when displaying entries in a collection browser.
                    string propertyName = context.PropertyDescriptor.Name;
                    // This reads the attributes from the first element of the object array; an
                    // IList<string> that is not object[] uses the property descriptor instead.
                    attributes = TypeDescriptor.GetProperties((context.Instance as object[])[0], null, true)[propertyName].Attributes;
                }
                else
                {
                    attributes = context.PropertyDescriptor.Attributes;
                }

                unitAttribute = attributes[typeof(UnitAttribute)] as UnitAttribute;
                try
                {
                    // The static overload updates this converter's stored unit key, so the unit
                    // used for parsing is shared with later calls on the same instance.
                    return UnitConverter.ConvertFrom((string)value, unitAttribute, ref _currentUnitDefinitionKey);
                }
                catch (Exception)
                {
                    // On any failure, trimmed text that is not empty falls back to the plain
                    // DoubleConverter; empty text reaches the same base call after the catch.
                    if (value is string)
                    {
                        value = ((string)value).Trim();
                    }
                    if (!string.IsNullOrEmpty((string)value))
                    {
                        return base.ConvertFrom(context, culture, value);
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }


        /// <summary>
        /// Converts the specified SI value to a string (<em>e.g.</em>, <c>"3.2 in"</c>).
        /// </summary>
        /// <param name="siValue">Default unit value to be converted.</param>
        /// <param name="attribute">
        /// The <see cref="UnitAttribute" /> indicating the dimension.
        /// </param>
        /// <param name="currentUnitDefinitionKey"> </param>
        /// <returns>A string representation of the <paramref name="siValue" />.</returns>
        public static string ConvertTo(double siValue, UnitAttribute attribute, ref string currentUnitDefinitionKey)
        {
            if (attribute != null)
            {
                double value;
                // The display unit is chosen from the magnitude, and the shown value is already
                // converted into that unit.
                UnitDefinition preferredUnitDefinition = UnitScaleManager.Current.SelectUnitDefinition(attribute.DimensionName, siValue, out value);
                // Only the bare symbol is stored here, while ConvertFrom stores "system.symbol"; a
                // bare symbol is later read with the default system.
                currentUnitDefinitionKey = preferredUnitDefinition.Symbol;
                return string.Format("{0} {1}", value.ToString(UnitScaleManager.Current.DefaultFormatString), preferredUnitDefinition.Symbol);
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts the specified value to the destination type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>The specified value converted to the destination type.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="destinationType" /> is null.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// A conversion cannot be performed to the indicated <paramref name="destinationType" />.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            UnitAttribute unitAttribute = null;
            if (context != null && destinationType == typeof(string))
            {
                string propertyName = context.PropertyDescriptor.Name;
                AttributeCollection attributes;
                // Display options require information that is not passed in the context.Instance, so we must get the
                // attributes through a different route. This is expensive, but there really isn't any better way.
                // It's only done when displaying entries in a collection browser.
                if (context.Instance is Array)
                {
                    // Unlike ConvertFrom this tests for Array and passes false as the third
                    // argument; an array that is not object[] makes the cast null.
                    attributes = TypeDescriptor.GetProperties((context.Instance as object[])[0], null, false)[propertyName].Attributes;
                }
                else
                {
                    attributes = context.PropertyDescriptor.Attributes;
                }
                unitAttribute = attributes[typeof(UnitAttribute)] as UnitAttribute;

                if (unitAttribute != null)
                {
                    return UnitConverter.ConvertTo(System.Convert.ToDouble(value), unitAttribute, ref _currentUnitDefinitionKey);
                }
           }
            return base.ConvertTo(context, culture, value, destinationType);

        }
    }
}

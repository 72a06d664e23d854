using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The units entry points under the names the forms and commands call them. "To display" turns
    /// an SI value into the current unit; "from display" turns a typed value into SI.
    /// </summary>
    public partial class UnitsManager
    {
        #region Labels

        /// <summary>
        /// Every label member here forwards to Label(string). That call normalises the quantity, so
        /// "Length", "distance" and "length" give the same symbol.
        /// </summary>
        public string Units(string quantity) { return Label(quantity); }

        public string UnitLabel(string quantity) { return Label(quantity); }

        public string GetUnitName(string quantity) { return Label(quantity); }

        public string GetUnitsName(string quantity) { return Label(quantity); }

        public string AbbreviatedName(string quantity) { return Label(quantity); }

        public string GetCurrentUnitForDimension(string quantity) { return Label(quantity); }

        public string GetUnitForDimension(string quantity) { return Label(quantity); }

        /// <summary>
        /// Enum overloads first map the member to a dimension name. Members with no explicit case
        /// fall back to NormalizeDimension on their text.
        /// </summary>
        public string Label(BaseDimension dimension) { return Label(DimensionName(dimension)); }

        public string Label(DerivedDimension dimension) { return Label(DimensionName(dimension)); }

        public string LabelFor(BaseDimension dimension) { return Label(dimension); }

        public string LabelFor(DerivedDimension dimension) { return Label(dimension); }

        public string GetUnitLabel(BaseDimension dimension) { return Label(dimension); }

        public string GetUnitLabel(DerivedDimension dimension) { return Label(dimension); }

        /// <summary>Symbol of the current unit of a quantity named in words ("length", "area").</summary>
        public string GetUnitLabel(string quantity) { return Label(quantity); }

        public string FormatUnits(BaseDimension dimension) { return Label(dimension); }

        public string FormatUnits(DerivedDimension dimension) { return Label(dimension); }

        public string GetUnit(BaseDimension dimension) { return Label(dimension); }

        public string GetUnit(DerivedDimension dimension) { return Label(dimension); }

        public string m_GetBaseDimensionLabel(BaseDimension dimension) { return Label(dimension); }

        public string m_GetDerivedDimensionLabel(DerivedDimension dimension) { return Label(dimension); }

        #endregion

        #region SI to the current unit

        /// <summary>
        /// Every member in this region turns an SI value into the current unit, whatever its name
        /// says.
        /// </summary>
        public double Convert(string quantity, double value) { return ToDisplay(quantity, value); }

        public double ConvertFromBaseUnit(string quantity, double value) { return ToDisplay(quantity, value); }

        public double ConvertToDisplayUnits(string quantity, double value) { return ToDisplay(quantity, value); }

        public double FromInternalUnits(string quantity, double value) { return ToDisplay(quantity, value); }

        /// <summary>
        /// Returns the converted value, the same result ToDisplay gives.
        /// </summary>
        public double ConversionFactor(string quantity, double value) { return ToDisplay(quantity, value); }

        /// <summary>
        /// Converts whichever quantity is named, not only lengths.
        /// </summary>
        public double Length(string quantity, double value) { return ToDisplay(quantity, value); }

        public double ToDisplay(BaseDimension dimension, double value) { return ToDisplay(DimensionName(dimension), value); }

        public double ToDisplay(DerivedDimension dimension, double value) { return ToDisplay(DimensionName(dimension), value); }

        public double ToDisplayValue(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ToDisplayValue(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ConvertToDisplay(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ConvertToDisplay(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ConvertValueFromSiComponent(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ConvertValueFromSiComponent(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ScaleFactor(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double ScaleFactor(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double LowLevelConvert(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double LowLevelConvert(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        // A typed value in SI, the other way from GetDisplayQuantity.
        public double GetQuantity(BaseDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double GetQuantity(DerivedDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double GetDisplayQuantity(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double GetDisplayQuantity(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        /// <summary>
        /// This goes from SI to the current unit. m_MapEnumUnitsToBaseDimension goes the other way.
        /// </summary>
        public double m_MapBaseDimensionToEnumUnits(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double m_MapBaseDimensionToEnumUnits(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double FromBaseUnits(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double InverseScale(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        /// <summary>A value in the given unit (meters for <see cref="BaseDimension.M"/>) in the current length unit.</summary>
        public double ConvertLengthTo(BaseDimension unit, double value) { return ToDisplay("length", value); }

        #endregion

        #region The current unit to SI

        /// <summary>
        /// Every member in this region turns a value in the current unit into SI.
        /// </summary>
        public double ConvertBack(string quantity, double value) { return FromDisplay(quantity, value); }

        public double ConvertToBaseUnit(string quantity, double value) { return FromDisplay(quantity, value); }

        public double ConvertFromDisplayUnits(string quantity, double value) { return FromDisplay(quantity, value); }

        public double ConvertToModelUnit(string quantity, double value) { return FromDisplay(quantity, value); }

        public double ToInternalUnits(string quantity, double value) { return FromDisplay(quantity, value); }

        public double ToCanonical(string quantity, double value) { return FromDisplay(quantity, value); }

        public double Dimensionalize(string quantity, double value) { return FromDisplay(quantity, value); }

        public double CreateUnitValue(string quantity, double value) { return FromDisplay(quantity, value); }

        public double InverseConversionFactor(string quantity, double value) { return FromDisplay(quantity, value); }

        /// <summary>
        /// The double is boxed, then unboxed to T. Only T of double or object succeeds; any other T
        /// throws InvalidCastException.
        /// </summary>
        public T ConvertFromUnitValue<T>(string quantity, double value)
        {
            return (T)(object)FromDisplay(quantity, value);
        }

        public double FromDisplay(BaseDimension dimension, double value) { return FromDisplay(DimensionName(dimension), value); }

        public double FromDisplay(DerivedDimension dimension, double value) { return FromDisplay(DimensionName(dimension), value); }

        public double ConvertFromUnits(BaseDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double ConvertFromUnits(DerivedDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double ConvertValueToSiComponent(BaseDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double ConvertValueToSiComponent(DerivedDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double m_MapEnumUnitsToBaseDimension(BaseDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double m_MapEnumUnitsToBaseDimension(DerivedDimension dimension, double value) { return FromDisplay(dimension, value); }

        public double ToBaseUnits(BaseDimension dimension, double value) { return FromDisplay(dimension, value); }

        /// <summary>A value in the current length unit in the given unit (meters for <see cref="BaseDimension.M"/>).</summary>
        public double ConvertLengthFrom(BaseDimension unit, double value) { return FromDisplay("length", value); }

        #endregion

        #region Systems and units lists

        /// <summary>
        /// Returns the unit system names, not unit names, in SystemNames order.
        /// </summary>
        public string[] GetUnitsNames() { return SystemNames().ToArray(); }

        /// <summary>Name of the current unit system.</summary>
        public string GetCurrentSystemName() { return CurrentSystemName; }

        public string GetCurrentUnitsName() { return CurrentSystemName; }

        /// <summary>Makes the named system the current one.</summary>
        public void SetCurrentSystemName(string system) { CurrentSystemName = system; }

        /// <summary>
        /// Goes through the CurrentSystemName setter. An unknown name throws ArgumentException and
        /// the current system stays as it was.
        /// </summary>
        public void SetCurrentUnitsByName(string system) { CurrentSystemName = system; }

        /// <summary>
        /// The catalogue's dimensions in catalogue order, as a new array on each call.
        /// </summary>
        public string[] GetUnitsDimensions() { return new List<string>(Dimensions()).ToArray(); }

        /// <summary>
        /// Sets the custom system's units from "dimension.symbol" entries; other systems cannot change.
        /// </summary>
        public void SetCustomSystemUnits(string system, IList<string> preferences)
        {
            // Only the exact custom system name is accepted. Unlike SetUnits(string,
            // IEnumerable<string>), "Custom" is not mapped here.
            if (system != CustomSystem)
                throw new ArgumentException("Only the " + CustomSystem + " unit system can be changed.");
            foreach (string preference in preferences)
            {
                // Entries are split at the first dot: "length.ft" gives dimension "length" and
                // unit "ft". An entry with no dot, or nothing before it, is skipped.
                int dot = preference.IndexOf('.');
                if (dot <= 0)
                    continue;
                // The unit is matched by symbol or name within its dimension, ignoring case.
                // Entries naming no catalogue unit are skipped, so only catalogue symbols reach
                // the custom table.
                UnitBasis unit = FindUnit(preference.Substring(0, dot), preference.Substring(dot + 1));
                if (unit != null)
                    SetCustomUnits(new[] { unit });
            }
        }

        /// <summary>
        /// Lists the dimension's units, with the current system's unit marked preferred.
        /// </summary>
        public IList<UnitBasis> UnitsOf(string dimension) { return UnitsOfDimension(dimension, CurrentSystemName); }

        public IList<UnitBasis> GetUnitsByDimension(string dimension) { return UnitsOfDimension(dimension, CurrentSystemName); }

        #endregion
    }
}

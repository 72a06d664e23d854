using System;

namespace Pritatia.Utilities
{
    /// <summary>
    /// One unit of measure: the dimension it measures, its name and symbol, and the factor that
    /// turns a value in this unit into the SI unit of the dimension.
    /// </summary>
    public class UnitBasis
    {
        public UnitBasis(string dimensionName, string unitName, string symbol, double toSI)
        {
            DimensionName = dimensionName;
            UnitName = unitName;
            Symbol = symbol;
            ToSI = toSI;
        }

        public UnitBasis(UnitBasis other)
            : this(other.DimensionName, other.UnitName, other.Symbol, other.ToSI)
        {
            Preference = other.Preference;
            ThreshHold = other.ThreshHold;
            Format = other.Format;
        }

        public string DimensionName { get; set; }

        public string UnitName { get; set; }

        public string Symbol { get; set; }

        /// <summary>
        /// Factor from this unit to SI: value in SI = value in this unit * ToSI.
        /// </summary>
        public double ToSI { get; set; }

        /// <summary>
        /// True for the unit the current unit system shows for this dimension.
        /// </summary>
        public bool Preference { get; set; }

        /// <summary>
        /// Smallest value, in this unit, that is shown as different from zero.
        /// </summary>
        public double ThreshHold { get; set; }

        /// <summary>
        /// Number format values in this unit are shown with (such as "F3"); empty for the default.
        /// </summary>
        public string Format { get; set; } = string.Empty;

        public double ConvertToSI(double value)
        {
            return value * ToSI;
        }

        public double ConvertFromSI(double value)
        {
            return value / ToSI;
        }

        /// <summary>
        /// Converts a value from one unit to another of the same dimension. Throws when either unit
        /// is missing or the dimensions differ.
        /// </summary>
        public static bool Convert(UnitBasis source, UnitBasis destination, double value, ref double result)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));
            if (!string.Equals(UnitsManager.NormalizeDimension(source.DimensionName), UnitsManager.NormalizeDimension(destination.DimensionName), StringComparison.Ordinal))
                throw new ArgumentException("Units " + source.Symbol + " and " + destination.Symbol + " measure different dimensions.");
            result = destination.ConvertFromSI(source.ConvertToSI(value));
            return true;
        }

        public override string ToString()
        {
            return UnitName + " (" + Symbol + ")";
        }
    }
}

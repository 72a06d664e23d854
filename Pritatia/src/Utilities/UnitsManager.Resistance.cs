using FenleLio.Framework;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Conversions by dimension as the CFD analysis form names them.
    /// </summary>
    public partial class UnitsManager
    {
        /// <summary>An SI value in the current display unit.</summary>
        public double Convert(BaseDimension dimension, double value) { return ToDisplay(dimension, value); }

        public double Convert(DerivedDimension dimension, double value) { return ToDisplay(dimension, value); }

        /// <summary>Symbol of the current display unit.</summary>
        public string GetAbbreviation(BaseDimension dimension) { return Label(dimension); }

        public string GetAbbreviation(DerivedDimension dimension) { return Label(dimension); }
    }
}

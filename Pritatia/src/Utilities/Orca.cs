using System.Collections.Generic;
using Pritatia.Utilities;

namespace Pritatia
{
    /// <summary>
    /// The active model's unit settings as the stock material forms read them: for each dimension
    /// (mass, length, area, volume, ...) the value one SI unit has in the current display unit.
    /// </summary>
    public class Orca
    {
        private readonly UnitsManager units;

        public Orca(UnitsManager units)
        {
            this.units = units;
        }

        /// <summary>Display value of one SI unit, by dimension name.</summary>
        public IDictionary<string, double> UnitConversionFactors
        {
            get
            {
                Dictionary<string, double> factors = new Dictionary<string, double>();
                foreach (string dimension in new[] { "mass", "length", "area", "volume", "weight", "cost" })
                    factors[dimension] = units.ToDisplay(dimension, 1.0);
                return factors;
            }
        }
    }
}

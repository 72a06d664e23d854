namespace Pritatia.Utilities
{
    /// <summary>
    /// The unit state of the open document as the stock material manager form reads it: unit
    /// labels and conversions from SI to the current display units.
    /// </summary>
    public class DocumentState
    {
        private readonly UnitsManager units;

        public DocumentState(UnitsManager units)
        {
            this.units = units;
        }

        /// <summary>An SI value in the current display unit of the dimension.</summary>
        public double convertFromSI(string dimension, double value) { return units.ToDisplay(dimension, value); }

        /// <summary>A value in the current display unit of the dimension, in SI.</summary>
        public double convertToSI(string dimension, double value) { return units.FromDisplay(dimension, value); }

        /// <summary>Symbol of the current display unit of the dimension.</summary>
        public string getUnitFor(string dimension) { return units.Label(dimension); }
    }
}

using System.Collections.Generic;

namespace Pritatia
{
    /// <summary>
    /// List-of-numbers parsing as the STIX, speed-list and section-location fields call it.
    /// </summary>
    public static class NumberListInput
    {
        /// <summary>Parses a comma-separated list of numbers; false when it cannot.</summary>
        public static bool TryParse(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }
}

using System.Collections.Generic;

namespace Pritatia
{
    /// <summary>
    /// Small helpers of the hydrostatics form.
    /// </summary>
    public static class UtilityMethods
    {
        /// <summary>
        /// Reads a field that may hold one value or a comma-separated list of values.
        /// Returns false when the text is not such a list.
        /// </summary>
        public static bool ProcessMultivalueString(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Text helpers of the cross-curves form.
    /// </summary>
    public static class StreamIO
    {
        /// <summary>Parses a list of numbers (see <see cref="ValueListParser"/>); false when it cannot.</summary>
        public static bool ParseList(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }
}

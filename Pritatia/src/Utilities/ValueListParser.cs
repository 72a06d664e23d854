using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pritatia
{
    /// <summary>
    /// Reads a list of numbers typed in a field: values separated by commas, semicolons or
    /// spaces, ranges "first:step:last" (or "first:last" in steps of 1), and "..." continuing the
    /// step of the two values before it up to the value after it ("0,10,...,90"), in the
    /// framework culture. An empty text gives an empty list; any unreadable entry fails the whole
    /// text.
    /// </summary>
    public static class ValueListParser
    {
        public static bool TryParse(string text, ref IList<double> values)
        {
            List<double> result = new List<double>();
            if (text == null)
                return false;
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            char[] separators = culture.NumberFormat.NumberDecimalSeparator == "," ? new[] { ';', ' ', '\t' } : new[] { ',', ';', ' ', '\t' };
            bool continueStep = false;
            foreach (string entry in text.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                if (entry == "..." || entry == "\u2026")
                {
                    if (result.Count < 2 || continueStep)
                        return false;
                    continueStep = true;
                    continue;
                }
                if (continueStep)
                {
                    double end;
                    if (!double.TryParse(entry, NumberStyles.Float, culture, out end))
                        return false;
                    double from = result[result.Count - 1];
                    double increment = from - result[result.Count - 2];
                    if (increment == 0.0 || Math.Sign(end - from) * Math.Sign(increment) < 0)
                        return false;
                    int steps = (int)Math.Floor((end - from) / increment + 1e-9);
                    if (steps > 100000)
                        return false;
                    for (int i = 1; i <= steps; i++)
                        result.Add(from + i * increment);
                    if (Math.Abs(result[result.Count - 1] - end) > 1e-9 * Math.Max(1.0, Math.Abs(end)))
                        result.Add(end);
                    continueStep = false;
                    continue;
                }
                string[] parts = entry.Split(':');
                double[] numbers = new double[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    if (!double.TryParse(parts[i], NumberStyles.Float, culture, out numbers[i]))
                        return false;
                }
                if (numbers.Length == 1)
                {
                    result.Add(numbers[0]);
                    continue;
                }
                if (numbers.Length > 3)
                    return false;
                double first = numbers[0];
                double last = numbers[numbers.Length - 1];
                double step = numbers.Length == 3 ? numbers[1] : 1.0;
                if (step == 0.0 || Math.Sign(last - first) * Math.Sign(step) < 0)
                    return false;
                int count = (int)Math.Floor((last - first) / step + 1e-9);
                if (count > 100000)
                    return false;
                for (int i = 0; i <= count; i++)
                    result.Add(first + i * step);
            }
            if (continueStep)
                return false;
            values = result;
            return true;
        }
    }

    /// <summary>Same as <see cref="ValueListParser"/>.</summary>
    public static class DoubleListParser
    {
        public static bool TryParse(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }

    /// <summary>Same as <see cref="ValueListParser"/>.</summary>
    public static class ListParser
    {
        public static bool TryParseDoubles(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }

    /// <summary>Reads a list of values typed as text, as <see cref="ValueListParser"/> does.</summary>
    public static class StringToGeometry
    {
        public static bool ParseGeometryArrayString(string text, ref IList<double> values)
        {
            return ValueListParser.TryParse(text, ref values);
        }
    }

    /// <summary>Reads a list of section locations typed as text, as <see cref="ValueListParser"/> does.</summary>
    public static class StringToLocationList
    {
        public static bool GetLocations(string text, out IList<double> locations)
        {
            locations = null;
            return ValueListParser.TryParse(text, ref locations);
        }
    }
}

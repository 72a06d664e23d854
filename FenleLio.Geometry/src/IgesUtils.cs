/*
 * Writes two-parameter B-spline surfaces to an IGES file as one rational B-spline surface entity
 * (type 128) each. A single pass over the surfaces builds the parameter-data lines and two
 * directory lines per surface in memory, and tracks the largest absolute control-point coordinate.
 * Only after that pass are the start, global, directory, parameter and terminate sections written,
 * in that order. AppendValue packs comma-separated values into 80-column lines, and
 * Create80CharLine pads each line and appends its section letter and sequence number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

using FenleLio.Math;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
    public static class IgesUtils
    {
        public static void WriteIges128(TextWriter str, IList<BSplineNp<HPoint>> surfaces)
        {
            double maxCoordinate = 0;
            DateTime dateTime = DateTime.Now;
            string dateString = dateTime.ToString("13\\HyyMMdd.HHmmss");
            List<string> parameters = new List<string>();
            List<string> data = new List<string>();
            // Each surface takes two directory lines, so its directory pointer is odd: starting at
            // -1 and adding 2 gives 1 for the first surface and 3 for the second.
            int sequenceIndex = -1;
            foreach (BSplineNp<HPoint> surface in surfaces)
            {
                // Thrown before anything reaches str, because all output is written after this
                // loop.
                if (2 != surface.Dimensions)
                    throw new InvalidOperationException("BSplineNp<HPoint> must have 2 dimensions to write to IGES128");
                sequenceIndex += 2;
                int paramStart = data.Count;
                KnotVector uKnots = surface.GetKnotVector(0);
                KnotVector vKnots = surface.GetKnotVector(1);

                StringBuilder builder = new StringBuilder();
                // The upper indices are control-point counts minus one, listed for direction 1
                // before direction 0; degrees, knots and domains follow the same order. The five
                // trailing zeros fill the entity's flag fields.
                builder.AppendFormat("128,{0},{1},{2},{3},{4},{5},{6},{7},{8},",
                    surface.GetControlPointCount(1) - 1,
                    surface.GetControlPointCount(0) - 1,
                    vKnots.Degree, uKnots.Degree, 0, 0, 0, 0, 0);

                foreach (double knot in vKnots.CreateKnotList())
                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(knot) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                foreach (double knot in uKnots.CreateKnotList())
                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(knot) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));

                // Two enumerations of the same surface: Flavor values come first, then X, Y, Z
                // triples, both in the surface's control-point order.
                foreach (HPoint cp in surface)
                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(cp.Flavor) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));

                foreach (HPoint cp in surface)
                {
                    maxCoordinate = System.Math.Max(maxCoordinate, System.Math.Abs(cp.X));
                    maxCoordinate = System.Math.Max(maxCoordinate, System.Math.Abs(cp.Y));
                    maxCoordinate = System.Math.Max(maxCoordinate, System.Math.Abs(cp.Z));

                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(cp.X) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(cp.Y) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                    AppendIfNotNull(data, AppendValue(builder, FormatDouble(cp.Z) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                }

                Extent1d domain = vKnots.Extent;
                AppendIfNotNull(data, AppendValue(builder, FormatDouble(domain.Min) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                AppendIfNotNull(data, AppendValue(builder, FormatDouble(domain.Max) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                domain = uKnots.Extent;
                AppendIfNotNull(data, AppendValue(builder, FormatDouble(domain.Min) + ",", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));
                // The final value ends with ';', the record delimiter declared on the first global
                // line.
                AppendIfNotNull(data, AppendValue(builder, FormatDouble(domain.Max) + ";", string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));

                if (builder.Length > 0)
                    AppendIfNotNull(data, Create80CharLine(builder.ToString(), string.Format("{0}P{1,7}", sequenceIndex.ToString("D7"), data.Count + 1)));

                // The first directory line holds the entity type, the first parameter line
                // (paramStart + 1) and a sequence number. The second holds the parameter line
                // count, data.Count - paramStart, and the label Srf.
                parameters.Add(string.Format("     128{0,8}{1,8}{2,8}{3,8}{4,8}{5,8}{6,8}{7,8}D{8,7}",
                        paramStart + 1, 0, 1, 0, 0, 0, 0, "00000000", parameters.Count + 1));
                parameters.Add(string.Format("     128{0,8}{1,8}{2,8}{3,8}{4,8}{5,8}{6,8}{7,8}D{8,7}",
                    0, 0, data.Count - paramStart, 0, 0, 0, "Srf", 0, parameters.Count + 1));
            }

            str.WriteLine("                                                                        S      1");
            str.WriteLine("1H,,1H;,,                                                               G      1");
            str.WriteLine("1H.,                                                                    G      2");
            str.WriteLine("9HFenleLio,9HFenleLio,                                                G      3");
            str.WriteLine("32,38,6,308,15,                                                         G      4");
            str.WriteLine(",                                                                       G      5");
            // dateString is a Hollerith constant: the format yields 13H followed by the 13
            // characters yyMMdd.HHmmss from the local clock.
            str.WriteLine("1.0E0,6,1HM,1,0.254E0,{0},                                 G      6", dateString);
            str.WriteLine("0.001E0,                                                                G      7");
            str.WriteLine(Create80CharLine(FormatDouble(maxCoordinate) + ",", "G      8"));
            str.WriteLine(",                                                                       G      9");
            str.WriteLine(",                                                                       G     10");
            str.WriteLine("10,0,{0};                                                  G     11", dateString);
            foreach (string p in parameters)
                str.WriteLine(p);
            foreach (string d in data)
                str.WriteLine(d);
            // Counts of start, global, directory and parameter lines; the global count of 11
            // matches the lines written above.
            str.WriteLine(Create80CharLine(string.Format("S{0,7}G{1,7}D{2,7}P{3,7}",
                    "0000001", "0000011", parameters.Count.ToString("D7"), data.Count.ToString("D7")), "T      1"));
        }

        private static string FormatDouble(double val)
        {
            // The round-trip format in the invariant culture reads back exactly and always uses
            // '.' as the decimal point.
            return val.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string AppendValue(StringBuilder sb, string value, string suffix)
        {
            string result = null;
            // Flushes the buffer before appending when buffer, value and suffix together would
            // reach 80 columns, so the value starts the next line. Returns null when nothing was
            // flushed.
            if ((sb.Length + value.Length + suffix.Length) >= 80)
            {
                result = Create80CharLine(sb.ToString(), suffix);
                sb.Clear();
            }
            sb.Append(value);
            return result;
        }

        private static void AppendIfNotNull<T>(this IList<T> list, T line)
        {
            if (line != null)
                list.Add(line);
        }

        private static string Create80CharLine(string line, string suffix)
        {
            // Pads between content and suffix to exactly 80 characters; content longer than 80
            // minus the suffix length throws and is not split.
            int cols = 80 - suffix.Length;
            if (line.Length > cols)
                throw new InvalidOperationException("IGES export exceeded line length");
            int padding = cols - line.Length;
            return string.Format("{0}{1}{2}", line, padding > 0 ? new string(' ', padding) : string.Empty, suffix);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FenleLio.Framework
{
    /// <summary>
    /// Imports structural data from a file grouped as columns.
    /// </summary>
    public static class ColumnDataImport
    {
        /// <summary>
        /// Imports data from the specified file. Each field, separated by white space is isolated and parsed as a <c>double</c> data element. Each row of fields is then aggregated
        /// together as a data vector. Each of these vectors are returned in a list.
        /// </summary>
        /// <param name="fileName">The name of the file to import.</param>
        /// <param name="headerLines">The number of header lines to discard.</param>
        /// <returns>An <see cref="IList{T}"/> of <c>double</c> arrays.</returns>
        /// <remarks>
        /// This method assumes the input data is rectangular and ignores and empty lines that may be present in the file.
        /// Per-line comments and header lines should be excluded before importing this way.
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">The input file contains fewer columns than a row in the data file. Typically this means the input file is not rectangular.</exception>
        public static IList<double[]> Import(string fileName, int headerLines = 0)
        {
            List<double[]> data = new List<double[]>();
            List<IList<double>> tmpData = new List<IList<double>>();
            using (System.IO.StreamReader strm = System.IO.File.OpenText(fileName))
            {
                int hlCount = 0;
                // -1 means no data row has been seen yet; the first non-empty row sets the column
                // count every later row must match.
                int lineLength = -1;
                while (!strm.EndOfStream)
                {
                    // Header lines are counted before comments are stripped, so comment and blank
                    // lines inside the header still use up the count.
                    if (hlCount < headerLines)
                    {
                        strm.ReadLine();
                        hlCount++;
                        continue;
                    }
                    // Lines that are empty or hold only a comment parse to null and are skipped
                    // without affecting the column count.
                    string[] line = ParseFields(StripComment(strm.ReadLine()));
                    if (line == null)
                    {
                        continue;
                    }
                    if (lineLength == -1)
                    {
                        lineLength = line.Length;
                    }
                    if (line.Length != lineLength)
                    {
                        throw new InvalidOperationException("Data row exists with inconsistent number of columns");
                    }
                    List<double> list = new List<double>();
                    foreach (string s in line)
                    {
                        // double.Parse uses the invariant culture and throws FormatException on a
                        // non-numeric field.
                        list.Add(double.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    tmpData.Add(list);
                }
            }
            int rows = tmpData.Count;
            // With no data rows this indexer throws ArgumentOutOfRangeException rather than
            // returning an empty list.
            int columns = tmpData[0].Count;
            // The rows are transposed so each array is one column, e.g. rows [1 2][3 4] become
            // columns [1 3] and [2 4].
            for (int i = 0; i < columns; i++)
            {
                data.Add(new double[rows]);
            }
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    data[c][r] = tmpData[r][c];
                }
            }
            return data;
        }

        /// <summary>
        /// Removes data following a comment character (<c>#</c>) as well as the comment character.
        /// </summary>
        /// <param name="line">The string to evaluate.</param>
        /// <returns>A <see cref="string" /> with comments and comment character removed.</returns>
        public static string StripComment(string line)
        {
            // Everything from the first '#' to the end of the line is removed, including a '#'
            // inside a field.
            return Regex.Replace(line, "#.*$", string.Empty);
        }

        /// <summary>
        /// Returns a list of words parsed from the specified string.
        /// </summary>
        /// <param name="line">String containing a list of contiguous words that comprise the entire line.</param>
        /// <returns>Array of lines.</returns>
        public static string[] ParseWords(string line)
        {
            // \w+ drops punctuation, so "a-b" yields the two words "a" and "b".
            string pattern = @"(\w+)";
            MatchCollection matches = Regex.Matches(line, pattern);
            if (matches.Count == 0)
            {
                return null;
            }
            string[] lines = new string[matches.Count];
            int i = 0;
            foreach (Match match in matches)
            {
                lines[i++] = match.Value;
            }
            return lines;
        }

        /// <summary>
        /// Returns a list of fields, delimited by white-space parsed from the specified string.
        /// </summary>
        /// <param name="line">String containing a list of contiguous words that comprise the entire line.</param>
        /// <returns>Array of lines.</returns>
        public static string[] ParseFields(string line)
        {
            // Any run of non-whitespace is one field, so signs, decimal points and exponents stay
            // inside a number.
            string pattern = @"(\S+)";
            MatchCollection matches = Regex.Matches(line, pattern);
            if (matches.Count == 0)
            {
                return null;
            }
            string[] lines = new string[matches.Count];
            int i = 0;
            foreach (Match match in matches)
            {
                lines[i++] = match.Value;
            }
            return lines;
        }
    }
}

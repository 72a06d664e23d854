using System;
using System.Collections.Generic;
using System.IO;

namespace FenleLio.Framework
{
    /// <summary>
    /// Provides methods for reading and writing comma separated values.
    /// </summary>
    public static class CSVDataImport
    {
        /// <summary>
        /// Reads from the specified comma delimited file into a list of dictionaries.
        /// </summary>
        /// <param name="filename">Name of file to read.</param>
        /// <param name="delimiter">Character delimiter used to separate values.</param>
        /// <param name="numheaders">Number of header rows not containing data.</param>
        /// <returns>A list of dictionaries of <c>double</c> values, one for each data row.</returns>
        public static IEnumerable<IDictionary<string, double>> ReadToDictCollection(string filename, char delimiter = ',', int numheaders = 0)
        {
            // Read the data as rows
            IList<IList<string>> data = Read(filename, false, delimiter, numheaders);

            // Create the dictionary from the table
            List<IDictionary<string, double>> elements = new List<IDictionary<string, double>>();
            // Row 0 is taken as the column names; each later row becomes a dictionary keyed by
            // those names.
            for (int e = 1; e < data.Count; e++)
            {
                Dictionary<string, double> element = new Dictionary<string, double>();
                int c = 0;
                foreach (string s in data[0])
                {
                    // A data row shorter than the header row throws ArgumentOutOfRangeException,
                    // and duplicate header names throw ArgumentException.
                    element.Add(s, double.Parse(data[e][c++], System.Globalization.CultureInfo.InvariantCulture));
                }
                elements.Add(element);
            }
            return elements;
        }

        /// <summary>
        /// Reads from the specified comma delimited file into a dictionary.
        /// </summary>
        /// <param name="filename">Name of file to read.</param>
        /// <param name="delimiter">Character delimiter used to separate values.</param>
        /// <returns>A dictionary of <c>double</c> values.</returns>
        public static IDictionary<string, IList<double>> ReadToDictionary(string filename, char delimiter = ',')
        {
            // Read transposed, so each row here is a whole column of the file, with its header in
            // the first cell.
            IList<IList<string>> data = Read(filename, true, delimiter);
            Dictionary<string, IList<double>> keyValuePairs = new Dictionary<string, IList<double>>();
            foreach (IList<string> row in data)
            {
                // The first cell is the key and the remaining cells are parsed as values; a
                // repeated header name throws on Add.
                keyValuePairs.Add(row[0], new List<double>());
                for (int i = 1; i < row.Count; i++)
                {
                    keyValuePairs[row[0]].Add(double.Parse(row[i], System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            return keyValuePairs;
        }

        /// <summary>
        /// Reads from the specified comma delimited file into a list of the element lists.
        /// </summary>
        /// <param name="csvFileName">Name of file to read.</param>
        /// <param name="transpose"><c>True</c> to transpose the positions of rows and columns; <c>False</c> to preserve row and column order.</param>
        /// <returns>A list of lists of elements.</returns>
        public static IList<IList<string>> Read(string csvFileName, bool transpose)
        {
            return Read(csvFileName, transpose, ',', 0);
        }

        /// <summary>
        /// Reads from the specified comma delimited file into a list of the element lists.
        /// </summary>
        /// <param name="csvFileName">Name of file to read.</param>
        /// <param name="transpose"><c>True</c> to transpose the positions of rows and columns; <c>False</c> to preserve row and column order.</param>
        /// <param name="delimiter">Character to delimit string fields.</param>
        /// <param name="numHeaderLines">Number of header lines (omitted from results).</param>
        /// <returns>A list of lists of elements.</returns>
        public static IList<IList<string>> Read(string csvFileName, bool transpose, char delimiter,  int numHeaderLines = 0)
        {
            IList<IList<string>> parsedLines = new List<IList<string>>();

            // Create an instance of StreamReader to read data from a file.
            int lineLength = -1;
            using (StreamReader sr = File.OpenText(csvFileName))
            {
                int hlCount = 0;
                // Stops early if the file has fewer lines than the header count.
                while (hlCount < numHeaderLines && !sr.EndOfStream)
                {
                    sr.ReadLine();
                    hlCount++;
                }

                while (!sr.EndOfStream)
                {
                    // Empty fields are kept, so "1,,3" gives three fields and every later column
                    // stays in place.
                    string[] line = sr.ReadLine().Split(new char[] { delimiter }, StringSplitOptions.None);
                    if (lineLength == -1)
                    {
                        lineLength = line.Length;
                    }
                    // Row widths are only enforced when transposing, so untransposed results may
                    // be ragged.
                    if (transpose && line.Length != lineLength)
                    {
                        throw new ArgumentException("Data must have consistent number of rows and columns");
                    }
                    parsedLines.Add(line);
                }
            }

            // Transpose if specified
            if (transpose)
            {
                // Create the transpose table
                List<IList<string>> transposeLines = new List<IList<string>>();
                int rows = parsedLines.Count;
                // An empty file leaves no rows here, so transposing throws
                // ArgumentOutOfRangeException.
                int columns = parsedLines[0].Count;
                for (int c = 0; c < columns; c++)
                {
                    transposeLines.Add(new string[rows]);
                }

                // Transpose the lines of data
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        transposeLines[c][r] = parsedLines[r][c];
                    }
                }
                parsedLines = transposeLines;
            }
            return parsedLines;
        }
    }
}

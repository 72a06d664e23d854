using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Reads a comma-separated Tempest export into a History, one Record per data row, with every
    /// column unbounded.
    /// </summary>
    public class TempestCsvHistoryFiles
    {
        /// <summary>
        /// Reads to history.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// IHistory.
        /// </returns>
        /// <exception cref="System.IO.FileNotFoundException">Tempest CSV History file not found.</exception>
        /// <exception cref="System.IO.InvalidDataException">Number of data items does not match the record descriptors count.</exception>
        public static IHistory ReadToHistory(string fileName)
        {
            History hist = null;
            RecordDescriptor recDesc = new();
            if (File.Exists(fileName))
            {

                using StreamReader sr = File.OpenText(fileName);
                // The first two lines may be garbage.
                _ = sr.ReadLine();
                // Lines one and two are discarded without checks; a file with fewer than three
                // lines leaves the header line null.
                _ = sr.ReadLine();
                // Only quoted column headers are matched, so an unquoted header adds no descriptor
                // and the row-width check below then fails.
                string line = sr.ReadLine(); // third line contains the header records.

                // Create a record descriptor
                Regex regx = new("\"(?<colheader>[^\"]+)\"");
                foreach (Match match in regx.Matches(line))
                {
                    // Names may be strange; deal with it.
                    string tmp = match.Groups["colheader"].Value;

                    // Convert the Tempest Channel Name into a valid name and guid.
                    ConvertChannelNames.ConvertChannelName(tmp, out Guid guid, out string channelName);

                    // None of the Tempest IO values are bound.
                    recDesc.Add(new StateVariableDescriptor(guid, channelName, Extent1d.Open));
                }

                // Create a history
                hist = new History(recDesc);

                // Every data row must have exactly this many values, one per quoted header.
                int dimension = recDesc.Count;

                while (!sr.EndOfStream)
                {
                    // Handle the data.
                    string row = sr.ReadLine();
                    if (string.IsNullOrWhiteSpace(row))
                    {
                        continue;
                    }

                    string[] numberHolder = row.Split(new[] { ',' },
                        StringSplitOptions.RemoveEmptyEntries);

                    IList<double> items = new List<double>();
                    foreach (string numberText in numberHolder)
                    {
                        // Parsing uses the invariant culture, so a dot is always the decimal separator.
                        items.Add(double.Parse(numberText, CultureInfo.InvariantCulture));
                    }

                    if (dimension != items.Count)
                    {
                        throw new InvalidDataException("Number of data items does " + "not match the record descriptors count.");
                    }

                    hist.Add(new Record(items));
                }
            }
            else
            {
                throw new FileNotFoundException("Tempest CSV History file not found.");
            }

            return hist;
        }
    }
}

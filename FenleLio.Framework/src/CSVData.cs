using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FenleLio.Framework
{
    /// <summary>
    /// Provides methods for exporting and importing comma separated variable data.
    /// </summary>
    public static class CSVData
    {
        /// <summary>
        /// Exports the specified data in comma separated variable format.
        /// </summary>
        /// <param name="fileName">File to contain exported CSV data.</param>
        /// <param name="data">Rows of data collectoins separated by commas.</param>
        /// <param name="headers">The array of headers, one element for each data column.</param>
        /// <exception cref="ArgumentException">Header length must match number of columns.</exception>
        public static void Export(string fileName, IEnumerable<double[]> data, string[] headers)
        {
            // This counts rows, not columns, but it is only used to reach the check that every row
            // has one value per header.
            int numcols = 0;
            foreach (double[] values in data)
            {
                if (values.Length != headers.Length)
                {
                    throw new ArgumentException("Header length must match count of records");
                }
                numcols++;
            }

            StreamWriter strm_w = null;
            // An existing file is moved to a .bak file, replacing any older backup, before the new
            // file is written.
            if (File.Exists(fileName))
            {
                if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
                    File.Delete(Path.ChangeExtension(fileName, ".bak"));
                File.Move(fileName, Path.ChangeExtension(fileName, ".bak"));
            }
            strm_w = File.CreateText(fileName);
            string line = "";
            for (int c = 0; c < headers.Length; c++)
            {
                string comma = (c == headers.Length-1) ? "" : ",";
                line += string.Format("{0}{1}", headers[c], comma);
            }
            strm_w.WriteLine(line);
            string dataString = string.Empty;
            foreach (double [] values in data)
            {
                for (int c = 0; c < values.Length; c++)
                {
                    // A row ends at the last header index; since every row was already checked
                    // against the header count, this is also the last value.
                    string terminator = (c == headers.Length-1) ? Environment.NewLine : ",";
                    // Values use the invariant culture's ToString, so the decimal separator
                    // never clashes with the field delimiter.
                    dataString += values[c].ToString(CultureInfo.InvariantCulture) + terminator;
                }
            }
            strm_w.Write(dataString);
            // Close is not in a finally block, so an exception while writing leaves the file
            // handle open.
            strm_w.Close();
        }


    }
}

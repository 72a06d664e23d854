/*
 * Reads a Tecplot history file into an IHistory. Line one must hold a quoted TITLE, line two the
 * quoted column names and line three a ZONE I= record count. Each quoted name becomes one state
 * variable descriptor with an open extent, and each following line becomes one record of
 * whitespace-separated numbers parsed in the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions ;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel {
  public static class TempestTecplotHistory {
    public static IHistory Read (string fileName) {
      History result;
      IRecordDescriptor desc = new RecordDescriptor ();
      if (File.Exists (fileName)) {
        using (StreamReader reader = File.OpenText (fileName)) {
          string firstLine = reader.ReadLine ();
          string headerLine = reader.ReadLine ();
          string countLine = reader.ReadLine ();
          Regex titleChk = new Regex ("TITLE\\s*=\\s*\"(?<title>[^\"]+)\"");
          Regex headers = new Regex ("\"(?<colheader>[^\"]+)\"");
          Regex countRegex = new Regex ("ZONE\\s*I=(?<count>\\d+)");
          Regex dataRegex = new Regex ("(?<data>\\S+)");
          Match countMatch = countRegex.Match (countLine);

          // Only the title line and the ZONE I= count are checked here; the column line is used as
          // it is, and its quoted names set how many numbers each record must hold.
          if (!titleChk.Match (firstLine).Success || !countMatch.Success) {
            throw new ArgumentException ("Invalid Tecplot data file header in " + fileName);
          }

          // parse the column descriptors
          foreach (Match match in headers.Matches(headerLine)) {
            desc.Add (new StateVariableDescriptor (match.Groups["colheader"].Value, Extent1d.Open));
          }

          result = new History (desc);
          int dataItemCount = desc.Count;
          // Each remaining line is one record, so a blank line yields zero numbers and fails the
          // count check below unless there are no columns.
          while (!reader.EndOfStream) {
            IList<double> item = new List<double> ();
            // parse out the numbers
            foreach (Match match in dataRegex.Matches(reader.ReadLine())) {
              item.Add (Double.Parse (match.Groups["data"].Value, CultureInfo.InvariantCulture));
            }
            if (dataItemCount != item.Count)
              throw new InvalidDataException ("Number of data items does not match the record descriptors count.");
            result.Add (new FenleLio.Math.Record (item));
          }
          // The I= value must equal the number of records read, so 'ZONE I=3' needs exactly three
          // data lines after the header.
          if (result.Count != Int32.Parse(countMatch.Groups["count"].Value)) {
            throw new ArgumentException ("Specified number of records in Tecplot file does not match actual parsed data count");
          }
        }
      }
      else {
        throw new FileNotFoundException ("Tempest tecplot History file not found.");
      }
      return result;
    }
  }
}

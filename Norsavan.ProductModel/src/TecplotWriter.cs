using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Norsavan.ProductModel {

  /// <summary>
  /// Simple TecPlot file output class
  /// </summary>
  public class TecplotWriter : ITecplotWriter, IDisposable {
    private bool _disposed = false;
    private StreamWriter _output = null;
    private int _varHash = 0;
    private string _title;
    private object _lock;
    private int _precision = 6;

    /// <summary>
    /// Create a Tecplot file with a specified or unspecified title.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="title"></param>
    public TecplotWriter (string fileName, string title = "NONE") {
      _output = null;
      _title = title;
      _lock = new object ();
      // If file exists, back it up to a bak file extension after removing any bak file
      if (File.Exists (fileName)) {
        if (File.Exists (Path.ChangeExtension (fileName, ".bak")))
          File.Delete (Path.ChangeExtension (fileName, ".bak"));
        File.Move (fileName, Path.ChangeExtension (fileName, ".bak"));
      }
      _output = File.CreateText (fileName);
      // AutoFlush keeps the file current after each write at the cost of speed.
      _output.AutoFlush = true;
    }

    /// <summary>
    /// Hash a set of strings
    /// </summary>
    private int hash (System.Collections.Generic.IEnumerable<string> objects) {
      int total = 0;
      // Names are sorted before XOR so the hash does not depend on variable order; duplicate names
      // cancel in pairs.
      foreach (string o in objects.OrderBy<string,string>(t => t)) {
        if (total == 0)
          total = o.GetHashCode ();
        else
          total ^= o.GetHashCode ();
      }
      return total;
    }

    /// <summary>
    /// Tecplot zone writer.  Uses a lock to ensure thread safety.
    /// </summary>
    public void WriteZone (ITecplotZone zone) {
      lock (_lock) {
        // write the header if this is a new file
        if (_varHash == 0) {
          _output.WriteLine ("TITLE = \"{0}\"", _title);
          string varStr = "VARIABLES = ";
          int count = zone.Variables.Count<string>();
          int n = 0;
          foreach (string var in zone.Variables)
            varStr += string.Format ("\"{0}\"{1}", var, n++ == (count-1) ? Environment.NewLine : " ");
          _output.Write (varStr);
          _varHash = hash (zone.Variables);
        }
        else if (hash (zone.Variables) != _varHash) {
          throw new ArgumentException ("Currently written zone must have same channels as previously written zones");
        }
        zone.WriteZone (this);
      }
    }

    /// <summary>
    /// Write formatted text to the file.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="o"></param>
    public void Write (string text, params object[] o) {
      _output.Write (string.Format (System.Globalization.CultureInfo.InvariantCulture, text, o));
    }

    public void WriteLine (string text, params object[] o) {
      _output.WriteLine (string.Format (System.Globalization.CultureInfo.InvariantCulture, text, o));
    }


    /// <summary>
    /// Write a collection of values to a tecplot file, taking care to write line breaks between the 
    /// Tecplot limit of 4000 bytes
    /// </summary>
    public void Write (IEnumerable<double> o) {
      // Lines break well under the 4000-byte limit; each item adds its length plus one separator
      // space to the running count.
      int maxLineLen = 2950;
      string formatter = "G" + _precision.ToString();
      int charCount = 0;
      var enumer = o.GetEnumerator ();
      while (enumer.MoveNext ()) {
        string item = "";
        // NaN and infinite values are written as "0", so the file always parses as numbers.
        if (Double.IsNaN (enumer.Current) || Double.IsInfinity(enumer.Current))
          item = "0";
        else
          item  = enumer.Current.ToString (formatter, System.Globalization.CultureInfo.InvariantCulture);
        int length = item.Length;
        if ((charCount + length + 1) > maxLineLen) {
          charCount = 0;
          _output.Write (Environment.NewLine);
        }
        _output.Write (item);
        _output.Write (' ');
        charCount += length + 1;
      }
      // The sequence always ends with a newline, even when empty, so the next write starts on a
      // fresh line.
      _output.Write (Environment.NewLine);
    }


    /// <summary>
    /// IDisposable interface
    /// </summary>
    public void Dispose () {
      Dispose (true);
      GC.SuppressFinalize (this);
    }

    /// <summary>
    /// Dispose implementation
    /// </summary>
    protected void Dispose (bool disposing) {
      // Only the managed writer is released, and only when called from Dispose, not the finalizer.
      if (! _disposed) {
        if (disposing)
          _output.Dispose ();
      }
      _disposed = true;
    }

    ~TecplotWriter () {
      Dispose (false);
    }

    /// <summary>
    /// The specified precision of floating point values written to the TecPlot file
    /// </summary>
    public int Precision { get { return _precision; } set {
        // Zero is allowed and becomes the "G0" format.
        if (value < 0)
          throw new ArgumentException ("Precision must be greater than or equal to 0");
        _precision = value;
      }
    }
  }
}

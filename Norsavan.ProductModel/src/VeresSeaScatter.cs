/*
 * Reads a wave scatter diagram text file made of a description line, a line of four integers, a
 * line of wave heights, a line of periods, and then one line of occurrence counts per height. The
 * four integers set the period type, the Hs/Tx type and how many heights and periods must follow.
 * Read fills the value lists and builds a WaveScatterDiagram keyed by those values. It returns
 * false when a line has the wrong number of fields and throws when the file is missing. The
 * properties expose what Read stored, and the diagram is handed out as a copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenleLio.Math;

namespace Norsavan.ProductModel {

  /// <summary>
  /// Reads a Veres wave scatter diagram file.
  /// </summary>
  public class VeresSeaScatter {

    string _fileName;
    string _description;
    int _wavePeriodType;
    int _HsTxType;
    int _numberH;
    int _numberT;
    IList<double> _Hs;
    IList<double> _Tx;
    WaveScatterDiagram _seaScatter;

    public VeresSeaScatter () {
      _fileName = null;
      _description = null;
      _wavePeriodType = -1;
      _HsTxType = -1;
      _numberH = 0;
      _numberT = 0;
      _Hs = new List<double> ();
      _Tx = new List<double> ();
      _seaScatter = null;
    }

    /// <summary>
    /// Reading stops at the first line whose field count disagrees with the counts from the second
    /// line; fields already set keep their values, and the diagram may be only partly filled.
    /// </summary>
    public bool Read (string fileName) {
      _fileName = fileName;
      if (File.Exists(fileName)) {
        using (StreamReader f = File.OpenText (fileName))
        {
          _description = f.ReadLine();
          // Fields are split on the space character only, with empty entries dropped, so runs of
          // spaces are fine but tabs are not treated as separators.
          string[] items = f.ReadLine().Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == 4)
          {
            _wavePeriodType = Int32.Parse(items[0]);
            _HsTxType = Int32.Parse(items[1]);
            _numberH = Int32.Parse(items[2]);
            _numberT = Int32.Parse(items[3]);
          }
          else
            return false;
          items = f.ReadLine().Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == _numberH)
          {
            for (int i = 0; i < _numberH; i++)
              _Hs.Add (Double.Parse(items[i], System.Globalization.CultureInfo.InvariantCulture));
          }
          else
            return false;
          items = f.ReadLine().Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == _numberT)
          {
            for (int i = 0; i < _numberT; i++)
              _Tx.Add (Double.Parse(items[i], System.Globalization.CultureInfo.InvariantCulture));
          }
          else
            return false;

          _seaScatter = new WaveScatterDiagram (_Hs, _Tx, WaveScatterDiagramType.Occurences);
          for (int i = 0; i < _numberH; i++)
          {
            items = f.ReadLine().Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == _numberT)
            {
              for (int j = 0; j < _numberT; j++)
              {
                // Each cell is parsed as a double and truncated toward zero by the cast, so '12.7'
                // is stored as 12 occurrences.
                int occ = (int)(Double.Parse(items[j], System.Globalization.CultureInfo.InvariantCulture));
                // Cells are addressed by the height and period values themselves rather than by
                // position, using the values read at row i and column j.
                _seaScatter[(_Hs[i]),(_Tx[j])] = occ;
              }
            }
            else
              return false;
          }
        }
      }
      else {
        throw new FileNotFoundException ("Sea scatter file " + fileName + " not found.");
      }
      return true;
    }

    public string FileName {
      get { return _fileName; }
    }

    public string Description {
      get { return _description; }
    }

    public int WavePeriodType {
      get { return _wavePeriodType; }
    }

    public int HsTxType {
      get { return _HsTxType; }
    }

    /// <summary>
    /// Each call builds a new diagram from the stored one; the stored diagram is null until Read
    /// gets past the period line.
    /// </summary>
    public WaveScatterDiagram WaveScatter {
      get { return new WaveScatterDiagram(_seaScatter); }
    }
  }
}

using System;
using System.Linq;
using System.Collections.Generic;
using FenleLio.Geometry;


namespace Norsavan.ProductModel
{
  /// <summary>
  /// Represents a single zone of a Tecplot file in I format, i.e. a structured 1-d curve. Designed so any
  /// set of otherwise unrelated data sets can be used (imposing no constraint that xyz coordinates 
  /// must be a regular surface) as long as they have the same number of coordinates
  /// Constraints are that array dimensions must be consistent and on construction an x,y,z is assumed to be the first 
  /// three. Any additional data will then be exported, following the same field names supplied for 
  /// each data set. 
  /// </summary>
  public class TecplotIZone : ITecplotZone
  {
    IEnumerable<string> _fields;
    IEnumerable<double>[] _data;
    string _title;
    double _time;

    /// <summary>
    /// Construct based on a collection of field names and an IEnumerable collection of 
    /// double arrays.
    /// </summary>
    /// <param name="fields">Collection of string names for the field (e.g. data channels)</param>
    /// <param name="data">double[] arrays of row-major data</param>
    /// <param name="title">Optional title to appear in zone</param>
    /// <param name="time">Optional time value (used for dynamical analyzes)</param>
    /// <param name="copyData">Optional - when true, the supplied arrays are copied</param>
    public TecplotIZone(IEnumerable<string> fields, IEnumerable<double[]> data, string title = null, double time = double.NaN, bool copyData = true)
    {
      _time = time;
      _title = title;

      // The field names are materialized once, so their count stays fixed while the data is
      // validated.
      _fields = fields.ToArray();

      _data = new IEnumerable<double>[_fields.Count()];
      
      int ii = 0;
      int rows = -1;
      
      foreach (double[] dvals in data)
      {
        if (rows == -1)
        {
          rows = dvals.Length;
        }

        if (dvals.Length != rows)
        {
          throw new System.ArgumentException("Inconsistent number of rows in data");
        }

        if (copyData)
        {
          double[] dv = new double[dvals.Length];
          dvals.CopyTo(dv, 0);
          _data[ii] = dv;
        }
        else
        {
          // Without copying, the zone keeps the caller's arrays, so later changes to them show up
          // in the output.
          _data[ii] = dvals;
        }

        ii++;
      }

      // The number of data arrays must equal the number of field names, and the row counts were
      // checked above.
      if (ii != _fields.Count())
      {
        throw new ArgumentException("Data must be provided for all specified fields. Check that the fields and data arguments have the correct lengths");
      }
    }

    /// <summary>
    /// Construct based on triple of double arrays representing points along a curve. In addition, an 
    /// arbitrary collection of scalar and vector types are accepted. 
    /// </summary>
    /// <param name="scatteredData">Collection of variables that define a series of points (and other 
    /// variables) along some path in space</param>
    /// <param name="title">Optional title for the zone</param>
    /// <param name="time">Optional time parameter</param>
    public TecplotIZone(IScatteredData scatteredData, string title = null, double time = double.NaN)
    {
      _time = time;
      _title = title;

      List<string> fields = new List<string>();
      fields.Add("X"); fields.Add("Y"); fields.Add("Z");

      // grab field names
      foreach (string name in scatteredData.DisplayScalars.Keys)
      {
        fields.Add(name);
      }

      foreach(string name in scatteredData.DisplayVectors.Keys)
      {
        // Each vector field is split into three scalar variables with X, Y and Z suffixes.
        fields.Add(name + "X"); fields.Add(name + "Y"); fields.Add(name + "Z");
      }

      _fields = fields;
      
      _data = new IEnumerable<double>[fields.Count];

      // These are lazy projections, so the source collections are read at write time and not at
      // construction.
      _data[0] = scatteredData.DisplayPoints.Select(p => p.X);
      _data[1] = scatteredData.DisplayPoints.Select(p => p.Y);
      _data[2] = scatteredData.DisplayPoints.Select(p => p.Z);

      int count = 3;
      // Values are enumerated in dictionary order, which must match the Keys order used for the
      // names above.
      foreach(var scalars in scatteredData.DisplayScalars.Values)
      {
        _data[count++] = scalars;
      }
      
      foreach(var vectors in scatteredData.DisplayVectors.Values)
      {
          _data[count++] = vectors.Select(p => p.X);
          _data[count++] = vectors.Select(p => p.Y);
          _data[count++] = vectors.Select(p => p.Z);
      }
    }

    /// <summary>
    /// Title to appear in Tecplot specification of zone
    /// </summary>
    public string ZoneTitle
    {
      get
      {
        return _title;
      }
      set
      {
        _title = value;
      }
    }

    /// <summary>
    /// Solution time (used for dynamical analyzes)
    /// </summary>
    public double SolutionTime
    {
      get
      {
        return _time;
      }
      set
      {
        _time = value;
      }
    }

    /// <summary>
    /// Enumerates the variable names in this dataset
    /// </summary>
    public IEnumerable<string> Variables
    {
      get { return _fields; }
    }

    /// <summary>
    /// writes out as I format
    /// </summary>
    /// <param name="writer">TecplotWriter that writes to file</param>
    public void WriteZone(ITecplotWriter writer)
    {
      // The row count comes from the first field only. The other fields are not checked against it
      // here.
      int rows = _data[0].Count();

      string time = double.IsNaN(_time) ? "" : String.Format(System.Globalization.CultureInfo.InvariantCulture, ", SOLUTIONTIME={0}", _time);
      // When there is no title, the T= clause is omitted entirely rather than written as an empty
      // string.
      string title = _title == null ? "" : String.Format("T=\"{0}\",", _title);

      writer.WriteLine("ZONE {0} I={1}, DATAPACKING=BLOCK {2}", title, rows, time);

      // need to write data structured by rows, unlike in C#
      for (int value = 0; value < _data.Length; value++)
      {
        writer.Write(_data[value]);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using System.Linq;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Represents a single zone of a Tecplot file in I,J format, i.e. a structured surface (patch). Designed so any
  /// set of otherwise unrelated data sets can be used (imposing no constraint that xyz coordinates 
  /// must be a regular surface) as long as they have the same i,j dimensions. Constraints are that 
  /// array dimensions must be consistent and on construction an x,y,z is assumed to be the first 
  /// three. Any additional data will then be exported, following the same field names supplied for 
  /// each data set. 
  /// </summary>
  public class TecplotIJZone : ITecplotZone
  {
    double[][,] _data;
    string _ztitle;
    string[] _fields;
    double _time;

    /// <summary>
    /// Construct from rectangular mesh and optional collection of scalars to tag along
    /// </summary>
    /// <param name="ijmesh">Rectangular (structured) mesh of xyz points</param>
    /// <param name="data">(Optional) IEnumerable collection of other scalar fields to append to zone</param>
    /// <param name="datafields">(Optional) String names of corresponding to fields in scalars</param>
    /// <param name="zonetitle">(Optional) Title string for zone</param>
    /// <param name="time">(Optional) time - used for dynamical analyzes</param>
    public TecplotIJZone(IRectangularMesh ijmesh, IEnumerable<double[,]> data = null, IEnumerable<string> datafields = null, string zonetitle = null, double time = double.NaN)
    {
      // The data and the names are both counted here and enumerated again below, so they must
      // yield the same items each time.
      int numvars = data == null ? 0 : data.Count();
      int numfields = datafields == null ? 0 : datafields.Count();
      if (numvars != numfields)
      {
        throw new System.ArgumentException("data fields and field name arrays must have same length");
      }

      // X, Y and Z always take the first three variable slots, and the extra fields follow in the
      // order supplied.
      _fields = new string[3 + numvars];
      _fields[0] = "X"; _fields[1] = "Y"; _fields[2] = "Z";

      _ztitle = zonetitle == null ? "" : zonetitle;
      _time = time;
      
      _data = new double[_fields.Length][,];
      _data[0] = new double[ijmesh.RowCount, ijmesh.ColCount];
      _data[1] = new double[ijmesh.RowCount, ijmesh.ColCount];
      _data[2] = new double[ijmesh.RowCount, ijmesh.ColCount];

      int nrows = ijmesh.RowCount; int ncols = ijmesh.ColCount;
      for (int i = 0; i < ijmesh.RowCount;i++)
      for (int j = 0; j < ijmesh.ColCount;j++)
      {
        _data[0][i, j] = ijmesh[i,j].X;
        _data[1][i, j] = ijmesh[i,j].Y;
        _data[2][i, j] = ijmesh[i,j].Z;
      }

      if (numvars > 0)
      {
        int v = 0;
        foreach(double[,] otherdata in data)
        {
          if (otherdata.GetLength(0) != nrows || otherdata.GetLength(1) != ncols)
          {
            throw new System.ArgumentException("data collection must have same IJ size arrays");
          }

          double[,] values = new double[nrows,ncols];

          for (int i = 0; i < nrows; i++)
          for (int j = 0; j < ncols; j++)
          {
              values[i, j] = otherdata[i, j];
          }

          // Each extra array is copied, so later changes to the caller's array do not reach the
          // zone.
          _data[3 + v++] = values;
        }

        v = 0;
        foreach(string s in datafields)
        {
          _fields[3 + v++] = s;
        }
      }
    }

    /// <summary>
    /// Construct from collection of rectangular double arrays and field names. 
    /// </summary>
    /// <param name="data">IEnumerable collection of rectangular double arrays</param>
    /// <param name="fieldNames">collection of ordered names, one for each data array. Must not contain null.</param>
    /// <param name="zonetitle">Optional - title for the zone</param>
    /// <param name="time">Optional - for dynamical analyses, time for the zone</param>
    public TecplotIJZone(IEnumerable<double[,]> data, IEnumerable<string> fieldNames, string zonetitle = null, double time = double.NaN)
    {
      // The arrays themselves are not copied here, so the zone sees any later changes to them.
      // Dimensions are taken from the first array and are not checked against the others.
      _data = data.ToArray();
      _ztitle = zonetitle == null ? "" : zonetitle;
      
      if (fieldNames == null)
      {
        throw new System.ArgumentException("fieldNames argument cannot be null");
      }

      _fields = fieldNames.ToArray();
      if (_fields.Length != _data.Length)
      {
        throw new System.ArgumentException("Must have data for all variables");
      }

      _time = time;
    }

    /// <summary>
    /// Static factory method to produce a TecplotIJZone given a collection of 
    /// data fields expressed as unrectangular double arrays
    /// </summary>
    public static TecplotIJZone Create(IEnumerable<double[]> data, IEnumerable<string> fieldNames, string zonetitle = null, double time = double.NaN)
    {
      List<double[,]> mapped = new List<double[,]>();

      int length = -1;
      foreach(var dblarray in data)
      {
        // The first array sets the required length, and every later array must match it.
        length = length == -1 ? dblarray.Length : length;
        if (dblarray.Length != length)
          throw new ArgumentException("Data length inconsistent");

        // Each 1-D array becomes an N x 1 rectangle, so the zone header reports I=N and J=1.
        double[,] rect = new double[length, 1];
        for (int i = 0; i < length; i++)
          rect[i, 0] = dblarray[i];

        mapped.Add(rect);
      }

      return new TecplotIJZone(mapped, fieldNames, zonetitle, time);
    }

    /// <summary>
    /// Title to appear in Tecplot specification of zone
    /// </summary>
    public string ZoneTitle
    {
      get
      {
        return _ztitle;
      }
      set
      {
        _ztitle = value;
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
    /// writes out as I,J format
    /// </summary>
    /// <param name="writer">TecplotWriter that writes to file</param>
    public void WriteZone(ITecplotWriter writer)
    {
      int nrows = _data[0].GetLength(0);
      int ncols = _data[0].GetLength(1);

      string time = double.IsNaN(_time) ? "" : String.Format(System.Globalization.CultureInfo.InvariantCulture, ", SOLUTIONTIME={0}", _time);

      writer.WriteLine("ZONE T=\"{0}\", I={1}, J={2}, DATAPACKING=BLOCK {3}", _ztitle, nrows, ncols, time);

      // need to write data structured by rows, unlike in C#
      int curval = 0;
      // A line break follows only the last value of each variable block, so every variable
      // occupies one line.
      int fieldcount = nrows * ncols;
      string eol = ""; 
      for (int value = 0; value < _data.Length; value++)
      {
        curval = 0;
        // The i index varies fastest, which is the order Tecplot expects for block-packed IJ data.
        for (int j = 0; j < ncols; j++)
          for (int i = 0; i < nrows; i++)
          {
            eol = ((curval = curval + 1) == fieldcount ? "\n" : " "); 
            writer.Write("{0}{1}", _data[value][i, j], eol);
          }
      }
    }
  }
}

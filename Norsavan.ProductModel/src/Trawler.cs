/*
 * Holds a hull's waterline length, beam, draft, displaced volume and midship area, and the range
 * limits the parameterless constructor sets. Evaluate derives the prismatic coefficient and
 * displacement-length ratio from these fields and throws ArgumentOutOfRangeException when either
 * lies outside its range. Export writes the static curve set _cr_SLR07 to a CSV file in the temp
 * folder.
 */
using System;


using FenleLio.Math;
using FenleLio.Geometry;

using System.Collections.Generic;
using System.IO;

namespace Norsavan.ProductModel
{
  [System.ComponentModel.Description("")]
  [System.ComponentModel.DisplayName("Trawler Series")]
  public partial class Trawler : ResistanceMethodBase, IResistanceMethod
  {
    #region Fields 

    double _beam;
    double _draft;
    double _lwl;
    double _displacedVolume;
    double _midshipArea;
    Extent1d _primsaticExtents;
    Extent1d _displacementLengthRatioExtents;
    List<double> _resistanceValues;

    /// <summary>
    /// Static curve sets, each a list of curves made of 3D points; Export writes only _cr_SLR07.
    /// </summary>
    static readonly List<List<Point3DVal>> _cr_SLR07;
    static readonly List<List<Point3DVal>> _cr_SLR08;
    static readonly List<List<Point3DVal>> _cr_SLR09;
    static readonly List<List<Point3DVal>> _cr_SLR10;
    static readonly List<List<Point3DVal>> _cr_SLR11;
    static readonly List<List<Point3DVal>> _cr_SLR12;
    static readonly List<List<Point3DVal>> _cr_SLR13;
    static readonly List<List<Point3DVal>> _cr_SLR14;
    static readonly List<List<Point3DVal>> _cr_SLR15;

    static readonly List<List<Point3DVal>> _ws;

    #endregion

    #region Constructors

    public Trawler()
    {
      _lwl = _beam = _draft = _displacedVolume = _midshipArea = 0.0;

      // Ranges that Evaluate requires the prismatic coefficient (0.55 to 0.70) and
      // displacement-length ratio (200 to 500) to fall within.
      _primsaticExtents = new Extent1d(0.55, 0.70);
      _displacementLengthRatioExtents = new Extent1d(200.0, 500.0);
      _resistanceValues = new List<double>();
    }

    /// <summary>
    /// Chains to the parameterless constructor so the range limits and value list exist before the
    /// dimensions are stored.
    /// </summary>
    public Trawler(double lwl, double beam, double draft, double displacedVolume, double midshipArea)
      : this()
    {
      _lwl = lwl;
      _beam = beam;
      _draft = draft;
      _displacedVolume = displacedVolume;
      _midshipArea = midshipArea;
    }

    #endregion

    #region IResistanceMethod implementation

    public override bool IsAcceptable(Hydrostatics hydrostatics)
    {
      return true;
    }

    public void Initialize()
    {
      int n = 3;
      int p = 3;

      Point3d[,] arr = new Point3d[n + 1, p + 1];
      arr.Initialize();
      BSpline2p<Point3d> spline = new BSpline2p<Point3d>(n, p, arr);
    }
    #endregion

    #region Methods 

    public double EvaluateWettedSurfaceArea()
    {
      double Cp = _displacedVolume / (_lwl * _midshipArea);
      var b = _beam / _draft;

      return 0.0;
    }

    public double Evaluate(double speed, FluidProperties fp)
    {
      // Prismatic coefficient, volume over LWL times midship area; e.g. volume 60, LWL 10 and area
      // 10 gives 0.6, inside its range. With the default zero fields this is 0/0, which is NaN.
      double Cp = _displacedVolume / (_lwl * _midshipArea);
      double V = _displacedVolume;
      double r = fp.MassDensity;

      // Displacement-length ratio, volume over (LWL/100) cubed; e.g. volume 1000 and LWL 100
      // gives 1000/1 = 1000, outside the 200 to 500 range.
      var D = _displacedVolume / System.Math.Pow(0.01 * _lwl, 3.0);
      if (_primsaticExtents.ContainsValue(Cp) && _displacementLengthRatioExtents.ContainsValue(D))
      {
        if (_resistanceValues.Count == 0)
        {
          for (double slr = 0.7; slr < 1.60; slr += 0.1)
          {
          }
        }

        // Speed-length ratio, speed over the square root of LWL; e.g. speed 9 and LWL 100 gives
        // 0.9.
        var SLR = speed / System.Math.Sqrt(_lwl);

        return 0.0 / 1000.0; // various SLR's		0.7 up to 1.5
      }

      // Reached when either ratio falls outside its range, so callers must catch this rather than
      // expect a value.
      throw new ArgumentOutOfRangeException("Trawler Series - Prismatic Or Displacement Length Ratio out of bounds.");
    }

    public void Export()
    {
      StreamWriter file = null;
      // CreateText overwrites any earlier file of the same name in the system temp folder.
      file = File.CreateText(Path.Combine(Path.GetTempPath(), "Trawler_Cr_SLR07.csv"));
      foreach (var curve in _cr_SLR07)
      {
        foreach (var p in curve)
          file.WriteLine($"{p.X},{p.Y},{p.Z}");

        // Each point line already ends in a newline, so writing NewLine as a line adds two blank
        // lines between curves.
        file.WriteLine(System.Environment.NewLine);
      }

      // Close releases the file handle so other programs can open the CSV.
      file.Flush();
      file.Close();
    }

    #endregion


  }
}

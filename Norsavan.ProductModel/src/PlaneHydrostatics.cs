/*
 * Computes hydrostatic properties of a floating body at one fixed placement, from either displacer
 * components or analysis meshes. The caller must run Solve first, which resets and sums volume,
 * wetted and waterplane areas, moments and extents, then derives the centres of buoyancy and
 * flotation. It also optionally sums section data per station. GetResult then packs these values,
 * plus either metacentric heights or righting arms depending on which Solve overload ran, into a
 * Hydrostatics object. State reports sinkage, heel and trim read back from the same placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
  public class PlaneHydrostatics
  {
    /// <summary>
    /// Uses a default-constructed placement and no sections, so GetResult never adds station data
    /// for this instance.
    /// </summary>
    public PlaneHydrostatics(IEnumerable<IDisplacer> displacers, 
        IWaveEnvironment environment, ILoadCase loadCase, Point3DVal centerOfMass)
    {
      // Must run first; the assignments below overwrite its defaults for the inputs this overload
      // supplies.
      InitializeParameters();
      _displacers = new List<IDisplacer>(displacers);
      _meshes = null;
      _sectionCurves = null;
      _environment = environment;
      _placement = new Axis2Placement();
      _loadCase = loadCase;
      _bodyCG = centerOfMass;
    }

    public PlaneHydrostatics(IEnumerable<IDisplacer> displacers, 
        IList<ISection> sections, bool mirrorSections, 
        IWaveEnvironment environment, IAxis2Placement placement, ILoadCase loadCase,
        Point3DVal centerOfMass, bool piIsStbd = false)
    {
      InitializeParameters();
      _displacers = new List<IDisplacer>(displacers);
      _meshes = null;
      _sectionCurves = sections;
      _mirrorGeometry = mirrorSections;
      _environment = environment;
      _placement = new Axis2Placement();
      // Builds a new placement from the given origin and axes rather than keeping a reference to
      // the caller's placement object.
      _placement.SetCanonical(placement.Origin, placement.XAxis, placement.YAxis);
      _loadCase = loadCase;
      _bodyCG = centerOfMass;
      _piIsStbd = piIsStbd;
    }

    /// <summary>
    /// Mesh-based variant; leaving _displacers null is what sends Solve down its mesh branch.
    /// </summary>
    public PlaneHydrostatics(IEnumerable<AnalysisMesh> meshes, IWaveEnvironment environment, 
        ILoadCase loadCase, Point3DVal centerOfMass)
    {
      InitializeParameters();
      _displacers = null;
      _meshes = new List<AnalysisMesh>(meshes);
      _sectionCurves = null;
      _environment = environment;
      _placement = new Axis2Placement();
      _loadCase = loadCase;
      _bodyCG = centerOfMass;
    }

    public PlaneHydrostatics(IEnumerable<AnalysisMesh> meshes, 
        IList<ISection> sections, bool mirrorSections, 
        IWaveEnvironment environment, IAxis2Placement placement, ILoadCase loadCase,
        Point3DVal centerOfMass)
    {
      InitializeParameters();
      _displacers = null;
      _meshes = new List<AnalysisMesh>(meshes);
      _sectionCurves = sections;
      _mirrorGeometry = mirrorSections;
      _environment = environment;
      _placement = new Axis2Placement();
      _placement.SetCanonical(placement.Origin, placement.XAxis, placement.YAxis);
      _loadCase = loadCase;
      _bodyCG = centerOfMass;
    }

    public ILoadCase LoadCase
    {
      get { return _loadCase; }
    }
    #region Parameters
    /// <summary>
    /// Exactly one of _displacers and _meshes is non-null after construction, and Solve chooses its
    /// branch on _displacers.
    /// </summary>
    private List<IDisplacer> _displacers;
    private List<AnalysisMesh> _meshes;
    private IList<ISection> _sectionCurves;
    private bool _mirrorGeometry;
    private IWaveEnvironment _environment;
    private StabilityResultType _resultType;
    private ILoadCase _loadCase;
    private string _analysisDescription;
    private string _conditionName;
    private bool _piIsStbd;
    private IAxis2Placement _placement;

    private double _volume;
    private double _wetArea;
    private double _wpArea;
    private Point3DVal _cb;
    private Point3DVal _cf;
    /// <summary>
    /// True after Solve(), false after Solve(Point3DVal); GetResult reports GM values in the first
    /// case and righting arms in the second.
    /// </summary>
    private bool _inEquilibrium;
    private Point3DVal _bodyCG;
    private Vector3DVal _wpInertia;
    /// <summary>
    /// Captured once at construction, not at solve time.
    /// </summary>
    private DateTime _when;
    private Extent3d _maxExtent;
    private Extent3d _wetExtent;
    private Extent3d _freeSurfaceExtent;
    private IList<StationData> _stationData;
    private Guid _id;
    private Guid _baseId;

    /// <summary>
    /// Gives every field a defined value, so GetResult on an unsolved instance reports zero volume
    /// and default points rather than failing on null.
    /// </summary>
    private void InitializeParameters()
    {
      _displacers = null;
      _meshes = null;
      _sectionCurves = null;
      _mirrorGeometry = false;
      _environment = null;
      _resultType = StabilityResultType.Unknown;
      _loadCase = null;
      _analysisDescription = "Hydrostatics Analysis";
      _conditionName = "Plane Condition";
      _piIsStbd = false;
      _placement = null;
      _volume = 0.0;
      _wetArea = 0.0;
      _wpArea = 0.0;
      _cb = new Point3DVal();
      _cf = new Point3DVal();
      _inEquilibrium = true;
      _bodyCG = new Point3DVal();
      _wpInertia = new Vector3DVal();
      _when = DateTime.Now;
      _maxExtent = new Extent3d();
      _wetExtent = new Extent3d();
      _freeSurfaceExtent = new Extent3d();
      _stationData = new List<StationData>();
      // A fresh identifier per instance; _baseId stays empty until ReferenceID is set, and
      // GetResult only writes it when non-empty.
      _id = Guid.NewGuid();
      _baseId = Guid.Empty;
    }
    #endregion

    #region Public Properties
    public Guid ID
    {
      get { return _id; }
    }

    public Guid ReferenceID
    {
      set { _baseId = value; }
    }

    public StabilityResultType ResultType
    {
      set { _resultType = value; }
      get { return _resultType; }
    }

    public String Description
    {
      set { _analysisDescription = value; }
      get { return _analysisDescription; }
    }

    public String ConditionName
    {
      set { _conditionName = value; }
      get { return _conditionName; }
    }
    #endregion

    #region Results
    /// <summary>
    /// Expects Solve to have run; it only reads the solved fields and does not recompute them.
    /// </summary>
    public IHydrostatics GetResult()
    {
      IDictionary<string, object> options = new Dictionary<string, object>
        {{"loadCase", _loadCase},
        {"resultType", _resultType},
        {"name", _conditionName},
        {"description", _analysisDescription},
        {"when", _when},
        {"placement", _placement},
        {"volume", _volume},
        {"wetArea", _wetArea},
        {"wpArea", _wpArea},
        {"mirrorGeometry", _mirrorGeometry},
        {"piIsStbd", _piIsStbd}};

      // The solved centres are inverse-transformed through the placement before being reported;
      // the GM and righting-arm terms below use the untransformed _cb.
      Axis2Placement inv = _placement.Inverse;
      Point3DVal cb = inv.TransformPoint(_cb);
      options.Add("cb", cb);
      Point3DVal cf = inv.TransformPoint(_cf);
      options.Add("cf", cf);
      options.Add("wpInertia", _wpInertia);
      options.Add("maxExtent", _maxExtent);
      options.Add("wetExtent", _wetExtent);
      options.Add("freeSurfaceExtent", _freeSurfaceExtent);

      Point3DVal bpos = _cb;
      // Stability terms are only added when the load case supplies a vertical centre of gravity.
      if (_loadCase != null && _loadCase.HasVCG)
      {
        Point3DVal cgws;  // in world system
        if (_inEquilibrium)
        {
          Point3DVal cg = _bodyCG;
          // if any movement is allowed, cg computed only works at level pos'n
          IList<bool> fedofs = _loadCase.GetDegreesOfFreedom();
          // A true flag marks a fixed degree of freedom, so a free rotation is the negation.
          bool rollAllowed = !fedofs[3];     // roll around X-axis is index 3
          bool pitchAllowed = !fedofs[4];    // pitch around Y-axis is index 4
          if (rollAllowed || pitchAllowed)
          {
            // World vertical expressed in the body frame, used to project the CG onto the line of
            // action through the buoyancy centre.
            Vector3DVal dir = _placement.Inverse.TransformVector(Vector3DVal.UnitZ);
            Point3DVal fsPoint = new Point3DVal(0.0, 0.0, _loadCase.GetCenterOfMass(_placement).Z);
            // When the vertical has no body-frame Z part, the division below would fail, so
            // fsPoint keeps the fallback point built from the load case's centre of mass.
            if (!MathUtil.IsZero(dir.Z))
            {
              // Compute point intersection with Free surface
              fsPoint = cb + dir * (cg.Z - cb.Z) / dir.Z;
            }
            // A free pitch takes the projected X and a free roll the projected Y, so a free
            // rotation leaves the CG directly above CB.
            if (pitchAllowed)
              cg = new Point3DVal(fsPoint.X, cg.Y, cg.Z);
            if (rollAllowed)
              cg = new Point3DVal(cg.X, fsPoint.Y, cg.Z);
          }
          var freeT = _loadCase.GetFreeSurfaceType();
          // Raises the CG by the virtual free-surface moment divided by mass; for example a moment
          // of 20 over a mass of 400 lifts it by 0.05.
          if (freeT == LoadCaseFreeSurfaceType.Virtual || 
              freeT == LoadCaseFreeSurfaceType.ActualAndVirtual)
            cg = cg.Add(new Point3DVal(0.0, 0.0, _loadCase.GetVirtualFreeSurfaceMoment().X / _loadCase.GetMass(_placement)));

          cgws = _placement.TransformPoint(cg);
          // GM = KB + I/V - KG; for example cb.Z = -2, Ix = 300, volume 100 and world CG height
          // -0.5 give -2 + 3 + 0.5 = 1.5. Zero is reported when the volume is effectively zero.
          options.Add("transverseGM", 
              _volume > MathUtil.EffZero ? _cb.Z + _wpInertia.X / _volume - cgws.Z : 0.0);
          options.Add("longitudinalGM", 
              _volume > MathUtil.EffZero ? _cb.Z + _wpInertia.Y / _volume - cgws.Z : 0.0);
          options.Add("cg", cg);
          options.Add("vcg", cg.Z);
        }
        else
        {
          // slanted or general movement of vessel
          cgws = _placement.TransformPoint(_bodyCG);
          // Righting arms are horizontal offsets between the world-frame CG and CB: Y gives the
          // transverse arm and X the longitudinal arm.
          options.Add("transverseRightingArm", cgws.Y - bpos.Y);
          options.Add("longitudinalRightingArm", cgws.X - bpos.X);
          options.Add("cg", _bodyCG);
          options.Add("vcg", _bodyCG.Z);
        }
      }
      // Station data is only reported when sections were supplied to the constructor.
      if (_sectionCurves != null)
      {
        options.Add("stationData", _stationData);
      }
      if (_baseId != Guid.Empty)
      {
        options.Add("hydrostaticsBaseID", _baseId);
      }
      if (_id != Guid.Empty)
      {
        options.Add("hydrostaticsID", _id);
      }
      options.Add("waveEnvironment", _environment);
      return new Hydrostatics(options);
    }

    //Get list(heel) at the current body placement
    private double List
    {
      // Heel read from the placement axes after trim is removed.
      get
      {
        var tempPlacement = new Axis2Placement();
        tempPlacement.SetCanonical(_placement.Origin,
          _placement.XAxis,
          _placement.YAxis);
        // first, cancel out any trim
        tempPlacement.RotateAboutAxisAtPoint(Math.Atan2(tempPlacement.XAxis.Z, tempPlacement.XAxis.X),
          tempPlacement.Origin,
          Vector3DVal.UnitY);
        return Math.Atan2(tempPlacement.YAxis.Z, tempPlacement.YAxis.Y);
      }
    }

    //Get trim at the current body placement
    private double Trim
    {
      get
      {
        var tempPlacement = new Axis2Placement();
        tempPlacement.SetCanonical(_placement.Origin,
          _placement.XAxis,
          _placement.YAxis);
        // Negated pitch angle of the body X axis; an X axis of (1, 0, 0) gives zero trim.
        return -Math.Atan2(tempPlacement.XAxis.Z, tempPlacement.XAxis.X);
      }
    }

    //Get mean draft at the current body placement
    private double Sinkage
    {
      get
      {
        // Where the body origin lands in world coordinates.
        Point3DVal origin = _placement.TransformPoint(new Point3DVal());
        // The sign is negated so that an origin below zero height reads as positive sinkage.
        double sign = -Math.Sign(origin.Z);
        // Magnitude combines the vertical offset with the X offset between the placement origin
        // and the transformed origin; with the X terms equal and origin.Z = -3, the result is 3.
        return sign * (Math.Sqrt(Math.Pow(origin.Z, 2.0) + Math.Pow(_placement.Origin.X - origin.X, 2.0)));
      }
    }
    #endregion

    /*
     * The vector(sinkage, trim, heel) is used to get the state of the body
     */
    public IList<double> State
    {
      get
      {
        // Each access recomputes the three values from the current placement.
        var result = new List<double> { Sinkage, List, Trim };
        return result;
      }
    }

    //Provide a IEquality comparer for doubles to return when two are within numerical tolerance
    public class SectionLocEqualityComparer : IEqualityComparer<double>
    {
      /// <summary>
      /// Treats station locations within MathUtil's zero tolerance as the same key, so sections at
      /// near-equal X are summed together.
      /// </summary>
      public bool Equals(double x, double y)
      {
        return MathUtil.IsZero(x - y);
      }

      public int GetHashCode(double obj)
      {
        return obj.ToString().GetHashCode();
      }
    }

    /// <summary>
    /// Runs the ordinary solve and, only if it succeeds, switches GetResult to report righting arms
    /// about the given CG instead of GM.
    /// </summary>
    public bool Solve(Point3DVal bodyCenterOfMass)
    {
      bool success = Solve();
      if (success)
      {
        _inEquilibrium = false;
        _bodyCG = new Point3DVal(bodyCenterOfMass.X, bodyCenterOfMass.Y, bodyCenterOfMass.Z);
      }
      return success;
    }
    /*
     * Calculate the area and volume of the immersed analysis mesh.
     */
    public bool Solve()
    {
      try
      {
        // All sums are reset here, so repeated solves do not accumulate volume, areas or moments;
        // the three extents are not reset.
        _inEquilibrium = true;
        _wetArea = 0.0;
        _wpArea = 0.0;
        _wpInertia = new Vector3DVal();
        _volume = 0.0;
        Vector3DVal waterplaneMoment = new Vector3DVal();
        Vector3DVal moment = new Vector3DVal();
        _cb = new Point3DVal();
        _cf = new Point3DVal();

        if (null != _displacers)
        {
          foreach (IDisplacer d in _displacers)
          {
            double dmVol = 0.0;
            double dmArea = 0.0;
            double dmWpArea = 0.0;
            Extent3d ffExtent;
            Extent3d dmWetEx;
            Vector3DVal dmWpInertia;
            Vector3DVal dmWpMoment;
            Vector3DVal dmMoment;
            // Displacers that report failure contribute nothing, but the solve still continues and
            // returns true.
            bool success = d.ComputeDisplacedProperties(_placement, _environment, _loadCase,
                                                        out dmVol, out dmMoment, out dmArea,
                                                        out dmWpArea, out dmWpMoment, out dmWpInertia,
                                                        out dmWetEx, out ffExtent);
            if (success)
            {
              _wetArea += dmArea;
              _wpArea += dmWpArea;
              _wpInertia += dmWpInertia;
              waterplaneMoment += dmWpMoment;
              moment += dmMoment;
              _volume += dmVol;
              // The cast assumes every displacer is also an IComponent; if it is not, the cast
              // throws, the catch returns false and the partial sums are kept.
              Extent3d extent = ((FenleLio.ProductModel.IComponent)d).Brep.Extents;
              if (extent.IsValid)
              {
                _maxExtent.IncludePoint(extent.Max);
                _maxExtent.IncludePoint(extent.Min);
              }
              if (dmWetEx.IsValid)
              {
                _wetExtent.IncludePoint(dmWetEx.Max);
                _wetExtent.IncludePoint(dmWetEx.Min);
              }
              if (ffExtent.IsValid)
              {
                _freeSurfaceExtent.IncludePoint(ffExtent.Max);
                _freeSurfaceExtent.IncludePoint(ffExtent.Min);
              }
            }
          }
        }
        else
        {
          foreach (AnalysisMesh mesh in _meshes)
          {
            // The mesh is repositioned at this placement before its wet surface and waterplane are
            // recomputed from the wave system.
            mesh.WorldPlacement = _placement;
            mesh.ComputeAnalysisData(_environment.WaveSystem, false, true);
            var maxEx = mesh.GetMaxExtent(FenleLio.ProductModel.CoordinateFrame.World);
            var wetEx = mesh.GetWetExtent(FenleLio.ProductModel.CoordinateFrame.World);
            double area;
            double volume;
            Vector3DVal mmoment;
            mesh.IntegrateWetSurface(FenleLio.ProductModel.CoordinateFrame.World, true, out area, out volume, out mmoment);
            double wparea;
            Vector3DVal wpmmoment;
            Vector3DVal wpMMoment;
            mesh.IntegrateWaterplane(FenleLio.ProductModel.CoordinateFrame.World, out wparea, out wpmmoment, out wpMMoment);

            // The mesh has a waterline edge loop as part of its wetted surface definition
            // Use that to determine the free surface extents
            foreach (var we in mesh.WaterlineEdges)
            {
              _freeSurfaceExtent.IncludePoint(mesh.BodyPoints[we.LowVertex]);
              _freeSurfaceExtent.IncludePoint(mesh.BodyPoints[we.HighVertex]);
            }
            _wetArea += area;
            _wpArea += wparea;
            _wpInertia += wpMMoment;
            waterplaneMoment += wpmmoment;
            moment += mmoment;
            _volume += volume;
            if (maxEx.IsValid)
              _maxExtent.IncludeExtent(maxEx);
            if (wetEx.IsValid)
              _wetExtent.IncludeExtent(wetEx);
          }
        }

        // compute cb using true zero tolerance
        if (MathUtil.IsZero(_volume))
          _cb = new Point3DVal();
        else
          _cb = new Point3DVal(moment.X / _volume, moment.Y / _volume, moment.Z / _volume);

        if (MathUtil.IsZero(_wpArea))
          _cf = new Point3DVal(0, 0, 0);
        else
          _cf = new Point3DVal(waterplaneMoment / _wpArea);

        //assume water moments are with respect to world origin
        //need moments wrt the CF, therefore transfer by 
        //wpmm = wpmm - A(CF.X^2)) to get the wrt the CF axis
        _wpInertia = new Vector3DVal(_wpInertia.X - _wpArea * Math.Pow(_cf.Y, 2.0),
            _wpInertia.Y - _wpArea * Math.Pow(_cf.X, 2.0),
            _wpInertia.Z);

        if (_sectionCurves != null)
        {
          // Obtain the section properties and sum them up at the section location
          Dictionary<double, Tuple<double, double, Guid>> sum = new Dictionary<double, Tuple<double, double, Guid>>(new SectionLocEqualityComparer());
          // Each section is cut against the plane through the inverse placement's origin, normal
          // to its Z axis.
          Plane stationPlane = new Plane(_placement.Inverse.Origin, _placement.Inverse.ZAxis);
          _stationData.Clear();
          foreach (var section in _sectionCurves)
          {
            // if not parallel to OXZ, then skip
            if (Vector3DVal.AreParallel(Vector3DVal.UnitX, section.PlaneNormal))
            {
              double secarea;              // total
              double secbeam;              // beam at this section
              double secdraft;             // mean draft at this section
              double secProfileArea;
              double secDisplaced;
              IAxis2Placement secPlacement;     // placement of properties in section plane
              Vector2DVal secCB;                // center of buoyancy in section plane

              if (section.GetSectionProperties(stationPlane, out secarea, out secdraft, out secbeam, out secProfileArea, out secDisplaced, out secPlacement, out secCB))
              {
                //station location is at the origin of placement
                var loc = section.GetPlacement().Origin.X;
                if (sum.ContainsKey(loc))
                {
                  var data = sum[loc];
                  // On a merge the id of the most recently seen section replaces the earlier one.
                  sum[loc] = new Tuple<double, double, Guid>(secarea + data.Item1, secDisplaced + data.Item2, section.SectionId);
                }
                else
                {
                  sum[loc] = new Tuple<double, double, Guid>(secarea, secDisplaced, section.SectionId);
                }
              }
            }
          }
          foreach (var data in sum)
          {
            _stationData.Add(new StationData(data.Key, data.Value.Item1, data.Value.Item2, data.Value.Item3));
          }
        }
        return true;
      }
      catch (Exception err)
      {
        // Any exception ends the solve with false after printing its message; fields keep whatever
        // had been accumulated.
        Console.WriteLine(err.Message);
      }
      return false;
    }
  }
}

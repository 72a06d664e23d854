/*
 * Turns a ship RAO table, read per cell as three translations and three rotations, into transfer
 * functions for one point of interest, then into speed-by-heading plots of seakeeping statistics.
 * The constructor builds a map from local-motion indices to response columns and calls
 * computeRAOs, which fills _poiRao with eighteen complex columns per speed, heading, frequency and
 * amplitude; the Location setter reruns that step. GetLocalResponse reads one column for RMS
 * plots, and GetEventResponse combines relative-motion and acceleration columns with exceedance
 * thresholds. GetFlagResponses turns the point's motion and event flags into criteria via
 * ConvertFlags and routes each one to one of those two methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
  public class AnalysisPointResponse
  {
    /// <summary>
    /// Column layout of each complex array stored in _poiRao. computeRAOs writes poiRao[0] to
    /// poiRao[17] by literal index, so these eighteen members must keep this order and count, and
    /// nrao is taken from their number.
    /// </summary>
    private enum iMap
    {
      dispX = 0,
      dispY,
      dispZ,
      velX,
      velY,
      velZ,
      accX,
      accY,
      accZ,
      accBodyX,
      accBodyY,
      accBodyZ,
      accXweigh,
      accYweigh,
      accZweigh,
      relDispZ,
      relVelZ,
      relAccZ
    }

    /// <summary>
    /// Ship-level RAOs indexed [speed, heading, frequency, amplitude]; entries 0 to 2 of each cell
    /// are read as translations and 3 to 5 as rotations.
    /// </summary>
    private RAOData _shipRAO;
    private IStaticState _shipState;
    /// <summary>
    /// The caller's POI object; the Location setter writes the new location into it.
    /// </summary>
    private AnalysisPointOfInterest _poi;
    /// <summary>
    /// World position of the point, set by computeRAOs; used for the wave phase and as the height
    /// threshold for emergence, submergence and green water.
    /// </summary>
    private Point3DVal _pWorld;

    /// <summary>
    /// Per-point RAOs on the same speed, heading, frequency and amplitude axes as _shipRAO, with
    /// one iMap column per entry.
    /// </summary>
    private RAOData _poiRao;

    /// <summary>
    /// Maps each LocalMotionIndex to its iMap column; the three force estimators share the body
    /// acceleration columns, so their RMS equals that of BodyAccelerationX, Y and Z.
    /// </summary>
    IDictionary<LocalMotionIndex, int> _raoMap;

    public AnalysisPointResponse( RAOData rao, IStaticState state, AnalysisPointOfInterest poi )
    {
      _shipRAO = rao;
      _shipState = state;
      _poi = poi;

      // Axes are shared with the ship RAO so both tables can be indexed with the same loop
      // counters.
      _poiRao = new RAOData( rao.Speeds, rao.Headings, rao.Frequencies, rao.Amplitudes );
      _raoMap = new Dictionary<LocalMotionIndex, int>();

      _raoMap.Add( LocalMotionIndex.DisplacementX, (int)iMap.dispX );
      _raoMap.Add( LocalMotionIndex.DisplacementY, (int)iMap.dispY );
      _raoMap.Add( LocalMotionIndex.DisplacementZ, (int)iMap.dispZ );
      _raoMap.Add( LocalMotionIndex.VelocityX, (int)iMap.velX );
      _raoMap.Add( LocalMotionIndex.VelocityY, (int)iMap.velY );
      _raoMap.Add( LocalMotionIndex.VelocityZ, (int)iMap.velZ );
      _raoMap.Add( LocalMotionIndex.AccelerationX, (int)iMap.accX );
      _raoMap.Add( LocalMotionIndex.AccelerationY, (int)iMap.accY );
      _raoMap.Add( LocalMotionIndex.AccelerationZ, (int)iMap.accZ );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationX, (int)iMap.accBodyX );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationY, (int)iMap.accBodyY );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationZ, (int)iMap.accBodyZ );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationWeightedX, (int)iMap.accXweigh );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationWeightedY, (int)iMap.accYweigh );
      _raoMap.Add( LocalMotionIndex.BodyAccelerationWeightedZ, (int)iMap.accZweigh );
      _raoMap.Add( LocalMotionIndex.LongitudinalForceEstimator, (int)iMap.accBodyX );
      _raoMap.Add( LocalMotionIndex.LateralForceEstimator, (int)iMap.accBodyY );
      _raoMap.Add( LocalMotionIndex.VerticalForceEstimator, (int)iMap.accBodyZ );
      _raoMap.Add( LocalMotionIndex.RelativeDisplacementZ, (int)iMap.relDispZ );
      _raoMap.Add( LocalMotionIndex.RelativeVelocityZ, (int)iMap.relVelZ );
      _raoMap.Add( LocalMotionIndex.RelativeAccelerationZ, (int)iMap.relAccZ );

      // Must run after the map and _poiRao exist; an invalid POI location returns early and leaves
      // _poiRao and _pWorld unfilled.
      computeRAOs();
    }

    // get local RAOs for the wetted body coordinates at the point of interest,
    // where wetted body coordinate system aligns with the world coordinate system
    // to simplify computations of loads and orbital velocities of the wave surface, etc.
    private void computeRAOs()
    {
      if ( !Point3DVal.IsValid( _poi.Location ) )
      {
        return;
      }

      // Lever arm from the centre of mass to the point in body coordinates, used for the
      // small-rotation displacement rot × r.
      Vector3d r = new Vector3d( _poi.Location - _shipState.CenterOfMass );

      // world location of the POI...for displacements
      _pWorld = _shipState.BodyToWorld.TransformPoint( _poi.Location );

      double g = _shipRAO.Speeds.G;
      int nrao = Enum.GetNames( typeof( iMap ) ).Length;

      for ( int ia = 0; ia < _poiRao.Amplitudes.Count; ia++ )
      {
        double amp = _poiRao.Amplitudes.Amplitudes[ia];
        for ( int iv = 0; iv < _poiRao.Speeds.Count; iv++ )
        {
          double V = _poiRao.Speeds.Speeds[iv];
          for ( int ib = 0; ib < _poiRao.Headings.Count; ib++ )
          {
            double beta = _poiRao.Headings.Headings[ib];
            double cp = Math.Cos( beta );
            double sp = Math.Sin( beta );

            for ( int ifreq = 0; ifreq < _poiRao.Frequencies.Count; ifreq++ )
            {
              // Each amplitude entry is read from the ship RAO at the same amplitude index, so
              // amplitude-dependent ship responses carry over to the point.
              ComplexVal[] crao = _shipRAO[iv, ib, ifreq, ia];
              ComplexVector3D disp = new ComplexVector3D( crao[0], crao[1], crao[2] );
              ComplexVector3D rot = new ComplexVector3D( crao[3], crao[4], crao[5] );
              // Point translation is the ship translation plus the rotation crossed with the lever
              // arm.
              ComplexVector dr = (ComplexVector)disp.Add( rot.CrossProduct( r ) );
              ComplexVal disp_x = dr[0];
              ComplexVal disp_y = dr[1];
              ComplexVal disp_z = dr[2];

              double freq = _poiRao.Frequencies.Frequencies[ifreq];
              double waveNo = _poiRao.Frequencies.WaveNumbers[ifreq];

              // Encounter frequency |ω − kV cosβ|. Example: ω = 1.0, k = 0.1, V = 5, β = 0 gives
              // |1.0 − 0.5| = 0.5. The absolute value keeps it non-negative when kV cosβ exceeds
              // ω: ω = 0.5, k = 0.1, V = 10 gives |0.5 − 1.0| = 0.5.
              double encTC = Math.Abs( freq - waveNo * V * cp );

              // Multiplying by iω_e differentiates a harmonic amplitude once, and multiplying by
              // −ω_e² differentiates it twice. The velocity and acceleration columns are derived
              // from displacement this way.
              ComplexVal iw = new ComplexVal( 0.0, encTC );
              ComplexVal w2 = new ComplexVal( -encTC * encTC, 0.0 );

              // Unit-amplitude wave elevation at the point's world x, y relative to the origin,
              // exp(−ik(x cosβ + y sinβ)). It feeds only the relative-motion columns.
              ComplexVal phase = ComplexVal.Exp( new ComplexVal( 0.0, -waveNo * (_pWorld.X * cp + _pWorld.Y * sp) ) );

              ComplexVal[] poiRao = new ComplexVal[nrao];

              // disp, vel, acc amplitudes
              poiRao[0] = disp_x;
              poiRao[1] = disp_y;
              poiRao[2] = disp_z;

              poiRao[3] = disp_x * iw;
              poiRao[4] = disp_y * iw;
              poiRao[5] = disp_z * iw;

              poiRao[6] = disp_x * w2;
              poiRao[7] = disp_y * w2;
              poiRao[8] = disp_z * w2;

              // Body-frame accelerations add the gravity component projected by the rotations: −g
              // times the second rotation entry on x and +g times the first on y. The z column has
              // no such term.
              poiRao[9] = disp_x * w2 - g * ((ComplexVector)rot)[1];
              poiRao[10] = disp_y * w2 + g * ((ComplexVector)rot)[0];
              poiRao[11] = disp_z * w2;

              // Encounter frequency in hertz for the weighting filter; ω_e = 2π gives 1 Hz.
              double fTE = encTC / (2.0 * Math.PI);
              double dimensionalWeightX = 1.0;
              double dimensionalWeightY = 1.0;
              // Only the vertical column is frequency-weighted. The x and y weights are 1, so
              // columns 12 and 13 equal columns 9 and 10.
              double dimensionalWeightZ15 = MotionSicknessIncidence.Filter( fTE );

              poiRao[12] = poiRao[9] * dimensionalWeightX;
              poiRao[13] = poiRao[10] * dimensionalWeightY;
              poiRao[14] = poiRao[11] * dimensionalWeightZ15;     // motion sickness

              // relative wave amplitudes, velocities, accelerations
              poiRao[15] = disp_z - phase;
              // The relative velocity and acceleration apply the same iω_e and −ω_e² factors to
              // the point-minus-wave difference.
              poiRao[16] = (disp_z - phase) * iw;
              poiRao[17] = (disp_z - phase) * w2;

              // Stored at the same four indices it was read from in _shipRAO.
              _poiRao[iv, ib, ifreq, ia] = poiRao;
            }
          }
        }
      }
    }

    public AnalysisPointOfInterest POI
    {
      get { return _poi; }
    }

    public Point3DVal Location
    {
      get { return _poi.Location; }
      // Setting an equal location does nothing. Any other value is written into the POI object and
      // all RAOs are recomputed at once, which costs a full pass over every speed, heading,
      // frequency and amplitude.
      set
      {
        if ( Point3DVal.AreEqual( _poi.Location, value ) )
        {
          return;
        }
        _poi.Location = value;
        computeRAOs();
      }
    }

    public Point3DVal WorldLocation
    {
      get { return _pWorld; }
    }

    public RAOData RAO
    {
      get { return _poiRao; }
    }

    /// <summary>
    /// Returns null unless the criterion is a local-motion limit; its TypeIndex is cast to
    /// LocalMotionIndex.
    /// </summary>
    public SurfacePlot GetLocalResponse( SeakeepingLimitCriterion criterion, ISeaSpectrum sea, ISpreadingFunction spread = null )
    {
      if ( criterion == null || criterion.Type != SeakeepingCriterionType.LocalMotions )
      {
        return null;
      }

      LocalMotionIndex lmi = (LocalMotionIndex)criterion.TypeIndex;
      // Any LocalMotionIndex not added in the constructor makes this lookup throw
      // KeyNotFoundException.
      int iMotion = _raoMap[lmi];

      // RMS of one column over the sea spectrum; the result is handed to a plot whose axes are the
      // speeds and headings.
      double[,] rms = SeakeepingResponse.RMS( _poiRao, iMotion, sea, spread );

      SurfacePlot plot = new SurfacePlot( _poiRao.Speeds, _poiRao.Headings );
      string varname = "POI " + _poi.Name + " " + lmi.ToString();
      string varset = "RMS " + lmi.ToString();
      string varunit = LMUnits( lmi );
      PlotVariable plotvar = new PlotVariable( varname, varunit, varset );

      plot.SetData( rms, plotvar );
      plot.Title = plotvar.Name;

      return plot;
    }

    /// <summary>
    /// Displacements give metres and velocities metres per second. Every other index, including the
    /// weighted accelerations and the force estimators, falls through to m/s^2.
    /// </summary>
    private String LMUnits( LocalMotionIndex lmi )
    {
      if ( lmi == LocalMotionIndex.DisplacementX || lmi == LocalMotionIndex.DisplacementY ||
           lmi == LocalMotionIndex.DisplacementZ || lmi == LocalMotionIndex.RelativeDisplacementZ )
      {
        return "m";
      }

      if ( lmi == LocalMotionIndex.VelocityX || lmi == LocalMotionIndex.VelocityY ||
           lmi == LocalMotionIndex.VelocityZ || lmi == LocalMotionIndex.RelativeVelocityZ )
      {
        return "m/s";
      }
      // all accelerations and forces
      return "m/s^2";
    }

    /// <summary>
    /// Returns null unless the criterion is an exceedance event. Each case sets the plotted array
    /// and unit; an event index not handled by the switch plots the preallocated all-zero array
    /// with an empty unit.
    /// </summary>
    public SurfacePlot GetEventResponse( SeakeepingExceedanceCriterion criterion, ISeaSpectrum sea, ISpreadingFunction spread = null )
    {
      if ( criterion == null || criterion.Type != SeakeepingCriterionType.ExceedanceEvents )
      {
        return null;
      }

      SeakeepingEventIndex seIndex = (SeakeepingEventIndex)criterion.TypeIndex;
      StatisticalExceedanceType exceedType = criterion.Stat;

      string varname = "POI " + _poi.Name + " " + seIndex.ToString();
      string varset = seIndex.ToString();
      string unit = "";

      double[,] eveprbsThreshold = new double[_poiRao.Speeds.Count, _poiRao.Headings.Count];

      switch ( seIndex )
      {
        case SeakeepingEventIndex.Emergence:
          // Relative displacement is point minus wave. Emergence tests it against the point's
          // negated world height, while submergence and green water test it against the height
          // itself.
          eveprbsThreshold = SeakeepingResponse.Exceedance( _poiRao, (int)iMap.relDispZ, sea, spread, -_pWorld.Z, exceedType );
          unit = "Exceeded" + exceedType.ToString();
          break;

        case SeakeepingEventIndex.Submergence:
          eveprbsThreshold = SeakeepingResponse.Exceedance( _poiRao, (int)iMap.relDispZ, sea, spread, _pWorld.Z, exceedType );
          unit = "Exceeded" + exceedType.ToString();
          break;

        case SeakeepingEventIndex.Slamming:
          {
            // The criterion must be a LimitCriterionSlamming here, otherwise the cast yields null
            // and this call throws. The velocity check always uses Exceeds, while the draft check
            // uses the criterion's own statistic.
            double vc = (criterion as LimitCriterionSlamming).GetCriticalVelocity( _poiRao.Speeds.G, _poiRao.Speeds.L );
            double[,] prbsDraft = SeakeepingResponse.Exceedance( _poiRao, (int)iMap.relDispZ, sea, spread, -_pWorld.Z, exceedType );
            double[,] prbsVcrit = SeakeepingResponse.Exceedance( _poiRao, (int)iMap.relVelZ, sea, spread, vc, StatisticalExceedanceType.Exceeds );

            for ( int i = 0; i < _poiRao.Speeds.Count; i++ )
            {
              for ( int j = 0; j < _poiRao.Headings.Count; j++ )
              {
                // Cell-by-cell product of the two results; for example, 0.2 from the draft test
                // and 0.5 from the velocity test give 0.1.
                eveprbsThreshold[i, j] = prbsDraft[i, j] * prbsVcrit[i, j];
              }
            }
            unit = "Exceeded" + exceedType.ToString();
            break;
          }
        case SeakeepingEventIndex.GreenWaterShipping:
          eveprbsThreshold = SeakeepingResponse.Exceedance( _poiRao, (int)iMap.relDispZ, sea, spread, _pWorld.Z, exceedType );
          unit = "Exceeded" + exceedType.ToString();
          break;

        case SeakeepingEventIndex.MotionInducedInterruption:
          {
            LimitCriterionMII criterionMII = criterion as LimitCriterionMII;
            // computeMII throws ArgumentException if the criterion is not a LimitCriterionMII.
            eveprbsThreshold = computeMII( sea, spread, criterionMII );
            varset = "MII";
            unit = "Exceeded" + exceedType.ToString();
            break;
          }
        case SeakeepingEventIndex.MotionSicknessIncidence:
          LimitCriterionMSI criterionMSI = criterion as LimitCriterionMSI;
          eveprbsThreshold = computeMSI( sea, spread, criterionMSI );
          // Read after computeMSI, which has already thrown if the cast gave null.
          varset = "MSI " + criterionMSI.CalculationMethod.ToString();
          unit = "Exceeded" + exceedType.ToString();
          break;

      }

      SurfacePlot plot = new SurfacePlot( _poiRao.Speeds, _poiRao.Headings );

      PlotVariable plotvar = new PlotVariable( varname, unit, varset );
      plot.SetData( eveprbsThreshold, plotvar );
      plot.Title = varname;

      return plot;
    }


    /// <summary>
    /// Plots come in the order ConvertFlags builds criteria. A criterion whose type is neither
    /// local motion nor exceedance event adds no plot.
    /// </summary>
    public IList<SurfacePlot> GetFlagResponses( ISeaSpectrum sea, ISpreadingFunction spread = null )
    {
      // wrap POI flags in criteria

      IList<ISeakeepingCriterion> criteria = ConvertFlags();

      IList<SurfacePlot> flagPlots = new List<SurfacePlot>();
      foreach ( ISeakeepingCriterion crit in criteria )
      {
        if ( crit.Type == SeakeepingCriterionType.LocalMotions )
        {
          flagPlots.Add( GetLocalResponse( crit as SeakeepingLimitCriterion, sea, spread ) );
        }
        else if ( crit.Type == SeakeepingCriterionType.ExceedanceEvents )
        {
          flagPlots.Add( GetEventResponse( crit as SeakeepingExceedanceCriterion, sea, spread ) );
        }
      }

      return flagPlots;
    }

    /// <summary>
    /// Builds four tipping-acceleration columns from the body accelerations and takes an exceedance
    /// of each against its tip coefficient times g. The four speed-by-heading results are summed.
    /// </summary>
    private double[,] computeMII( ISeaSpectrum sea, ISpreadingFunction spread, LimitCriterionMII miiCrit )
    {
      if ( miiCrit == null )
      {
        throw new ArgumentException( "LimitCriterionMII cannot be null." );
      }

      // Compute a new POI rao result holding the tipping accelerations:
      // positive and negative lateral, forward and aft
      RAOData moiRao = new RAOData( _poiRao.Speeds, _poiRao.Headings, _poiRao.Frequencies, _poiRao.Amplitudes );
      for ( int ia = 0; ia < _poiRao.Amplitudes.Count; ia++ )
      {
        for ( int iv = 0; iv < _poiRao.Speeds.Count; iv++ )
        {
          for ( int ib = 0; ib < _poiRao.Headings.Count; ib++ )
          {
            for ( int ifreq = 0; ifreq < _poiRao.Frequencies.Count; ifreq++ )
            {
              ComplexVal xi5 = _poiRao[iv, ib, ifreq, ia][(int)iMap.accBodyZ];
              ComplexVal xi6 = _poiRao[iv, ib, ifreq, ia][(int)iMap.accBodyX];
              ComplexVal xiw = _poiRao[iv, ib, ifreq, ia][(int)iMap.accBodyY];
              ComplexVal[] crao = new ComplexVal[4];
              // Columns 0 to 3 use iMap names only as indices, for positive lateral, negative
              // lateral, forward and aft. Each one combines a horizontal body acceleration with
              // the tip coefficient times the vertical body acceleration.
              crao[(int)iMap.dispX] = -1.0 * xiw - miiCrit.LateralTipCoeff * xi5;   // pos. lateral
              crao[(int)iMap.dispY] = xiw - miiCrit.LateralTipCoeff * xi5;          // neg. lateral
              crao[(int)iMap.dispZ] = -1.0 * xi6 - miiCrit.LongitudinalTipCoeff * xi5;      // forward
              crao[(int)iMap.velX] = xi6 - miiCrit.LongitudinalTipCoeff * xi5;            // aft
              moiRao[iv, ib, ifreq, ia] = crao;
            }
          }
        }
      }

      StatisticalExceedanceType exceedanceType = miiCrit.Stat;
      double[,] moiResult = new double[_poiRao.Speeds.Count, _poiRao.Headings.Count];

      for ( int i = 0; i < 4; i++ )
      {
        double g = _poiRao.Speeds.G;
        // Columns 0 and 1 use the lateral coefficient and columns 2 and 3 the longitudinal one.
        // For example, a lateral coefficient of 0.25 with g = 9.81 gives a threshold of 2.4525.
        double gCoeff = i < 2 ? miiCrit.LateralTipCoeff * g : miiCrit.LongitudinalTipCoeff * g;
        double[,] resultPart = SeakeepingResponse.Exceedance( moiRao, i, sea, spread, gCoeff, exceedanceType );

        for ( int iv = 0; iv < _poiRao.Speeds.Count; iv++ )
        {
          for ( int ib = 0; ib < _poiRao.Headings.Count; ib++ )
          {
            // The four directions are added cell by cell into one speed-by-heading result.
            moiResult[iv, ib] += resultPart[iv, ib];
          }
        }
      }

      return moiResult;
    }

    /// <summary>
    /// Uses the weighted vertical acceleration column and only m0 and m2 from its moments. A
    /// CalculationMethod other than the three handled leaves the cell at zero.
    /// </summary>
    private double[,] computeMSI( ISeaSpectrum sea, ISpreadingFunction spread, LimitCriterionMSI msiCrit )
    {
      if ( msiCrit == null )
      {
        throw new ArgumentException( "LimitCriterionMSI cannot be null." );
      }

      StatisticalExceedanceType exceedanceType = msiCrit.Stat;
      double[,] msiResult = new double[_poiRao.Speeds.Count, _poiRao.Headings.Count];

      // spectral moments m0, m1, m2, m4
      double[][,] m0124 = SeakeepingResponse.Moments(_poiRao, (int)iMap.accZweigh, sea, spread );

      for ( int iv = 0; iv < _poiRao.Speeds.Count; iv++ )
      {
        for ( int ib = 0; ib < _poiRao.Headings.Count; ib++ )
        {
          if ( msiCrit.CalculationMethod == LimitCriterionMSI.Method.ISO )
          {
            // Index 0 is m0 and index 2 is m2 in the m0, m1, m2, m4 order; exposure hours and the
            // statistic come from the criterion.
            msiResult[iv, ib] = MotionSicknessIncidence.ISO2631FromSpectrum( m0124[0][iv, ib],
              m0124[2][iv, ib],
              msiCrit.ExposureHours,
              exceedanceType );
          }
          else if ( msiCrit.CalculationMethod == LimitCriterionMSI.Method.McCauley )
          {
            msiResult[iv, ib] = MotionSicknessIncidence.McCauleyFromSpectrum( m0124[0][iv, ib],
              m0124[2][iv, ib],
              msiCrit.ExposureHours,
              exceedanceType );
          }
          else if ( msiCrit.CalculationMethod == LimitCriterionMSI.Method.Simple )
          {
            msiResult[iv, ib] = MotionSicknessIncidence.SimpleFromSpectrum( m0124[0][iv, ib],
              m0124[2][iv, ib],
              msiCrit.ExposureHours,
              exceedanceType );
          }
        }
      }

      return msiResult;
    }


    /// <summary>
    /// True only if every bit of targetFlag is set in flags. A zero target is always true, and a
    /// multi-bit target needs all of its bits.
    /// </summary>
    private static bool HasFlag( LocalMotionType flags, LocalMotionType targetFlag )
    {
      return ( ( flags & targetFlag ) == targetFlag );
    }

    private static bool HasFlag( SeakeepingEventType flags, SeakeepingEventType targetFlag )
    {
      return ( ( flags & targetFlag ) == targetFlag );
    }

    /// <summary>
    /// Every criterion gets the POI name and a limit of positive infinity. Local motions use
    /// OneHalfPerCent amplitudes; among events, emergence, submergence and green water use Exceeds,
    /// slamming uses Expected, MII uses Exponential and MSI uses Percent.
    /// </summary>
    private IList<ISeakeepingCriterion> ConvertFlags()
    {
      IList<ISeakeepingCriterion> flags = new List<ISeakeepingCriterion>();
      string name = this._poi.Name;
      double limit = Double.PositiveInfinity;

      // build the motion flags
      Dictionary<LocalMotionType, LocalMotionIndex> motionMap = new Dictionary<LocalMotionType, LocalMotionIndex>();

      // Weighted accelerations and RelativeAccelerationZ have no entry here, so no motion flag
      // produces a criterion for them.
      motionMap.Add( LocalMotionType.DisplacementX, LocalMotionIndex.DisplacementX );
      motionMap.Add( LocalMotionType.DisplacementY, LocalMotionIndex.DisplacementY );
      motionMap.Add( LocalMotionType.DisplacementZ, LocalMotionIndex.DisplacementZ );

      motionMap.Add( LocalMotionType.VelocityX, LocalMotionIndex.VelocityX );
      motionMap.Add( LocalMotionType.VelocityY, LocalMotionIndex.VelocityY );
      motionMap.Add( LocalMotionType.VelocityZ, LocalMotionIndex.VelocityZ );

      motionMap.Add( LocalMotionType.AccelerationX, LocalMotionIndex.AccelerationX );
      motionMap.Add( LocalMotionType.AccelerationY, LocalMotionIndex.AccelerationY );
      motionMap.Add( LocalMotionType.AccelerationZ, LocalMotionIndex.AccelerationZ );

      motionMap.Add( LocalMotionType.AccelerationBodyX, LocalMotionIndex.BodyAccelerationX );
      motionMap.Add( LocalMotionType.AccelerationBodyY, LocalMotionIndex.BodyAccelerationY );
      motionMap.Add( LocalMotionType.AccelerationBodyZ, LocalMotionIndex.BodyAccelerationZ );

      motionMap.Add( LocalMotionType.RelativeDisplacementZ, LocalMotionIndex.RelativeDisplacementZ );
      motionMap.Add( LocalMotionType.RelativeVelocityZ, LocalMotionIndex.RelativeVelocityZ );

      // wrap any flags set
      foreach ( KeyValuePair<LocalMotionType, LocalMotionIndex> flag in motionMap )
      {
        // Motion criteria come from MotionFlags; the force estimators and events below are read
        // from EventFlags.
        if ( HasFlag( _poi.MotionFlags, flag.Key ) )
        {
          // parameters: type, name, limit, stype, amptype
          flags.Add( new SeakeepingLimitCriterion( flag.Value, name, limit, "", StatisticalAmplitudeType.OneHalfPerCent ) );
        }
      }

      // force estimators
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.LongitudinalForceEstimator ) )
      {
        // Force estimators become local-motion limits even though their flags live in EventFlags,
        // so GetFlagResponses routes them to GetLocalResponse.
        flags.Add( new SeakeepingLimitCriterion( LocalMotionIndex.LongitudinalForceEstimator, name, limit, "", StatisticalAmplitudeType.OneHalfPerCent ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.LateralForceEstimator ) )
      {
        flags.Add( new SeakeepingLimitCriterion( LocalMotionIndex.LateralForceEstimator, name, limit, "", StatisticalAmplitudeType.OneHalfPerCent ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.VerticalForceEstimator ) )
      {
        flags.Add( new SeakeepingLimitCriterion( LocalMotionIndex.VerticalForceEstimator, name, limit, "", StatisticalAmplitudeType.OneHalfPerCent ) );
      }

      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.Emergence ) )
      {
        flags.Add( new SeakeepingExceedanceCriterion( SeakeepingEventIndex.Emergence, name, limit, StatisticalExceedanceType.Exceeds ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.Submergence ) )
      {
        flags.Add( new SeakeepingExceedanceCriterion( SeakeepingEventIndex.Submergence, name, limit, StatisticalExceedanceType.Exceeds ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.Slamming ) )
      {
        flags.Add( new LimitCriterionSlamming( name, limit, StatisticalExceedanceType.Expected ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.GreenWaterShipping ) )
      {
        flags.Add( new SeakeepingExceedanceCriterion( SeakeepingEventIndex.GreenWaterShipping, name, limit, StatisticalExceedanceType.Exceeds ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.MotionInducedInterruption ) )
      {
        flags.Add( new LimitCriterionMII( name, limit, StatisticalExceedanceType.Exponential ) );
      }
      if ( HasFlag( _poi.EventFlags, SeakeepingEventType.MotionSicknessIncidence ) )
      {
        flags.Add( new LimitCriterionMSI( name, limit, StatisticalExceedanceType.Percent ) );
      }
      return flags;
    }
  }
}

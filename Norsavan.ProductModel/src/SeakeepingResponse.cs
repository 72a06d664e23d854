using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Mediator class between a Database, a SeakeepingLimitCriteria, AnalysisPoints, and the response calculation classes.
    /// </summary>
    public class SeakeepingResponse
    {
        private RAODatabase _db;
        private IDictionary<string, AnalysisPointResponse> _poiMotions;

        private IList<SeakeepingLimitCriteria> _lcSets;

        public SeakeepingResponse(RAODatabase database)
        {
            _db = database;
            _poiMotions = new Dictionary<string, AnalysisPointResponse>();
            _lcSets = new List<SeakeepingLimitCriteria>();
        }


        /// <summary>
        /// The underlying RAO data that can be displayed by this object (Mediator pattern)
        /// </summary>
        public RAODatabase Database { get { return _db; } }


        /// <summary>
        /// Allows a set of criteria to be added to the Limit Criteria being displayed.
        /// </summary>
        /// <param name="slc">The seakeeping limit criteria</param>
        public void AddLimitCriteria(SeakeepingLimitCriteria slc)
        {
            if (_lcSets.Contains(slc)) return;      // Don't try to add duplicates
            _lcSets.Add(slc);
            foreach (var criterion in slc.Criteria)
            {
                // Each criterion with a non-empty location gets exactly one motion point, shared
                // by every set that names that location.
                var loc = ((ISeakeepingCriterion)criterion).Location;
                if (!String.IsNullOrEmpty(loc) && !_poiMotions.Keys.Contains(loc)) // Create local motion points if needed
                {
                    // An unknown location is registered on the concept with NaN coordinates, so
                    // the point exists even though it is not placed. Its motions are NaN until a
                    // real location is given.
                    Point3DVal p = new Point3DVal(Double.NaN, Double.NaN, Double.NaN);
                    var poi = _db.Concept.FindPointOfInterest(loc);
                    if (poi != null) p = new Point3DVal(poi.Location);
                    else _db.Concept.AddPointOfInterest(new AnalysisPointOfInterest(loc, p));
                    // The response is built on a new point object rather than the concept's own,
                    // so it holds a copy of the coordinates taken at this moment.
                    var newAp = new AnalysisPointOfInterest(loc, p);
                    _poiMotions.Add(loc, new AnalysisPointResponse(_db.Motions, _db.State, newAp));
                }
            }
        }


        /// <summary>
        /// Allows a set of criteria to be removed from the Limit Criteria being displayed.
        /// </summary>
        /// <param name="slc"></param>
        public void RemoveLimitCriteria(SeakeepingLimitCriteria slc)
        {
            // Removing a set leaves the motion points it created in place. Other sets, or later
            // calls, may still use them.
            if (_lcSets.Contains(slc))
                _lcSets.Remove(slc);
        }


        /// <summary>
        /// Removes the limit criteria
        /// </summary>
        public void RemoveAllLimitCriteria()
        {
            _lcSets.Clear();
        }


        /// <summary>
        /// Allows an arbitrary point of interest to be added for motion calcualtions.
        /// </summary>
        /// <param name="poi">The analysis point.</param>
        public void AddAnalysisPoint(AnalysisPointOfInterest poi)
        {
            // Adding a name that is already present throws ArgumentException, including names
            // created by AddLimitCriteria.
            _poiMotions.Add(poi.Name, new AnalysisPointResponse(_db.Motions, _db.State, poi));

        }

        public void RemoveAnalysisPoint(AnalysisPointOfInterest poi)
        {
            if (_poiMotions.ContainsKey(poi.Name))
                _poiMotions.Remove(poi.Name);
        }


        /// <summary>
        /// The limit criteria that have been added to this response calculation.
        /// </summary>
        public IList<SeakeepingLimitCriteria> LimitCriteria { get { return _lcSets; } }


        /// <summary>
        /// The number of points of interest defined.
        /// </summary>
        public int POICount { get { return _poiMotions.Count; } }


        /// <summary>
        /// Every analysis point.
        /// </summary>
        public IList<AnalysisPointOfInterest> AnalysisPoints
        {
            get
            {
                return _poiMotions.Values.Select(p => p.POI).ToList();
            }
        }


        /// <summary>
        /// Response analysis object for a particular limit criteria.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AnalysisPointResponse POIResponse(string name)
        {
            return _poiMotions[name];
        }


        /// <summary>
        /// The response surface upon which responses can be computed.
        /// </summary>
        /// <returns></returns>
        public SurfacePlot GetGrid()
        {
            return new SurfacePlot(_db.SpeedVars, _db.HeadingVars);
        }



        /// <summary>
        /// Computes the response for every defined limit criterion.
        /// </summary>
        /// <param name="waveEnv">The wave environment</param>
        /// <returns>A mapping from limit criterion to response.</returns>
        public IDictionary<ILimitCriterion, SurfacePlot> ComputeLimitCriteriaResponses(SpectralWaveEnvironment waveEnv)
        {
            IDictionary<ILimitCriterion, SurfacePlot> responses = new Dictionary<ILimitCriterion, SurfacePlot>();
            foreach (var critSet in _lcSets)
            {
                foreach (ISeakeepingCriterion crit in critSet.Criteria)
                {
                    var response = ComputeResponse(crit, waveEnv);
                    // If the same criterion object appears twice across sets, Add throws on the
                    // duplicate key.
                    responses.Add((ILimitCriterion)crit, response);
                }
            }

            return responses;
        }


        /// <summary>
        /// Calculate the response corresponding to a limit criterion for a wave environment.
        /// </summary>
        /// <param name="lc">The limit criterion</param>
        /// <param name="waveEnv">The wave environment</param>
        /// <returns></returns>
        public SurfacePlot ComputeResponse(ISeakeepingCriterion lc, SpectralWaveEnvironment waveEnv)
        {
            SurfacePlot response = null;
            switch (lc.Type)
            {
                case SeakeepingCriterionType.ShipMotions:
                    DegreeOfFreedom dof = (DegreeOfFreedom)lc.TypeIndex;
                    response = ComputeShipMotionResponse(dof, waveEnv.SeaSpectrum, waveEnv.SpreadingFunction);
                    break;
                // Load criteria always throw here, so a criteria set that contains one makes
                // ComputeLimitCriteriaResponses fail.
                case SeakeepingCriterionType.ShipLoads:
                    throw new NotImplementedException("Not yet implemented");
                case SeakeepingCriterionType.LocalMotions:
                    // Location must be a key that AddLimitCriteria created; otherwise the
                    // dictionary lookup throws KeyNotFoundException.
                    response = _poiMotions[lc.Location].GetLocalResponse(lc as SeakeepingLimitCriterion, waveEnv.SeaSpectrum, waveEnv.SpreadingFunction);
                    break;
                case SeakeepingCriterionType.ExceedanceEvents:
                    response = _poiMotions[lc.Location].GetEventResponse(lc as SeakeepingExceedanceCriterion, waveEnv.SeaSpectrum, waveEnv.SpreadingFunction);
                    break;
                case SeakeepingCriterionType.Custom:
                    // Custom criteria are routed by name: only a name containing "Wind"
                    // (case-sensitive) is supported, and any other name throws.
                    if (lc.Name.Contains("Wind"))
                        response = ComputeRelativeWind(waveEnv.SeaSpectrum.SigHeight);
                    else throw new InvalidOperationException("Unknown Custom Seakeeping Limit Criterion");
                    break;
                default:
                    throw new InvalidOperationException("Invalid Seakeeping Limit Criterion Type");
            }

            // Every branch that reaches this line has assigned response. The title uses the
            // criterion's parent set name, so a missing Parent would fail here.
            response.Title = lc.Parent.Name + " in " + waveEnv.DisplayName;
            return response;
        }


        /// <summary>
        /// The RMS of one of the main DOFs.
        /// </summary>
        /// <param name="jDof"></param>
        /// <returns></returns>
        private SurfacePlot ComputeShipMotionResponse(DegreeOfFreedom jDof, ISeaSpectrum sea, ISpreadingFunction spread = null)
        {
            double[][,] moments = Moments(_db.Motions, (int)jDof, sea, spread);
            // Indices 0-2 are translations in metres, and 3 and above are rotations, converted
            // from radians to degrees by conv.
            string units = (int)jDof > 2 ? "deg" : "m";
            string tag = "x" + ((int)jDof + 1).ToString();
            double conv = (int)jDof > 2 ? 180.0 / Math.PI : 1.0;

            double[,] rmsVals = new double[_db.Speeds.Count, _db.Headings.Count];
            for (int i = 0; i < _db.Speeds.Count; i++)
            {
                for (int j = 0; j < _db.Headings.Count; j++)
                {
                    rmsVals[i, j] = Math.Sqrt(moments[0][i, j]) * conv; //conv converts from radians to degrees as necessary
                }

            }

            SurfacePlot sp = GetGrid();
            PlotVariable proposedPlotVariable = new PlotVariable(jDof.ToString() + " RMS Displacement", units, tag);
            sp.SetData(rmsVals, proposedPlotVariable);
            sp.Title = proposedPlotVariable.Name;
            return sp;
        }


        /// <summary>
        /// Computes Short-Term Response RMS values for all DOF.
        /// </summary>
        /// <returns>A list of Surface Plots corresponding to ship (and mudline) DOFs</returns>
        public IList<SurfacePlot> ComputeShipMotionResponses(ISeaSpectrum sea, ISpreadingFunction spread = null, bool displacementsOnly = true)
        {
            IList<SurfacePlot> responses = new List<SurfacePlot>();
            // Moments 0, 2 and 4 give the variances of displacement, velocity and acceleration, so
            // ii / 2 maps them to rows 0, 1 and 2 of the name and unit tables.
            int[] localDofIndices = displacementsOnly ? new int[] { 0 } : new int[] { 0, 2, 4 };
            string[] tagName = { "Displacement", "Velocity", "Acceleration" };
            UnitAttribute[,] UoM2D = new UnitAttribute[6, tagName.Length]; // u, u', u'' are all in non-dim body units, theta, theta', theta'' are all in deg (or deg/s, deg/s^2)
            // Rows 0-2 hold translational units and rows 3-5 rotational ones, with columns for
            // displacement, velocity and acceleration. The table therefore assumes six degrees of
            // freedom.
            for (int j = 0; j < 3; j++)
            {
                UoM2D[j, 0] = new UnitAttribute((BaseDimension)0); // m
                UoM2D[j + 3, 0] = new UnitAttribute((DerivedDimension)14); // deg
                UoM2D[j, 1] = new UnitAttribute((DerivedDimension)18); // m/s
                UoM2D[j + 3, 1] = new UnitAttribute((DerivedDimension)1); // deg/s
                UoM2D[j, 2] = new UnitAttribute((DerivedDimension)0); // m/s^2
                UoM2D[j + 3, 2] = new UnitAttribute((DerivedDimension)2); // deg/s^2


            }

            SeaCondition cnd = new SeaCondition(sea);
            foreach (DegreeOfFreedom jDof in Enum.GetValues(typeof(DegreeOfFreedom)))
            {
                double[][,] moments = Moments(_db.Motions, (int)jDof, sea, spread);
                double conv = (int)jDof > 2 ? 180.0 / Math.PI : 1.0;
                foreach (int ii in localDofIndices)
                {
                    double[,] rmsVals = new double[_db.Speeds.Count, _db.Headings.Count];
                    for (int i = 0; i < _db.Speeds.Count; i++)
                    {
                        for (int j = 0; j < _db.Headings.Count; j++)
                        {
                            // As in ComputeShipMotionResponse, rotational values are converted from
                            // radians to degrees to match the rotational unit labels.
                            rmsVals[i, j] = Math.Sqrt(moments[ii][i, j]) * conv;
                        }
                    }
                    int modeRow = ii / 2;
                    string name = jDof.ToString() + " RMS " + tagName[modeRow];
                    string tag = "eta" + ((int)jDof + 1).ToString();

                    UnitAttribute rmsUoM = UoM2D[(int)jDof, modeRow];

                    var sp = GetGrid();
                    sp.SetData(rmsVals, new PlotVariable(name, rmsUoM.ToString(), tag));
                    responses.Add(sp);

                }
            }
            return responses;
        }



        /// <summary>
        /// Relative Wind for a sustained wind speed based on sea state.
        /// </summary>
        /// <param name="Hs"></param>
        /// <returns></returns>
        private SurfacePlot ComputeRelativeWind(double Hs)
        {


            // From https://www.bsim.nl/be-aware/beaufort-scale
            double sustainedSpeed = Double.NaN;
            // The significant height is mapped to a representative sustained wind speed in knots,
            // band by band. Each band's upper bound is inclusive, and anything above 14 m gets 63
            // kts.
            if (Hs <= 0.1) sustainedSpeed = 3;
            else if (Hs <= 0.5) sustainedSpeed = 8.5;
            else if (Hs <= 1.25) sustainedSpeed = 13.5;
            else if (Hs <= 2.5) sustainedSpeed = 19;
            else if (Hs <= 4.0) sustainedSpeed = 24.5;
            else if (Hs <= 6.0) sustainedSpeed = 37.5;
            else if (Hs <= 9.0) sustainedSpeed = 51.5;
            else if (Hs <= 14.0) sustainedSpeed = 59.5;
            else sustainedSpeed = 63;

            string units = "kts";
            string tag = "Vrel";


            // Wind is placed at angle 0 and the ship velocity at the wave heading, so the relative
            // speed is |Vw - Vs|. For example, 19 kts of wind against a 10 kts ship at heading 0
            // gives 9 kts.
            ComplexVal wind = (ComplexVal)Complex.Polar(sustainedSpeed, 0);
            double[,] rmsVals = new double[_db.Speeds.Count, _db.Headings.Count];
            for (int i = 0; i < _db.Speeds.Count; i++)
            {
                for (int j = 0; j < _db.Headings.Count; j++)
                {
                    ComplexVal ship = ComplexVal.Polar(_db.SpeedVars.Knots[i], _db.Headings[j]);
                    ComplexVal rel = wind - ship;
                    rmsVals[i, j] = (double)ComplexVal.Abs(rel);
                }

            }

            SurfacePlot sp = GetGrid();
            PlotVariable proposedPlotVariable = new PlotVariable("Relative Wind (Sustained = " + sustainedSpeed.ToString() + " kts)", units, tag);
            sp.SetData(rmsVals, proposedPlotVariable);
            sp.Title = proposedPlotVariable.Name;
            return sp;
        }


        /// <summary>
        /// Calculate all flag responses for all POIs and all DOFs for RMS, and all LCS.
        /// </summary>
        public IList<SurfacePlot> ComputeAllResponses(ISeaSpectrum sea, ISpreadingFunction spread = null)
        {
            // Only displacement RMS is included for the ship degrees of freedom, because
            // displacementsOnly keeps its default value.
            IList<SurfacePlot> all = ComputeShipMotionResponses(sea, spread);
            foreach (var ds in _poiMotions.Values)
            {
                all.AddRange(ds.GetFlagResponses(sea, spread));
            }

            return all;
        }


        /// <summary>
        /// Calculates the moments of the response spectra for a given RAO data object.
        /// </summary>
        /// <param name="raoData">The RAO data object, with amplitude and phase</param>
        /// <param name="iDof">The DOF index</param>
        /// <param name="sea">The sea spectrum</param>
        /// <param name="spread">The directional spreading function</param>
        /// <returns>An array of 5 matrices, containing n speeds by n headings</returns>
        public static double[][,] Moments(RAOData raoData, int iDof, ISeaSpectrum sea, ISpreadingFunction spread)
        {

            // Moment calculations by speed and heading.
            int amplitudeIdx = raoData.FindClosestAmplitudeIndex(sea.SigHeight / 2.0); // use monochromatic component height
            double[][,] results = new double[5][,]; // Speed index by heading
            for (int mom = 0; mom < 5; mom++)
            {
                results[mom] = new double[raoData.Speeds.Count, raoData.Headings.Count];
            }
            for (int iSpeed = 0; iSpeed < raoData.Speeds.Count; iSpeed++)
            {
                double[][] rawMoments = new double[5][];
                for (int mom = 0; mom < 5; mom++)
                {
                    rawMoments[mom] = new double[raoData.Headings.Count];
                }
                for (int iHead = 0; iHead < raoData.Headings.Count; iHead++)
                {
                    ResponseSpectrum rsp = new ResponseSpectrum(raoData.GetRAO(iDof, iSpeed, iHead, amplitudeIdx), sea);
                    rawMoments[0][iHead] = rsp.M0;
                    rawMoments[1][iHead] = rsp.M1;
                    rawMoments[2][iHead] = rsp.M2;
                    rawMoments[3][iHead] = rsp.M3;
                    rawMoments[4][iHead] = rsp.M4;
                }

                // Moment corrections by directional integration if requested
                if (spread != null)
                {
                    for (int mom = 0; mom < 5; mom++)
                    {
                        // When spreading applies, each of the five moments is replaced by its
                        // short-crested integral across all headings at this speed. This is why
                        // every heading must be computed before any correction is made.
                        rawMoments[mom] = ShortCrestedMomentsIntegral(spread, raoData.Headings.Headings.Data, rawMoments[mom]);
                    }
                }

                // Copy raw results over
                for (int iHead = 0; iHead < raoData.Headings.Count; iHead++)
                {
                    for (int mom = 0; mom < 5; mom++)
                    {
                        results[mom][iSpeed, iHead] = rawMoments[mom][iHead];
                    }
                }

            }
            return results;
        }


        /// <summary>
        /// Computes a revised set of response moments accounting for the spreading function.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="mu0s"></param>
        /// <param name="moments"></param>
        /// <returns></returns>
        public static double[] ShortCrestedMomentsIntegral(ISpreadingFunction spread, double[] mu0s, double[] moments)
        {

            // Simple escape when there is no spreading function.
            if ((spread == null) || (spread.BetaA == 0) || Double.IsNaN(spread.BetaA))
                return moments;

            // There are currently some pretty severe assumptions/requirements to use this method.  It should be:
            // - Uniform heading space [can be fixed later if need be - reverts to trapezoidal integration]
            // - Range covering the entire 2-pi horizon (to account for the repeats)
            // - Resolution must be less than Delta Beta/2 (this is for the beta_err variable)

            // Validation of inputs    
            double headingRange = mu0s[mu0s.Length - 1] - mu0s[0];
            // This is the average step between headings. The check below requires it to be at most
            // half the spreading angle; for example, 36 steps covering 2*pi give 0.1745 rad, which
            // needs BetaA to be at least 0.349 rad.
            double headingInc = Math.Abs(headingRange / (mu0s.Length - 1));
            if (headingInc > 0.5 * spread.BetaA)
                throw new InvalidOperationException("Average heading resolution of " + headingInc.ToString() + " radians is insufficient for a spreading angle of " + spread.BetaA.ToString() + " radians in short-crested moment integral method.");

            // The headings must span a full circle to within 0.001 rad, so the first and last
            // headings meet at the same direction. Otherwise segments shifted by beta_err would
            // fall outside the data.
            if (Math.Abs(headingRange - MathUtil.TwoPi) > 0.001)
                throw new InvalidOperationException("Heading data expected have a range of 2*pi for the short-crested moment integral method.");

            if (spread.IsFrequencyDependent)
                throw new NotSupportedException("Spreading function must be independent of frequency for the short-crested moment integral method.");

            // Obtain Integration Factors
            double[] mFactors = new double[moments.Length];
            // Each output heading mu0 shifts the whole heading set so that the spreading function
            // is centred on it (beta_err = Beta0 - mu0). The shifted spreading weights then
            // multiply the trapezoidal mean of the long-crested moments over each segment.
            for (int imu0 = 0; imu0 < moments.Length; imu0++)
            {
                double mu0 = mu0s[imu0];
                double beta_err = spread.Beta0 - mu0;
                double mFactor_i = 0;
                for (int imu = 0; imu < mu0s.Length - 1; imu++)
                {
                    double segmentBetaBeg = mu0s[imu] + beta_err;
                    double segmentBetaEnd = mu0s[imu + 1] + beta_err;
                    // Special case check:  Omit segments that have absolutely no contribution.  
                    // These ommissions are necessary to keep a finite directional integral on a PM/JS spectrum.
                    double s_i = spread.Evaluate(segmentBetaBeg, 0); // Frequency invariance is assumed here
                    double s_i1 = spread.Evaluate(segmentBetaEnd, 0);
                    // A segment is skipped only when the spreading function is effectively zero at
                    // both of its ends. Skipping such segments keeps the directional integral
                    // finite on a PM/JS spectrum.
                    if (!((s_i < MathUtil.EffZero) && (s_i1 < MathUtil.EffZero)))
                    {
                        double fi = spread.Integrate(segmentBetaBeg, segmentBetaEnd);
                        double avgMoment = 0.5 * (moments[imu + 1] + moments[imu]);
                        mFactor_i += fi * avgMoment;
                    }
                }
                mFactors[imu0] = mFactor_i;
            }

            return mFactors;

        }


        /// <summary>
        /// RMS values of response for a speeds and a headings by given i-dof.  Directional integration is inherent to
        /// an RMS computation so it add no bonus to compute it before hand.
        /// </summary>
        /// <param name="iDof">The degree of freedom, starting at zero.</param>
        /// <returns></returns>
        public static double[,] RMS(RAOData raoData, int iDof, ISeaSpectrum sea, ISpreadingFunction spread)
        {
            // Compute Moments
            double[][,] moments = Moments(raoData, iDof, sea, spread);

            // Convert 0th moments to rms
            double[,] rmsVals = new double[raoData.Speeds.Count, raoData.Headings.Count];
            for (int i = 0; i < raoData.Speeds.Count; i++)
            {
                for (int j = 0; j < raoData.Headings.Count; j++)
                {
                    rmsVals[i, j] = Math.Sqrt(moments[0][i, j]);
                }

            }

            return rmsVals;
        }



        /// <summary>
        /// Statistical Exceedance by given i-dof and critical value for a speeds and a headings.
        /// </summary>
        /// <param name="iDof">The degree of freedom, starting at zero.</param>
        /// <param name="crit">The critical value, in the same units as the response</param>
        /// <param name="stat">The type of statistical exceedance computation to perform</param>
        /// <returns></returns>
        public static double[,] Exceedance(RAOData raoData, int iDof, ISeaSpectrum sea, ISpreadingFunction spread, double crit, StatisticalExceedanceType stat)
        {
            if (stat == StatisticalExceedanceType.DeadTime) return ProbabilityOfExceedance(raoData, iDof, sea, spread, crit);
            else if (stat == StatisticalExceedanceType.DeadTimePercent) return ProbabilityOfExceedance(raoData, iDof, sea, spread, crit, true);
            else if (stat == StatisticalExceedanceType.EventsPerSecond) return EventRate(raoData, iDof, sea, spread, crit, 1);
            else if (stat == StatisticalExceedanceType.EventsPerMinute) return EventRate(raoData, iDof, sea, spread, crit, 60);
            else if (stat == StatisticalExceedanceType.EventsPerHour) return EventRate(raoData, iDof, sea, spread, crit, 3600);
            else return null;
        }



        /// <summary>
        /// Statistical Exceedance by given i-dof and critical value for a speeds and a headings [% dead time.]
        /// </summary>
        /// <param name="iDof">The degree of freedom, starting at zero.</param>
        /// <param name="crit">The critical value, in the same units as the response</param>
        /// <param name="isPercentage">If responses should be returned in percentage units</param>
        /// <returns></returns>
        public static double[,] ProbabilityOfExceedance(RAOData raoData, int iDof, ISeaSpectrum sea, ISpreadingFunction spread, double crit, bool isPercentage = false)
        {
            // Catch impossible cases
            if (crit <= 0)
            {
                if (isPercentage)
                    return Ones(raoData.Speeds.Count, raoData.Headings.Count, 100.0);
                else
                    return Ones(raoData.Speeds.Count, raoData.Headings.Count);
            }

            // Compute Moments
            double[][,] moments = Moments(raoData, iDof, sea, spread);

            // Statistical Exceedance Probabilities
            double[,] results = new double[raoData.Speeds.Count, raoData.Headings.Count];
            double factor = isPercentage ? 100 : 1.0;
            for (int i = 0; i < raoData.Speeds.Count; i++)
            {
                for (int j = 0; j < raoData.Headings.Count; j++)
                {
                    // The Rayleigh probability that an amplitude exceeds crit is exp(-crit^2 / (2
                    // m0)). For example, with m0 = 1 and crit = 2 this gives exp(-2) ≈ 0.135,
                    // which is 13.5 with isPercentage set. If m0 is zero and crit is positive, the
                    // exponent is negative infinity and the result is 0.
                    results[i, j] = factor * Math.Exp(-crit * crit / (2.0 * moments[0][i, j]));
                }

            }

            return results;
        }



        /// <summary>
        /// Statistical Exceedance by given i-dof and critical value for a speeds and a headings [events per unit time]
        /// </summary>
        /// <param name="iDof">The degree of freedom, starting at zero.</param>
        /// <param name="crit">The critical value, in the same units as the response</param>
        /// <param name="timeFactor">Time quantum.  Default of 60 uses minutes for a seconds-based response.</param>
        /// <returns></returns>
        public static double[,] EventRate(RAOData raoData, int iDof, ISeaSpectrum sea, ISpreadingFunction spread, double crit, double timeFactor = 60)
        {
            // Compute Moments
            double[][,] moments = Moments(raoData, iDof, sea, spread);

            // Statistical Exceedance Probabilities
            double[,] results = new double[raoData.Speeds.Count, raoData.Headings.Count];
            for (int i = 0; i < raoData.Speeds.Count; i++)
            {
                for (int j = 0; j < raoData.Headings.Count; j++)
                {
                    double m0 = moments[0][i, j];
                    double m2 = moments[2][i, j];
                    // Despite its name, f2 holds the mean period Tz in seconds rather than a
                    // frequency, which is why timeFactor is divided by it.
                    double f2 = MathUtil.TwoPi * Math.Sqrt(m0 / m2);
                    double rate = timeFactor / f2 * Math.Exp(-crit * crit / (2.0 * m0));
                    results[i, j] = rate;
                }

            }

            return results;
        }


        private static double[,] Ones(int a, int b, double val = 1.0)
        {
            double[,] res = new double[a, b];
            for (int i = 0; i < a; i++)
            {
                for (int j = 0; j < b; j++)
                {
                    res[i, j] = val;
                }
            }

            return res;
        }


        /// <summary>
        /// Computes time series responses for all degrees of freedom and their derivatives.  It
        /// assumes that a ship condition has already been set for the response already.
        /// </summary>
        /// <param name="waveComps">The list of wave components to sum over</param>
        /// <param name="speed">The forward ship speed</param>
        /// <param name="heading">The wave heading</param>
        /// <param name="deltaT">The time increment</param>
        /// <param name="tEnd">The total time-length of the time series</param>
        /// <returns>The response as a dictionary of dof name and TimeSeries corresponding to accelerations, velocities and displacements</returns>
        public IDictionary<string, TimeSeries> ComputeAllTimeSeries(IList<IWaveComponent> waveComps, double speed, double heading, double deltaT = 0.2, double tEnd = 600)
        {
            IDictionary<string, TimeSeries> responses = new Dictionary<string, TimeSeries>();

            // The step count is rounded to the nearest integer, plus one so that both t = 0 and
            // the end are included. For example, 600 / 0.2 gives 3000 steps plus 1, which is 3001
            // samples.
            int timeSteps = Convert.ToInt32(tEnd / deltaT) + 1;
            TimeSeries timeSeries = new TimeSeries(MathUtil.LinearSpace(0, (timeSteps - 1) * deltaT, timeSteps), deltaT);
            responses.Add("time", timeSeries);

            var seriesList = TimeSeries(_db.Motions, waveComps, speed, heading, deltaT, timeSteps);
            foreach (DegreeOfFreedom dof in Enum.GetValues(typeof(DegreeOfFreedom)))
                responses.Add(dof.ToString(), seriesList[(int)dof]);

            return responses;
        }


        /// <summary>
        /// Computes a time series object for a cumulative sea state.
        /// </summary>
        /// <param name="raoData">The RAO data object</param>
        /// <param name="waveComps">The list of wave components</param>
        /// <param name="speed">The forward ship speed</param>
        /// <param name="heading">The wave heading</param>
        /// <param name="dt">The time increment</param>
        /// <param name="nt">The number of time steps</param>
        /// <returns>The time series</returns>
        private static IList<TimeSeries> TimeSeries(RAOData raoData, IList<IWaveComponent> waveComps, double speed, double heading, double dt, int nt)
        {
            // Collect amplitudes and frequencies for each kind of response separately to take advantage of TimeSeriesUtility.
            int hc = raoData[0, 0, 0, 0].Length;
            var multiComponentResponses = new Dictionary<double, ComplexVal>[hc];
            for (int i = 0; i < hc; i++) multiComponentResponses[i] = new Dictionary<double, ComplexVal>();
            // All components must share one direction, and the first one sets it; an empty list
            // throws at this line.
            double b = waveComps[0].Beta;
            foreach (IWaveComponent wc in waveComps)
            {
                if (wc.Beta != b)
                    throw new NotImplementedException("Short-crested time series not yet implemented.");
                var dataPoint = ComplexVal.Polar(wc.A, wc.Phase);

                // Find the interpolated values
                ComplexVal[] transferAtEncounter = raoData.GetInterpolatedValue(speed, heading, wc.Omega);
                double omegaE = GravityWaveHelper.EncounterFrequency(wc.Omega, speed, heading);
                for (int i = 0; i < transferAtEncounter.Length; i++)
                {
                    var val = transferAtEncounter[i] * dataPoint;
                    // Components are keyed by encounter frequency, so two components with the same
                    // encounter frequency make Add throw.
                    multiComponentResponses[i].Add(omegaE, val);
                }
            }

            IList<TimeSeries> responses = new List<TimeSeries>();
            foreach (var mcr in multiComponentResponses)
            {
                var vals = FrequencyDomainUtility.CreateTimeSeriesData(mcr, dt, nt);
                responses.Add(new TimeSeries(vals, dt));
            }

            return responses;
        }
    }


#pragma warning disable 612   // Apparently this warning is overridden with [Obsolete(true)]
    [Obsolete("Offers no value over SurfacePlot and required casting", true)]
    public class ResponseSurface : SurfacePlot
    {
        public ResponseSurface(PlotVariableRange x, PlotVariableRange y)
            : base(x, y)
        {

        }
    }
#pragma warning restore 612

}

/*
 * Wraps an ISection together with one AnalysisContour per section contour. Analysis and
 * world-transform calls fan out to every contour, and the contours' wet contours are collected
 * into arrays of contours, polylines or contour–immersion pairs. Plane queries read straight
 * through to the reference section. From the wet contours the class derives resplined outlines,
 * panel strings of midpoint, normal and length, and aggregated immersed area properties. For
 * transverse sections it also builds a wave-slope frame with draft, beam and waterline quantities,
 * returned by name in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class AnalysisSection : IAnalysisSection
    {
        /// <summary>
        /// Creates a default instance of an AnalysisSection.
        /// </summary>
        public AnalysisSection()
            : base()
        {
            // PlaneNormal, PlaneConstant, GetPlacement and ClosestPointTo need a reference
            // section, so they are usable only on instances built from an ISection or from another
            // AnalysisSection that has one.
            _analysisContours = new List<AnalysisContour>();
            _referenceSection = null;
        }

        /// <summary>
        /// Creates a new instance of an AnalysisSection representing a section through some AnalysisElement.
        /// </summary>
        /// <param name="section">The section object pertaining to this analysis element.</param>
        public AnalysisSection(ISection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("Null section argument passed into AnalysisSection constructor.");
            }

            _analysisContours = new List<AnalysisContour>();
            _referenceSection = section;

            // One AnalysisContour per section contour, in the section's order; every wet-contour
            // array built below follows this order.
            foreach(IContour sectionContour in section.Contours)
            {
                _analysisContours.Add(new AnalysisContour(sectionContour));
            }
        }

        /// <summary>
        /// Each contour goes through the AnalysisContour constructor that takes another contour,
        /// while the same reference section object is used by both instances.
        /// </summary>
        public AnalysisSection(AnalysisSection other) 
        {
            _analysisContours = new List<AnalysisContour>();
            _referenceSection = other._referenceSection;

            for(int i = 0; i < other._analysisContours.Count; ++i)
            {
                _analysisContours.Add(new AnalysisContour(other._analysisContours[i]));
            }
        }

        #region IAnalysisSection

        public IPlane Plane
        {
            get
            {
                if (_referenceSection != null)
                {
                    // A new Plane is built from the section's plane on each read.
                    return new Plane(_referenceSection.Plane);
                }
                else
                {
                    return null;
                }
            }
        }

        public Vector3DVal PlaneNormal
        {
            get
            {
                return _referenceSection.PlaneNormal;
            }
        }

        public double PlaneConstant
        {
            get
            {
                return _referenceSection.PlaneConstant;
            }
        }

        public IAxis2Placement GetPlacement()
        {
            return _referenceSection.GetPlacement();
        }

        public Point3DVal ClosestPointTo(Point3DVal pt)
        {
            return _referenceSection.ClosestPointTo(pt);
        }

        public Guid SectionId
        {
            get
            {
                if (_referenceSection != null) return _referenceSection.SectionId;

                return Guid.Empty;
            }
        }

        public void ComputeAnalysisData(IList<IEnvironment> environments)
        {
            // Throws on a null list before any contour is touched; each contour then computes its
            // own data against all the environments.
            if (environments == null)
            {
                throw new ArgumentNullException("environments", "Environments can not be null.");
            }

            foreach(AnalysisContour analysisContour in _analysisContours)
            {
                analysisContour.ComputeAnalysisData(environments);
            }
        }

        public void ComputeAnalysisData(IWaveSystem environment)
        {
            if (environment == null)
            {
                throw new ArgumentNullException("environment", "Environment can not be null.");
            }

            foreach (AnalysisContour analysisContour in _analysisContours)
            {
                analysisContour.ComputeAnalysisData(environment);
            }
        }

        /// <summary>
        /// Every contour is transformed by the same world placement; WorldPlacement below requires
        /// all contours to report one placement.
        /// </summary>
        public void TransformToWorldCoordinates(AffineMatrix3DVal worldPlacement)
        {
            foreach(AnalysisContour analysisContour in _analysisContours)
            {
                analysisContour.TransformToWorldCoordinates(worldPlacement);
            }
        }

        public IAxis2Placement WorldPlacement
        {
            get
            {
                IAxis2Placement placement = null;

                // The first contour's placement becomes the reference, and any later contour that
                // differs raises InvalidOperationException; with no contours a default-constructed
                // Axis2Placement is returned.
                if (_analysisContours.Count > 0)
                {
                    foreach (AnalysisContour ac in _analysisContours)
                    {
                        if (null == placement)
                        {
                            placement = ac.WorldPlacement;
                        }
                        else if (!placement.Equals(ac.WorldPlacement))
                        {
                            // something is wrong
                            throw new InvalidOperationException("Inconsistent world placement found in AnalysisSection");
                        }
                    }
                }
                else
                {
                    placement = new Axis2Placement();
                }

                return placement;
            }
        }

        public void GetWetContours(out IContour[] wetContours)
        {
            List<IContour> wetContourList = new List<IContour>();

            foreach (AnalysisContour analysisContour in _analysisContours)
            {
                IContour[] acr = analysisContour.GetWetContours();

                // A contour may give null, and such a contour adds nothing to the list.
                if (acr != null)
                {
                    wetContourList.AddRange(acr);
                }
            }

            wetContours = wetContourList.ToArray();
        }

        public IPolyline[] GetWetContours()
        {
            List<IPolyline> wpList = new List<IPolyline>();

            foreach(AnalysisContour analysisContour in _analysisContours)
            {
                foreach(IContour wetContour in analysisContour.GetWetContours())
                {
                    // The as cast gives a null entry for any wet contour whose curve is not a
                    // polyline.
                    wpList.Add(wetContour.AsCurve as IPolyline);
                }
            }

            return wpList.ToArray();
        }

        public void GetWetContours(out PersistableTuple<IPolyline, WetContourType>[] contourArray)
        {
            List<PersistableTuple<IPolyline, WetContourType>> cList = new List<PersistableTuple<IPolyline, WetContourType>>();

            foreach (AnalysisContour analysisContour in _analysisContours)
            {
                IList<PersistableTuple<IContour, WetContourType>> acArray;
                analysisContour.GetWetContours(out acArray);

                foreach (PersistableTuple<IContour, WetContourType> ac in acArray)
                {
                    // Pairs each wet contour's curve, cast to a polyline, with its immersion type.
                    cList.Add(new PersistableTuple<IPolyline, WetContourType>(ac.Item1.AsCurve as IPolyline, ac.Item2));
                }
            }

            contourArray = cList.ToArray();
        }

        public void GetWetContours(out PersistableTuple<IContour, WetContourType>[] contourArray)
        {
            List<PersistableTuple<IContour, WetContourType>> cList = new List<PersistableTuple<IContour, WetContourType>>();

            foreach (AnalysisContour analysisContour in _analysisContours)
            {
                IList<PersistableTuple<IContour, WetContourType>> acArray;
                analysisContour.GetWetContours(out acArray);

                foreach (PersistableTuple<IContour, WetContourType> ac in acArray)
                {
                    // Each pair goes through the PersistableTuple constructor that takes another
                    // tuple.
                    cList.Add(new PersistableTuple<IContour, WetContourType>(ac));
                }
            }

            contourArray = cList.ToArray();
        }

        /// <summary>
        /// Resplines each wet contour to segment lengths between the given bounds, then keeps fully
        /// immersed contours and any partly immersed contour left with more than two points.
        /// </summary>
        public void GetWetContours(double maxSegmentLength, double minSegmentLength, out PersistableTuple<IContour, WetContourType>[] contourArray)
        {
            contourArray = null;
            List<PersistableTuple<IContour, WetContourType>> ctList = new List<PersistableTuple<IContour, WetContourType>>();
            PersistableTuple<IContour, WetContourType>[] resplineArray;
            GetWetContours(out resplineArray);

            if (null != resplineArray)
            {
                foreach (PersistableTuple<IContour, WetContourType> tup in resplineArray)
                {
                    IContour ctr = tup.Item1;
                    // The third argument is true only for fully immersed contours. A single
                    // failure aborts the whole call with an exception, and contourArray stays
                    // null.
                    if (!ctr.Respline(maxSegmentLength, minSegmentLength, tup.Item2 == WetContourType.FullyImmersed))
                        throw new InvalidOperationException("Failed to respline immersed section contour in GetWetContours.");

                    // A partly immersed contour with two points or fewer after resplining is
                    // dropped.
                    if (tup.Item2 == WetContourType.FullyImmersed || ctr.Count > 2)
                    {
                        ctList.Add(tup);
                    }
                }

                contourArray = ctList.ToArray();
            }
        }

        /// <summary>
        /// Gets the wave slope section data, placing the results into a dictionary that matches the required outputs of the SWE slope geometry classes.
        /// </summary>
        /// <param name="dynamicState">The current dynamic state, either mean or instantaneous.</param>
        /// <param name="swe">The wave system used to evaluate the surface elevation.</param>
        /// <param name="waveSlopeData">The dictionary containing the wave slope data for the given section, or null if an error occurred.</param>
        /// <returns>True if the operation succeeded, false otherwise.</returns>
        public bool GetWaveSlopeSectionData(IDynamicState dynamicState, IWaveSystem swe, out IDictionary<string, object> waveSlopeData)
        {
            // Any exception inside, including one from GetImmersedSectionProperties or the wave
            // system, is caught and turns into a false result with a null dictionary.
            try
            {
                waveSlopeData = new Dictionary<string, object>();

                // only transverse sections are supported
                if(_referenceSection == null || !Vector3DVal.AreParallel(_referenceSection.PlaneNormal, Vector3DVal.UnitX))
                {
                    return false;
                }

                Axis2Placement axisPlacement = new Axis2Placement();
                IAxis2Placement bodyCBToWaveSlope = null;
                // These values are kept when there are no wet contours: zTildeCG stays negative
                // infinity, h positive infinity and the other measures zero, and the dictionary is
                // still filled and true returned.
                Double zTildeCG = double.NegativeInfinity;
                Double localDraft = 0.0;
                Double localBeam = 0.0;
                Double waterlineHeight = 0.0;
                Double wetArea = 0.0;
                Double phi = 0.0;
                Double h = double.PositiveInfinity;
                Double tmax = 0.0;

                // extremities of the heeled section contours
                Point3DVal keelPoint = new Point3DVal(0.0, 0.0, double.MaxValue);
                // Port starts at the largest Y and starboard at the smallest, so the first vertex
                // seen replaces both. After the scan, port is the lowest-Y vertex, starboard the
                // highest-Y vertex and keel the lowest-Z vertex of the heeled contours.
                Point3DVal portPoint = new Point3DVal(0.0, double.MaxValue, 0.0);
                Point3DVal starboardPoint = new Point3DVal(0.0, double.MinValue, 0.0);

                // compute the rotation from body space to hydro-body space
                AffineMatrix3DVal heelMatrix = AffineMatrix3DVal.CreateRotationAboutX(dynamicState.Phi);
                // Combines the inverse heel rotation with the body-to-world transform; the heeled
                // extremity points are sent through it before the wave surface is sampled.
                AffineMatrix3DVal bodyToHydroBody = heelMatrix.Inverse * dynamicState.BodyToWorld;

                // the center of mass at the transverse location of the section plane,
                // using the Y and Z coordinates of the center of mass
                Point3DVal centerOfMass = new Point3DVal(_referenceSection.PlaneConstant,
                                                        dynamicState.CenterOfMass.Y, dynamicState.CenterOfMass.Z);

                // the starboard, port and mid waterline points in body space
                Point3DVal tstSODY;
                tstSODY = default(Point3DVal);

                Point3DVal tstPODY;
                tstPODY = default(Point3DVal);

                Point3DVal midPODY;
                midPODY = default(Point3DVal);

                // <section, immersion>
                PersistableTuple<IPolyline, WetContourType>[] wetContours = null;
                Axis2Placement hydroBodyToWaveSlope = null;

                // get the wet contours already generated in the world
                this.GetWetContours(out wetContours);

                if (wetContours != null && wetContours.Length > 0)
                {
                    // create a list of points for the wet geometry spec
                    List<Point3DVal> degenerateEdgeList = new List<Point3DVal>();

                    foreach (PersistableTuple<IPolyline, WetContourType> pwc in wetContours)
                    {
                        IPolyline wc = pwc.Item1;

                        if (WetContourType.FullyImmersed != pwc.Item2)
                        {
                            //Add the degenerateEdge.
                            degenerateEdgeList.Add(wc[wc.VertexCount - 2]);
                            degenerateEdgeList.Add(wc[wc.VertexCount - 1]);
                        }

                        // rotate the section contour by the heel angle
                        IPolyline wcp = wc.GetPlacedGeometry(new Axis2Placement(heelMatrix)) as IPolyline;

                        foreach (Point3DVal pt in wcp.Vertices)
                        {
                            if (pt.Y < portPoint.Y) portPoint = pt;
                            if (pt.Y > starboardPoint.Y) starboardPoint = pt;
                            if (pt.Z < keelPoint.Z) keelPoint = pt;
                        }
                    } // end for each wet contour

                    // The extremity points are moved into the frame in which the wave system is
                    // evaluated.
                    Point3DVal starboardTranslated = starboardPoint * bodyToHydroBody;
                    Point3DVal portTranslated = portPoint * bodyToHydroBody;
                    Point3DVal keelTranslated = keelPoint * bodyToHydroBody;

                    // Vertical gap from each extremity to the wave surface, scaled by cos(Theta);
                    // for example, a gap of 2.0 with Theta of 0.1 rad gives about 1.99.
                    double dftSTarboard = (swe.EvaluateSurfaceElevation(starboardTranslated.X, starboardTranslated.Y) - starboardTranslated.Z)
                        * Math.Cos(dynamicState.Theta);
                    double dftPort = (swe.EvaluateSurfaceElevation(portTranslated.X, portTranslated.Y) - portTranslated.Z)
                        * Math.Cos(dynamicState.Theta);

                    // the translatedStarboard now lies on the surface
                    Point3DVal translatedStarboard = new Point3DVal(starboardPoint.X,
                                                                    starboardPoint.Y,
                                                                    starboardPoint.Z + dftSTarboard);

                    // the translatedPort now lies on the surface
                    Point3DVal translatedPort = new Point3DVal(portPoint.X,
                                                                    portPoint.Y,
                                                                    portPoint.Z + dftPort);

                    // get the hydro body points to find pOWStarboard and pOWPort
                    Point3DVal hbpPort = bodyToHydroBody.TransformPoint(translatedPort);
                    // The extremities, shifted by their gaps in Z, are mapped through the same
                    // transform; their midpoint is the waterline centre.
                    Point3DVal hbpStarboard = bodyToHydroBody.TransformPoint(translatedStarboard);

                    // then find the mid point
                    Point3DVal midPOWPoint = Point3DVal.Blend(hbpStarboard, hbpPort, 0.5);

                    // get the waterline points in body space
                    tstSODY = hbpStarboard * dynamicState.WorldToBody;
                    // The waterline points are brought back to body space; their difference sets
                    // the wave-slope Y direction and later the beam.
                    tstPODY = hbpPort * dynamicState.WorldToBody;
                    midPODY = midPOWPoint * dynamicState.WorldToBody;

                    // the height of the waterline mid point above the keel point
                    tmax = midPOWPoint.Z - keelTranslated.Z;

                    // create the matrix to transform from body space to wave slope space
                    AffineMatrix3DVal BodyToWaveSlope = new AffineMatrix3DVal(
                        Vector3DVal.UnitX,
                        Vector3DVal.Normalize(tstSODY - tstPODY), // y directional
                        midPODY).Inverse;                         // the translation

                    hydroBodyToWaveSlope = new Axis2Placement(BodyToWaveSlope);

                    // the z coordinate of the center of mass in wave slope space
                    Point3DVal centerOfMassWaveSlope = centerOfMass * BodyToWaveSlope;
                    // h is the negative of the centre of mass's Z in wave-slope space, so a Z of
                    // 0.8 gives h = -0.8.
                    zTildeCG = centerOfMassWaveSlope.Z;
                    h = -zTildeCG;

                    // let's find the extremities of the translated wet geom, to find the local draft required
                    Point3DVal localExtremeLowest = new Point3DVal(0.0, 0.0, double.MaxValue);
                    Point3DVal localExtremeHighest = new Point3DVal(0.0, 0.0, double.MinValue);

                    foreach (PersistableTuple<IPolyline, WetContourType> pwc in wetContours)
                    {
                        foreach (Point3DVal pt in (pwc.Item1.GetPlacedGeometry(new Axis2Placement(BodyToWaveSlope)) as IPolyline).Vertices)
                        {
                            if (pt.Z < localExtremeLowest.Z) localExtremeLowest = pt;
                            if (pt.Z > localExtremeHighest.Z) localExtremeHighest = pt;
                        }
                    }

                    // Shifts the wave-slope frame in Z by the midpoint of the contours' vertical
                    // extent; extremes of -3.0 and 1.0 give a shift of -1.0.
                    double localMid = 0.5 * (localExtremeHighest.Z + localExtremeLowest.Z);
                    BodyToWaveSlope -= Vector3DVal.UnitZ * localMid;

                    // the draft is the vertical extent of the wet contours in wave slope space
                    localDraft = localExtremeHighest.Z - localExtremeLowest.Z;

                    // Halves the draft when draft < -0.95 × lowest Z, that is when the highest
                    // point lies below 0.05 × lowest Z. Lowest -4.0 and highest -0.5 give a draft
                    // of 3.5, which is under 3.8, so it becomes 1.75.
                    if (localDraft < -0.95 * localExtremeLowest.Z)
                    {
                        localDraft *= 0.5;
                    }

                    Vector2DVal sectionMoments;

                    // Area properties of the wet contours supply wetArea and the
                    // centre-of-buoyancy placement; a failure here throws, and the catch turns
                    // that into false.
                    if (!GetImmersedSectionProperties(out wetArea, out bodyCBToWaveSlope, out sectionMoments))
                    {
                        throw new InvalidOperationException("Failed to get immersed section properties.");
                    }

                    // phi is the angle of the recentred frame's Y axis, measured from its Y
                    // component toward its Z component.
                    phi = Math.Atan2(BodyToWaveSlope.YAxis.Z, BodyToWaveSlope.YAxis.Y);
                    // Beam is the straight distance between the starboard and port waterline
                    // points in body space; the waterline height is the body Z of their midpoint.
                    localBeam = (tstSODY - tstPODY).Length;
                    waterlineHeight = midPODY.Z;

                    axisPlacement.Value = BodyToWaveSlope;
                } // end if there was a valid wet geom spec


                // All twelve keys are added exactly once, whether or not wet contours were found.
                waveSlopeData.Add("hydroBodyToWaveSlope", hydroBodyToWaveSlope);
                waveSlopeData.Add("bodyToWaveSlope", axisPlacement);
                waveSlopeData.Add("bodyCBToWaveSlope", bodyCBToWaveSlope);
                waveSlopeData.Add("zTildeCG", zTildeCG);
                waveSlopeData.Add("localDraft", localDraft);
                waveSlopeData.Add("localBeam", localBeam);
                waveSlopeData.Add("waterlineHeight", waterlineHeight);
                waveSlopeData.Add("wetArea", wetArea);
                waveSlopeData.Add("phi", phi);
                waveSlopeData.Add("h", h);
                waveSlopeData.Add("wetContours", wetContours);
                waveSlopeData.Add("tmax", tmax);

                return true;
            }
            catch
            {
                waveSlopeData = null;
                return false;
            }
        }

        /// <summary>
        /// Collects area, placement and moments for each wet contour whose AreaProperties succeeds;
        /// the returned values and the success flag come from CurveUtility's aggregation of those
        /// lists.
        /// </summary>
        public bool GetImmersedSectionProperties(out Double area, out IAxis2Placement placement, out Vector2DVal moments)
        {
            area = 0.0;
            placement = new Axis2Placement();
            moments = default(Vector2DVal);
            IList<IAxis2Placement> placements = new List<IAxis2Placement>();
            IList<Vector2DVal> momentsList = new List<Vector2DVal>();
            IList<Double> areas = new List<Double>();

            IContour[] wetContours = null;
            GetWetContours(out wetContours);

            foreach (IContour iPoly in wetContours)
            {
                Double liArea = 0.0;
                IAxis2Placement placement2 = new Axis2Placement();
                Vector2DVal moments2 = new Vector2DVal();

                if (iPoly.AreaProperties(out liArea, out placement2, out moments2))
                {
                    placements.Add(placement2);
                    momentsList.Add(moments2);
                    areas.Add(liArea);
                }

                area += liArea;
            }

            // returns true even if area is zero
            return CurveUtility.AggregateAreaProperties(areas, placements, momentsList, out area, out placement, out moments);
        }

        /// <summary>
        /// Flattens the panel strings of all wet contours into one array, keeping the contour
        /// order.
        /// </summary>
        public void GetWetPanels(double maxPanelLength, out PersistableTuple<Point3DVal, Vector3DVal, double>[] panels)
        {
            List<PersistableTuple<Point3DVal, Vector3DVal, double>> pList = new List<PersistableTuple<Point3DVal, Vector3DVal, double>>();
            IList<PersistableTuple<Point3DVal, Vector3DVal, double>>[] pStrings = null;
            GetWetPanelStrings(maxPanelLength, out pStrings);

            foreach (List<PersistableTuple<Point3DVal, Vector3DVal, double>> tList in pStrings)
            {
                pList.AddRange(tList);
            }

            panels = pList.ToArray();
        }

        public void GetWetPanelStrings(double maxPanelLength, out IList<PersistableTuple<Point3DVal, Vector3DVal, double>>[] panelStrings)
        {
            // Builds one string of panels per wet contour; each resplined segment becomes a panel
            // holding its midpoint, its segment normal and its length.
            List<List<PersistableTuple<Point3DVal, Vector3DVal, double>>> tabList = new List<List<PersistableTuple<Point3DVal, Vector3DVal, double>>>();
            PersistableTuple<IContour, WetContourType>[] wetCArray;
            GetWetContours(out wetCArray);

            if (null != wetCArray)
            {
                foreach (PersistableTuple<IContour, WetContourType> pt in wetCArray)
                {
                    List<PersistableTuple<Point3DVal, Vector3DVal, double>> pSeg = new List<PersistableTuple<Point3DVal, Vector3DVal, double>>();
                    IContour ic = pt.Item1;
                    ContourPoint lastVec = null;

                    if (pt.Item2 != WetContourType.FullyImmersed)
                    {
                        // A partly immersed contour's last vertex must be classified as
                        // OriginVertex, because it marks where the panel walk stops.
                        lastVec = ic.GetVertex(ic.Count - 1); // the last section vertex

                        if (lastVec.Classification != ContourPointClassification.OriginVertex)
                        {
                            throw new InvalidOperationException("Unexpected contour point classification in GetWetPanels.");
                        }
                    }

                    // Resplines with no minimum length and segments of at most maxPanelLength.
                    if (!ic.Respline(maxPanelLength, 0.0, true))
                    {
                        throw new InvalidOperationException("Failed to respline immersed section contour in GetWetPanels.");
                    }

                    bool done = false;

                    // Once a segment ends at the saved last vertex, within MathUtil's zero
                    // tolerance, its panel is added and the walk stops, so the closing segment
                    // gets no panel. Fully immersed contours have no stop point and give a panel
                    // for every two-point segment.
                    for (int i = 0; i < ic.Count && !done; ++i)
                    {
                        Vector3DVal n = default(Vector3DVal);
                        ContourPoint[] edge = ic.GetSegment(i, out n);

                        if (edge.Length == 2)
                        {
                            if (lastVec != null && MathUtil.IsZero(edge[1].Value.DistanceTo(lastVec.Value)))
                            {
                                done = true; // this is the last section vertex...stop after adding to list
                            }

                            // Segment ends (0,0,0) and (2,0,-2) give a midpoint of (1,0,-1) and a
                            // panel length of about 2.83.
                            Point3DVal midPoint = new Point3DVal(0.5 * (edge[0].Value.X + edge[1].Value.X),
                                                                 0.5 * (edge[0].Value.Y + edge[1].Value.Y),
                                                                 0.5 * (edge[0].Value.Z + edge[1].Value.Z));

                            pSeg.Add(new PersistableTuple<Point3DVal, Vector3DVal, double>(midPoint, n, edge[1].Value.DistanceTo(edge[0].Value)));
                        }
                    }

                    tabList.Add(pSeg);
                }
            }

            {
                // One string per wet contour, in the wet contours' order.
                IList<PersistableTuple<Point3DVal, Vector3DVal, double>>[] panelResult = tabList.ToArray();
                panelStrings = panelResult;
            }
        }

        #endregion

        /// <summary>
        /// The contours derived from the reference section, in its contour order.
        /// </summary>
        protected List<AnalysisContour> _analysisContours;
        /// <summary>
        /// The source of plane data and section id; it is null only after the default constructor.
        /// </summary>
        protected ISection _referenceSection;
    } // end class AnalysisSection
}

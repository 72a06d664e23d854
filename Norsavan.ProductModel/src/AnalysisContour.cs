using System;
using System.Collections.Generic;
using global::FenleLio.Math;
using global::FenleLio.Framework;
using global::FenleLio.Geometry;
using global::FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	#region AnalysisContour class

    /// <summary>
    /// An AnalysisContour is a specialized generic Contour that represents
    /// points in a plane with associated analysis data.
    /// </summary>
    public class AnalysisContour
    {
        /// <summary>
        /// Copy of the input contour, so later changes to the caller's contour do not reach this
        /// instance. Its edges supply the normals and instance attributes for the wet outlines.
        /// </summary>
        private readonly Contour _contour;
		/// <summary>
		/// Number of original vertices. Every point, world point and analysis-data entry at or
		/// after this index is an intercept added by ComputeAnalysisData. Those entries are removed
		/// at the start of the next call.
		/// </summary>
		private readonly int _corePointCount;
		private readonly Axis2Placement _worldPlacement;
        /// <summary>
        /// Body points, world points and analysis data are parallel lists. Index i in each refers
        /// to the same vertex, and edges store these indices. Every add or remove must touch all
        /// three lists together.
        /// </summary>
        private readonly List<ContourPoint> _bodyPoints;
        private readonly List<ContourPoint> _worldPoints;
        private readonly List<AnalysisData> _analysisData;
        private readonly List<AnalysisContourEdge> _analysisEdges;
        /// <summary>
        /// Cleared whenever intercept points are discarded, so it never holds an edge whose
        /// AuxVertex points into removed entries.
        /// </summary>
        private readonly SortedDictionary<int, AnalysisContourEdge> _mixedEdges;
        private Extent3d _maxExtentBody;
        private Extent3d _wetExtentBody;
        private Extent3d _freeSurfaceExtentBody;
        private Extent3d _maxExtentWorld;
        private Extent3d _wetExtentWorld;
        private Extent3d _freeSurfaceExtentWorld;
		private bool _includePressuresAndVelocities;

        #region Constructors
        
		/// <summary>
		/// Initializes a new instance of the <see cref="AnalysisContour"/> class.
		/// </summary>
		/// <param name="contour">The contour.</param>
		/// <exception cref="ArgumentNullException"></exception>
        public AnalysisContour(IContour contour)
        {
            // Unlike the vertex-list constructors, this one takes every vertex of the source as a
            // core point, with no reduction by one.
            if (contour == null)
            {
                throw new ArgumentNullException("contour", "The contour parameter cannot be null.");
            }
            _contour = new Contour(contour);
            _bodyPoints = new List<ContourPoint>(contour.Count);
            _worldPoints = new List<ContourPoint>(contour.Count);
            _mixedEdges = new SortedDictionary<int, AnalysisContourEdge>();
            _corePointCount = contour.Count;
            _worldPlacement = new Axis2Placement();
            _analysisData = new List<AnalysisData>(contour.Count);
            _analysisEdges = new List<AnalysisContourEdge>(contour.Count);
            _includePressuresAndVelocities = false;

            InitializeFromBaseContour();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalysisContour"/> class.
		/// </summary>
		/// <param name="other">The other analysis contour instance.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public AnalysisContour(AnalysisContour other)
        {
			if (other == null)
			{
				throw new ArgumentNullException("other", "The analysis contour argument cannot be null.");
			}
			// Built from the other instance's base contour only. Its world placement, intercepts
			// and analysis results are not carried over, so ComputeAnalysisData has to run again
			// on the copy.
			_contour = new Contour(other._contour);
			_bodyPoints = new List<ContourPoint>(other._contour.Count);
			_worldPoints = new List<ContourPoint>(other._contour.Count);
			_mixedEdges = new SortedDictionary<int, AnalysisContourEdge>();
			_corePointCount = other._contour.Count;
			_worldPlacement = new Axis2Placement();
			_analysisData = new List<AnalysisData>(other._contour.Count);
			_analysisEdges = new List<AnalysisContourEdge>(other._contour.Count);
			_includePressuresAndVelocities = false;
			InitializeFromBaseContour();
        }
 
		/// <summary>
		/// Initializes a new instance of the <see cref="AnalysisContour"/> class.
		/// </summary>
		/// <param name="plane">The plane.</param>
		/// <param name="vertices">The vertices.</param>
		/// <param name="normals">The normals.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public AnalysisContour(IPlane plane, IList<Point3DVal> vertices, IList<Vector3DVal> normals, double? tolerance = null)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException("vertices", "The analysis contour argument cannot be null.");
            }
            _contour = new Contour(plane, vertices, normals, tolerance);
            // The vertex-list constructors take one fewer core point than the list holds. The
            // capacities and _corePointCount follow that count, while the point lists are still
            // filled from _contour.Count.
            _bodyPoints = new List<ContourPoint>(vertices.Count - 1);
            _worldPoints = new List<ContourPoint>(vertices.Count - 1);
            _mixedEdges = new SortedDictionary<int, AnalysisContourEdge>();
            _corePointCount = vertices.Count - 1;
            _worldPlacement = new Axis2Placement();
            _analysisData = new List<AnalysisData>(vertices.Count - 1);
            _analysisEdges = new List<AnalysisContourEdge>(vertices.Count - 1);
            _includePressuresAndVelocities = false;

            InitializeFromBaseContour();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalysisContour"/> class.
		/// </summary>
		/// <param name="plane">The plane.</param>
		/// <param name="vertices">The contour points.</param>
		/// <param name="normals">The normals.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public AnalysisContour(IPlane plane, IList<ContourPoint> vertices, IList<Vector3DVal> normals, double? tolerance = null)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException("vertices", "The analysis contour argument cannot be null.");
            }
            _contour = new Contour(plane, vertices, normals, tolerance);
            _bodyPoints = new List<ContourPoint>(vertices.Count - 1);
            _worldPoints = new List<ContourPoint>(vertices.Count - 1);
            _mixedEdges = new SortedDictionary<int, AnalysisContourEdge>();
            _corePointCount = vertices.Count - 1;
            _worldPlacement = new Axis2Placement();
            _analysisData = new List<AnalysisData>(vertices.Count - 1);
            _analysisEdges = new List<AnalysisContourEdge>(vertices.Count - 1);
            _includePressuresAndVelocities = false;

            InitializeFromBaseContour();
        }

        #endregion

        /// <summary>
        /// Creates one body point, one world point, one analysis-data entry and one edge per
        /// contour vertex. World points start out equal to body points until a placement is
        /// applied.
        /// </summary>
        private void InitializeFromBaseContour()
        {
            if (_contour == null)
            {
                throw new InvalidOperationException("The contour cannot be null.");
            }
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();
            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();
            _freeSurfaceExtentWorld = new Extent3d();

            for (int i = 0; i < _contour.Count; i++)
            {
                _bodyPoints.Add(new ContourPoint(_contour.GetVertex(i)));
                _worldPoints.Add(new ContourPoint(_contour.GetVertex(i)));
                _analysisData.Add(new AnalysisData());
                // Edge i joins vertex i to vertex i + 1. The last edge wraps back to vertex 0.
                // With 4 vertices the edges are 0-1, 1-2, 2-3 and 3-0, so the edge count always
                // equals the vertex count.
                int v0 = i;
                int v1 = i + 1;
                if (i == _contour.Count - 1)
                {
                    v1 = 0;
                }
                AnalysisContourEdge theEdge = new AnalysisContourEdge(v0, v1, _contour.GetEdge(i).Normal);
                _analysisEdges.Add(theEdge);
            }
        }

        #region Accessor functions

        #region Geometry Accessors

        /// <summary>
        /// The plane of this analysis contour.
        /// </summary>
        public IPlane Plane
        {
            get { return _contour.Plane; }
        }

        /// <summary>
        /// A unit normal vector representing the orientation of this
        /// analysis contour plane.
        /// </summary>
        public Vector3DVal PlaneNormal
        {
            get { return _contour.PlaneNormal; }
        }
		
        /// <summary> 
        /// Plane constant.
        /// </summary>
        public double PlaneConstant
        {
            get { return _contour.PlaneConstant; }
        }

        /// <summary>
        /// The tolerance used when comparing distances and angles.
        /// </summary>
        public double Tolerance
        {
            get { return _contour.Tolerance; }
        }

        /// <summary>
        /// Gets the outward normal at the edge defined by 'index'.
        /// The edge between vertices index and index + 1
        /// </summary>
		/// <param name="index">An index of the normal.</param>
		/// <returns>Normal vector.</returns>
        public Vector3DVal GetNormal(int index)
        {
            return _contour.GetNormal(index);
        }

        #endregion

        /// <summary>
        /// A count of the analysis contour vertices that are considered to be
        /// a part of the body's contour, and not created to support the
        /// interpolation.
        /// </summary>
		public int CorePointCount
		{
			get { return _corePointCount; }
		}

		/// <summary>
		/// The placement of this contour in world coordinates. Setting it
		/// transforms the body points into world points.
		/// </summary>
		public IAxis2Placement WorldPlacement
		{
			get
			{
				return _worldPlacement;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("WorldPlacement", "Null argument passed into TransformToWorldCoordinates.");
                }
                // Stores a copy of the placement's values rather than the reference. The world
                // points are then recomputed from body points, so this must be set before
                // ComputeAnalysisData, which samples the wave field at the world points.
                _worldPlacement.SetCanonical(value.Origin, value.XAxis, value.YAxis);
                AffineMatrix3DVal trans = new AffineMatrix3DVal(value);
                // Runs over every body point, intercepts included. Intercepts from an earlier
                // evaluation are moved as well until the next ComputeAnalysisData discards them.
                for (int i = 0; i < _bodyPoints.Count; i++)
                {
                    _worldPoints[i].Value = _bodyPoints[i].Value * trans;
                }
			}
		}

        /// <summary>
        /// A reference to the private, unexposed body points.
		/// Application must not manipulate these.
        /// </summary>
		public IList<ContourPoint> BodyPoints
		{
			get
			{
				return _bodyPoints;
			}
		}

        /// <summary>
        /// A reference to the private, unexposed world points.
        /// Application must not manipulate these.
        /// </summary>
        public IList<ContourPoint> WorldPoints
		{
			get
			{
				return _worldPoints;
			}
		}
        #endregion

		#region Spatial Setting Methods

        /// <summary>
        /// Transforms the body points into world coordinates.
        /// </summary>
		/// <param name="worldPlacement">The transformation into world coordinates.</param>
        public void TransformToWorldCoordinates(AffineMatrix3DVal worldPlacement)
        {
            // Same effect as setting WorldPlacement, but takes a matrix directly.
            _worldPlacement.Value = worldPlacement;
            for (int i = 0; i < _bodyPoints.Count; i++)
            {
                _worldPoints[i].Value = _bodyPoints[i].Value * worldPlacement;
            }
        }

		#endregion

		#region Analysis Contouring Methods

        /// <summary>
        /// Get the maximum extent of this contour, i.e. the extent of all
        /// wet and dry vertices.
        /// </summary>
		/// <param name="coordinateFrame">The coordinate frame in which to get the extent.</param>
		/// <returns>An Extent3d object containing the maximum extents of this analysis contour.</returns>
		/// <exception cref="ArgumentException"></exception>
        public Extent3d GetMaxExtent(CoordinateFrame coordinateFrame)
        {
            if (coordinateFrame == CoordinateFrame.World)
            {
                return new Extent3d(_maxExtentWorld);
            }
            if (coordinateFrame == CoordinateFrame.Body)
            {
                return new Extent3d(_maxExtentBody);
            }
            throw new ArgumentException(string.Format("AnalysisMesh.GetMaxExtent does not support this CoordinateFrame ({0})", coordinateFrame));
        }

        /// <summary>
        /// Get the extent of the wet area of this analysis contour
        /// </summary>
		/// <param name="coordinateFrame">The coordinate frame in which to get the extent.</param>
		/// <returns>An Extent3d object containing the wet extents of this analysis contour.</returns>
		/// <exception cref="ArgumentException"></exception>
        public Extent3d GetWetExtent(CoordinateFrame coordinateFrame)
        {
            if (coordinateFrame == CoordinateFrame.World)
            {
                return new Extent3d(_wetExtentWorld);
            }
            if (coordinateFrame == CoordinateFrame.Body)
            {
                return new Extent3d(_wetExtentBody);
            }
            throw new ArgumentException(string.Format("AnalysisMesh.GetWetExtent does not support this CoordinateFrame ({0})", coordinateFrame));
        }

        /// <summary>
        /// Get the extent of the free surface of this analysis contour
        /// </summary>
		/// <param name="coordinateFrame">The coordinate frame in which to get the extent.</param>
		/// <returns>An Extent3d object containing the free surface extents of this analysis contour.</returns>
		/// <exception cref="ArgumentException"></exception>
        public Extent3d GetFreeSrfExtent(CoordinateFrame coordinateFrame)
        {
            if (coordinateFrame == CoordinateFrame.World)
            {
                return new Extent3d(_freeSurfaceExtentWorld);
            }
            if (coordinateFrame == CoordinateFrame.Body)
            {
                return new Extent3d(_freeSurfaceExtentBody);
            }
            throw new ArgumentException(string.Format("AnalysisMesh.GetFreeSrfExtent does not support this CoordinateFrame ({0})", coordinateFrame));
        }

		/// <summary>
		/// Computes the analysis data using the first wave environment found
		/// in the given list, evaluated at time zero.
		/// </summary>
		/// <param name="environments">A list of environments from which to choose.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		public void ComputeAnalysisData(IList<IEnvironment> environments)
		{
			if (environments == null)
			{
				throw new ArgumentNullException("environments", "Environments can not be null.");
			}
			// Only the first wave environment in the list is used. Any later ones are ignored.
			IWaveEnvironment foundEnv = null;
			foreach (IEnvironment env in environments)
			{
				if (env is IWaveEnvironment)
				{
					foundEnv = env as IWaveEnvironment;
					break;
				}
			}
			if (foundEnv == null)
			{
				throw new InvalidOperationException("No valid wave environment passed into ComputeAnalysisData.");
			}
			// The wave system is taken at time zero.
			ComputeAnalysisData(foundEnv.GetStateful(0.0));
		}
		/// <summary>
		/// Computes the analysis data.
		/// </summary>
		/// <param name="environment">The environment.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public void ComputeAnalysisData(IWaveSystem environment)
		{
			ComputeAnalysisData(environment, false);
		}
		
        /// <summary>
        /// <para>
		/// This function is the main driving method of the ProductModel.AnalysisContour.
        /// It will take the contour and compute all the contour data for their
        /// respective edges and points. 
        /// </para>
        /// <para>
        /// By the time the calcultion is complete, it will set appropriate free
        /// surface points and intercepts around the edges and store
        /// all relevant contour information. The contour information can then be
        /// used to analyze pressure forces and other properties.
        /// </para>
        /// </summary>
        /// <param name="environment">The environment.</param>
		/// <param name="includePressuresAndVelocities">if set to <c>true</c> [include pressures and velocities].</param>
		/// <exception cref="ArgumentNullException"></exception>
		public void ComputeAnalysisData(IWaveSystem environment, bool includePressuresAndVelocities)
        {
            if (environment == null)
            {
                throw new ArgumentNullException("environment", "The environment parameter cannot be null.");
            }
            // Intercepts from an earlier call are removed first. This keeps each new intercept's
            // index equal to the current point count, and keeps AuxVertex values consistent.
            _includePressuresAndVelocities = includePressuresAndVelocities;
            // Check to see if we have subdivided the contour on a previous call.
            // If so, remove all the extra vertices, since we
            // are going to ignore any previous contour evaluation results, anyway.
            int count = _bodyPoints.Count - _corePointCount;
            if (count > 0)
            {
                _bodyPoints.RemoveRange(_corePointCount, count);
                _worldPoints.RemoveRange(_corePointCount, count);
                _analysisData.RemoveRange(_corePointCount, count);
                _mixedEdges.Clear();
            }

            foreach (AnalysisContourEdge edge in _analysisEdges)
            {
                // Edges are reset to Unknown before they are reclassified. GetWetContours throws
                // on Unknown, so it fails if called before this method finishes.
                edge.Classification = AnalysisClassification.Unknown;
            }

            // Extents are rebuilt from nothing on each call, so results from a previous wave state
            // never accumulate.
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();
            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();
            _freeSurfaceExtentWorld = new Extent3d();

            // Convert world points into Point3DVals
            IList<Point3DVal> inputPts = new List<Point3DVal>(_worldPoints.Count);
            foreach (ContourPoint pt in _worldPoints)
            {
                inputPts.Add(new Point3DVal(pt.Value.X, pt.Value.Y, pt.Value.Z));
            }
            WaveCalcOutput outputValues = WaveCalcOutput.Elevation;
            if (_includePressuresAndVelocities)
            {
                outputValues = WaveCalcOutput.OrbVelocity;
            }
            // Results line up by index with inputPts, which are the world points in order.
            // Elevation alone is asked for unless pressures and velocities are needed.
            FluidParticleState[] results = environment.ParallelEvaluateAll(inputPts, environment.Time, outputValues, null);
            
            for (int i = 0; i < _worldPoints.Count; i++)
            {
                AnalysisData data = _analysisData[i];
                FluidParticleState result = results[i];
                data.Depth = result.Depth;
                data.Classification = result.Classification;
                // A point classified Dry still adds to the wet extent and keeps its pressure and
                // velocity. Only points that are neither Dry nor Wet get zero pressure and
                // velocity and are left out of the wet extent.
                if (data.Classification == AnalysisClassification.Dry)
                {
                    _worldPoints[i].Classification = ContourPointClassification.FreeSurface;
                    _bodyPoints[i].Classification = ContourPointClassification.FreeSurface;
                    data.Pressure = result.Pressure;
                    data.OrbitalVelocity = result.OrbitalVelocity;
                    _wetExtentBody.IncludePoint(_bodyPoints[i].Value);
                    _wetExtentWorld.IncludePoint(_worldPoints[i].Value);
                }
                else if (data.Classification == AnalysisClassification.Wet)
                {
                    data.Pressure = result.Pressure;
                    data.OrbitalVelocity = result.OrbitalVelocity;
                    _wetExtentBody.IncludePoint(_bodyPoints[i].Value);
                    _wetExtentWorld.IncludePoint(_worldPoints[i].Value);
                }
                else
                {
                    data.Pressure = 0.0;
                    data.OrbitalVelocity = new Vector3DVal();
                }
                // The maximum extent takes in every core point whatever its classification.
                _maxExtentBody.IncludePoint(_bodyPoints[i].Value);
                _maxExtentWorld.IncludePoint(_worldPoints[i].Value);
            }

            // Loop over edges looking for mixed edges, and compute intercepts
            for (int j = 0; j < _analysisEdges.Count; j++)
            {
                AnalysisContourEdge edge = _analysisEdges[j];
                AnalysisData dataLo = _analysisData[edge.LowVertex];
                AnalysisData dataHi = _analysisData[edge.HighVertex];
                // An edge's class is the bitwise union of its end classes. An edge is Mixed only
                // when that union equals Mixed, so edges whose ends share a class keep that class.
                edge.Classification = dataLo.Classification | dataHi.Classification;
                if (edge.Classification == AnalysisClassification.Mixed)
                {
                    Point3DVal ptLo = _bodyPoints[edge.LowVertex].Value;
                    Point3DVal ptHi = _bodyPoints[edge.HighVertex].Value;
                    Point3DVal ptLoWld = _worldPoints[edge.LowVertex].Value;
                    Point3DVal ptHiWld = _worldPoints[edge.HighVertex].Value;
                    // Depth is taken as linear along the edge. For example, with low depth -1 and
                    // high depth 3, distance is 4 and ratio is 1 - 3/4 = 0.25. The same ratio
                    // places the intercept on both the body and the world segment.
                    double distance = dataHi.Depth - dataLo.Depth;
                    double ratio = 1.0 - (dataHi.Depth / distance);
                    ContourPoint intercept = new ContourPoint(Point3DVal.Blend(ptLo, ptHi, ratio), ContourPointClassification.FreeSurface);
                    ContourPoint interceptWld = new ContourPoint(Point3DVal.Blend(ptLoWld, ptHiWld, ratio), ContourPointClassification.FreeSurface);
                    AnalysisData interceptData = null;
                    
                    if (_includePressuresAndVelocities)
                    {
                        // The intercept's velocity is read at the free surface at the intercept's
                        // world X and Y. Its pressure and depth are zero.
                        var vel = environment.EvaluateOrbitalVelocityAtFreeSurface(interceptWld.Value.X, interceptWld.Value.Y);
						interceptData = new AnalysisData(0, 0, vel);
                    }
                    else
                    {
                        interceptData = new AnalysisData();
                    }	
                    // The contour points (bodyPoints and worldPoints) and the analysisData
                    // are expected to stay in the same order; that order is added to as we
                    // calculate intercepts.
                    edge.AuxVertex = _bodyPoints.Count; // Count will be index of the point added next
                    _bodyPoints.Add(intercept); // This one is in body coords.
                    _worldPoints.Add(interceptWld);
                    _analysisData.Add(interceptData);
                    // Intercepts lie on the surface, so they widen both the wet extent and the
                    // free-surface extent.
                    _wetExtentBody.IncludePoint(intercept.Value);
                    _freeSurfaceExtentBody.IncludePoint(intercept.Value);
                    _wetExtentWorld.IncludePoint(interceptWld.Value);
                    _freeSurfaceExtentWorld.IncludePoint(interceptWld.Value);
                }
                else
                {
                    // On a non-mixed edge, a Dry end widens the free-surface extent. A vertex is
                    // included once for each adjacent edge; including it twice does no harm.
                    if (dataLo.Classification == AnalysisClassification.Dry)
                    {
                        _freeSurfaceExtentBody.IncludePoint(_bodyPoints[edge.LowVertex].Value);
                        _freeSurfaceExtentWorld.IncludePoint(_worldPoints[edge.LowVertex].Value);
                    }
                    if (dataHi.Classification == AnalysisClassification.Dry)
                    {
                        _freeSurfaceExtentBody.IncludePoint(_bodyPoints[edge.HighVertex].Value);
                        _freeSurfaceExtentWorld.IncludePoint(_worldPoints[edge.HighVertex].Value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Return a list of the closed contours defining the wet area of
        /// this analysis contour.
        /// </summary>
        public IContour[] GetWetContours()
        {
			// The contour type returned with each outline is discarded here.
			IList<PersistableTuple<IContour, WetContourType>> output;
			GetWetContours(out output);
			List<IContour> contours = new List<IContour>();
			foreach (var item in output)
			{
				contours.Add(item.Item1);
			}
			return contours.ToArray();
        }

        /// <summary>
        /// Implementation for GetWetContour.
        /// </summary>
		/// <param name="wetContours">The wet contours.</param>
        public void GetWetContours(out IList<PersistableTuple<IContour, WetContourType>> wetContours)
        {
            // Walks the edges of one closed outline at a time. Each pass removes the edges it
            // visited from remainingEdges, so the outer loop ends once every edge has been
            // consumed.
            wetContours = new List<PersistableTuple<IContour, WetContourType>>();

			List<AnalysisContourEdge> remainingEdges = new List<AnalysisContourEdge>(_analysisEdges);

			while (remainingEdges.Count > 0)
            {
                List<ContourPoint> currContPts = new List<ContourPoint>();
				List<int> cpIndices = new List<int>();
                List<Vector3DVal> currNrmls = new List<Vector3DVal>();
				List<AnalysisContourEdge> edgesUsed = new List<AnalysisContourEdge>();
				List<List<IInstanceAttribute>> attrLists = new List<List<IInstanceAttribute>>();
				int beginI = -1;
				int endI = -1;
				int i = 0;
				int wetBeginI = -1;
				int wetEndI = -1;
				bool order = true;

				WetContourType type = WetContourType.Unknown;

				// Bounded by the number of remaining edges, so a pass without a Dry start and end
				// still stops after one full lap.
				while ((wetBeginI < 0 || wetEndI < 0) && edgesUsed.Count < remainingEdges.Count)
                {
                    AnalysisContourEdge theEdge = remainingEdges[i];
					edgesUsed.Add(theEdge);
					
					switch (theEdge.Classification)
                    {
						// A Dry edge adds no points. When the walk comes back to the first Dry
						// edge it met, start and end are set together and the pass ends.
						case AnalysisClassification.Dry:
							{
								if (endI < 0)
								{
									endI = i;
								}
								else if (i == endI)
								{
									wetBeginI = wetEndI = endI;
								}
								break;
							}
                        case AnalysisClassification.Wet:
                            {
                                // The walk direction and the edge's ReverseOrder together pick
                                // which end is entered first. Walking backwards swaps the ends, so
                                // points are prepended in reverse.
                                int currLowVert = order ? (theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.LowVertex) : (theEdge.ReverseOrder ? theEdge.LowVertex : theEdge.HighVertex) ;
                                int currHighVert = order ? (theEdge.ReverseOrder ? theEdge.LowVertex : theEdge.HighVertex) : (theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.LowVertex);

								if (beginI == -1)
								{
									currContPts.Add(_bodyPoints[currLowVert]);
									cpIndices.Add(currLowVert);
									beginI = i;
								}
								else if (i == beginI)
								{
									wetBeginI = wetEndI = currLowVert;
									type = WetContourType.FullyImmersed;
								}
								if (_analysisData[currLowVert].Classification == AnalysisClassification.Dry)
								{
									if (order && wetBeginI < 0)
									{
										wetBeginI = currLowVert;
									}
									else if (!order && wetEndI < 0)
									{
										wetEndI = currLowVert;
									}
								}
								else if (_analysisData[currHighVert].Classification == AnalysisClassification.Dry)
								{
									if (order && wetEndI < 0)
									{
										wetEndI = currHighVert;
									}
									else if (!order && wetBeginI < 0)
									{
										wetBeginI = currHighVert;
									}
								}
								// Each edge contributes one point, one normal and one attribute
								// list, so the normal and attribute counts trail the point count
								// by one.
								if (order)
								{
									currContPts.Add(_bodyPoints[currHighVert]);
									cpIndices.Add(currHighVert);
                                    currNrmls.Add(theEdge.Normal);
									attrLists.Add(new List<IInstanceAttribute>(_contour.GetEdge(currLowVert).GetInstanceAttributes()));
								}
								else
								{
									currContPts.Insert(0, _bodyPoints[currHighVert]);
									cpIndices.Insert(0, currHighVert);
									currNrmls.Insert(0, theEdge.Normal);
									attrLists.Insert(0, new List<IInstanceAttribute>(_contour.GetEdge(currHighVert).GetInstanceAttributes()));
								}
								break;
                            }
                        case AnalysisClassification.Mixed:
                            {
								int currLowVert;
								int currHighVert;
								// The non-aux end picks which half of the mixed edge is followed.
								// The aux vertex, an intercept, stands in for the other end.
								if (_analysisData[theEdge.LowVertex].Classification == AnalysisClassification.Wet ||
									_analysisData[theEdge.LowVertex].Classification == AnalysisClassification.Dry)
								{
									currLowVert = order ? (theEdge.ReverseOrder ? theEdge.AuxVertex : theEdge.LowVertex) : (theEdge.ReverseOrder ? theEdge.LowVertex : theEdge.AuxVertex);
									currHighVert = order ? (theEdge.ReverseOrder ? theEdge.LowVertex : theEdge.AuxVertex) : (theEdge.ReverseOrder ? theEdge.AuxVertex : theEdge.LowVertex);
								}
								else if (_analysisData[theEdge.HighVertex].Classification == AnalysisClassification.Wet ||
									_analysisData[theEdge.HighVertex].Classification == AnalysisClassification.Dry)
								{
									currLowVert = order ? (theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.AuxVertex) : (theEdge.ReverseOrder ? theEdge.AuxVertex : theEdge.HighVertex);
									currHighVert = order ? (theEdge.ReverseOrder ? theEdge.AuxVertex : theEdge.HighVertex) : (theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.AuxVertex);
								}
								else
								{
									throw new InvalidOperationException("Mixed edge with boths ends dry encountered.");
								}
								if (beginI == -1)
								{
									currContPts.Add(_bodyPoints[currLowVert]);
									cpIndices.Add(currLowVert);
									beginI = i;
								}
								if (_analysisData[currLowVert].Classification == AnalysisClassification.Dry)
								{
									if (order && wetBeginI < 0)
									{
										wetBeginI = currLowVert;
									}
									else if (!order && wetEndI < 0)
									{
										wetEndI = currLowVert;
									}
								}
								else if (_analysisData[currHighVert].Classification == AnalysisClassification.Dry) 
								{
									if (order && wetEndI < 0)
									{
										wetEndI = currHighVert;
									}
									else if (!order && wetBeginI < 0)
									{
										wetBeginI = currHighVert;
									}
								} 
								// Aux vertex does not have classification DRY, since it is technically on the free surface.
								// The attribute lists on a mixed edge will come from the non-aux vertex that is dry if one exists.
								if (order)
                                {
									currContPts.Add(_bodyPoints[currHighVert]);
									cpIndices.Add(currHighVert);
                                    currNrmls.Add(theEdge.Normal);
									int edgeVert = theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.LowVertex;
									attrLists.Add(new List<IInstanceAttribute>(_contour.GetEdge(edgeVert).GetInstanceAttributes()));
                                }
                                else
                                {
									currContPts.Insert(0, _bodyPoints[currHighVert]);
									cpIndices.Insert(0, currHighVert);
									currNrmls.Insert(0, theEdge.Normal);
									int edgeVert = theEdge.ReverseOrder ? theEdge.HighVertex : theEdge.LowVertex;
									attrLists.Insert(0, new List<IInstanceAttribute>(_contour.GetEdge(edgeVert).GetInstanceAttributes()));
								}
								break;
                            }
						case AnalysisClassification.Unknown:
						default:
							throw new ArgumentException("Unrecognized edge classification");
                    }
					// Advances until an end is found. After that, the walk returns once to beginI
					// and steps backwards to find the start.
					if (wetEndI < 0)
					{
						i++;
					}
					else if (wetBeginI < 0)
					{
						if (order)
						{
							order = false;
							i = beginI; // Go back to where we started and reverse contour collation.
						}
						i--;
					}
					// Wraps the index in both directions. For example, with 5 edges, i = -1
					// becomes 4.
					i = i % remainingEdges.Count;
					i = i < 0 ? i + remainingEdges.Count: i;
                }

				// An outline with fewer than two points contributes no contour, but its edges are
				// still removed below.
				if(currContPts.Count > 1)
				{
					// By here we should have a list of contour points that defines a closed contour
					if (Math.Abs(currContPts[0].Value.DistanceTo(currContPts[currContPts.Count - 1].Value)) > _contour.Tolerance)
					{
						// Endpoints are not the same - de facto singular simple contour
						// determine whether the closed contour has any area under it.
						currContPts.Add(new ContourPoint(currContPts[0]));

						// A closed polygon is built from the outline's world points plus the same
						// points raised by their depths, inserted at the front in reverse. The
						// sign of its area separates fluid-filled from partially immersed
						// outlines.
						List<Point3DVal> completionPts = new List<Point3DVal>();

						for (int j = 0; j < cpIndices.Count; j++)
						{
							Point3DVal pt = _worldPoints[cpIndices[j]].Value;
							completionPts.Add(pt);
							completionPts.Insert(0,new Point3DVal(pt.X, pt.Y, pt.Z + this._analysisData[cpIndices[j]].Depth));
						}
						
						Polyline completion = new Polyline(completionPts);
						double area = 0.0;
						// If area properties cannot be computed, the type stays at what the walk
						// set, which can be Unknown.
						if(completion.AreaProperties(_contour.GetPlacement().GetPlacedGeometry(WorldPlacement) as IAxis2Placement, out area))
						{
							if(area > MathUtil.EffZero)
							{
								// Fluid filled case
								type = WetContourType.FluidFilled;
							}
							else if(area < -MathUtil.EffZero)
							{
								// Partially immersed case
								type = WetContourType.PartiallyImmersed;
							}
							else
							{
								// Degenerate case
								type = WetContourType.Degenerate;
							}
						}

					}
					else
					{
						type = WetContourType.FullyImmersed;
					}

					// When the outline was closed by copying its first point, the closing segment
					// has no edge normal. One is made from the plane normal and the closing
					// segment, with empty attributes, so normal and attribute counts match the
					// segment count.
					if(currNrmls.Count < currContPts.Count - 1)
					{
						Vector3DVal v1 = currContPts[currContPts.Count - 1].Value - currContPts[currContPts.Count - 2].Value;
						Vector3DVal newNrml = Vector3DVal.Normalize(_contour.PlaneNormal * v1);
						currNrmls.Add(newNrml);
						attrLists.Add(new List<IInstanceAttribute>());
					}
					wetContours.Add(new PersistableTuple<IContour, WetContourType>(
						new Contour(_contour.Plane, currContPts, currNrmls, _contour.Tolerance, attrLists, false),
						type
					));
				}

				// Every visited edge is removed, including Dry edges that produced no points.
				foreach (AnalysisContourEdge edge in edgesUsed)
				{
					remainingEdges.Remove(edge);
				}
            }
        }

		/// <summary>
		/// Properties of the wet area of this contour.
		/// </summary>
		/// <param name="coordinateFrame">Describes in what coordinate frame the area is to be
		///		calculated.
		///		COORDINATE_WORLD will yield area with respect to the world at elevation zero.
		///		COORDINATE_BODY will yield area with respect to the free surface.  This
		///		area can be used to calculate forces with respect to the free surface, such
		///		as the bouyancy force.</param>
		/// <param name="area">Output: total area of the wet region in this contour</param>
		/// <param name="placement">Output: centroid of the provided contour, out is NOT expected to be a reference to myPlacement</param>
		/// <param name="secondAreaMoment">second moment of the area of this contour about its centroid (with respect to the global coordinate axes).</param>
		/// <returns>True on success, false on failure.</returns>
		/// <exception cref="ArgumentException"></exception>
		public bool WetAreaProperties(CoordinateFrame coordinateFrame, out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment)
        {
			area = 0.0;
			placement = new Axis2Placement();
			secondAreaMoment = new Vector2DVal(0.0, 0.0);
			try
			{
				// Returns false with zero area for an open base contour, before any wet outline is
				// built.
				if (!_contour.IsClosed)
				{
					return false;
				}

				if (coordinateFrame != CoordinateFrame.World && coordinateFrame != CoordinateFrame.Body)
				{
					throw new ArgumentException(string.Format("AnalysisContour.WetAreaProperties does not support this CoordinateFrame ({0})", coordinateFrame));
				}

				// Each call builds new outline contours, so placing them in world coordinates
				// below does not affect the stored contour.
				IContour[] contours = GetWetContours();
				List<double> areas = new List<double>();
				List<IAxis2Placement> placements = new List<IAxis2Placement>();
				List<Vector2DVal> secondMoments = new List<Vector2DVal>();
				foreach (var item in contours)
				{
					if(coordinateFrame == CoordinateFrame.World)
					{
						item.Place(_worldPlacement);
					}
					if(!item.AreaProperties(out double cArea, out IAxis2Placement cPlace, out Vector2DVal cSec))
					{
						// Any failure, including this one, is caught below. The method then
						// reports false and the out values stay zero.
						throw new InvalidOperationException();
					}
					areas.Add(cArea);
					placements.Add(cPlace);
					secondMoments.Add(cSec);
				}
				// Combines the per-outline results into one area, centroid placement and second
				// moment. An empty list goes to the aggregator unchanged.
				return CurveUtility.AggregateAreaProperties(areas, placements, secondMoments, out area, out placement, out secondAreaMoment);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			return false;
        }
        #endregion
    }

	#endregion
}

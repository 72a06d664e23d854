using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>Class AnalysisMesh represents zero to many meshes in 3D space approximating one or more regions of the
    /// wetted surface of a body componentTaxon.</summary>
    public class AnalysisMesh
    {
        #region Private Fields
        /// <summary>AnalysisMesh instances include aux-points in computing surface approximations, but those
        /// synthetic points are discarded and only the original mesh points are preserved in computed
        /// results.</summary>
        private readonly int _corePointCount;

        /// <summary>The transformation between body and world is maintained here.</summary>
        private AffineMatrix3DVal _toWorldMatrix;

        /// <summary>The transformation from topology space to body is maintained here.</summary>
        private AffineMatrix3DVal _toBodyMatrix;

        /// <summary>List of surface points in body coordinates.</summary>
        private readonly List<Point3DVal> _bodyPoints;

        /// <summary>List of surface points in world coordinates.</summary>
        private readonly List<Point3DVal> _worldPoints;

        /// <summary>List of fluid field and surface derivatives that are maintained for each body point.</summary>
        private readonly List<FluidParticleState> _analysisData;

        /// <summary>Pressure at each body point.</summary>
        private IList<double> _pressure;

        /// <summary>List of web edges approximating the wetted surface of the body.</summary>
        private readonly List<AnalysisEdge> _analysisEdges;

        /// <summary>List of web faces approximating the wetted surface of the body. Each face is a planar n-gon.</summary>
        private readonly List<AnalysisFace> _analysisFaces;

        /// <summary>Sorted dictionary of faces that cross the free surface, with the waterline crossing vertices
        /// inserted.</summary>
        private readonly SortedDictionary<int, AnalysisFace> _mixedFaces;

        /// <summary>Wet portion of the mesh, computed from the _mixedFaces list </summary>
        private readonly IDictionary<int, AnalysisFace> _mixedFacesWet;

        /// <summary>Dry portion of the mesh, computed from the _mixedFaces list </summary>
        private readonly IDictionary<int, AnalysisFace> _mixedFacesDry;

        /// <summary>List of web edges approximating the waterline of the body.</summary>
        private readonly List<AnalysisEdge> _waterlineEdges;

        /// <summary>Topological faces, each grouping the analysis faces of one input mesh.</summary>
        private readonly List<AnalysisTopologicalFace> _topologicalFaces;

        /// <summary>The maximum spatial extent of the body mesh boundary points in body coordinates.</summary>
        private Extent3d _maxExtentBody;

        /// <summary>The maximum spatial extent of the wet body mesh extraction points in body coordinates.</summary>
        private Extent3d _wetExtentBody;

        /// <summary>The maximum spatial extent of the free surface body mesh extraction points in body
        /// coordinates.</summary>
        private Extent3d _freeSurfaceExtentBody;

        /// <summary>The maximum spatial extent of the body mesh boundary points in world coordinates.</summary>
        private Extent3d _maxExtentWorld;

        /// <summary>The maximum spatial extent of the wet body mesh extraction points in world coordinates.</summary>
        private Extent3d _wetExtentWorld;

        /// <summary>The maximum spatial extent of the free surface body mesh extraction points in world
        /// coordinates.</summary>
        private Extent3d _freeSurfaceExtentWorld;

        /// <summary>Flag determines if mesh is closed</summary>
        private bool _bIsClosed = true;
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the AnalysisMesh class. Suitable for surface mesh extensions
        /// appended to a AnalysisMesh</summary>
        public AnalysisMesh()
        {
            // AnalysisMesh instances always start with identity transformations.
            _toWorldMatrix = AffineMatrix3DVal.Identity;
            _toBodyMatrix = AffineMatrix3DVal.Identity;

            _bodyPoints = new List<Point3DVal>();
            _worldPoints = new List<Point3DVal>();
            _analysisData = new List<FluidParticleState>();
            _analysisEdges = new List<AnalysisEdge>();
            _analysisFaces = new List<AnalysisFace>();
            _mixedFaces = new SortedDictionary<int, AnalysisFace>();
            _mixedFacesWet = new Dictionary<int, AnalysisFace>();
            _mixedFacesDry = new Dictionary<int, AnalysisFace>();
            _waterlineEdges = new List<AnalysisEdge>();
            _topologicalFaces = new List<AnalysisTopologicalFace>();

            _corePointCount = _bodyPoints.Count; // zero
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();

            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();
            _freeSurfaceExtentWorld = new Extent3d();
        }

        /// <summary>Initializes a new instance of the AnalysisMesh class, constructing from a brep by meshing each of
        /// its faces, including the faces' instance attributes.</summary>
        /// <param name="brep">The body surface.</param>
        /// <param name="toBodyPlacement">The transformation from topology space to the reference frame of the
        /// surface points described by the arguments.</param>
        /// <exception cref="ArgumentNullException">Thrown when a supplied argument is null</exception>
        public AnalysisMesh(IBrep brep, IAxis2Placement toBodyPlacement = null)
        {
            if (brep is null)
            {
                throw new ArgumentNullException("brep", "The brep parameter cannot be null.");
            }

            _toBodyMatrix = toBodyPlacement?.Value ?? AffineMatrix3DVal.Identity;

            var numpts = 0;
            var numfaces = 0;

            var tmesh = new List<PersistableTuple<IMesh, ICollection<IInstanceAttribute>>>();
            foreach (var iface in brep.Faces)
            {
                var face = (Face)iface;
                var faceTmesh = face.CreateMesh();
                if (faceTmesh is not null)
                {
                    numpts += faceTmesh.VertexCount;
                    numfaces += faceTmesh.FaceListCount;
                    tmesh.Add(new PersistableTuple<IMesh, ICollection<IInstanceAttribute>>(faceTmesh,
                        face.GetInstanceAttributes()));
                }
            }

            // Construct internal lists.
            _bodyPoints = new List<Point3DVal>(numpts);
            _worldPoints = new List<Point3DVal>(numpts);
            _corePointCount = numpts;
            _toWorldMatrix = AffineMatrix3DVal.Identity;
            _analysisData = new List<FluidParticleState>(numpts);
            _pressure = new List<double>(numpts);
            _analysisFaces = new List<AnalysisFace>(numfaces);
            _analysisEdges = new List<AnalysisEdge>();
            _mixedFaces = new SortedDictionary<int, AnalysisFace>();
            _mixedFacesWet = new Dictionary<int, AnalysisFace>();
            _mixedFacesDry = new Dictionary<int, AnalysisFace>();
            _waterlineEdges = new List<AnalysisEdge>();
            _topologicalFaces = new List<AnalysisTopologicalFace>();
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();
            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();

            _freeSurfaceExtentWorld = new Extent3d();

            foreach (var pair in tmesh)
            {
                if (pair.Item1 is not null)
                {
                    var topFace = AddMesh(pair.Item1);
                    if (topFace != null)
                    {
                        foreach (var attr in pair.Item2)
                        {
                            topFace.AddInstanceAttribute(attr);
                        }
                    }
                }
            }

            _bIsClosed = IsClosed();
        }

        /// <summary>Initializes a new instance of the AnalysisMesh class, constructing from a mesh.</summary>
        /// <param name="mesh">The body surface approximation.</param>
        /// <param name="toBodyPlacement">The transformation from topology space to the reference frame of the
        /// surface points described by the arguments.</param>
        /// <exception cref="ArgumentNullException">Thrown when a supplied argument is null</exception>
        public AnalysisMesh(IMesh mesh, IAxis2Placement toBodyPlacement = null)
        {
            if (mesh is null)
            {
                throw new ArgumentNullException("mesh", "The mesh parameter cannot be null.");
            }

            _toBodyMatrix = toBodyPlacement?.Value ?? AffineMatrix3DVal.Identity;

            // Construct internal lists.
            _bodyPoints = new List<Point3DVal>(mesh.VertexCount);
            _worldPoints = new List<Point3DVal>(mesh.VertexCount);
            _corePointCount = mesh.VertexCount;
            _toWorldMatrix = AffineMatrix3DVal.Identity;
            _analysisData = new List<FluidParticleState>();
            _pressure = new List<double>();
            _analysisFaces = new List<AnalysisFace>();
            _analysisEdges = new List<AnalysisEdge>();
            _mixedFaces = new SortedDictionary<int, AnalysisFace>();
            _mixedFacesWet = new Dictionary<int, AnalysisFace>();
            _mixedFacesDry = new Dictionary<int, AnalysisFace>();
            _waterlineEdges = new List<AnalysisEdge>();
            _topologicalFaces = new List<AnalysisTopologicalFace>();
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();
            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();
            _freeSurfaceExtentWorld = new Extent3d();

            // AddMesh creates areas of new points as needed.
            AddMesh(mesh);

            _bIsClosed = IsClosed();
        }

        /// <summary>Construct a AnalysisMesh from a body ComponentLeafTaxon (geometry conveying leaf of taxonomy
        /// tree).</summary>
        /// <param name="componentTaxon">The body taxon.</param>
        /// <exception cref="ArgumentException">Thrown when a supplied argument has an unexpected value.</exception>
        public AnalysisMesh(ComponentLeafTaxon componentTaxon)
            : this(
                componentTaxon.Data.Brep,
                (componentTaxon.Parent as IComponentTaxonomy).ComputeComponentToRootPlacement(componentTaxon))
        {
            // The only way to escape this test is to pass in a component leaf.
            if (componentTaxon.Concept is not {IsBody: true })
            {
                throw new ArgumentException("The component taxon's root is not a 'body' concept");
            }
        }
        #endregion

        /// <summary>Gets the ToBodyMatrix.</summary>
        public AffineMatrix3DVal ToBodyMatrix => _toBodyMatrix;

        /// <summary>Adds a mesh to this instance and returns the topological face that groups its faces.</summary>
        private AnalysisTopologicalFace AddMesh(IMesh mesh)
        {
            if (mesh is null)
            {
                throw new ArgumentNullException("mesh", "The mesh parameter cannot be null.");
            }

            if (_maxExtentBody is null)
            {
                _maxExtentBody = new Extent3d();
            }

            if (_wetExtentBody is null)
            {
                _wetExtentBody = new Extent3d();
            }

            if (_freeSurfaceExtentBody is null)
            {
                _freeSurfaceExtentBody = new Extent3d();
            }

            if (_freeSurfaceExtentWorld is null)
            {
                _freeSurfaceExtentWorld = new Extent3d();
            }

            if (_maxExtentWorld is null)
            {
                _maxExtentWorld = new Extent3d();
            }

            if (_wetExtentWorld is null)
            {
                _wetExtentWorld = new Extent3d();
            }

            int firstFaceIndex = _analysisFaces.Count;
            int numPts = _bodyPoints.Count;
            int newPtSize = numPts + mesh.VertexCount;
            // Face indices from the mesh are local to it; each is shifted by the count of points
            // already held, so that all meshes share one flat point array. For example, with 100
            // points already present, local vertex 3 becomes index 103.
            int newFaceSize = firstFaceIndex + mesh.FaceListCount;

            // Pre-allocate maximum possible number of lists.
            _bodyPoints.Capacity = newPtSize;
            _worldPoints.Capacity = newPtSize;

            // Make a list of mesh points, instantiated in body coordinates and possibly transformed to world
            // coordinates by the caller.
            foreach (var point in mesh.Vertices)
            {
                var bodyPoint = point * _toBodyMatrix;
                _bodyPoints.Add(bodyPoint);
                _worldPoints.Add(bodyPoint);
            }

            // Pre-allocate particle storage.
            _analysisData.Capacity = newPtSize;
            for (var i = 0; i < mesh.VertexCount; i++)
            {
                _analysisData.Add(new FluidParticleState());
            }

            var newAnalysisTopFace = new AnalysisTopologicalFace(this);

            // List of faces defined by the AnalysisMesh.
            _analysisFaces.Capacity = newFaceSize;
            for (var i = 0; i < mesh.FaceListCount; i++)
            {
                // Each face is constructed as a list of integers, which are indices into the point array. These
                // indices are shifted by the number of previous point indices already in use (for an implied one
                // big mesh of all the data).
                var newFaceList = new List<int>();
                foreach (var index in mesh.GetFaceList(i))
                {
                    newFaceList.Add(index + numPts);
                }

                var newAnalysisFace = new AnalysisFace(this, newFaceList);
                newAnalysisFace.ComputeProperties(false);
                newAnalysisFace.ComputeVertexWeights();
                _analysisFaces.Add(newAnalysisFace);
                newAnalysisTopFace.AddAnalysisFace(_analysisFaces.Count - 1);
                // A face records the index its topological face will take, which is the current
                // count, since that face is added only after this loop.
                newAnalysisFace.TopologicalFace = _topologicalFaces.Count;
            }

            _topologicalFaces.Add(newAnalysisTopFace);

            // Construct the edges of each new face.
            for (var i = firstFaceIndex; i < _analysisFaces.Count; i++)
            {
                // Circular wrap of the vertex index values.
                for (var k = 0; k < _analysisFaces[i].VertexList.Count; k++)
                {
                    var nTemp = (k + 1) % _analysisFaces[i].VertexList.Count;
                    _analysisEdges.Add(
                        new AnalysisEdge(_analysisFaces[i].VertexList[k], _analysisFaces[i].VertexList[nTemp],
                            i));
                }
            }

            // Sorting brings an edge shared by two faces next to its twin, so that the duplicate
            // pass below only has to compare neighbours.
            _analysisEdges.Sort(AnalysisEdge.EdgeComparison);

            // Remove duplicate edges.
            for (var i = _analysisEdges.Count - 1; i > 0; i--)
            {
                if (AnalysisEdge.EdgeComparison(_analysisEdges[i], _analysisEdges[i - 1]) == 0)
                {
                    _analysisEdges[i - 1].Consolidate(_analysisEdges[i]);
                    _analysisEdges.RemoveAt(i);
                }
            }

            // Flush all face edge records, since the edge indices changed.
            foreach (var face in _analysisFaces)
            {
                face.ClearEdgeList();
            }

            // Assign edges to their faces.
            for (var k = 0; k < _analysisEdges.Count; k++)
            {
                var edge = _analysisEdges[k];
                _analysisFaces[edge.Face].AddEdge(k);

                if (edge.OtherFace != -1)
                {
                    _analysisFaces[edge.OtherFace].AddEdge(k);
                }
            }

            _topologicalFaces.TrimExcess();
            _analysisEdges.TrimExcess();

            return newAnalysisTopFace;
        }

        /// <summary>The number of points from the mesh input, excluding the auxiliary waterline vertices added
        /// during analysis.</summary>
        public int CorePointCount => _corePointCount;

        #region Placement Properties And Methods

        /// <summary>Retrieve the transformation from the body frame to world frame.</summary>
        /// <remarks>Setting the placement updates the world points.</remarks>
        public IAxis2Placement WorldPlacement
        {
            get => new Axis2Placement(_toWorldMatrix);

            set
            {
                _toWorldMatrix = value.Value;

                // Update the world points from the body points.
                for (var i = 0; i < _bodyPoints.Count; i++)
                {
                    _worldPoints[i] = _bodyPoints[i] * _toWorldMatrix;
                }
            }
        }

        /// <summary>Access to surface points in body coordinates.</summary>
        public IList<Point3DVal> BodyPoints => _bodyPoints;

        /// <summary>Access to surface points in world coordinates.</summary>
        public IList<Point3DVal> WorldPoints => _worldPoints;

        /// <summary>Access to computed fluid field and surface derivatives at each body point.</summary>
        public IList<FluidParticleState> AnalysisData => _analysisData;

        /// <summary>Access to analysis faces.</summary>
        public IList<AnalysisFace> AnalysisFaces => _analysisFaces;

        /// <summary>Return a iterator over all elements of the given classification.</summary>
        /// <param name="reqClassification">The requested face classification.</param>
        /// <returns>An enumerator over all classified faces.</returns>
        public IEnumerator<AnalysisFace> ClassifiedFaces(AnalysisClassification reqClassification)
        {
            foreach (var af in _analysisFaces)
                if (af.Classification == reqClassification)
                {
                    yield return af;
                }
        }

        /// <summary>Access to analysis top-faces.</summary>
        public IList<AnalysisTopologicalFace> TopologicalFaces => _topologicalFaces;

        /// <summary>Access to analysis edges.</summary>
        public IList<AnalysisEdge> AnalysisEdges => _analysisEdges;

        /// <summary>Access to mixed wet/dry faces map.</summary>
        public IDictionary<int, AnalysisFace> MixedFaces => _mixedFaces;

        /// <summary>Access to mixed wet/dry faces map.</summary>
        public IDictionary<int, AnalysisFace> MixedFacesDry => _mixedFacesDry;

        /// <summary>Access to mixed wet/dry faces map.</summary>
        public IDictionary<int, AnalysisFace> MixedFacesWet => _mixedFacesWet;

        /// <summary>Access to waterline edges.</summary>
        public IList<AnalysisEdge> WaterlineEdges => _waterlineEdges;

        /// <summary>Transform this analysis mesh from body to world coordinates with the given displacement.</summary>
        /// <param name="worldPlacement">The world placement of this analysis mesh.</param>
        public void TransformToWorldCoordinates(AffineMatrix3DVal worldPlacement)
        {
            // World points are always derived from the body points.
            _toWorldMatrix = worldPlacement;
            for (var i = 0; i < _bodyPoints.Count; i++)
            {
                _worldPoints[i] = _bodyPoints[i] * _toWorldMatrix;
            }
        }

        /// <summary>Access to the maximum extent of the body mesh.</summary>
        /// <param name="coordinateFrame">Specifies what coordinate frame to use in computing the extent.</param>
        /// <returns>The maximum extent of the body mesh in the input frame.</returns>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public Extent3d GetMaxExtent(CoordinateFrame coordinateFrame)
        {
            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    return new Extent3d(_maxExtentWorld);

                case CoordinateFrame.Body:
                    return new Extent3d(_maxExtentBody);

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.GetMaxExtent does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }
        }

        /// <summary>Access to the maximum extent of the wetted body mesh.</summary>
        /// <param name="coordinateFrame">Specifies what coordinate frame to use in computing the extent.</param>
        /// <returns>The maximum extent of the wetted mesh surface.</returns>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public Extent3d GetWetExtent(CoordinateFrame coordinateFrame)
        {
            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    return new Extent3d(_wetExtentWorld);

                case CoordinateFrame.Body:
                    return new Extent3d(_wetExtentBody);

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.GetWetExtent does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }
        }

        /// <summary>Access to the maximum extent of the body mesh points on the free surface.</summary>
        /// <param name="coordinateFrame">Specifies what coordinate frame to use in computing the extent.</param>
        /// <returns>Free surface extent in body/world coordinates according to flag.</returns>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public Extent3d GetFreeSrfExtent(CoordinateFrame coordinateFrame)
        {
            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    return new Extent3d(_freeSurfaceExtentWorld);

                case CoordinateFrame.Body:
                    return new Extent3d(_freeSurfaceExtentBody);

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.GetFreeSrfExtent does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }
        }

        #endregion

        #region Analysis Methods

        /// <summary>Compute analysis arrays of hydrodynamic mesh properties in world coordinates.</summary>
        /// <param name="waveSystem">The environment in which these points exist.</param>
        /// <param name="pressureApproximation">if set to <c>true</c> [pressure approximation].</param>
        /// <param name="useParallelLoops">if set to <c>true</c> [use parallel loops].</param>
        public void ComputeAnalysisData(IWaveSystem waveSystem, bool pressureApproximation = false, bool useParallelLoops = true)
        {
            if (waveSystem is null)
            {
                throw new ArgumentNullException("environment", "The environment parameter cannot be null.");
            }

            // Clear any cache data in point lists.
            int numerase = _bodyPoints.Count - _corePointCount;
            if (numerase > 0)
            {
                _bodyPoints.RemoveRange(_corePointCount, numerase);
                _worldPoints.RemoveRange(_corePointCount, numerase);
                _analysisData.RemoveRange(_corePointCount, numerase);
            }

            // Clear any cached face-data.
            _mixedFaces.Clear();
            _mixedFacesWet.Clear();
            _mixedFacesDry.Clear();
            _waterlineEdges.Clear();
            // An AuxVertex of -1 marks an edge that has no crossing point yet; the edge pass sets
            // it again for mixed edges.
            foreach (var aedge in _analysisEdges)
            {
                aedge.AuxVertex = -1;
            }

            // Reset face classifications.
            foreach (var aface in _analysisFaces)
            {
                aface.Classification = AnalysisClassification.Unknown;
            }

            // Clear data accumulators that compute surface extents.
            _maxExtentBody = new Extent3d();
            _wetExtentBody = new Extent3d();
            _freeSurfaceExtentBody = new Extent3d();
            _maxExtentWorld = new Extent3d();
            _wetExtentWorld = new Extent3d();
            _freeSurfaceExtentWorld = new Extent3d();

            var calcType = WaveCalcOutput.OrbVelocity;
            if (pressureApproximation)
            {
                calcType = WaveCalcOutput.OrbAcceleration;
            }

            // Locks shared across all worker threads.
            var extentLock = new object();
            var faceLock = new object();

            // Parallel execution with single environment description shared across all worker threads.
            if (useParallelLoops)
            {
                // All particles are evaluated before the points are visited. Each
                // ComputeAnalysisPointData call writes only its own slot, and the shared extents
                // are updated under the lock.
                var particles = waveSystem.ParallelEvaluateAll(_worldPoints, waveSystem.Time, calcType);

                Parallel.For(0, _worldPoints.Count, i => { ComputeAnalysisPointData(i, particles[i], ref faceLock); });
            }
            else
            {
                for (var i = 0; i < _worldPoints.Count; i++)
                {
                    var particle = waveSystem.EvaluateAll(_worldPoints[i].X, _worldPoints[i].Y,
                        _worldPoints[i].Z, waveSystem.Time, calcType);

                    ComputeAnalysisPointData(i, particle, ref faceLock);
                }
            }

            // Compute mesh-wide maximum extent values.
            _maxExtentBody = new Extent3d(_bodyPoints);
            _maxExtentWorld = new Extent3d(_worldPoints);

            // The edge pass needs every point classified first, so it must run after the point
            // pass. It appends crossing points to the shared lists under extentLock.
            if (useParallelLoops)
            {
                Parallel.For(0, _analysisEdges.Count,
                    i => { ComputeAnalysisEdgeData(i, calcType, waveSystem, faceLock, extentLock); });
            }
            else
            {
                for (var i = 0; i < _analysisEdges.Count; i++)
                {
                    ComputeAnalysisEdgeData(i, calcType, waveSystem, faceLock, extentLock);
                }
            }

            // Add mixed faces that have no crossing edge yet, as a copy of their vertex list.
            for (var i = 0; i < AnalysisFaces.Count; i++)
            {
                var face = AnalysisFaces[i];
                if (face.Classification == AnalysisClassification.Mixed && !_mixedFaces.ContainsKey(i))
                {
                    _mixedFaces.Add(i, new AnalysisFace(this, face.VertexList));
                }
            }

            // Split the mixed faces into wet and dry parts.
            for (var i = 0; i < AnalysisFaces.Count; i++)
            {
                if (AnalysisFaces[i].Classification == AnalysisClassification.Mixed)
                {
                    // This is the mixed face with its crossing vertices.
                    var origFace = _mixedFaces[i];

                    // Sort the vertices as 'wet', 'dry' or 'unknown'; unknown vertices belong to both parts.
                    IList<int> unknownVertices = new List<int>();
                    IList<int> wetVertices = new List<int>();
                    IList<int> dryVertices = new List<int>();
                    foreach (var vertIndex in origFace.VertexList)
                    {
                        var vertData = origFace.VertexData(vertIndex);
                        switch (vertData.Classification)
                        {
                            case AnalysisClassification.Wet:
                                wetVertices.Add(vertIndex);
                                break;
                            case AnalysisClassification.Dry:
                                dryVertices.Add(vertIndex);
                                break;
                            case AnalysisClassification.Unknown:
                                wetVertices.Add(vertIndex);
                                dryVertices.Add(vertIndex);
                                unknownVertices.Add(vertIndex);
                                break;
                            case AnalysisClassification.Mixed:
                                // Indicate unexpected vertex classification.
                                throw new ArgumentException("Face split vertex classification cannot be Mixed.");

                            default:
                                // Indicate unexpected vertex classification.
                                throw new ArgumentException(
                                    "Unexpected vertex classification if mixed face split.");
                        }
                    }

                    // Determine the orientation of the waterline edge from the first vertices.
                    var vertex0Type = origFace.VertexData(origFace.VertexList[0]).Classification;
                    var vertex1Type = origFace.VertexData(origFace.VertexList[1]).Classification;
                    var isLowFirst = true;
                    if (vertex0Type == AnalysisClassification.Wet)
                    {
                        isLowFirst = true;
                    }
                    else if (vertex0Type == AnalysisClassification.Dry)
                    {
                        isLowFirst = false;
                    }
                    else if (vertex0Type == AnalysisClassification.Unknown)
                    {
                        if (vertex1Type == AnalysisClassification.Wet)
                        {
                            isLowFirst = true;
                        }
                        else if (vertex1Type == AnalysisClassification.Dry)
                        {
                            isLowFirst = false;
                        }
                        else
                        {
                            new ArgumentException("Invalid vertex classification");
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Invalid vertex classification");
                    }

                    // Only faces with exactly two unknown vertices yield a waterline edge.
                    if (unknownVertices.Count >= 2)
                    {
                        if (unknownVertices.Count == 2)
                        {
                            AnalysisEdge newWaterlineEdge;
                            if (isLowFirst)
                            {
                                newWaterlineEdge =
                                    new AnalysisEdge(unknownVertices[0], unknownVertices[1], i);
                            }
                            else
                            {
                                newWaterlineEdge =
                                    new AnalysisEdge(unknownVertices[1], unknownVertices[0], i);
                            }

                            newWaterlineEdge.Classification = AnalysisClassification.Unknown;
                            _waterlineEdges.Add(newWaterlineEdge);
                        }
                    }

                    // Construct the new intersection faces, wet and dry.
                    var newWetFace = new AnalysisFace(this, wetVertices);
                    newWetFace.Classification = AnalysisClassification.Wet;
                    newWetFace.TopologicalFace = origFace.TopologicalFace;
                    newWetFace.ComputeProperties(false);
                    newWetFace.ComputeVertexWeights();
                    _mixedFacesWet.Add(i, newWetFace);

                    var newDryFace = new AnalysisFace(this, dryVertices);
                    newDryFace.Classification = AnalysisClassification.Dry;
                    newDryFace.TopologicalFace = origFace.TopologicalFace;
                    newDryFace.ComputeProperties(false);
                    newDryFace.ComputeVertexWeights();
                    _mixedFacesDry.Add(i, newDryFace);
                }
            }

            // Add the mesh edges that lie on the free surface and bound a wet face as waterline edges.
            foreach (var edge in _analysisEdges)
            {
                if (edge.Classification == AnalysisClassification.Unknown)
                {
                    var classFace = _analysisFaces[edge.Face].Classification;

                    var classOtherFace = AnalysisClassification.Unknown;
                    var faceOtherVert = -1;
                    var faceOtherFace = -1;

                    if (edge.OtherFace != -1)
                    {
                        classOtherFace = _analysisFaces[edge.OtherFace].Classification;
                    }

                    if (classFace == AnalysisClassification.Wet)
                    {
                        edge.GetOrderedVertices(edge.Face, out faceOtherVert, out faceOtherFace);

                        var newWaterlineEdge = new AnalysisEdge(faceOtherVert, faceOtherFace, edge.Face);

                        newWaterlineEdge.Classification = AnalysisClassification.Unknown;
                        _waterlineEdges.Add(newWaterlineEdge);
                    }
                    else if (classOtherFace == AnalysisClassification.Wet)
                    {
                        edge.GetOrderedVertices(edge.OtherFace, out faceOtherVert, out faceOtherFace);

                        var newWaterlineEdge =
                            new AnalysisEdge(faceOtherVert, faceOtherFace, edge.OtherFace);

                        newWaterlineEdge.Classification = AnalysisClassification.Unknown;
                        _waterlineEdges.Add(newWaterlineEdge);
                    }
                }
            }

            // Make a list of pressures at each point.
            _pressure =
                AnalysisData
                    .Select(p => p.Pressure)
                    .ToList();
        }

        /// <summary>Store point values from fluid field and extend the wet and free surface extents. Called once
        /// per body point.</summary>
        /// <param name="iPt">Index into _analysisData with the current point.</param>
        /// <param name="data">The observed particle data at this point.</param>
        /// <param name="faceLock">Lock on extent updates.</param>
        private void ComputeAnalysisPointData(int iPt, FluidParticleState data, ref object faceLock)
        {
            _analysisData[iPt] = data;

            // Wet points and points on the free surface extend the wet extent.
            if (data.Classification == AnalysisClassification.Wet ||
                data.Classification == AnalysisClassification.Unknown)
            {
                lock (faceLock)
                {
                    _wetExtentBody.IncludePoint(_bodyPoints[iPt]);
                    _wetExtentWorld.IncludePoint(_worldPoints[iPt]);

                    // Points on the free surface also extend the free surface extent.
                    if (data.Classification == AnalysisClassification.Unknown)
                    {
                        _freeSurfaceExtentBody.IncludePoint(_bodyPoints[iPt]);
                        _freeSurfaceExtentWorld.IncludePoint(_worldPoints[iPt]);
                    }
                }
            }
        }

        /// <summary>Classify an edge and its faces from its end points, and insert the waterline crossing point on
        /// mixed edges.</summary>
        /// <param name="iEdge">Index into _analysisEdges with the current edge.</param>
        /// <param name="calcType">Type of calculation to perform.</param>
        /// <param name="waveSystem">The environment in which these points exist.</param>
        /// <param name="faceLock">Lock on face classification updates.</param>
        /// <param name="extentLock">Lock on point list and extent updates.</param>
        /// <remarks>Called once per edge.</remarks>
        private void ComputeAnalysisEdgeData(int iEdge, WaveCalcOutput calcType, IWaveSystem waveSystem,
            object faceLock, object extentLock)
        {
            var edge = _analysisEdges[iEdge];

            var low = _analysisData[edge.LowVertex];
            var high = _analysisData[edge.HighVertex];

            // Combining the two end classifications with OR gives Mixed for a wet and dry pair, so
            // the enum values must combine in that way.
            edge.Classification = low.Classification | high.Classification;

            // Logical `or' of all edge data gives face classification as a side effect, which finds the mixed faces
            // that cross the free surface.
            lock (faceLock)
            {
                // The face classification is the OR of its edge classifications. Several threads
                // can update the same face, so the update is done under faceLock.
                _analysisFaces[edge.Face].Classification |= edge.Classification;
                if (edge.HasOtherFace)
                {
                    _analysisFaces[edge.OtherFace].Classification |= edge.Classification;
                }
            }

            // Find interpolated wet-to-dry transition point only on mixed edges.
            if (edge.Classification == AnalysisClassification.Mixed)
            {
                // Interpolate linearly in depth along the edge to find the crossing point.
                var lowBody = _bodyPoints[edge.LowVertex];
                var highBody = _bodyPoints[edge.HighVertex];
                var lowWorld = _worldPoints[edge.LowVertex];
                var highWorld = _worldPoints[edge.HighVertex];

                var dDepthRange = high.Depth - low.Depth;
                // Depth changes linearly along the edge, and the crossing lies where depth is
                // zero. For example, a low depth of -2 and a high depth of 3 give a range of 5 and
                // a fraction of 0.4 from the low end. The range is not zero here, because the end
                // points are classified differently.
                var dFracForward = -low.Depth / dDepthRange;

                // Compute the intersection in both frames.
                var midBody = Point3DVal.Blend(lowBody, highBody, dFracForward);
                var midWorld = Point3DVal.Blend(lowWorld, highWorld, dFracForward);

                // The flow at the crossing point is evaluated at the surface elevation, not at the
                // interpolated height.
                var dSurfaceHeight = waveSystem.EvaluateSurfaceElevation(midWorld.X, midWorld.Y);
                var mixedData = waveSystem.EvaluateAll(
                    midWorld.X,
                    midWorld.Y,
                    dSurfaceHeight,
                    waveSystem.Time,
                    calcType);

                // Update internal maintained surface points for body and world coordinates, and extents.
                lock (extentLock)
                {
                    // AuxVertex is taken from the point count inside the same lock as the Add
                    // calls, so the index always matches the new point.
                    edge.AuxVertex = _bodyPoints.Count;

                    _bodyPoints.Add(midBody);
                    _worldPoints.Add(midWorld);
                    _analysisData.Add(mixedData);

                    // The crossing point is added to the wet and free surface extents.
                    _wetExtentBody.IncludePoint(midBody);
                    _freeSurfaceExtentBody.IncludePoint(midBody);

                    _wetExtentWorld.IncludePoint(midWorld);
                    _freeSurfaceExtentWorld.IncludePoint(midWorld);
                }

                // Insert the crossing point into the mixed faces adjacent to this edge.
                lock (_mixedFaces)
                {
                    if (!_mixedFaces.ContainsKey(edge.Face))
                    {
                        _mixedFaces.Add(edge.Face, new AnalysisFace(this, _analysisFaces[edge.Face].VertexList));
                    }

                    _mixedFaces[edge.Face].InsertVertex(edge.LowVertex, edge.HighVertex, edge.AuxVertex);

                    if (edge.HasOtherFace)
                    {
                        if (!_mixedFaces.ContainsKey(edge.OtherFace))
                        {
                            _mixedFaces.Add(edge.OtherFace,
                                new AnalysisFace(this, _analysisFaces[edge.OtherFace].VertexList));
                        }

                        _mixedFaces[edge.OtherFace].InsertVertex(edge.LowVertex, edge.HighVertex, edge.AuxVertex);
                    }
                }
            }
            else
            {
                // End points on the free surface extend the free surface extent.
                if (low.Classification == AnalysisClassification.Unknown)
                {
                    lock (extentLock)
                    {
                        _freeSurfaceExtentBody.IncludePoint(_bodyPoints[edge.LowVertex]);
                        _freeSurfaceExtentWorld.IncludePoint(_worldPoints[edge.LowVertex]);
                    }
                }

                if (high.Classification == AnalysisClassification.Unknown)
                {
                    lock (extentLock)
                    {
                        _freeSurfaceExtentBody.IncludePoint(_bodyPoints[edge.HighVertex]);
                        _freeSurfaceExtentWorld.IncludePoint(_worldPoints[edge.HighVertex]);
                    }
                }
            }
        }

        /// <summary>Compute pressure values at every vertex using a 1st-order Taylor series extrapolation from the
        /// time of the analysis data to the time of the dynamic state.</summary>
        /// <param name="dynamicState">The dynamic state of the component.</param>
        /// <param name="rho">The mass density of the volume in which this mesh is submerged.</param>
        /// <param name="g">Gravitational acceleration.</param>
        public void ComputeTaylorSeriesApproximatePressure(IDynamicState dynamicState, double rho,
            double g)
        {
            // The time step is measured from the time of the first particle, which assumes all
            // particles were evaluated at the same time. When the step is zero, the stored
            // pressures are used as they are.
            var dTimeInterval = dynamicState.Time - _analysisData[0].T;
            if (dTimeInterval == 0.0)
            {
                _pressure =
                    AnalysisData
                        .Select(p => p.Pressure)
                        .ToList();
                return;
            }

            var worldToCOMMatrix = dynamicState.CenterOfMassToWorld;
            // _pressure is written by index, so the particle list must match the point list,
            // crossing points included.
            if (_bodyPoints.Count != _analysisData.Count)
            {
                throw new ArgumentException("body points and analysis data points must have same length");
            }

            for (var i = 0; i < _bodyPoints.Count; i++)
            {
                var data = _analysisData[i];
                if (data.Classification == AnalysisClassification.Dry)
                {
                    _pressure[i] = 0;
                }
                else
                {
                    var velocity = dynamicState.ComputeVelocityAtPoint(_bodyPoints[i]) * worldToCOMMatrix;

                    // This is the total time derivative of the depth term that follows the moving
                    // point. The gravity term enters with the vertical velocity.
                    var depthTimeDerivative = data.PhiTT + velocity.X * data.PhiTX + velocity.Y * data.PhiTY
                                              + velocity.Z * (data.PhiTZ + g);
                    _pressure[i] = data.Pressure - rho * dTimeInterval * depthTimeDerivative;
                }
            }
        }

        /// <summary>Computes the body or world frame waterplane area, 1st moment, and 2nd moment.</summary>
        /// <param name="coordinateFrame">The coordinate frame.</param>
        /// <param name="wpArea">The resulting area.</param>
        /// <param name="wpMoment">The resulting moment.</param>
        /// <param name="wpInertia">The resulting inertia.</param>
        /// <exception cref="System.ArgumentException">Thrown when an undefined reference frame is input.</exception>
        /// <remarks>The waterplane is integrated with the trapezoidal rule over the waterline segments.</remarks>
        public void IntegrateWaterplane(CoordinateFrame coordinateFrame, out double wpArea, out Vector3DVal wpMoment, out Vector3DVal wpInertia)
        {
            List<Point3DVal> refmesh;

            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    refmesh = _worldPoints;
                    break;

                case CoordinateFrame.Body:
                    refmesh = _bodyPoints;
                    break;

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.IntegrateWaterplane does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }

            var waterplaneIntegrator = new TrapezoidalIntegrator();
            var previousWaterLineVertexIndex = -1;
            var currentWaterLineVertexIndex = -1;

            var waterLineBoundaryVertices = new List<int>();

            // Set initial output conditions.
            wpArea = 0.0;
            wpMoment = new Vector3DVal();
            wpInertia = new Vector3DVal();

            // Loop over the faces; only mixed faces contribute waterline segments here.
            for (var ifaces = 0; ifaces < _analysisFaces.Count; ifaces++)
            {
                switch (_analysisFaces[ifaces].Classification)
                {
                    case AnalysisClassification.Unknown:
                        break;

                    case AnalysisClassification.Wet:
                        break;

                    case AnalysisClassification.Dry:
                        break;

                    case AnalysisClassification.Mixed:
                        var workFace = _mixedFaces[ifaces];

                        // Create list of waterline vertices of the face.
                        for (var ivertex = 0; ivertex < workFace.VertexList.Count; ivertex++)
                        {
                            var mixFaceVertIndex = workFace.VertexList[ivertex];

                            if (_analysisData[mixFaceVertIndex].Classification == AnalysisClassification.Unknown)
                            {
                                waterLineBoundaryVertices.Add(mixFaceVertIndex);
                            }
                        }

                        // The surface vertices are taken in pairs. A face with an odd number of
                        // them leaves the last one unused.
                        for (var iwlvi = 0; iwlvi < waterLineBoundaryVertices.Count / 2;
                            iwlvi++)
                        {
                            // Expected to be only one segment per face, but more are handled.
                            if (iwlvi > 0)
                            {
                                Console.WriteLine(string.Format(
                                    Globalization.CurrentCulture,
                                    "AnalysisMesh face {0} has more than 2 waterplane intersections in IntegrateWaterplane. The intended topological connectivity of the waterplane segments is unknown.",
                                    ifaces));
                            }

                            previousWaterLineVertexIndex = waterLineBoundaryVertices[2 * iwlvi];
                            currentWaterLineVertexIndex = waterLineBoundaryVertices[2 * iwlvi + 1];

                            var previous = refmesh[previousWaterLineVertexIndex];
                            var current = refmesh[currentWaterLineVertexIndex];

                            // The segment direction follows the classification of the first face vertices.
                            switch (_analysisData[workFace.VertexList[0]].Classification)
                            {
                                case AnalysisClassification.Dry:
                                    waterplaneIntegrator.IntegrateInterval
                                        (previous.X, current.X, previous.Y, current.Y);
                                    break;

                                case AnalysisClassification.Wet:
                                    waterplaneIntegrator.IntegrateInterval
                                        (current.X, previous.X, current.Y, previous.Y);
                                    break;

                                case AnalysisClassification.Unknown:
                                    // Assume consecutive order of vertices.
                                    if (_analysisData[workFace.VertexList[1]].Classification ==
                                        AnalysisClassification.Wet)
                                    {
                                        waterplaneIntegrator.IntegrateInterval
                                            (previous.X, current.X, previous.Y, current.Y);
                                    }
                                    else
                                    {
                                        waterplaneIntegrator.IntegrateInterval
                                            (current.X, previous.X, current.Y, previous.Y);
                                    }

                                    break;

                                default:
                                    throw new ArgumentException("Unrecognized vertex classification");
                            }
                        }

                        previousWaterLineVertexIndex = -1;
                        currentWaterLineVertexIndex = -1;
                        waterLineBoundaryVertices.Clear();

                        break;

                    default:
                        throw new ArgumentException("Unrecognized face classification");
                }
            }

            // Loop over the edges that lie on the free surface and integrate them as waterline segments.
            previousWaterLineVertexIndex = -1;
            currentWaterLineVertexIndex = -1;
            for (var index = 0; index < _analysisEdges.Count; index++)
            {
                var edge = _analysisEdges[index];

                if (edge.Classification == AnalysisClassification.Unknown)
                {
                    var face = _analysisFaces[edge.Face];

                    // Collect the end points of the edge that lie on the waterline.
                    for (var ivertex = 0; ivertex < face.VertexList.Count; ivertex++)
                    {
                        var newFaceVertexIndex = face.VertexList[ivertex];
                        if (_analysisData[newFaceVertexIndex].Classification ==
                            AnalysisClassification.Unknown)
                        {
                            if (newFaceVertexIndex == edge.LowVertex || newFaceVertexIndex == edge.HighVertex)
                            {
                                if (previousWaterLineVertexIndex == -1)
                                {
                                    previousWaterLineVertexIndex = newFaceVertexIndex;
                                }
                                else if (currentWaterLineVertexIndex == -1)
                                {
                                    currentWaterLineVertexIndex = newFaceVertexIndex;
                                }
                                else { throw new ArgumentException("AnalysisFace has more than 2 vertices on waterline"); }
                            }
                        }
                    }

                    // The closing edge of the face runs from the last vertex to the first.
                    if (face.VertexList[0] == previousWaterLineVertexIndex &&
                        face.VertexList[face.VertexList.Count - 1] == currentWaterLineVertexIndex)
                    {
                        previousWaterLineVertexIndex = face.VertexList[face.VertexList.Count - 1];
                        currentWaterLineVertexIndex = face.VertexList[0];
                    }

                    switch (face.Classification)
                    {
                        case AnalysisClassification.Wet:
                            waterplaneIntegrator.IntegrateInterval(refmesh[currentWaterLineVertexIndex].X,
                                refmesh[previousWaterLineVertexIndex].X,
                                refmesh[currentWaterLineVertexIndex].Y,
                                refmesh[previousWaterLineVertexIndex].Y);
                            break;

                        case AnalysisClassification.Dry:
                            waterplaneIntegrator.IntegrateInterval(refmesh[previousWaterLineVertexIndex].X,
                                refmesh[currentWaterLineVertexIndex].X,
                                refmesh[previousWaterLineVertexIndex].Y,
                                refmesh[currentWaterLineVertexIndex].Y);
                            break;

                        case AnalysisClassification.Unknown:
                            // Use the classification of the other face.
                            if (edge.HasOtherFace)
                            {
                                var otherFace = _analysisFaces[edge.OtherFace];
                                if (otherFace is not null)
                                {
                                    switch (otherFace.Classification)
                                    {
                                        case AnalysisClassification.Unknown:
                                            break;

                                        case AnalysisClassification.Dry:
                                            waterplaneIntegrator.IntegrateInterval(refmesh[currentWaterLineVertexIndex].X,
                                                refmesh[previousWaterLineVertexIndex].X,
                                                refmesh[currentWaterLineVertexIndex].Y,
                                                refmesh[previousWaterLineVertexIndex].Y);
                                            break;

                                        case AnalysisClassification.Wet:
                                            waterplaneIntegrator.IntegrateInterval(
                                                refmesh[previousWaterLineVertexIndex].X,
                                                refmesh[currentWaterLineVertexIndex].X,
                                                refmesh[previousWaterLineVertexIndex].Y,
                                                refmesh[currentWaterLineVertexIndex].Y);
                                            break;

                                        default:
                                            throw new ArgumentException("Unrecognized face classification");
                                    }
                                }
                            }

                            break;

                        default:
                            throw new ArgumentException("Unrecognized face classification");
                    }

                    previousWaterLineVertexIndex = -1;
                    currentWaterLineVertexIndex = -1;
                }
            }

            // Set output conditions here. Acquire area and sign flip.
            wpArea = -waterplaneIntegrator.Area;

            wpMoment = new Vector3DVal(-waterplaneIntegrator.MomentY, -waterplaneIntegrator.MomentX, 0);

            wpInertia = new Vector3DVal(-waterplaneIntegrator.InertiaXX, -waterplaneIntegrator.InertiaYY,
                -waterplaneIntegrator.InertiaXY);
        }

        /// <summary>Computes the body or world frame wetted surface area, volume and volume moment, including
        /// coincident faces.</summary>
        /// <param name="coordinateFrame">The coordinate frame.</param>
        /// <param name="wetArea">Resulting area.</param>
        /// <param name="wetVolume">Resulting volume.</param>
        /// <param name="wetVolumeMoment">Resulting volume moment.</param>
        public void IntegrateWetSurface(CoordinateFrame coordinateFrame, out double wetArea, out double wetVolume, out Vector3DVal wetVolumeMoment)
        {
            IntegrateWetSurface(coordinateFrame, true, out wetArea, out wetVolume, out wetVolumeMoment);
        }

        /// <summary>Computes the body or world frame wetted surface area, volume and volume moment.</summary>
        /// <param name="coordinateFrame">The coordinate frame.</param>
        /// <param name="includeCoincident">if set to <c>true</c>includes coincident faces.</param>
        /// <param name="wetArea">Resulting area.</param>
        /// <param name="wetVolume">Resulting volume.</param>
        /// <param name="wetVolumeMoment">Resulting volume moment.</param>
        /// <remarks>The faces are integrated with the trapezoidal rule in the three coordinate planes.</remarks>
        /// <exception cref="ArgumentException">Thrown when a supplied argument has an unexpected value.</exception>
        public void IntegrateWetSurface(CoordinateFrame coordinateFrame, bool includeCoincident, out double wetArea, out double wetVolume, out Vector3DVal wetVolumeMoment)
        {
            List<Point3DVal> refmesh;

            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    refmesh = _worldPoints;
                    break;

                case CoordinateFrame.Body:
                    refmesh = _bodyPoints;
                    break;

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.IntegrateWetSurface does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }

            var outNormal = new Vector3DVal();
            var area = 0.0;
            var areaCentroid = new Point3DVal();
            var areaMoment = new Vector3DVal();

            var t1 = new TrapezoidalIntegrator(2);
            var t2 = new TrapezoidalIntegrator(2);
            var t3 = new TrapezoidalIntegrator(2);

            wetArea = 0.0;
            wetVolume = 0.0;
            wetVolumeMoment = new Vector3DVal();

            // Loop over the faces; mixed faces contribute their wet part.
            for (var index = 0; index < _analysisFaces.Count; index++)
            {
                AnalysisFace wetFace;

                switch (_analysisFaces[index].Classification)
                {
                    case AnalysisClassification.Dry:
                        wetFace = null;
                        break;

                    case AnalysisClassification.Wet:
                        wetFace = _analysisFaces[index];
                        break;

                    case AnalysisClassification.Mixed:
                        wetFace = _mixedFacesWet[index];
                        break;

                    case AnalysisClassification.Unknown:
                        // If this face is coincident, then just accumulate the area if we're asked to.
                        if (includeCoincident)
                        {
                            wetArea += _analysisFaces[index].Area;
                        }

                        wetFace = null;
                        break;

                    default:
                        throw new ArgumentException("Unrecognized face classification");
                }

                if (wetFace != null)
                {
                    // Establish a real previous point in preparation for integration over vertices.
                    var previous = refmesh[wetFace.VertexList.Last()];
                    t3.Reset(previous.X, previous.Y);
                    t1.Reset(previous.Y, previous.Z);
                    t2.Reset(previous.Z, previous.X);

                    foreach (var w in wetFace.VertexList)
                    {
                        var current = refmesh[w];
                        t3.Step(current.X, current.Y);
                        t1.Step(current.Y, current.Z);
                        t2.Step(current.Z, current.X);
                    }

                    // The projected areas form the area-weighted normal vector.
                    outNormal = new Vector3DVal(t1.Area, t2.Area, t3.Area);
                    area = outNormal.Length;

                    if (area > MathUtil.EffZero)
                    {
                        outNormal /= area;

                        // For each coordinate, the centroid uses the projection with the largest
                        // normal component, to avoid dividing by a tiny projected area. A face
                        // perpendicular to an axis takes that coordinate straight from a vertex.
                        areaCentroid = new Point3DVal(Math.Abs(Math.Abs(outNormal.X) - 1) < MathUtil.EffZero
                            ? previous.X
                            : Math.Abs(outNormal.Z) > Math.Abs(outNormal.Y)
                                ? t3.MomentY / t3.Area
                                : t2.MomentX / t2.Area,
                            Math.Abs(Math.Abs(outNormal.Y) - 1) < MathUtil.EffZero
                                ? previous.Y
                                : Math.Abs(outNormal.X) > Math.Abs(outNormal.Z)
                                    ? t1.MomentY / t1.Area
                                    : t3.MomentX / t3.Area,
                            Math.Abs(Math.Abs(outNormal.Z) - 1) < MathUtil.EffZero
                                ? previous.Z
                                : Math.Abs(outNormal.Y) > Math.Abs(outNormal.X)
                                    ? t2.MomentY / t2.Area
                                    : t1.MomentX / t1.Area);

                        areaMoment = new Vector3DVal(Math.Abs(Math.Abs(outNormal.X) - 1) < MathUtil.EffZero
                            ? Math.Pow(previous.X, 2)
                            : Math.Abs(outNormal.Z) > Math.Abs(outNormal.Y)
                                ? t3.InertiaYY / t3.Area
                                : t2.InertiaXX / t2.Area,
                            Math.Abs(Math.Abs(outNormal.Y) - 1) < MathUtil.EffZero
                                ? Math.Pow(previous.Y, 2)
                                : Math.Abs(outNormal.X) > Math.Abs(outNormal.Z)
                                    ? t1.InertiaYY / t1.Area
                                    : t3.InertiaXX / t3.Area,
                            Math.Abs(Math.Abs(outNormal.Z) - 1) < MathUtil.EffZero
                                ? Math.Pow(previous.Z, 2)
                                : Math.Abs(outNormal.Y) > Math.Abs(outNormal.X)
                                    ? t2.InertiaYY / t2.Area
                                    : t1.InertiaXX / t1.Area);
                    }
                    else
                    {
                        areaCentroid = new Point3DVal();
                        areaMoment = new Vector3DVal();
                    }

                    wetArea += area;
                    // This is the divergence theorem applied to z: each face adds its area times
                    // its normal z times its centroid z.
                    wetVolume += area * outNormal.Z * areaCentroid.Z;

                    wetVolumeMoment +=
                        new Vector3DVal(area * outNormal.X * areaMoment.X, area * outNormal.Y * areaMoment.Y,
                            area * outNormal.Z * areaMoment.Z);
                }
            }

            // Loop over edges without a second face.
            foreach (var analysisEdge in _analysisEdges)
            {
                if (!analysisEdge.HasOtherFace)
                {
                    int faceLine1;
                    int faceLine2;

                    // A wet border edge is completely submerged.
                    if (analysisEdge.Classification == AnalysisClassification.Wet)
                    {
                        faceLine1 = analysisEdge.LowVertex;
                        faceLine2 = analysisEdge.HighVertex;
                    }

                    // A mixed border edge contributes its wet part up to the crossing point.
                    else if (analysisEdge.Classification == AnalysisClassification.Mixed)
                    {
                        if (_analysisData[analysisEdge.LowVertex].Classification ==
                            AnalysisClassification.Wet)
                        {
                            faceLine1 = analysisEdge.LowVertex;
                            faceLine2 = analysisEdge.AuxVertex;
                        }
                        else
                        {
                            faceLine1 = analysisEdge.AuxVertex;
                            faceLine2 = analysisEdge.HighVertex;
                        }
                    }
                    else { continue; }

                    // If asked, reverse the order
                    if (analysisEdge.ReverseOrder)
                    {
                        var temp = faceLine1;
                        faceLine1 = faceLine2;
                        faceLine2 = temp;
                    }

                    var x1 = refmesh[faceLine1].X;
                    var y1 = refmesh[faceLine1].Y;
                    var z1 = refmesh[faceLine1].Z;

                    var x2 = refmesh[faceLine2].X;
                    var y2 = refmesh[faceLine2].Y;
                    var z2 = refmesh[faceLine2].Z;

                    var faceLineIntegralWeight = 0.5 * (y1 + y2);

                    var edgeXOffset = x2 - x1;
                    var edgeZOffset = z2 - z1;
                    var lineLength = Math.Sqrt(edgeXOffset * edgeXOffset + edgeZOffset * edgeZOffset);

                    if (MathUtil.IsZero(lineLength))
                    {
                        outNormal = new Vector3DVal();
                    }
                    else
                    {
                        outNormal = new Vector3DVal(edgeZOffset / lineLength, 0,
                            -edgeXOffset / lineLength);
                    }

                    area = lineLength * faceLineIntegralWeight;

                    areaCentroid = new Point3DVal(
                        MathUtil.IsZero(faceLineIntegralWeight)
                            ? 0.5 * (x1 + x2)
                            : (x1 * y2 + x2 * y1 + 2 * (x1 * y1 + x2 * y2)) / (3 * (y1 + y2)),
                        MathUtil.IsZero(faceLineIntegralWeight)
                            ? 0
                            : (y1 * y1 + y2 * y2 + y1 * y2) / (3 * (y1 + y2)),
                        MathUtil.IsZero(faceLineIntegralWeight)
                            ? 0.5 * (z1 + z2)
                            : (z1 * y2 + z2 * y1 + 2 * (z1 * y1 + z2 * y2)) / (3 * (y1 + y2)));

                    areaMoment = new Vector3DVal(
                        MathUtil.IsZero(faceLineIntegralWeight)
                            ? 0.5 * (x1 * x1 + x2 * x2)
                            : (x1 * x1 * y2 + x2 * x2 * y1 + 2 * x1 * x2 * (y1 + y2) +
                               3 * (x1 * x1 * y1 + x2 * x2 * y2)) / (6 * (y1 + y2)),
                        0.5 * (y1 * y1 + y2 * y2),
                        MathUtil.IsZero(faceLineIntegralWeight)
                            ? 0.5 * (z1 * z1 + z2 * z2)
                            : (z1 * z1 * y2 + z2 * z2 * y1 + 2 * z1 * z2 * (y1 + y2) +
                               3 * (z1 * z1 * y1 + z2 * z2 * y2)) / (6 * (y1 + y2)));

                    wetVolume += outNormal.Z * areaCentroid.Z * area;

                    wetVolumeMoment +=
                        new Vector3DVal(area * outNormal.X * areaMoment.X, area * outNormal.Y * areaMoment.Y,
                            area * outNormal.Z * areaMoment.Z);
                }
            }

            // Flip the volume sign and halve the volume moment.
            wetVolume *= -1;
            wetVolumeMoment /= -2;
        }

        /// <summary>Computes the wetted surface properties of the analysis mesh in the input coordiante frame.</summary>
        /// <param name="wetArea">The area computed as scalar</param>
        /// <param name="wetAreaMoment">The first moment of area</param>
        /// <param name="force">The pressure force vector</param>
        /// <param name="moment">The pressure moment vector</param>
        /// <param name="filter">A filter out unwanted faces. If null, all faces will be inluded.</param>
        /// <param name="frame">CoordinateFrame in which the moment and force vector are specified</param>
        /// <param name="includeCoincident">if true, faces that are coincident with the water will be included for
        /// integration</param>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public void IntegrateWetSurface(out double wetArea, out Vector3DVal wetAreaMoment, out Vector3DVal force, out Vector3DVal moment,
            HullFaceTypeFilter filter = null, CoordinateFrame frame = CoordinateFrame.Body, bool includeCoincident = true)
        {
            if (frame != CoordinateFrame.World && frame != CoordinateFrame.Body)
            {
                throw new ArgumentException(string.Format(
             "AnalysisMesh.IntegrateWetSurface does not support this CoordinateFrame ({0})",
             frame));
            }
            wetArea = 0;
            wetAreaMoment = new Vector3DVal();
            var bodyForce = new Vector3DVal();
            var bodyMoment = new Vector3DVal();

            if (filter is null)
            {
                var iFaces = new int[AnalysisFaces.Count];
                for (var i = 0; i < AnalysisFaces.Count; i++)
                {
                    iFaces[i] = i;
                }

                IntegratePressureOverFaces(iFaces, includeCoincident, out wetArea,
                    out wetAreaMoment, out bodyForce, out bodyMoment);
            }
            else
            {
                double tmp0; Vector3DVal tmp1, tmp2, tmp3;
                var topFaces = TopologicalFacesByType(filter);
                foreach (var face in topFaces)
                {
                    IntegratePressureOverFaces(face.AnalysisFaceIndices, includeCoincident, out tmp0,
                        out tmp1, out tmp2, out tmp3);
                    wetArea += tmp0;
                    wetAreaMoment += tmp1;
                    bodyForce += tmp2;
                    bodyMoment += tmp3;
                }
            }

            // Express the force and moment in the requested frame.
            switch (frame)
            {
                case CoordinateFrame.World:
                    _toWorldMatrix.TransformForceMoment(bodyForce, bodyMoment, out force, out moment);
                    break;

                case CoordinateFrame.Body:
                    force = bodyForce;
                    moment = bodyMoment;
                    break;

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.IntegrateWetSurface does not support this CoordinateFrame ({0})",
                        frame));
            }
        }

        /// <summary>Provides access to top-faces that contain a subset of the attributes in the input
        /// filter.</summary>
        /// <param name="filter">Only top-faces that contain all the filter presets in their full hull set of
        /// attributes will be returned</param>
        /// <returns>Topological faces with all filter attributes</returns>
        public IList<AnalysisTopologicalFace> TopologicalFacesByType(HullFaceTypeFilter filter)
        {
            IList<AnalysisTopologicalFace> ret = new List<AnalysisTopologicalFace>();
            foreach (var face in _topologicalFaces)
            {
                if (filter.ContainsHullFaceAttribute(face.InstanceAttributes))
                {
                    ret.Add(face);
                }
            }

            return ret;
        }

        /// <summary>Computes the body frame wetted surface area, 1st moment, and pressure force and moment
        /// over the subset of faces.</summary>
        /// <param name="iFaces">index list of faces to integrate</param>
        /// <param name="includeCoincident">if true, faces that are coincident with the water will be included for
        /// integration</param>
        /// <param name="wetArea">The area computed as scalar</param>
        /// <param name="wetAreaMoment">The first moment of area</param>
        /// <param name="bodyForce">The pressure force</param>
        /// <param name="bodyMoment">The pressure moment</param>
        private void IntegratePressureOverFaces(IList<int> iFaces, bool includeCoincident, out double wetArea,
            out Vector3DVal wetAreaMoment, out Vector3DVal bodyForce, out Vector3DVal bodyMoment)
        {
            wetArea = 0;
            wetAreaMoment = new Vector3DVal();
            bodyForce = new Vector3DVal();
            bodyMoment = new Vector3DVal();
            double pressureIntegral;

            foreach (var iface in iFaces)
            {
                var currFace = _analysisFaces[iface];
                AnalysisFace actingFace;

                switch (currFace.Classification)
                {
                    case AnalysisClassification.Wet:
                    case AnalysisClassification.Mixed:
                        // A mixed face contributes only its wet part, and the pressures at its
                        // vertices, crossing points included, are weighted by the face's vertex
                        // weights.
                        actingFace = currFace.Classification == AnalysisClassification.Mixed ? _mixedFacesWet[iface] : currFace;
                        pressureIntegral = 0;
                        var weights = actingFace.GetVertexWeights();
                        var vertices = actingFace.VertexList;
                        for (var i = 0; i < vertices.Count; i++)
                        {
                            pressureIntegral += weights[i] * _pressure[vertices[i]];
                        }
                        wetArea += actingFace.Area;
                        wetAreaMoment += actingFace.Area * new Vector3DVal(actingFace.Centroid);
                        bodyForce += actingFace.Normal * pressureIntegral;
                        bodyMoment += actingFace.MomentArm * pressureIntegral; break;

                    case AnalysisClassification.Unknown:
                        if (includeCoincident)
                        {
                            wetArea += currFace.Area;
                            wetAreaMoment += currFace.Area * new Vector3DVal(currFace.Centroid);
                        }
                        break;

                    default:
                        throw new ArgumentException("Unrecognized face classification");
                    case AnalysisClassification.Dry:
                        break;
                }
            }
        }

        /// <summary>Compute the intersection between this surface and an input plane.</summary>
        /// <param name="coordinateFrame">The coordinate frame in which the comparison ie being made.</param>
        /// <param name="plane">The section plane.</param>
        /// <returns>A section in the input coordinate frame</returns>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public IPolyline Section(CoordinateFrame coordinateFrame, IPlane plane)
        {
            List<Point3DVal> points;

            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    points = _worldPoints;
                    break;

                case CoordinateFrame.Body:
                    points = _bodyPoints;
                    break;

                default:
                    throw new ArgumentException(
                        $"AnalysisMesh.Section does not support this CoordinateFrame ({coordinateFrame})");
            }

            // Make a list of the vertex lists of all faces.

            var m = new List<IList<int>>();
            foreach (var face in AnalysisFaces)
            {
                m.Add(face.VertexList);
            }

            // Face vertex lists index into the shared flat point array.
            return new Polyline(
                new SliceQuadTriMesh().GetPlanarIntersection(m, points.ToArray(),
                    new Plane(plane)));
        }

        /// <summary>Compute the wetted intersection between the mesh and an input plane.</summary>
        /// <param name="coordinateFrame">The coordinate frame.</param>
        /// <param name="plane">The section plane.</param>
        /// <param name="isFullyImmersed"> true if the section is closed (fully immersed; false otherwise</param>
        /// <returns>A section in the input coordinate frame</returns>
        /// <exception cref="ArgumentException">Thrown when an undefined reference frame is input.</exception>
        public IPolyline WetSection(CoordinateFrame coordinateFrame, IPlane plane, out bool isFullyImmersed)
        {
            List<Point3DVal> points;

            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    points = _worldPoints;
                    break;

                case CoordinateFrame.Body:
                    points = _bodyPoints;
                    break;

                default:
                    throw new ArgumentException(string.Format(
                        "AnalysisMesh.WetSection does not support this CoordinateFrame ({0})",
                        coordinateFrame));
            }

            // Collect the vertex lists of the wet faces and of the wet parts of the mixed faces.

            var wetFaceVertexLists = new List<IList<int>>();
            for (var i = 0; i < _analysisFaces.Count; i++)
            {
                if (_analysisFaces[i].Classification == AnalysisClassification.Wet
                )
                {
                    wetFaceVertexLists.Add(_analysisFaces[i].VertexList);
                }
                else if (_analysisFaces[i].Classification == AnalysisClassification.Mixed

                )
                {
                    var wetPiece = new List<int>();

                    foreach (var index in _mixedFacesWet[i].VertexList)
                    {
                        wetPiece.Add(index);
                    }

                    // Split off triangles until at most four vertices remain.
                    if (wetPiece.Count > 0)
                    {
                        while (wetPiece.Count > 4)
                        {
                            var nextTri = new int[3];
                            wetPiece.CopyTo(wetPiece.Count - 3, nextTri, 0, 3);

                            wetFaceVertexLists.Add(new List<int>(nextTri));
                            wetPiece.Remove(wetPiece[wetPiece.Count - 2]);
                        }

                        wetFaceVertexLists.Add(wetPiece);
                    }
                }
            }

            // Face vertex lists index into the shared flat point array.
            IPolyline crossSection =
                new Polyline(new SliceQuadTriMesh().GetPlanarIntersection(
                    wetFaceVertexLists, points.ToArray(),
                    new Plane(plane)));

            // Close returns true when it closes an open curve, so a curve that was already closed
            // counts as fully immersed.
            isFullyImmersed = !((ICurve)crossSection).Close();
            return crossSection;
        }

        /// <summary>Computes the sectional contours of the body mesh and adds them to the sections.</summary>
        /// <param name="sections">The list of in/out sectional objects.</param>
        public void ComputeSectionContours(IList<ISection> sections)
        {
            foreach (Section section in sections)
            {
                // Step one: collect all edges that cross the sectional plane.
                var lineMap =
                    new Dictionary<int, PersistableTuple<double, Point3DVal, bool>>();

                var plane = new Plane(section.Plane);
                for (var i = 0; i < _analysisEdges.Count; i++)
                {
                    var edge = _analysisEdges[i];

                    var distLow = plane.DistanceTo(_bodyPoints[edge.LowVertex]);
                    var distHigh = plane.DistanceTo(_bodyPoints[edge.HighVertex]);

                    // An edge crosses the plane when the signs of its end distances differ. An end
                    // point exactly on the plane has sign 0, and that also counts as a difference.
                    if (Math.Sign(distLow) != Math.Sign(distHigh))
                    {
                        var tDenom = distHigh - distLow;
                        if (MathUtil.IsZero(tDenom))
                        {
                            lineMap.Add(i, new PersistableTuple<double, Point3DVal, bool>(0.0,
                                _bodyPoints[edge.LowVertex], false));
                        }
                        else
                        {
                            var t2 = distHigh / tDenom;
                            var t1 = -distLow / tDenom;
                            // The crossing is skipped when it falls at the low end point. This
                            // keeps a vertex shared by several edges from being counted twice.
                            if (t2 >= 1.0) { continue; }

                            lineMap.Add(i,
                                new PersistableTuple<double, Point3DVal, bool>(t2,
                                    Point3DVal.Blend(_bodyPoints[edge.LowVertex],
                                        _bodyPoints[edge.HighVertex],
                                        t1), false));
                        }
                    }
                }

                // Step two: sequentially visit all the crossing edges, traversing adjacent faces in both directions.
                var segmentList = new List<IList<int>>();
                foreach (var i in lineMap.Keys)
                {
                    if (lineMap[i].Item3 == false)
                    {
                        var lindex = i;
                        var sectionSequence = new List<int>();
                        segmentList.Add(sectionSequence);
                        sectionSequence.Add(lindex);
                        lineMap[lindex].Item3 = true;

                        // Chase the sequence through the first face ...
                        var checkIndex = _analysisEdges[lindex].Face;
                        checkIndex = ConnectAdjacentSegments(lineMap, sectionSequence, checkIndex, false);

                        // ... then through the other face.
                        checkIndex = _analysisEdges[lindex].OtherFace;
                        checkIndex = ConnectAdjacentSegments(lineMap, sectionSequence, checkIndex, true);
                    }
                }

                // Join segments whose end points coincide.
                for (var i = segmentList.Count - 1; i >= 0; i--)
                {
                    var startIndex = segmentList[i].Count - 1;

                    var preHeadVert = lineMap[segmentList[i][startIndex]].Item2;
                    for (var j = i; j >= 0; j--)
                    {
                        var targetIndex = segmentList[j].Count - 1;

                        var postHeadVert = lineMap[segmentList[j][0]].Item2;
                        var postTailVert = lineMap[segmentList[j][targetIndex]].Item2;

                        if ((preHeadVert - postHeadVert).Length < 1e-6)
                        {
                            segmentList[i].RemoveAt(startIndex);
                            if (i == j) { break; }

                            ((List<int>)segmentList[i]).AddRange(segmentList[j]);
                            segmentList.RemoveAt(j);
                            break;
                        }

                        if (!((preHeadVert - postTailVert).Length < 1e-6) || i == j)
                        {
                            continue;
                        }

                        segmentList[i].RemoveAt(startIndex);
                        ((List<int>)segmentList[j]).Reverse();
                        ((List<int>)segmentList[i]).AddRange(segmentList[j]);
                        segmentList.RemoveAt(j);

                        break;
                    }
                }

                // Step three: create a contour from each sequence.
                section.ClearContours();

                foreach (var innerlist in segmentList)
                {
                    var points = new List<Point3DVal>();
                    var normals = new List<Vector3DVal>();
                    var nextLine = _analysisEdges[innerlist[0]];
                    var nextWestLine = _analysisEdges[innerlist[0]];
                    var reqFace = -1;

                    for (var i = 0; i < innerlist.Count; i++)
                    {
                        nextLine = _analysisEdges[innerlist[i]];
                        if (i > 0)
                        {
                            if (nextWestLine is not null)
                            {
                                // The normal for each span comes from the face shared by the two
                                // consecutive crossing edges. A border edge falls back to its
                                // first face.
                                if (!nextWestLine.HasOtherFace ||

                                    !nextLine.HasOtherFace)
                                {
                                    reqFace = nextWestLine.Face;
                                }
                                else if (nextLine.Face == nextWestLine.Face ||

                                         nextLine.OtherFace == nextWestLine.Face)
                                {
                                    reqFace = nextWestLine.Face;
                                }
                                else
                                {
                                    reqFace = nextWestLine.OtherFace;
                                }
                            }

                            normals.Add(_analysisFaces[reqFace].Normal);
                        }

                        points.Add(lineMap[innerlist[i]].Item2);
                        nextWestLine = nextLine;
                    }

                    points.Add(points[0]); // Close the polyline.

                    nextLine = _analysisEdges[innerlist[0]];

                    if (nextWestLine is not null)
                    {
                        if (!nextWestLine.HasOtherFace || !nextLine.HasOtherFace)
                        {
                            reqFace = nextWestLine.Face;
                        }
                        else if (nextLine.Face == nextWestLine.Face || nextLine.OtherFace == nextWestLine.Face)
                        {
                            reqFace = nextWestLine.Face;
                        }
                        else { reqFace = nextWestLine.OtherFace; }
                    }

                    normals.Add(_analysisFaces[reqFace].Normal);

                    section.AddContour(new Contour(section.Plane, points, normals));
                }
            }
        }

        /// <summary>Determines if the mesh is closed all the way around by summing the solid angles of its faces
        /// about the center of the mesh.</summary>
        /// <returns>true if mesh is closed; false otherwise.</returns>
        public bool IsClosed()
        {
            // Compute center (c) of body to use as the solid angle computation center.
            Point3DVal max;
            Point3DVal min;
            // The extent is valid only after ComputeAnalysisData has run. At construction time the
            // world points are used instead, and these equal the body points until a placement is
            // set.
            if (_maxExtentWorld.IsValid)
            {
                max = _maxExtentWorld.Max;
                min = _maxExtentWorld.Min;
            }
            else
            {
                var currExtent = new Extent3d(_worldPoints);
                max = currExtent.Max;
                min = currExtent.Min;
            }

            var c = new Point3DVal((max.X + min.X) * 0.5, (max.Y + min.Y) * 0.5, (max.Z + min.Z) * 0.5);

            // Init summed solid angles. See https://en.wikipedia.org/wiki/Solid_angle.
            var omegaSum = 0.0;

            // For each face, compute the solid angle seen from the center and sum them.
            foreach (var face in _analysisFaces)
            {
                if (face.VertexList.Count == 4)
                {
                    var p1C = _worldPoints[face.VertexList[0]] - c;
                    var p2C = _worldPoints[face.VertexList[1]] - c;
                    var p3C = _worldPoints[face.VertexList[2]] - c;
                    var p4C = _worldPoints[face.VertexList[3]] - c;

                    // This uses the formula for the solid angle of a triangle seen from a point. A
                    // quad is split into the triangles 1-2-3 and 3-4-1. Taking the absolute value
                    // makes the result independent of the orientation of the faces.
                    var num1 = Math.Abs(Vector3DVal.DotProduct(p1C, p2C * p3C));
                    var num2 = Math.Abs(Vector3DVal.DotProduct(p3C, p4C * p1C));

                    var b1 = p1C.Length;
                    var b2 = p2C.Length;
                    var b3 = p3C.Length;
                    var b4 = p4C.Length;

                    var denom1 = b1 * b2 * b3 + Vector3DVal.DotProduct(p1C, p2C) * b3 +
                                 Vector3DVal.DotProduct(p1C, p3C) * b2 + Vector3DVal.DotProduct(p2C, p3C) * b1;
                    var denom2 = b3 * b4 * b1 + Vector3DVal.DotProduct(p3C, p4C) * b1 +
                                 Vector3DVal.DotProduct(p3C, p1C) * b4 + Vector3DVal.DotProduct(p4C, p1C) * b3;

                    var theta1 = Math.Atan2(num1, denom1);
                    var theta2 = Math.Atan2(num2, denom2);

                    // Bring negative angles into the positive range.

                    if (theta1 < 0)
                    {
                        theta1 += Math.PI;
                    }

                    if (theta2 < 0)
                    {
                        theta2 += Math.PI;
                    }

                    var omega = 2 * (theta1 + theta2);

                    omegaSum += omega;
                }
                else if (face.VertexList.Count == 3)
                {
                    var p1C = _worldPoints[face.VertexList[0]] - c;
                    var p2C = _worldPoints[face.VertexList[1]] - c;
                    var p3C = _worldPoints[face.VertexList[2]] - c;

                    var num = Math.Abs(Vector3DVal.DotProduct(p1C, p2C * p3C));

                    var b1 = p1C.Length;
                    var b2 = p2C.Length;
                    var b3 = p3C.Length;

                    var denom = b1 * b2 * b3 + Vector3DVal.DotProduct(p1C, p2C) * b3 +
                                Vector3DVal.DotProduct(p1C, p3C) * b2 + Vector3DVal.DotProduct(p2C, p3C) * b1;

                    var theta = Math.Atan2(num, denom);

                    // Bring negative angles into the positive range.
                    if (theta < 0)
                    {
                        theta += Math.PI;
                    }

                    var omega = 2 * theta;

                    omegaSum += omega;
                }
                else { return _bIsClosed = false; }
            }

            // A closed surface subtends the full solid angle of 4 pi.
            if (Math.Abs(omegaSum - 4 * Math.PI) < GeometryTolerances.AngleTolerance)
            {
                return _bIsClosed = true;
            }

            return _bIsClosed = false;
        }

        /// <summary>Gets whether the mesh is closed all the way around, as computed at construction or by the last
        /// call to <see cref="IsClosed"/>.</summary>
        /// <returns>true if mesh is closed; false otherwise.</returns>
        public bool Closed => _bIsClosed;

        /// <summary>Connect adjacent line segments along a section curve, walking from face to face.</summary>
        /// <param name="sectionPoints">The collection of section candidates.</param>
        /// <param name="sectionSequence">The sequence of connected crossing edges.</param>
        /// <param name="iFace">The face index for the face to search.</param>
        /// <param name="insert">if true, new edges are inserted at the front; otherwise appended.</param>
        /// <returns>The face index at which the walk stopped.</returns>
        private int ConnectAdjacentSegments(
            IDictionary<int, PersistableTuple<double, Point3DVal, bool>> sectionPoints,
            IList<int> sectionSequence, int iFace, bool insert)
        {
            while (iFace != -1)
            {
                var affx = _analysisFaces[iFace];

                var gotOne = false;
                foreach (var index in affx.EdgeList)
                {
                    if (sectionPoints.ContainsKey(index) && sectionPoints[index].Item3 == false)
                    {
                        if (insert)
                        {
                            sectionSequence.Insert(0, index);
                        }
                        else
                        {
                            sectionSequence.Add(index);
                        }

                        sectionPoints[index].Item3 = true;
                        var edge = _analysisEdges[index];

                        iFace = edge.Face == iFace ? edge.OtherFace : edge.Face;

                        gotOne = true;
                        break;
                    }
                }

                if (!gotOne) { iFace = -1; }
            }

            return iFace;
        }

        /// <summary>Extracts the mesh of all faces, with mixed faces split into wet and dry parts, along with vertex
        /// and cell data.</summary>
        /// <param name="bodyFrame">Extracts the mesh in body frame if true; world frame otherwise.</param>
        /// <returns>The requested mesh data</returns>
        public MeshData ExtractMeshData(bool bodyFrame)
        {
            var analysisFaces = new List<AnalysisFace>();
            var parentAreaIDs = new List<int>();

            var iparent = 0;
            foreach (var face in _analysisFaces)
            {
                switch (face.Classification)
                {
                    case AnalysisClassification.Wet:
                        analysisFaces.Add(face);
                        parentAreaIDs.Add(iparent);
                        break;

                    case AnalysisClassification.Dry:
                        analysisFaces.Add(face);
                        parentAreaIDs.Add(iparent);
                        break;

                    case AnalysisClassification.Mixed:
                        analysisFaces.Add(_mixedFacesWet[iparent]);
                        parentAreaIDs.Add(iparent);
                        analysisFaces.Add(_mixedFacesDry[iparent]);
                        parentAreaIDs.Add(iparent);
                        break;

                    // A face still Unknown, lying on the surface, makes this method throw. Its
                    // classification must therefore be Wet, Dry or Mixed.
                    default:
                        throw new ArgumentException("Unexpected face classification");
                }

                iparent++;
            }

            var allBodyPoints = bodyFrame ? _bodyPoints : _worldPoints;
            var allCellVertexIndices =
                analysisFaces
                    .Select(f => f.VertexList);

            // Make a flat mesh over all the points and faces.
            var retval = new MeshData(allBodyPoints, allCellVertexIndices);

            retval.AddCellData("ParentFaceID", parentAreaIDs);

            retval.AddVertexData("Classification",
                AnalysisData
                    .Select(p => (int)p.Classification));
            retval.AddVertexData("Pressure",
                AnalysisData
                    .Select(p => p.Pressure));
            retval.AddVertexData("Depth",
                AnalysisData
                    .Select(p => p.Depth));

            retval.AddCellData("Classification",
                analysisFaces
                    .Select(f => (int)f.Classification));
            retval.AddCellData("TopologicalFace",
                analysisFaces
                    .Select(f => f.TopologicalFace));
            retval.AddCellData("Area",
                analysisFaces
                    .Select(f => f.Area));
            retval.AddCellData("Normal",
                analysisFaces
                    .Select(f => f.Normal));
            retval.AddCellData("Centroid",
                analysisFaces
                    .Select(f => new Vector3DVal(f.Centroid)));

            return retval;
        }

        /// <summary>Produces the mesh of all the dry faces.</summary>
        /// <param name="includeCoincidentFaces">TRUE iff., mesh tiles at level free surface are to be included</param>
        /// <returns>A list of dry mesh boundary tiles in the body frame.</returns>
        public IMesh ExtractDryMesh(bool includeCoincidentFaces = false)
        {
            var data = ExtractWetOrDryMeshData(false, includeCoincidentFaces);

            return new Mesh(data.DisplayVertices, data.DisplayCells);
        }

        /// <summary>Produces the mesh shared by all the dry faces in MeshData form for user convenience.</summary>
        /// <param name="includeCoincidentFaces">TRUE iff., mesh tiles at level free surface are to be included</param>
        /// <returns>A list of dry mesh boundary tiles in the body frame.</returns>
        public MeshData ExtractDryMeshData(bool includeCoincidentFaces = false)
        {
            return ExtractWetOrDryMeshData(false, includeCoincidentFaces);
        }

        /// <summary>Produces the mesh of all the wetted faces.</summary>
        /// <param name="includeCoincidentFaces">TRUE iff., mesh tiles at level free surface are to be included</param>
        /// <returns>A list of wetted mesh boundary tiles in the body frame.</returns>
        public IMesh ExtractWetMesh(bool includeCoincidentFaces = false)
        {
            var data = ExtractWetOrDryMeshData(true, includeCoincidentFaces);

            return new Mesh(data.DisplayVertices, data.DisplayCells);
        }

        /// <summary>Produces the mesh shared by all the wetted faces in MeshData form.</summary>
        /// <param name="includeCoincidentFaces">TRUE iff., mesh tiles at level free surface are to be included</param>
        /// <returns>A list of wetted mesh boundary tiles in the body frame.</returns>
        public MeshData ExtractWetMeshData(bool includeCoincidentFaces = false)
        {
            return ExtractWetOrDryMeshData(true, includeCoincidentFaces);
        }

        /// <summary>Extracts wet or dry mesh data with vertex and cell data linking back to this mesh.</summary>
        /// <param name="wet">if set to <c>true</c> collect the wetted mesh</param>
        /// <param name="inlcudeCoincident">if set to <c>true</c> includes coincident faces.</param>
        /// <param name="bodyFrame">if set to <c>true</c> collect in body coordinates</param>
        /// <returns>MeshData.</returns>
        public MeshData ExtractWetOrDryMeshData(bool wet, bool inlcudeCoincident, bool bodyFrame = true)
        {
            IList<AnalysisClassification> filter1 = new List<AnalysisClassification>();
            IList<AnalysisClassification> filter2 = new List<AnalysisClassification>();

            // In both cases we want to include the dry or wet ponts, respectively.
            if (wet)
            {
                filter1.Add(AnalysisClassification.Wet);
                filter1.Add(AnalysisClassification.Unknown);
                filter2.Add(AnalysisClassification.Wet);
            }
            else
            {
                filter1.Add(AnalysisClassification.Dry);
                filter1.Add(AnalysisClassification.Unknown);
                filter2.Add(AnalysisClassification.Dry);
            }

            if (inlcudeCoincident)
            {
                filter2.Add(AnalysisClassification.Unknown);
            }

            // Collect lists of faces and their parent index.
            IList<AnalysisFace> wetOrDryFaces = new List<AnalysisFace>();
            IList<int> parentAreaIDs = new List<int>();

            for (var iAreaParent = 0; iAreaParent < _analysisFaces.Count; iAreaParent++)
            {
                var currFace = _analysisFaces[iAreaParent];

                if (!filter2.Contains(currFace.Classification))
                {
                    if (currFace.Classification != AnalysisClassification.Mixed)
                    {
                        continue;
                    }

                    // Use the wet or dry part of the mixed face.
                    currFace = wet ? _mixedFacesWet[iAreaParent] : _mixedFacesDry[iAreaParent];
                }

                parentAreaIDs.Add(iAreaParent);
                wetOrDryFaces.Add(currFace);
            }

            var allPoints = bodyFrame ? _bodyPoints : _worldPoints;

            // The output mesh uses its own vertex indices, mapped from the indices of this mesh.
            var allVertices = new List<Point3DVal>();
            var allMesh = new List<IList<int>>();
            var internalKeys = new Dictionary<int, int>();
            var numKeys = 0;

            foreach (var face in wetOrDryFaces)
            {
                var currList = new List<int>();
                foreach (var vertexIndex in face.VertexList)
                {
                    var data = _analysisData[vertexIndex];

                    // The vertices of the other kind are dropped, so a kept face can have fewer
                    // vertices than the original face.
                    if (!filter1.Contains(data.Classification))
                    {
                        continue;
                    }

                    if (internalKeys.ContainsKey(vertexIndex))
                    {
                        currList.Add(internalKeys[vertexIndex]);
                    }
                    else
                    {
                        allVertices.Add(allPoints[vertexIndex]);
                        internalKeys.Add(vertexIndex, numKeys++);
                        currList.Add(internalKeys[vertexIndex]);
                    }
                }

                allMesh.Add(currList);
            }

            var retval = new MeshData(allVertices, allMesh);

            // The keys are enumerated in insertion order, so that each parent vertex ID lines up
            // with the new vertex index.
            retval.AddVertexData("ParentVertexID", internalKeys.Keys);
            retval.AddCellData("ParentFaceID", parentAreaIDs);
            retval.AddCellData("Classification", wetOrDryFaces.Select(f => (int)f.Classification));
            retval.AddCellData("TopologicalFace", wetOrDryFaces.Select(f => f.TopologicalFace));
            retval.AddCellData("FaceArea", wetOrDryFaces.Select(f => f.Area));
            retval.AddCellData("FaceCentroid",
                wetOrDryFaces.Select(f => new Vector3DVal(f.Centroid)));
            retval.AddCellData("FaceNormal", wetOrDryFaces.Select(f => f.Normal));

            return retval;
        }

        /// <summary>Creates a mesh with all the faces from all the topological faces with attributes that satisfy the
        ///  input filter.</summary>
        /// <param name="filter">filter to extract topological face subsets with certain attribute requirements</param>
        /// <returns>The retrieved mesh from this filter with body coordinates</returns>
        public Mesh ExtractTopologicalFacesAsMesh(HullFaceTypeFilter filter)
        {
            var allTopological = TopologicalFacesByType(filter);

            // The output mesh uses its own vertex indices, mapped from the indices of this mesh.
            var allVertices = new List<Point3DVal>();
            var allMesh = new List<IList<int>>();
            var internalPointerMap = new Dictionary<int, int>();
            var numKeys = 0;

            foreach (var theTopological in allTopological)
            {
                foreach (var i in theTopological.AnalysisFaceIndices)
                {
                    var face = _analysisFaces[i];

                    var currList = new List<int>();
                    foreach (var vertexIndex in face.VertexList)
                    {
                        if (internalPointerMap.ContainsKey(vertexIndex))
                        {
                            currList.Add(internalPointerMap[vertexIndex]);
                        }
                        else
                        {
                            allVertices.Add(_bodyPoints[vertexIndex]);
                            internalPointerMap.Add(vertexIndex, numKeys++);
                            currList.Add(internalPointerMap[vertexIndex]);
                        }
                    }

                    allMesh.Add(currList);
                }
            }

            return new Mesh(allVertices, allMesh);
        }

        /// <summary>Extracts the waterline as triangles joining each waterline edge to the center of the mesh
        ///  extent, with the face ids of the edges as cell data.</summary>
        /// <param name="bodyFrame">if set to true retrieves data in body frame and world frame otherwise.</param>
        /// <returns>The requested mesh data</returns>
        public MeshData ExtractWaterline(bool bodyFrame)
        {
            // Copy the points and append the center of the maximum extent.
            var newBodyPoints = new Point3DVal[_bodyPoints.Count + 1];
            if (bodyFrame)
            {
                _bodyPoints.CopyTo(newBodyPoints);
            }
            else
            {
                _worldPoints.CopyTo(newBodyPoints);
            }

            var ext = bodyFrame ? _maxExtentBody : _maxExtentWorld;
            // Each waterline edge is joined to the centre of the full extent, forming a fan of
            // triangles. The extents are empty until ComputeAnalysisData has run.
            var newPoint = Point3DVal.Blend(ext.Min, ext.Max, 0.5);
            var newIndex = newBodyPoints.Length - 1;
            newBodyPoints[newIndex] = newPoint;

            // One triangle per waterline edge.
            int lowIndex, highIndex;
            IList<IList<int>> waterLine = new List<IList<int>>();
            foreach (var edge in _waterlineEdges)
            {
                edge.GetOrderedVertices(edge.Face, out lowIndex, out highIndex);
                waterLine.Add(new List<int> { lowIndex, highIndex, newIndex });
            }

            var ret = new MeshData(newBodyPoints, waterLine);
            ret.AddCellData("ParentFaceID", _waterlineEdges.Select(f => f.Face));
            return ret;
        }
        #endregion
    }
}

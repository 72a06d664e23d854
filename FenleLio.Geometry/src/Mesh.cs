/*
 * Stores a polygon mesh as a list of 3D points plus faces that are lists of indices into it, and
 * derives on demand a topology of per-face area, unit normal and centroid, with edges that link
 * neighbouring faces. AddVertex, AddFaceList, the remove methods, Append, Place and Transform
 * raise OnGeometryChanged and drop that derived data. Faces, GetMeshFace, BackfaceCull,
 * FindSilhouetteEdges and ClipCreateSilhouettePolygons rebuild it through CreateFacesAndEdges
 * before using it. On top of this the class slices the mesh with a plane, tests closure by summing
 * solid angles, and projects front-facing faces into a plane's coordinates. Those projections give
 * a projected area and centroid, or are unioned with Clipper2 into 2D silhouette polygons.
 * Vertices and faces round-trip through the framework serializer, the faces through the nested
 * FaceList type.
 */
using Clipper2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Vertex and face lists are the source data; _meshFaces and _meshEdges are a cache built from
    /// them and are null whenever they must be rebuilt.
    /// </summary>
    public class Mesh : GeometryImpl, IMesh
    {
        /// <summary>
        /// Vertex positions. Faces refer to them only by index, so removing an entry means
        /// renumbering every face that points past it, as RemoveVertexAt does.
        /// </summary>
        protected List<Point3DVal> _vertexList;
        /// <summary>
        /// Each face is a list of vertex indices in boundary order. Consecutive entries, plus the
        /// pair from the last entry back to the first, form its edges.
        /// </summary>
        protected FaceList _faceList;
        /// <summary>
        /// Edge list built by CreateFacesAndEdges, in MeshEdge.EdgeComparison order, with each pair
        /// of matching edges merged into one entry; null means stale.
        /// </summary>
        [NoAutoInitialize]
        protected List<MeshEdge> _meshEdges;
        /// <summary>
        /// Per-face area, normal and centroid, indexed like _faceList so entry i always describes
        /// _faceList[i]; null, together with _meshEdges, marks the topology as stale.
        /// </summary>
        public List<MeshFace> _meshFaces;
        /// <summary>
        /// Starts with no vertices and no faces; the topology stays null until something reads it.
        /// </summary>
        public Mesh()
        {
            _vertexList = new List<Point3DVal>();
            _faceList = new FaceList();

            InvalidateTopology();
        }
        /// <summary>
        /// Copies both outer sequences into new lists. Face indices are not checked against the
        /// vertex count here, unlike in AddFaceList, and the inner index lists are kept as the same
        /// instances.
        /// </summary>
        public Mesh(IEnumerable<Point3DVal> vertices, IEnumerable<IList<int>> faceList)
        {
            _vertexList = new List<Point3DVal>(vertices);
            _faceList = new FaceList(faceList);
            InvalidateTopology();
        }
        /// <summary>
        /// Used by Clone and the placed or transformed copies. The vertex list is new, but when the
        /// source is a Mesh the inner index lists are the same instances its FaceLists yields.
        /// </summary>
        public Mesh(IMesh mesh)
        {
            _vertexList = new List<Point3DVal>(mesh.Vertices);
            _faceList = new FaceList(mesh.FaceLists);
            InvalidateTopology();
        }
        public override object Clone()
        {
            return new Mesh(this);
        }
        /// <summary>
        /// Drops both derived lists; the next reader that needs faces or edges rebuilds them from
        /// the current vertices and faces.
        /// </summary>
        void InvalidateTopology()
        {
            _meshEdges = null;
            _meshFaces = null;
        }
        bool IsTopologyValid => _meshEdges != null && _meshFaces != null;

        /// <summary>
        /// Lazily yields the live list, so changing the mesh while a caller is still enumerating
        /// makes the List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<Point3DVal>  Vertices { get { foreach (Point3DVal v in _vertexList) yield return v; } }
        public int VertexCount { get { return _vertexList.Count; } }
        public IEnumerable<IList<int>> FaceLists { get { foreach (IList<int> vl in _faceList) yield return vl; } }
        public int FaceListCount { get { return _faceList.Count; } }
        public IEnumerable<MeshFace> Faces
        {
            get
            {
                // A missing list on either side triggers a rebuild; both are nulled first so that
                // CreateFacesAndEdges(true) allocates fresh lists even if only one was missing.
                if (_meshEdges == null || _meshFaces == null)
                {
                    InvalidateTopology();
                    CreateFacesAndEdges(true);
                }
                foreach (MeshFace f in _meshFaces)
                    yield return f;
            }
        }
        /// <summary>
        /// The range is checked against the face count before any rebuild, so a bad index throws
        /// without building the topology.
        /// </summary>
        public MeshFace GetMeshFace(int index)
        {
            if (index < 0 || index >= FaceListCount)
                throw new IndexOutOfRangeException(nameof(index));
            if (_meshEdges == null || _meshFaces == null)
            {
                InvalidateTopology();
                CreateFacesAndEdges(true);
            }
            return _meshFaces[index];
        }
        /// <summary>
        /// Returns the stored index list itself; editing it changes the mesh without raising
        /// OnGeometryChanged or clearing the derived faces and edges.
        /// </summary>
        public IList<int> GetFaceList(int index)
        {
            return _faceList[index];
        }

        /// <summary>
        /// To fullfil the ITriangleMesh semantics
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Point3DVal this[int index]
        {
            get
            {
                return _vertexList[index];
            }
            set
            {
                // Only a value that differs from the stored one is written and raises
                // OnGeometryChanged.
                if (value != _vertexList[index])
                {
                    _vertexList[index] = value;
                    OnGeometryChanged();
                }
            }
        }
        /// <summary>
        /// The new vertex gets the index equal to the old VertexCount; existing face indices stay
        /// valid because entries are only appended.
        /// </summary>
        public virtual void AddVertex(Point3DVal vertex)
        {
            _vertexList.Add(vertex);
            OnGeometryChanged();
            InvalidateTopology();
        }
        public virtual void AddFaceList(IList<int> face)
        {
            // Every index must address an existing vertex, so vertices have to be added before
            // faces that use them. The whole face is checked before anything is stored, so one bad
            // index leaves the mesh unchanged.
            foreach (int pointIndex in face)
            {
                if (pointIndex < 0 || pointIndex >= _vertexList.Count)
                    throw new ArgumentOutOfRangeException("face", string.Format("Face index {0}  fall outside valid vertex index range of {1}", pointIndex, _vertexList.Count));
            }
            // The caller's list instance is stored, not copied, so later edits to it by the caller
            // alter this face.
            _faceList.Add(face);
            OnGeometryChanged();
            InvalidateTopology();
        }
        public virtual void RemoveVertexAt(int index)
        {
            _vertexList.RemoveAt(index);
            // Faces are walked from the end so that RemoveAt never shifts a face still to be
            // visited. A face that uses the removed vertex is dropped; in the others, indices
            // above it move down by one. Example: removing vertex 2 turns face {0,3,4} into
            // {0,2,3} and deletes face {1,2,3}.
            for (int faceIndex = _faceList.Count - 1; faceIndex >= 0; faceIndex--)
            {
                for (int vertexIndex = 0; vertexIndex < _faceList[faceIndex].Count; vertexIndex++)
                {
                    if (_faceList[faceIndex][vertexIndex] == index)
                    {
                        _faceList.RemoveAt(faceIndex);
                        // The break is required. After RemoveAt, the face now at faceIndex is the
                        // following one, which was already renumbered, and continuing would
                        // renumber it a second time.
                        break;
                    }
                    if (_faceList[faceIndex][vertexIndex] > index)
                        _faceList[faceIndex][vertexIndex]--;
                }
            }
            OnGeometryChanged();
            InvalidateTopology();
        }
        /// <summary>
        /// Only the face is removed; its vertices stay, even if no other face uses them.
        /// </summary>
        public virtual void RemoveFaceListAt(int index)
        {
            _faceList.RemoveAt(index);
            OnGeometryChanged();
            InvalidateTopology();
        }

        public virtual IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance = null)
        {
            // The slicer takes an array, so the vertices are copied into one. Each returned point
            // list becomes one Polyline, and tolerance is passed on unchanged, null included.
            SliceQuadTriMesh trimain = new SliceQuadTriMesh();
            Point3DVal[] verts = new Point3DVal[_vertexList.Count];
            for (int i = 0; i < _vertexList.Count; i++)
                verts[i] = _vertexList[i];
            IList<IList<Point3DVal>> pgnIntersections = trimain.GetPlanarIntersections(_faceList, verts, plane, tolerance);
            IList<IPolyline> resultsPolylines = new List<IPolyline>();
            foreach (IList<Point3DVal> points in pgnIntersections)
            {
                resultsPolylines.Add(new Polyline(points));
            }
            return resultsPolylines;
        }
        public virtual IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance, out IList<IList<Vector3DVal>> faceNormals)
        {
            SliceQuadTriMesh trimain = new SliceQuadTriMesh();
            Point3DVal[] verts = new Point3DVal[_vertexList.Count];
            for (int i = 0; i < _vertexList.Count; i++)
                verts[i] = _vertexList[i];
            IList<IList<Point3DVal>> pgnIntersections = trimain.GetPlanarIntersections(_faceList, verts, plane, tolerance, out faceNormals);
            // The slicer must return one normal list per polyline, so that index i in both
            // collections refers to the same section curve.
            if (faceNormals.Count != pgnIntersections.Count)
                throw new InvalidOperationException("FaceNormal collection size did not match polyline collection size.");

            IList<IPolyline> resultsPolylines = new List<IPolyline>();
            for (int i = 0; i < pgnIntersections.Count; i++)
            {
                // For a non-empty result, a polyline of n points must carry n-1 normals, one per
                // segment (4 points need 3 normals). An empty polyline with an empty normal list
                // passes and is still added as an empty Polyline.
                if (pgnIntersections[i].Count > 0 || faceNormals[i].Count > 0)
                {
                    if (pgnIntersections[i].Count - 1 != faceNormals[i].Count)
                        throw new InvalidOperationException("Unexpected number of face normals.");
                }
                resultsPolylines.Add(new Polyline(pgnIntersections[i]));

                // Each normal is negated in place in the list handed back through faceNormals, so
                // callers receive the slicer's normals reversed.
                for (int j = 0; j < faceNormals[i].Count; j++)
                    faceNormals[i][j] *= -1;
            }
            return resultsPolylines;
        }

        /// <summary>
        /// Creates the mesh faces and mesh edges to describe the 'topology'.  This comprises the mechanism to
        /// construct whether face X is adjacent to face Y, without having to clone and repeat vertices.  The
        /// tradeoff is that the construction process is slow.
        ///
        /// Algorithm Summary
        /// 1. Build the list of edges - this is a collection of pairs of vertices.
        /// 2. Sort the list of edges using the edge comparer
        /// 3. While looking at adjacent edges, index the edges of the mesh.  The shared edge indicates that the
        /// two faces are adjacent, where each face points to their common shared edge.
        /// </summary>
        /// <param name="allocateNew"></param>
        public void CreateFacesAndEdges(bool allocateNew)
        {
            // 1. Create the Faces
            if (allocateNew)
                _meshFaces = new List<MeshFace>();
            else
                _meshFaces.Clear();

            // The three integrators trace the face outline projected onto the YZ, ZX and XY
            // planes. Their Area values are used as the X, Y and Z components of the face's area
            // vector: its length is the face area and its direction the normal.
            TrapezoidalIntegrator areaIntegratorZ = new TrapezoidalIntegrator(1);
            TrapezoidalIntegrator areaIntegratorX = new TrapezoidalIntegrator(1);
            TrapezoidalIntegrator areaIntegratorY = new TrapezoidalIntegrator(1);
            for (int face = 0; face < _faceList.Count; face++)
            {
                double faceArea = 0;
                Vector3DVal normal = new Vector3DVal();
                Point3DVal centroid = new Point3DVal();
                if (_faceList[face].Count > 0)
                {
                    int vi1 = 0;
                    // Starting at -1 makes the first pass, with vertex2 = 0, only reset the
                    // integrators at the first vertex. Later passes step through vertices 1..n-1,
                    // and the modulo brings the last pass back to vertex 0 to close the outline.
                    // For a triangle the visits are 0 (reset), 1, 2, 0, so vi1 ends holding the
                    // first vertex's index.
                    for (int vertex = -1; vertex < _faceList[face].Count; vertex++)
                    {
                        int vertex2 = (vertex + 1) % _faceList[face].Count;
                        vi1 = _faceList[face][vertex2];
                        if (vertex < 0)
                        {
                            areaIntegratorX.Reset(_vertexList[vi1].Y, _vertexList[vi1].Z);
                            areaIntegratorY.Reset(_vertexList[vi1].Z, _vertexList[vi1].X);
                            areaIntegratorZ.Reset(_vertexList[vi1].X, _vertexList[vi1].Y);
                        }
                        else
                        {
                            areaIntegratorX.Step(_vertexList[vi1].Y, _vertexList[vi1].Z);
                            areaIntegratorY.Step(_vertexList[vi1].Z, _vertexList[vi1].X);
                            areaIntegratorZ.Step(_vertexList[vi1].X, _vertexList[vi1].Y);
                        }
                    } // for each edge.
                    normal = new Vector3DVal(areaIntegratorX.Area, areaIntegratorY.Area, areaIntegratorZ.Area);
                    faceArea = normal.Length;
                    // The normal is scaled to unit length only when the area is not zero, so a
                    // degenerate face keeps its short or zero vector instead of dividing by zero.
                    if (!MathUtil.IsZero(faceArea))
                    {
                        normal /= faceArea;
                    }
                    if (faceArea > MathUtil.EffZero)
                    {
                        // Each centroid coordinate comes from a projection that contains that
                        // axis: X from XY or ZX, Y from YZ or XY, Z from ZX or YZ. The one with
                        // the larger normal component, and so the larger projected area, is chosen
                        // for the division. When the normal lies along the axis itself, the face
                        // is flat in that coordinate and the first vertex supplies it. Example:
                        // normal (0,0,1) takes Z from vertex 0 and X and Y from the XY integrator.
                        centroid = new Point3DVal(
                            (System.Math.Abs(System.Math.Abs(normal.X) - 1) < MathUtil.EffZero) ?
                                 _vertexList[vi1].X
                                : (System.Math.Abs(normal.Z) > System.Math.Abs(normal.Y) ?
                                        areaIntegratorZ.MomentY / areaIntegratorZ.Area
                                        : areaIntegratorY.MomentX / areaIntegratorY.Area),
                            (System.Math.Abs(System.Math.Abs(normal.Y) - 1) < MathUtil.EffZero) ?
                                 _vertexList[vi1].Y
                                : (System.Math.Abs(normal.X) > System.Math.Abs(normal.Z) ?
                                        areaIntegratorX.MomentY / areaIntegratorX.Area
                                        : areaIntegratorZ.MomentX / areaIntegratorZ.Area),
                            (System.Math.Abs(System.Math.Abs(normal.Z) - 1) < MathUtil.EffZero) ?
                                 _vertexList[vi1].Z
                                : (System.Math.Abs(normal.Y) > System.Math.Abs(normal.X) ?
                                        areaIntegratorY.MomentY / areaIntegratorY.Area
                                        : areaIntegratorX.MomentX / areaIntegratorX.Area));
                    }
                    else centroid = new Point3DVal(); // makes it an 'invalid' face.
                } // if _faceList[face] has vertices
                // Every face list gets an entry, empty and degenerate ones included, which keeps
                // _meshFaces aligned with _faceList by index.
                _meshFaces.Add(new MeshFace(_faceList[face], faceArea, normal, centroid));
            }

            // 2. Create the edge list and sort it according to the edges. _meshEdges is the sorted indexable list
            // of edges containing a cross reference to the relevant faces.
            if (allocateNew)
                _meshEdges = new List<MeshEdge>();
            else
                _meshEdges.Clear();
            List<MeshEdge> unsortedEdges = new List<MeshEdge>();
            // Each face contributes one edge per side, the last closing back to the first vertex.
            // Each edge starts with only its own face; an OtherFace of -1 is later read as having
            // no neighbour.
            for (int face = 0; face < _faceList.Count; face++)
            {
                for (int vertex = 0; vertex < _faceList[face].Count; vertex++)
                {
                    int vertex2 = (vertex + 1) % _faceList[face].Count;
                    unsortedEdges.Add(new MeshEdge(_faceList[face][vertex], _faceList[face][vertex2], face, -1, -1));
                }
            }
            // Sorting places edges that EdgeComparison treats as equal next to each other, so
            // shared edges are found by comparing neighbours only, and an edge's index in
            // _meshEdges is its position in this sorted order.
            unsortedEdges.Sort(MeshEdge.EdgeComparison);
            for (int edge = 0; edge < unsortedEdges.Count; edge++)
            {
                int nextEdge = edge + 1;
                // Two equal neighbours are merged into one edge, and the extra increment skips the
                // second of them. A third equal edge, as on a seam shared by three faces, is kept
                // as a separate entry.
                if (nextEdge < unsortedEdges.Count && MeshEdge.EdgeComparison(unsortedEdges[edge], unsortedEdges[nextEdge]) == 0)
                {
                    _meshEdges.Add(MeshEdge.ConsolidateEdges(unsortedEdges[edge], unsortedEdges[nextEdge]));
                    edge++;
                }
                else
                {
                    _meshEdges.Add(unsortedEdges[edge]);
                }
            }

            // 3.  For each face, modify the _meshFaces[face] to have the list of edges.
            for (int edge = 0; edge < _meshEdges.Count; edge++)
            {
                MeshEdge me = _meshEdges[edge];
                // Each face receives the indices of every edge it touches. A merged edge is listed
                // on both of its faces, which is what lets ConnectAdjacentSegments and
                // FindSilhouetteEdges step from one face to its neighbour.
                _meshFaces[me.Face].AddEdge(edge);
                if (me.OtherFace != -1)
                    _meshFaces[me.OtherFace].AddEdge(edge);
            }
        }

        /// <summary>
        /// Recursive algorithm to connect the next continuous portion of the curve.
        /// </summary>
        /// <param name="meshFaces"></param>
        /// <param name="meshEdges"></param>
        /// <param name="sectionPoints"></param>
        /// <param name="sectionSequence"></param>
        /// <param name="iFace"></param>
        /// <param name="insert"></param>
        protected int ConnectAdjacentSegments(IList<MeshFace> meshFaces, IList<MeshEdge> meshEdges,
                                              Dictionary<int, PersistableTuple<int, Vector3DVal, bool>> sectionPoints,
                                              List<int> sectionSequence, int iFace, bool insert)
        {
            // Walks from face to face. In the current face, the first edge in EdgeList that has an
            // unused section point is recorded, marked used through Item3, and the walk crosses it
            // to the face on its other side. The insert flag puts the edge at the front or the
            // back of sectionSequence, so a chain can grow in both directions. The walk stops at a
            // boundary edge or at a face with no unused section edge, and the method then returns
            // -1.
            while (iFace != -1)
            {
                MeshFace face = meshFaces[iFace];
                bool found = false;
                foreach (int edgeIndex in face.EdgeList)
                {
                    if (sectionPoints.ContainsKey(edgeIndex) && !sectionPoints[edgeIndex].Item3)
                    {
                        if (insert)
                            sectionSequence.Insert(0, edgeIndex);
                        else
                            sectionSequence.Add(edgeIndex);
                        sectionPoints[edgeIndex].Item3 = true;

                        MeshEdge meshEdge = meshEdges[edgeIndex];
                        // Whichever of the edge's two faces is not the current one comes next; on
                        // a boundary edge this is -1, which ends the while loop.
                        iFace = ((meshEdge.Face == iFace) ? meshEdge.OtherFace : meshEdge.Face);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    iFace = -1;
                    return iFace;
                }
            } // while (iFace != -1), i.e. we have an adjacent face.
            return iFace;
        }

        public virtual void Append(IMesh mesh)
        {
            if (mesh == null) return;
            // Incoming indices are shifted by the old vertex count so that they address the
            // appended copies. Example: with 5 existing vertices, an incoming face {0,1,2} is
            // stored as {5,6,7}. A null mesh leaves this one unchanged and raises nothing.
            int baseIndex = _vertexList.Count;
            foreach (Point3DVal p in mesh.Vertices) _vertexList.Add(p);
            foreach (IList<int> fl in mesh.FaceLists)
            {
                List<int> face = new List<int>(fl.Count);
                foreach (int v in fl) face.Add(v + baseIndex);
                _faceList.Add(face);
            }
            OnGeometryChanged();
            InvalidateTopology();
        }
        /// <summary>
        /// A new extent is built from all vertices on each access, as IsClosed is recomputed on
        /// each access.
        /// </summary>
        public IExtent3d Extents { get { return new Extent3d(_vertexList); } }
        public bool IsClosed { get { return ComputeIsClosed(); } }

        // ISurface
        public bool Evaluate(double u, double v, out Point3DVal pointOnSurface)
        {
            throw new NotImplementedException("Not yet implemented.");
        }
        public void ReverseOrder(int direction)
        {
            throw new NotImplementedException("Not yet implemented.");
        }

        // IGeometry
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("axis2placement", "Null axis2placement");
            // Moves every vertex in place. The faces keep their indices, but normals, areas and
            // centroids change, hence the invalidation that follows.
            for (int i = 0; i < _vertexList.Count; i++)
            {
                _vertexList[i] = axis2Placement.TransformPoint(_vertexList[i]);
            }
            OnGeometryChanged();
            InvalidateTopology();
        }
        /// <summary>
        /// Reports true for every transformation; Transform itself still rejects null.
        /// </summary>
        public override bool CanTransform(ITransformation transformation)
        {
            return true;
        }
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation", "Null transformation");
            for (int i = 0; i < _vertexList.Count; i++)
            {
                _vertexList[i] = transformation.TransformPoint(_vertexList[i]);
            }
            OnGeometryChanged();
            InvalidateTopology();
        }

        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("axis2placement", "Null axis2placement");
            // This mesh is left unchanged: a copy is built and then placed, and
            // GetTransformedGeometry does the same with a transformation.
            Mesh cloned = new Mesh(this);
            cloned.Place(axis2Placement);
            return cloned;
        }
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation", "Null transformation");
            Mesh cloned = new Mesh(this);
            cloned.Transform(transformation);
            return cloned;
        }
        public void Transform(ITransformation transformation, out IMesh transformedMesh)
        {
            // Leaves this mesh unchanged and returns a new mesh built from the transformed points
            // and a copy of the outer face list, as the Place overload below does.
            transformedMesh = new Mesh(transformation.TransformPoints(_vertexList), _faceList);
        }
        public void Place(IAxis2Placement placement, out IMesh placedMesh)
        {
            placedMesh = new Mesh(placement.TransformPoints(_vertexList), _faceList);
        }
        // misc
        protected bool ComputeIsClosed()
        {
            // Uses the midpoint of the bounding box as a viewpoint and adds up the solid angle
            // each face subtends there; a surface that wraps once around that point sums to 4π.
            // Example: for a cube centred on that point, each of its 6 faces subtends 2π/3,
            // totalling 4π.
            Extent3d ex = new Extent3d(_vertexList);
            Point3DVal ul = ex.Max;
            Point3DVal ll = ex.Min;
            Point3DVal center = new Point3DVal((ul.X + ll.X) * .5, (ul.Y + ll.Y) * .5, (ul.Z + ll.Z) * .5);
            double subtendedSolidAngle = 0.0;

            // Only triangles and quads are measured; any other vertex count ends the test with
            // false. With no faces the sum stays 0, so the result is false.
            foreach (IList<int> face in _faceList)
            {
                if (face.Count == 4)
                {
                    Vector3DVal vector_A = _vertexList[face[0]] - center;
                    Vector3DVal vector_B = _vertexList[face[1]] - center;
                    Vector3DVal vector_C = _vertexList[face[2]] - center;
                    Vector3DVal vector_D = _vertexList[face[3]] - center;
                    // Solid angle of triangle ABC seen from the centre: Ω = 2·atan2(|A·(B×C)|, abc
                    // + (A·B)c + (A·C)b + (B·C)a), where a, b and c are the vector lengths and B *
                    // C fills the cross-product role. The absolute value makes the result
                    // independent of face orientation.
                    double absTripleProduct_ABC = System.Math.Abs(Vector3DVal.DotProduct(vector_A, (vector_B * vector_C)));
                    // The quad is measured as triangles ABC and CDA sharing the diagonal AC; their
                    // solid angles add up to the quad's.
                    double absTripleProduct_CDA = System.Math.Abs(Vector3DVal.DotProduct(vector_C, (vector_D * vector_A)));

                    double magnitude_A = vector_A.Length;
                    double magnitude_B = vector_B.Length;
                    double magnitude_C = vector_C.Length;
                    double magnitude_D = vector_D.Length;

                    double denominator_ABC =
                       magnitude_A * magnitude_B * magnitude_C
                       + Vector3DVal.DotProduct(vector_A, vector_B) * magnitude_C
                       + Vector3DVal.DotProduct(vector_A, vector_C) * magnitude_B
                       + Vector3DVal.DotProduct(vector_B, vector_C) * magnitude_A;
                    double denominator_CDA =
                       magnitude_C * magnitude_D * magnitude_A
                       + Vector3DVal.DotProduct(vector_C, vector_D) * magnitude_A
                       + Vector3DVal.DotProduct(vector_C, vector_A) * magnitude_D
                       + Vector3DVal.DotProduct(vector_D, vector_A) * magnitude_C;
                    double solidAngle_ABC = System.Math.Atan2(absTripleProduct_ABC, denominator_ABC);
                    double solidAngle_CDA = System.Math.Atan2(absTripleProduct_CDA, denominator_CDA);

                    if (solidAngle_ABC < 0)
                        solidAngle_ABC += System.Math.PI;
                    if (solidAngle_CDA < 0)
                        solidAngle_CDA += System.Math.PI;
                    double solidAngle_q = 2.0 * (solidAngle_ABC + solidAngle_CDA);
                    subtendedSolidAngle += solidAngle_q;
                }
                else if (face.Count == 3)
                {
                    Vector3DVal vector_A = _vertexList[face[0]] - center;
                    Vector3DVal vector_B = _vertexList[face[1]] - center;
                    Vector3DVal vector_C = _vertexList[face[2]] - center;
                    double absTripleProduct_ABC = System.Math.Abs(Vector3DVal.DotProduct(vector_A, (vector_B * vector_C)));

                    double magnitude_A = vector_A.Length;
                    double magnitude_B = vector_B.Length;
                    double magnitude_C = vector_C.Length;

                    double denominator_ABC =
                       magnitude_A * magnitude_B * magnitude_C
                       + Vector3DVal.DotProduct(vector_A, vector_B) * magnitude_C
                       + Vector3DVal.DotProduct(vector_A, vector_C) * magnitude_B
                       + Vector3DVal.DotProduct(vector_B, vector_C) * magnitude_A;
                    double solidAngle = System.Math.Atan2(absTripleProduct_ABC, denominator_ABC);
                    if (solidAngle < 0)
                        solidAngle += System.Math.PI;

                    double q = 2.0 * solidAngle;
                    subtendedSolidAngle += q;
                }
                else
                    return false;
            }

            // Closed when the total lies within MathUtil.EffZero of 4π, about 12.566.
            if (System.Math.Abs(subtendedSolidAngle - (4.0 * System.Math.PI)) < MathUtil.EffZero)
                return true;

            return false;
        }
        public IEnumerable<MeshFace> BackfaceCull(Vector3DVal projectionNormal)
        {
            // Yields only faces whose normal has a strictly positive dot product with
            // projectionNormal, so degenerate faces with a zero normal never pass. As an iterator,
            // the topology check runs when enumeration starts, not when the method is called.
            if (_meshFaces == null)
                CreateFacesAndEdges(true);
            foreach (MeshFace f in _meshFaces)
                if (Vector3DVal.DotProduct(f.Normal, projectionNormal) > 0)
                    yield return f;
        }
        public double ProjectedArea(IPlane projectionPlane, out Point2DVal centroid)
        {
            if (projectionPlane == null)
                throw new ArgumentNullException(nameof(projectionPlane));
            // The inverse of the plane placement maps model points into the plane's own frame,
            // where X and Y are the in-plane coordinates.
            AffineMatrix3DVal aff = projectionPlane.GetPlacement().Value.Inverse;
            double totalProjectedArea = 0;
            double my = 0;
            double mx = 0;
            foreach (MeshFace f in BackfaceCull(projectionPlane.Normal))
            {
                // Each front face adds its area times the cosine between its unit normal and the
                // plane normal, i.e. the area of its shadow on the plane. Example: a face of area
                // 2 whose normal is 60° from the plane normal adds 2 × 0.5 = 1.
                double fa = Vector3DVal.DotProduct(f.Normal, projectionPlane.Normal) * f.Area;
                // The face centroid, mapped into the plane frame and weighted by the projected
                // area, accumulates the first moments that give the 2D centroid.
                Point3DVal p = aff.TransformPoint(f.Centroid);
                totalProjectedArea += fa;
                my += (p.Y * fa);
                mx += (p.X * fa);
            }
            // With no front-facing area there is nothing to divide by, and the centroid is the
            // default point.
            if (MathUtil.IsNotZero(totalProjectedArea))
                centroid = new Point2DVal(mx / totalProjectedArea, my / totalProjectedArea);
            else centroid = new Point2DVal();
            return totalProjectedArea;
        }
        public IEnumerable<ILine> FindSilhouetteEdges(IPlane projectionPlane)
        {
            // As an iterator method, nothing in this body runs until the result is enumerated.
            List<ILine> silhouettes = new List<ILine>();
            //  If any is true, then it is a silhouette.
            if (_meshFaces == null)
                CreateFacesAndEdges(true);
            AffineMatrix3DVal aff = projectionPlane.GetPlacement().Value;
            foreach (MeshEdge edge in _meshEdges)
            {
                double result1 = Vector3DVal.DotProduct(_meshFaces[edge.Face].Normal, projectionPlane.Normal);
                double result2 = 0;
                if (edge.OtherFace != -1)
                {
                    result2 = Vector3DVal.DotProduct(_meshFaces[edge.OtherFace].Normal, projectionPlane.Normal);
                }
                // An edge qualifies when at least one neighbour faces along the plane normal and
                // the two dot-product signs differ. A boundary edge has no other face, so result2
                // stays 0 and the edge qualifies whenever its one face is front-facing; an edge
                // between two front faces does not.
                if ((result1 > 0 || result2 > 0))
                {
                    if (System.Math.Sign(result1) != System.Math.Sign(result2))
                    {
                        Point3DVal p1 = _vertexList[edge.LowVertex] * aff;
                        Point3DVal p2 = _vertexList[edge.HighVertex] * aff;
                        // Build a consistent direction.
                        Vector3DVal v = p2 - p1;
                        // Edges parallel to aff.ZAxis are skipped. The rest are oriented so that
                        // their direction has a positive component along aff.XAxis, giving every
                        // line the same sense.
                        if (Vector3DVal.AreParallel(v, aff.ZAxis)) continue;
                        silhouettes.Add(Vector3DVal.DotProduct(v, aff.XAxis) > 0 ? new Line(p1, p2) : new Line(p2, p1));
                    }
                }
            }
            for (int index1 = 0; index1 < silhouettes.Count - 1; index1++)
            {
                ILine curve1 = silhouettes[index1];
                for (int index2 = index1 + 1; index2 < silhouettes.Count; index2++)
                {
                    ILine curve2 = silhouettes[index2];
                    Point3DVal intersectionPoint;
                    curve1.FindIntersection(curve2, out intersectionPoint);
                }
            }
            double maxDist = 0;
            for (int index = 0; index < silhouettes.Count; index++)
            {
                ICurve c = (ICurve)silhouettes[index];
                Point3DVal p1 = c.Start;
                Point3DVal p2 = c.End;
                // Get distance to origin, max.
                double val = System.Math.Sqrt(System.Math.Pow(p1.X, 2) + System.Math.Pow(p1.Y, 2));
                if (val > maxDist) maxDist = val;
                val = System.Math.Sqrt(System.Math.Pow(p2.X, 2) + System.Math.Pow(p2.Y, 2));
                if (val > maxDist) maxDist = val;
            }
            Point3DVal s = new Point3DVal(0, 0, 0);
            Point3DVal e = new Point3DVal(0, 0, 0);
            yield return new Line(s, e);
        }
        public IList<Polygon2D> ClipCreateSilhouettePolygons(IPlane projectionPlane)
        {
            Paths64 subjects = new Paths64();
            Paths64 clips = new Paths64();
            IList<Polygon2D> silhouettePolygons = new List<Polygon2D>();
            Paths64 solution = new Paths64();
            if (_meshFaces == null)
                CreateFacesAndEdges(true);
            List<Polygon2D> pgn2D = new List<Polygon2D>(_meshFaces.Count);
            double userUnitsX = this.Extents.Min.X;
            double userUnitsX2 = this.Extents.Max.X;
            // Only front faces are projected; CreateProjectedMeshFaceVertices maps each face's
            // vertices into the plane's 2D coordinates.
            foreach (MeshFace f in BackfaceCull(projectionPlane.Normal))
                pgn2D.Add(new Polygon2D(CreateProjectedMeshFaceVertices(projectionPlane, f)));

            // The mesh's model-space X range sets the width of the trimming rectangle inside
            // PrepareProjectedMesh. The list is edited in place, so faces may be split, trimmed or
            // removed.
            this.PrepareProjectedMesh(pgn2D, projectionPlane, userUnitsX, userUnitsX2);

            double value;
            userUnitsX = double.MaxValue;
            userUnitsX2 = double.MinValue;
            double userUnitsY = double.MaxValue;
            double userUnitsY2 = double.MinValue;
            // The 2D bounding box is taken after PrepareProjectedMesh, because that step may have
            // trimmed or split polygons.
            for (int faceIndex = 0; faceIndex < pgn2D.Count; faceIndex++)
            {
                for (int vertexIndex = 0; vertexIndex < pgn2D[faceIndex].Count; vertexIndex++)
                {
                    if ((value = pgn2D[faceIndex][vertexIndex].X) < userUnitsX)
                        userUnitsX = value;
                    if ((value = pgn2D[faceIndex][vertexIndex].X) > userUnitsX2)
                        userUnitsX2 = value;

                    if ((value = pgn2D[faceIndex][vertexIndex].Y) < userUnitsY)
                        userUnitsY = value;
                    if ((value = pgn2D[faceIndex][vertexIndex].Y) > userUnitsY2)
                        userUnitsY2 = value;
                }
            }
            // Clipper2 works on 64-bit integers, so coordinates are scaled until the largest
            // absolute value becomes about 2^40, leaving headroom in a long. Example: a largest
            // coordinate of 8 gives a scale of 2^40 / 8 = 137,438,953,472. If every coordinate is
            // zero, the division gives infinity and Convert.ToInt64 throws OverflowException.
            double max = MathUtil.MaxAbs(new double[] { userUnitsX, userUnitsY, userUnitsX2, userUnitsY2 });
            long scale = Convert.ToInt64(System.Math.Pow(2, 40) / max);
            // Create another scanline for the area as a sanity test?  Do it this time.

            double area = 0;
            int pixelsToX = (int)(4000 / ((userUnitsX2 - userUnitsX) + (userUnitsY2 - userUnitsY)));
            pixelsToX = 5 * (int)System.Math.Sqrt((double)pixelsToX);
            double pixelArea = 1.0 / ((double)pixelsToX * (double)pixelsToX);
            int w = (int)(userUnitsX2 - userUnitsX) * pixelsToX;
            int h = (int)(userUnitsY2 - userUnitsY) * pixelsToX;
            int centroidCount = 0;
            double mx = 0;
            double my = 0;
            bool[,] visited = new bool[w, h];
            for (int faceIndex = 0; faceIndex < pgn2D.Count; faceIndex++)
            {
                double tuX, tuY, tuX2, tuY2;
                tuX = tuY = double.MaxValue;
                tuX2 = tuY2 = double.MinValue;
                for (int vertexIndex = 0; vertexIndex < pgn2D[faceIndex].Count; vertexIndex++)
                {
                    if ((value = pgn2D[faceIndex][vertexIndex].X) < tuX)
                        tuX = value;
                    if ((value = pgn2D[faceIndex][vertexIndex].X) > tuX2)
                        tuX2 = value;

                    if ((value = pgn2D[faceIndex][vertexIndex].Y) < tuY)
                        tuY = value;
                    if ((value = pgn2D[faceIndex][vertexIndex].Y) > tuY2)
                        tuY2 = value;
                }

                int pixelsLeft = (int)(pixelsToX * (tuX - userUnitsX)) - 1;
                int pixelsBottom = (int)(pixelsToX * (tuY - userUnitsY)) - 1;
                int pixelsRight = (int)(pixelsToX * (tuX2 - userUnitsX)) + 1;
                int pixelsTop = (int)(pixelsToX * (tuY2 - userUnitsY)) + 1;
                if (pixelsLeft > pixelsRight)
                {
                    int t = pixelsRight;
                    pixelsRight = pixelsLeft;
                    pixelsLeft = t;
                }
                if (pixelsBottom > pixelsTop)
                {
                    int t = pixelsTop;
                    pixelsTop = pixelsBottom;
                    pixelsBottom = t;
                }
                if (pixelsLeft < 0) pixelsLeft = 0;
                if (pixelsBottom < 0) pixelsBottom = 0;
                if (pixelsRight > w) pixelsRight = w;
                if (pixelsTop > h) pixelsTop = h;

                for (int x = pixelsLeft; x < pixelsRight; x++)
                    for (int y = pixelsBottom; y < pixelsTop; y++)
                    {
                        if (!visited[x, y])
                        {
                            Point2DVal t = new Point2DVal((double)x / (double)pixelsToX + (0.5 / pixelsToX) + userUnitsX,
                                                          (double)y / (double)pixelsToX + (0.5 / pixelsToX) + userUnitsY);
                            if (pgn2D[faceIndex].InsidePolygon(t, out bool onEdge) || onEdge)
                            {
                                area += pixelArea;
                                centroidCount++;
                                mx += t.X;
                                my += t.Y;
                                visited[x, y] = true;
                            }
                        }
                    }
            }
            subjects.Clear();
            clips.Clear();
            for (int faceIndex = 0; faceIndex < pgn2D.Count; faceIndex++)
            {
                Path64 polySource = new Path64();
                for (int vertexIndex = 0; vertexIndex < pgn2D[faceIndex].Count; vertexIndex++)
                {
                    // After scaling, the cast to long truncates toward zero.
                    long x = (long)(pgn2D[faceIndex][vertexIndex].X * scale);
                    // Y is negated on the way into Clipper and restored on the way out.
                    long y = (long)(-pgn2D[faceIndex][vertexIndex].Y * scale);

                    Point64 p = new Point64(x, y);
                    polySource.Add(p);
                }
                subjects.Add(polySource);            }
            // Perform union - there are alternates, but for now, do it this way.
            Clipper64 c = new Clipper64();
            // Every face polygon goes in as a subject while clips stays empty, so the union merges
            // the subjects among themselves. PrepareProjectedMesh made them all the same
            // orientation, so with NonZero fill overlaps add to the winding count instead of
            // cancelling.
            c.AddSubject(subjects);
            // Add the triangles, and perform the addition.
            c.AddClip(clips);

            // Execute returning false means Clipper could not complete the union, which is
            // reported as InvalidOperationException.
            if (!c.Execute(ClipType.Union, FillRule.NonZero, solution))
            {
                throw new InvalidOperationException("Unable to union polygons together with Clipper Library");
            }
            // Each path in the solution becomes its own Polygon2D. Dividing by scale and negating
            // Y again returns the points to plane coordinates.
            foreach (Path64 oneClip in solution)
            {
                Polygon2D p = new Polygon2D();
                foreach (Point64 point in oneClip)
                {
                    Point2DVal newPoint = new Point2DVal(
                       ((double)(point.X)) / (double)scale,
                       -((double)(point.Y)) / (double)scale);
                    p.AddVertex(newPoint, Polygon2D.VertexClassification.None);
                }
                silhouettePolygons.Add(p);
            }

            return silhouettePolygons;
        }
        /// <summary>
        /// Projects the mesh into the plane coordinate system and unions the positively oriented faces
        /// into silhouette polygons.
        /// </summary>
        /// <param name="planeToMesh"></param>
        /// <param name="projected"></param>
        /// <returns></returns>
        public IEnumerable<Polygon2D> ProjectSilhouette(AffineMatrix3DVal planeToMesh, out Mesh projected)
        {
            Point64[] points = new Point64[_vertexList.Count];
            Point3DVal[] convertedVertices = new Point3DVal[_vertexList.Count];
            // planeToMesh maps plane coordinates into the mesh's frame, so its inverse carries
            // mesh vertices into the plane, where X and Y are used for clipping.
            AffineMatrix3DVal meshToPlane = planeToMesh.Inverse;
            Point3DVal l = meshToPlane.TransformPoint(this.Extents.Min);
            Point3DVal u = meshToPlane.TransformPoint(this.Extents.Max);
            double max = MathUtil.MaxAbs(new double[] { l.X, l.Y, l.Z, u.X, u.Y, u.Z });
            // Scaling maps the largest absolute transformed extent coordinate to about 2^61.
            // Example: a largest value of 4 gives 2^61 / 4 = 2^59.
            long scale = Convert.ToInt64(System.Math.Pow(2, 61) / max);  // Save a couple bits for additions AFTER the clip, to avoid an absolute saturation later.
            for (int vertexIndex = 0; vertexIndex < points.Length; vertexIndex++)
            {
                Point3DVal p = meshToPlane.TransformPoint(_vertexList[vertexIndex]);
                convertedVertices[vertexIndex] = p;
                // Convert.ToInt64 rounds to the nearest integer, whereas the cast used in
                // ClipCreateSilhouettePolygons truncates.
                points[vertexIndex] = new Point64(Convert.ToInt64(p.X * (double)scale), Convert.ToInt64(p.Y * (double)scale));
            }
            // Create the subject as a union of all the faces that comprise the mesh.
            Paths64 subjects = new Paths64();
            for (int faceIndex = 0; faceIndex < FaceListCount; faceIndex++)
            {
                Point64[] fPoints = new Point64[_faceList[faceIndex].Count];
                for (int vertexIndex = 0; vertexIndex < _faceList[faceIndex].Count; vertexIndex++)
                    fPoints[vertexIndex] = points[_faceList[faceIndex][vertexIndex]];

                // Only faces whose integer outline Clipper.IsPositive reports as positive take
                // part in the union; the others are left out.
                Path64 polySource = new Path64(fPoints);
                // If the polygon orientation is positive, it is a 'clockwise' orientation, to match the source
                // polygon, which is in Y increasing toward the bottom.
                if (Clipper.IsPositive(polySource))
                    subjects.Add(polySource);
            }
            // projected reuses this mesh's face lists with plane-frame vertices, Z included, so
            // callers can inspect the mesh in plane coordinates.
            projected = new Mesh(convertedVertices, _faceList);
            Paths64 solution = new Paths64();
            // The first kept face seeds the subject and the rest become clips, so the union covers
            // every kept face. If no face was kept, subjects[0] throws
            // ArgumentOutOfRangeException.
            solution.Add(subjects[0]);
            subjects.RemoveAt(0);
            Clipper64 c = new Clipper64();
            c.AddSubject(solution);
            // Add the triangles, and perform the addition.
            c.AddClip(subjects);

            // NonZero fill is used here, as in the union in ClipCreateSilhouettePolygons.
            if (!c.Execute(ClipType.Union, FillRule.NonZero, solution))
            {
                throw new InvalidOperationException(string.Format("Clipper failed on geometry panel"));
            }
            List<Polygon2D> procSolution = new List<Polygon2D>();
            foreach (Path64 oneClip in solution)
            {
                Polygon2D p = new Polygon2D();
                foreach (Point64 point in oneClip)
                {
                    // Unlike ClipCreateSilhouettePolygons, Y is not negated here; points are only
                    // divided by the scale.
                    Point2DVal newPoint = new Point2DVal(
                       ((double)(point.X)) / (double)scale,
                       ((double)(point.Y)) / (double)scale);
                    p.AddVertex(newPoint, Polygon2D.VertexClassification.None);
                }
                procSolution.Add(p);
            }
            return procSolution;
        }
        public IEnumerable<Point2DVal> CreateProjectedMeshFaceVertices(IPlane projectionPlane, MeshFace meshFace)
        {
            // Each vertex is multiplied by the inverse of the plane placement, which is looked up
            // again for every vertex, and a 2D point is built from the result. The sequence is
            // produced lazily, one vertex at a time.
            foreach (int index in meshFace.VertexList)
                yield return new Point2DVal(this[index] * projectionPlane.GetPlacement().Value.Inverse);
        }

        public void PrepareProjectedMesh(List<Polygon2D> mshFacePgns, IPlane projectionPlane, double minX, double maxX)
        {
            // First pass, remove duplicates.
            for (int i = 0; i < mshFacePgns.Count; i++)
            {
                // Each vertex is compared with its predecessor, walking backward so that
                // RemoveVertexAt never shifts a vertex not yet compared.
                for (int j = mshFacePgns[i].Count - 1; j > 0; j--)
                {
                    Point2DVal p1 = mshFacePgns[i][j];
                    Point2DVal p2 = mshFacePgns[i][j - 1];
                    if (MathUtil.IsZero(p1.X - p2.X) && MathUtil.IsZero(p1.Y - p2.Y))
                        mshFacePgns[i].RemoveVertexAt(j);
                }
            }
            Point2DVal centroid = new Point2DVal();
            // First pass , remove zero area Polygon2Ds.  Clearly frequent.
            for (int faceIndex = mshFacePgns.Count - 1; faceIndex > 0; faceIndex--)
            {
                // The area is divided by 100 before MathUtil.IsZero, so a polygon counts as empty
                // only when its area is below 100 times the zero tolerance.
                if (MathUtil.IsZero(mshFacePgns[faceIndex].ComputeAreaProperties(out centroid) / 100.0))
                {
                    mshFacePgns.RemoveAt(faceIndex);
                }
            }
            // Second pass, search for twisted four sided polygons, and reduce them to a 3 and 4 sided set.
            for (int polygonIndex = 0; polygonIndex < mshFacePgns.Count; polygonIndex++)
            {
                // A quad that UnTwisted4Sided rejects is searched for an edge that crosses another
                // edge and is then replaced by two triangles. Each edge j is tested against the
                // three edges that follow it.
                if (mshFacePgns[polygonIndex].Count == 4 && !mshFacePgns[polygonIndex].UnTwisted4Sided())
                {
                    Polygon2D toCut = new Polygon2D();
                    Polygon2D created = new Polygon2D();
                    bool parallel;
                    bool repeat = false;
                    for (int j = 0; j < mshFacePgns[polygonIndex].Count; j++)
                    {
                        if (repeat) break;
                        Line2DVal l01 = new Line2DVal(mshFacePgns[polygonIndex][j], mshFacePgns[polygonIndex][(j + 1) % mshFacePgns[polygonIndex].Count]);
                        repeat = false;
                        int i1 = j % mshFacePgns[polygonIndex].Count;
                        for (int k = 0; k < 3; k++)
                        {
                            i1 = (i1 + 1) % mshFacePgns[polygonIndex].Count;
                            Line2DVal l23 = new Line2DVal(mshFacePgns[polygonIndex][i1], mshFacePgns[polygonIndex][(i1 + 1) % mshFacePgns[polygonIndex].Count]);

                            if (Line2DVal.Intersection(l01, l23, out Point2DVal intersection, out Point2DVal lineparameters, out parallel))
                            {
                                // Both values in lineparameters must be clear of 0 and 1. A
                                // meeting at a shared corner, as between neighbouring edges, is
                                // therefore not taken as a twist; only a crossing inside both
                                // edges is.
                                if (!parallel && !MathUtil.IsZero(lineparameters.X) && !MathUtil.IsZero(1 - lineparameters.X)
                                     && !MathUtil.IsZero(lineparameters.Y) && !MathUtil.IsZero(1 - lineparameters.Y))
                                {
                                    // toCut keeps vertex j, vertex j+3 and the crossing point;
                                    // created keeps the crossing, j+1 and j+2. Example: for (0,0),
                                    // (2,2), (2,0), (0,2), edge 0–1 crosses edge 2–3 at (1,1),
                                    // giving (0,0), (0,2), (1,1) and (1,1), (2,2), (2,0).
                                    toCut.AddVertex(mshFacePgns[polygonIndex][j], Polygon2D.VertexClassification.None);
                                    toCut.AddVertex(mshFacePgns[polygonIndex][(j + 3) % mshFacePgns[polygonIndex].Count], Polygon2D.VertexClassification.None);
                                    toCut.AddVertex(intersection, Polygon2D.VertexClassification.None);
                                    created.AddVertex(intersection, Polygon2D.VertexClassification.None);
                                    created.AddVertex(mshFacePgns[polygonIndex][(j + 1) % mshFacePgns[polygonIndex].Count], Polygon2D.VertexClassification.None);
                                    created.AddVertex(mshFacePgns[polygonIndex][(j + 2) % mshFacePgns[polygonIndex].Count], Polygon2D.VertexClassification.None);
                                    mshFacePgns.RemoveAt(polygonIndex);
                                    mshFacePgns.Insert(polygonIndex, toCut);
                                    mshFacePgns.Insert(polygonIndex + 1, created);
                                    // Moving polygonIndex onto the second triangle makes the outer
                                    // loop's increment skip past it, and repeat ends the edge
                                    // search for the replaced quad.
                                    polygonIndex++;
                                    repeat = true;
                                    break;
                                }

                            }
                        }

                    }
                    if (repeat)  // Maintains ordering overall if it worked, might just be paranoia these days.
                        repeat = false;
                }
            }
            // The rectangle spans from Y = 0 down to Y = -1e7 across the X range widened by 100 on
            // each side. A copy of it goes to AddIntersections for each polygon that straddles Y =
            // 0.
            Polygon2D largeRect = new Polygon2D(new Point2DVal[] { new Point2DVal(minX - 100, 0), new Point2DVal(maxX + 100, 0),
                                                new Point2DVal(maxX + 100, -1e7), new Point2DVal(minX - 100, -1e7) });
            int firstPartlyVisible = 0;
            int afterFirstVisible = 0;
            for (int faceIndex = mshFacePgns.Count - 1; faceIndex >= 0; faceIndex--)
            {
                // A polygon with no vertex clearly above Y = 0 is dropped, counting values within
                // MathUtil's zero tolerance as 0; one with no vertex clearly below it is kept
                // unchanged.
                bool allbelow = true;
                for (int vertexIndex = 0; vertexIndex < mshFacePgns[faceIndex].Count; vertexIndex++)
                {
                    if (mshFacePgns[faceIndex][vertexIndex].Y > 0)
                        if (!MathUtil.IsZero(mshFacePgns[faceIndex][vertexIndex].Y))
                        {
                            allbelow = false;
                            break;
                        }
                }
                if (allbelow) mshFacePgns.RemoveAt(faceIndex);
                else // Check for all above.
                {
                    bool allabove = true;
                    for (int vertexIndex = 0; vertexIndex < mshFacePgns[faceIndex].Count; vertexIndex++)
                    {
                        if (mshFacePgns[faceIndex][vertexIndex].Y < 0)
                            if (!MathUtil.IsZero(mshFacePgns[faceIndex][vertexIndex].Y))
                            {
                                allabove = false;
                                break;
                            }
                    }
                    if (!allabove)
                    {
                        // Only polygons that straddle Y = 0 reach this point. The trimming below
                        // stops only at vertices whose Y is zero, so it relies on such vertices
                        // marking the places where the outline crosses the line.
                        Polygon2D.AddIntersections(new Polygon2D(largeRect), mshFacePgns[faceIndex]);

                        for (int vi = 0; vi < mshFacePgns[faceIndex].Count; vi++)
                        {
                            if (mshFacePgns[faceIndex][vi].Y > 0)
                                if (!MathUtil.IsZero(mshFacePgns[faceIndex][vi].Y))
                                {
                                    firstPartlyVisible = vi;
                                    break;
                                }
                        }
                        // firstPartlyVisible is the first vertex clearly above 0.
                        // afterFirstVisible is the next vertex on the line after it, searched up
                        // to the end of the list without wrapping.
                        for (int vi = (firstPartlyVisible + 1) % mshFacePgns[faceIndex].Count; vi < mshFacePgns[faceIndex].Count; vi++)
                        {
                            if (MathUtil.IsZero(mshFacePgns[faceIndex][vi].Y))
                            {
                                afterFirstVisible = vi;
                                break;
                            }
                        }
                        int loopCount = 0;
                        int viLast;
                        // Starting after afterFirstVisible, vertices are removed one at a time,
                        // wrapping with the modulo, until one on the line is reached, with at most
                        // four removals. After a removal, vi goes back to viLast, which now holds
                        // the following vertex. Example: [A(y=1), B(0), C(-2), D(-1), E(0)]
                        // removes C and D and stops at E, leaving [A, B, E].
                        for (int vi = (afterFirstVisible + 1) % mshFacePgns[faceIndex].Count; true;)
                        {
                            if (loopCount++ >= 4) break;
                            if (MathUtil.IsZero((mshFacePgns[faceIndex][viLast = (vi % mshFacePgns[faceIndex].Count)].Y)))
                                break;
                            mshFacePgns[faceIndex].RemoveVertexAt(viLast);
                            vi = viLast - 1;
                            vi++;
                        }
                    }
                }
            }
            // Remove polygons with more than five vertices.
            for (int polygonIndex = mshFacePgns.Count - 1; polygonIndex >= 0; polygonIndex--)
            {
                // Polygons with more than five vertices are dropped, and UnTwisted4Sided is
                // applied to each remaining one.
                if (mshFacePgns[polygonIndex].Count > 5)
                {
                    mshFacePgns.RemoveAt(polygonIndex);
                }
                else
                {
                    mshFacePgns[polygonIndex].UnTwisted4Sided();
                }
            }
            for (int polygonIndex = mshFacePgns.Count - 1; polygonIndex >= 0; polygonIndex--)
            {
                // Every polygon is brought to the orientation ClockwiseOr accepts, so that the
                // NonZero union in ClipCreateSilhouettePolygons sees overlaps with matching
                // winding.
                if (!mshFacePgns[polygonIndex].ClockwiseOr())
                    mshFacePgns[polygonIndex].ReverseOrder();
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Deserialize base.
            base.DeserializeCompoundTypeMembers(reader);

            List<Point3DVal> list = new List<Point3DVal>();
            // Base members are read first, matching the write order. The vertex list is replaced
            // only when the reader reports a VertexList collection; otherwise the current vertices
            // stay.
            if (reader.ReadGenericRoundTrippableTypeCollection<Point3DVal>("VertexList", list))
            {
                _vertexList.Clear();
                _vertexList.AddRange(list);
            }
            // The face list is always replaced by a new FaceList, which is handed to the reader
            // under the FaceList name.
            _faceList = new FaceList();
            reader.ReadSerializableInstance("FaceList", _faceList);
        }
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Writes base members, then VertexList, then FaceList, the order
            // DeserializeCompoundTypeMembers reads them in.
            writer.WriteGenericRoundTrippableTypeCollection<Point3DVal>("VertexList", _vertexList);
            writer.WriteSerializableInstance("FaceList", _faceList, false);
        }

        /// <summary>
        /// Face index lists that write and read themselves as repeated Face entries, each holding a
        /// Vertices collection of ints; only the compound members carry data.
        /// </summary>
        protected class FaceList : List<IList<int>>, IFenleLioSerializable
        {
            public FaceList() { }
            public FaceList(IEnumerable<IList<int>> facelist) : base(facelist) { }

            public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
            }
            public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
            {
                bool hasMore;
                // Reads faces until the reader reports no further Face collection; the list from
                // that last, failed read is discarded.
                do
                {
                    IList<int> facet = new List<int>();
                    hasMore = reader.ReadGenericSimpleTypeCollection<int>("Face", "Vertices", facet);
                    if (hasMore)
                        Add(facet);
                } while (hasMore);
            }
            public void PreDeserialize()
            {
                // Clearing first keeps faces read from the stream from being appended to any
                // already in the list.
                Clear();
            }
            public void PostDeserialize()
            {
            }

            public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
            }
            public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
            {
                foreach (IList<int> facet in this)
                    writer.WriteGenericSimpleTypeCollection<int>("Face", "Vertices", facet);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Utilities;

namespace FenleLio.Geometry
{
  /// <summary>
  /// TriMesh is a triangular mesh, utilizing a halfedge graph.
  /// </summary>
  public class TriMesh
  {
    /// <summary>
    /// Default constructor.  Creates an empty mesh.
    /// </summary>
    public TriMesh()
    {
      // Vertex, edge and face slots are referred to by index, and -1 marks an absent link, so
      // entries are replaced in place rather than removed until the lists are packed.
      _vertexList = new List<TriMeshVertex>();
      _edgeList = new List<TriMeshEdge>();
      _faceList = new List<TriMeshFace>();
      _oppositeEdgeHash = new Dictionary<Tuple<int, int>, int>();
    }

    /// <summary>
    /// Copy Constructor. Performs a shallow copy of the internal tables.
    /// </summary>
    /// <param name="other"></param>
    public TriMesh(TriMesh other)
    {
      // The records are structs, so copying the lists gives the new mesh its own entries, and
      // RemoveVertex on the copy leaves this mesh untouched.
      _vertexList = new List<TriMeshVertex>(other._vertexList);
      _edgeList = new List<TriMeshEdge>(other._edgeList);
      _faceList = new List<TriMeshFace>(other._faceList);
      // The edge hash is copied too, so faces added later to the copy still pair up with the edges
      // it inherited.
      _oppositeEdgeHash = new Dictionary<Tuple<int, int>, int>(other._oppositeEdgeHash);
    }

    /// <summary>
    /// Create a TriMesh from an arbitrary IMesh
    /// </summary>
    /// <param name="source">The mesh from which to generate.</param>
    public TriMesh(IMesh source)
    {
      //Ensure enough enough space for the 3 entries per face.  If there's no excess, the dictionary
      // can be managed efficiently.
      _vertexList = new List<TriMeshVertex>(source.VertexCount);
      // Room for six halfedges per source face, which covers a polygon of up to four vertices
      // split into two triangles.
      _edgeList = new List<TriMeshEdge>(6 * source.FaceListCount);
      _faceList = new List<TriMeshFace>(source.FaceListCount);
      _oppositeEdgeHash = new Dictionary<Tuple<int, int>, int>(source.FaceListCount * 3);

      // Vertices are added in source order, so the source face indices refer directly to the new
      // vertex indices.
      foreach (var vertex in source.Vertices)
      {
        AddVertex(vertex);
      }
      foreach (var faceList in source.FaceLists)
      {
        List<int> faceSequence = new List<int>(3);
        //Faces with more than 3 vertices are covered by one or more triangles
        // spanning the same ground.
        if (faceList.Count < 3)
        {
          // Fewer than three indices cannot make a triangle, so the whole build stops instead of
          // skipping the face.
          throw new ArgumentException("Face sequence was degenerate, i.e. it contained less than 3 vertex indices.");
        }
        else if (3 == faceList.Count)
        {
          faceSequence = new List<int>(faceList);
          AddFace(faceSequence);
        }
        else //Face is > 3 vertices, so it needs to be split into triangles
        {
          // A polygon is split as a fan from its first vertex: {0,1,2,3,4} becomes {0,1,2},
          // {0,2,3} and {0,3,4}.
          int[] faceTriangle = new int[] { faceList[0], faceList[1], faceList[2] };
          AddFace(faceTriangle);

          for (int i = 3; i < faceList.Count; ++i)
          {
            // The same array is reused for each triangle; AddFace reads its entries at once and
            // keeps no reference to it.
            faceTriangle[1] = faceTriangle[2];
            faceTriangle[2] = faceList[i];
            AddFace(faceTriangle);
          }
        }
      }
    }

    #region Properties and index-based getter methods

    /// <summary>
    /// Gets the number of halfedges in the mesh.  Each triangle contributes three halfedges;
    /// shared edges are stored in opposing pairs.
    /// </summary>
    /// <value>The halfedge count - three for each triangle entered.</value>
    public int EdgeCount
    {
      get
      {
        return _edgeList.Count;
      }
    }

    /// <summary>
    /// Gets the edge at the provided index.
    /// </summary>
    /// <param name="index">The index of the edge to retrieve.</param>
    /// <returns>TriMeshEdge.  Exception is thrown if the index is out of range.  -1 is a
    /// sentinel value that returns an empty TriMeshEdge device.</returns>
    public TriMeshEdge GetEdge(int index)
    {
      // Only the upper bound throws; any negative index, not only -1, returns the empty edge, so
      // walks that reach an unpaired link keep going.
      if (index >= _edgeList.Count)
        throw new IndexOutOfRangeException();
      if (index < 0)
        return TriMeshEdge.Empty;
      return _edgeList[index];
    }

    /// <summary>
    /// Gets the number of triangular faces in the TriMesh.
    /// </summary>
    /// <value>The face count - a count of all triangular faces in the mesh.</value>
    public int FaceCount
    {
      get
      {
        return _faceList.Count;
      }
    }

    /// <summary>
    /// Gets the face at the provided index.
    /// </summary>
    /// <param name="index">The face enumeration to return.</param>
    /// <returns>TriMeshFace.  Exception is thrown if the index is out of range.</returns>
    public TriMeshFace GetFace(int index)
    {
      // Faces have no sentinel, unlike GetEdge, so a negative index throws.
      if (index < 0 || index >= _faceList.Count)
        throw new IndexOutOfRangeException();
      return _faceList[index];
    }

    /// <summary>
    /// Gets the number of vertices in the TriMesh.
    /// </summary>
    /// <value>The vertex count - a count of all vertices in the mesh.</value>
    public int VertexCount
    {
      get
      {
        return _vertexList.Count;
      }
    }

    /// <summary>
    /// Gets the vertex at the given index.
    /// </summary>
    /// <param name="index">The vertex index to retrieve.</param>
    /// <returns>TriMeshVertex.  Exception is thrown if the index is out of range.</returns>
    public TriMeshVertex GetVertex(int index)
    {
      if (index < 0 || index >= _vertexList.Count)
        throw new IndexOutOfRangeException();
      return _vertexList[index];
    }

    /// <summary>
    /// Computes the Euler number of the TriMesh halfedge graph.
    /// </summary>
    /// <value>The Euler number of a mesh.</value>
    public int EulerNumber
    {
      get
      {
        // A paired halfedge counts as half an edge and an unpaired one as a whole edge, so each
        // geometric edge is counted once; a closed tetrahedron gives 4 - 6 + 4 = 2.
        double edgeCount = 0;
        for (int iEdge = 0; iEdge < EdgeCount; ++iEdge)
          edgeCount += (_edgeList[iEdge].OppositeEdge == -1 ? 1 : 0.5);
        // The cast truncates, which only matters if a paired halfedge's partner has been lost.
        return VertexCount - (int)edgeCount + FaceCount;

      }
    }
    #endregion

    #region Graph Walker Methods

    /// <summary>
    /// Winds forward around the vertex to a boundary outgoing edge if there is one, so that a walk
    /// turning the other way from it covers the whole fan, open or closed.
    /// </summary>
    private int FanStartEdge(TriMeshVertex vertex)
    {
      int iEdge = vertex.OutgoingEdge;
      do
      {
        TriMeshEdge edge = GetEdge(iEdge);
        if (edge.IsBoundary)
          break;
        iEdge = GetEdge(edge.OppositeEdge).NextEdge;
      }
      while (iEdge != vertex.OutgoingEdge);
      return iEdge;
    }

    /// <summary>
    /// Enumerates all faces adjacent to a vertex.
    /// </summary>
    /// <param name="vertex">The vertex to enumerate adjacent faces.</param>
    /// <returns>IEnumerable of integer face indices.</returns>
    public IEnumerable<int> AdjacentFaces(TriMeshVertex vertex)
    {
      // The walk begins at one end of an open fan and turns through previous and opposite links
      // until it reaches a boundary or comes back to where it started.
      if (vertex.IsUnused)
        yield break;
      int iStart = FanStartEdge(vertex);
      int iEdge = iStart;
      do
      {
        TriMeshEdge edge = GetEdge(iEdge);
        // The result is discarded; the call only makes an out-of-range face index throw before it
        // is yielded.
        _ = GetFace(edge.Face);

        yield return edge.Face;
        iEdge = GetEdge(edge.PrevEdge).OppositeEdge;
      }
      while ((-1 != iEdge) && (iEdge != iStart));
    }

    /// <summary>
    /// Enumerates all faces adjacent to an edge.
    /// </summary>
    /// <param name="edge">The edge along which to enumerate adjacent faces</param>
    /// <returns>IEnumerable of integer face indices.</returns>
    public IEnumerable<int> AdjacentFaces(TriMeshEdge edge)
    {
      // A boundary halfedge has only its own face; any other halfedge gives its own face and the
      // face of its partner.
      yield return edge.Face;
      if (edge.IsBoundary)
        yield break;

      yield return GetEdge(edge.OppositeEdge).Face;
    }

    /// <summary>
    /// Enumerate all faces adjacent to a face (other than the face itself).
    /// </summary>
    /// <param name="face">The face around which the enumeration is created.</param>
    /// <returns>IEnumerable of integer face indices.</returns>
    public IEnumerable<int> AdjacentFaces(TriMeshFace face)
    {
      // A boundary side yields nothing, so a triangle gives up to three neighbours.
      int iEdge = face.FirstEdge;
      do
      {
        TriMeshEdge edge = GetEdge(iEdge);
        if (!edge.IsBoundary)
        {
          int iOppositeEdge = edge.OppositeEdge;
          yield return GetEdge(iOppositeEdge).Face;
        }
        iEdge = edge.NextEdge;
      }
      while (iEdge != face.FirstEdge);
    }

    /// <summary>
    /// Enumerate all vertices shared with the supplied vertex.
    /// </summary>
    /// <param name="vertex">The vertex whose neighbors must be enumerated.</param>
    /// <returns>IEnumerable of integer vertex indices.</returns>
    public IEnumerable<int> NeighborVertices(TriMeshVertex vertex)
    {
      // The walk begins at one end of an open fan, so it does not miss vertices, and stops when it
      // reaches a boundary (-1), where it also gives the last neighbour, or gets back to the edge
      // it began from.
      int iStart = FanStartEdge(vertex);
      int iEdge = iStart;
      do
      {
        TriMeshEdge edge = GetEdge(iEdge);
        yield return edge.HeadVertex;
        iEdge = GetEdge(edge.PrevEdge).OppositeEdge;
        if (-1 == iEdge)
          yield return GetEdge(edge.PrevEdge).TailVertex;
      }
      while ((-1 != iEdge) && (iEdge != iStart));
    }
    /// <summary>
    /// Walk along the edges of a supplied face.
    /// </summary>
    /// <param name="face">The face along which to walk.</param>
    /// <returns>IEnumerable of TriMeshEdge objects provided.</returns>
    public IEnumerable<TriMeshEdge> WalkEdges(TriMeshFace face)
    {
      int iEdge = face.FirstEdge;
      do
      {
        TriMeshEdge edge = GetEdge(iEdge);
        yield return edge;
        iEdge = edge.NextEdge;
      }
      while (iEdge != face.FirstEdge);
    }

    #endregion

    #region Additional Helper Methods
    /// <summary>
    /// Computes the centroid of a triangle face.
    /// </summary>
    /// <param name="face">The face to compute.</param>
    /// <param name="area">The face area.</param>
    /// <param name="normal">The normal vector for the face.</param>
    /// <returns>Point3DVal, the face centroid.</returns>
    public Point3DVal GetFaceCentroid(TriMeshFace face, out double area, out Vector3DVal normal)
    {
      //The vertices of the face are collected from the head of each of its edges.
      //Being a triangle, there are exactly three of them.
      List<Point3DVal> ThreePoints = new List<Point3DVal>(3);

      // On a triangle the three halfedge heads are its three corners, each taken once.
      foreach (var edge in WalkEdges(face))
      {
        ThreePoints.Add(GetVertex(edge.HeadVertex).Position);
      }
      if (3 != ThreePoints.Count)
        throw new InvalidOperationException("Face does not have 3 edges.");

      // In this code '*' between two vectors gives a cross product; its length is twice the
      // triangle area, hence the 0.5 below.
      Vector3DVal areaVector = (ThreePoints[1] - ThreePoints[0]) * (ThreePoints[2] - ThreePoints[0]);

      area = .5 * areaVector.Length;
      // The normal follows the order of the face's halfedges, so reversing a face's winding flips
      // it.
      normal = Vector3DVal.Normalize(areaVector);
      return Point3DVal.MeanPosition(ThreePoints);
      
    }
    
    /// <summary>
    /// Get the length of a supplied edge.
    /// </summary>
    /// <param name="edge">The edge to evaluate.</param>
    /// <returns>double containing the edge length.</returns>
    public double GetEdgeLength(TriMeshEdge edge)
    {
      Point3DVal P1 = GetVertex(edge.HeadVertex).Position;
      Point3DVal P0 = GetVertex(edge.TailVertex).Position;

      return (P1 - P0).Length;
    }

    /// <summary>
    /// Find the midpoint of a supplied edge.
    /// </summary>
    /// <param name="edge">The one-dimensional edge to process.</param>
    /// <returns>Point3DVal - the position of the midpoint of the supplied edge.</returns>
    public Point3DVal GetEdgeMidpoint(TriMeshEdge edge)
    {
      // The head/tail order has no effect on the midpoint.
      Point3DVal P0 = GetVertex(edge.HeadVertex).Position;
      Point3DVal P1 = GetVertex(edge.TailVertex).Position;

      return Point3DVal.MeanPosition(new[] { P0, P1 });
    }

    /// <summary>
    /// Get the number of neighbor vertices that join at a supplied vertex.
    /// </summary>
    /// <param name="vertex">The vertex to evaluate.</param>
    /// <returns>Integer giving the number of neighboring vertices of the supplied vertex.</returns>
    public int GetValence(TriMeshVertex vertex)
    {
      // The count is the number of distinct neighbours the walk reaches, and it goes through the
      // same boundary rules as NeighborVertices.
      List<int> vertices = new List<int>(NeighborVertices(vertex));
      return vertices.Count;
    }
    #endregion

    #region Main Member Variables
    private List<TriMeshVertex> _vertexList;
    private List<TriMeshEdge> _edgeList;
    private List<TriMeshFace> _faceList;
    private Dictionary<Tuple<int, int>, int> _oppositeEdgeHash;
    #endregion

    #region Boundary Methods
    /// <summary>
    /// Walk along a boundary halfedge collecting TriMeshEdge info.
    /// </summary>
    /// <param name="startIndex">The edge index of the starting edge along
    /// with the walk will be performed.</param>
    /// <returns>An IEnumerable list of the edges in order down the boundary.</returns>
    private IEnumerable<int> WalkBoundary(int startIndex)
    {
      //Throw an exception if the supplied edge is not on the boundary. Note that indices
      // are not checked here, since that is done in the GetEdge member method.
      if (!GetEdge(startIndex).IsBoundary)
        throw new ArgumentException("Starting edge is not on a boundary");

      // Each step moves to the next halfedge of the face and, while that one is paired, crosses to
      // its partner and moves on, until it reaches the next boundary halfedge.
      int iEdge = startIndex;
      TriMeshEdge edge = GetEdge(iEdge);
      do
      {
        yield return iEdge;
        iEdge = edge.NextEdge;

        // GetEdge(edge.NextEdge) is the same halfedge that iEdge now names.
        edge = GetEdge(edge.NextEdge);
        while (!edge.IsBoundary)
        {
          edge = GetEdge(edge.OppositeEdge);
          iEdge = edge.NextEdge;
          edge = GetEdge(iEdge);
        }
      }
      while (iEdge != startIndex);

    }

    /// <summary>
    /// Get an enumeration of all boundaries.
    /// </summary>
    /// <returns>An enumeration of each connected boundary.</returns>
    public IEnumerable<IList<TriMeshEdge>> GetBoundaries()
    {
      // Every boundary halfedge is gathered once; each walk then removes the loop it covers, so
      // each separate boundary is yielded once.
      List<int> boundaryIndices = new List<int>(_edgeList.Count);
      for (int iEdge = 0; iEdge < EdgeCount; ++iEdge)
      {
        TriMeshEdge edge = GetEdge(iEdge);
        if (edge.IsBoundary)
          boundaryIndices.Add(iEdge);
      }
      while (boundaryIndices.Count > 0)
      {
        // Remove goes by value and is linear, so this costs about the square of the boundary
        // length.
        int iBase = boundaryIndices[0];
        List<TriMeshEdge> boundaryList = new List<TriMeshEdge>(boundaryIndices.Count);
        foreach (int iBoundary in WalkBoundary(iBase))
        {
          boundaryList.Add(GetEdge(iBoundary));
          // Each index yielded by the walk is removed from the pending list, so the outer loop
          // ends once every boundary halfedge has been used.
          boundaryIndices.Remove(iBoundary);
        }
        yield return boundaryList;
      }
    }
    #endregion

    #region Utility/Helper methods
    /// <summary>
    /// Directly removes a vertex, without regard for preservation of the mesh.
    /// This will not compact the meshes internal transitive tables.
    /// </summary>
    /// <param name="iVertex">The vertex index to remove.</param>
    private void RemoveVertex(int iVertex)
    {
      // The slots are emptied, not deleted, so other indices stay valid until PackInternalLists
      // runs.
      TriMeshVertex vertex = GetVertex(iVertex);
      List<int> tails = new List<int>();

      //Remove all faces adjacent to the vertex
      foreach (var iFace in AdjacentFaces(vertex).ToList())
      {
        TriMeshFace face = GetFace(iFace);
        foreach (int iEdge in new[] { face.FirstEdge, GetEdge(face.FirstEdge).NextEdge, GetEdge(face.FirstEdge).PrevEdge })
        {
          TriMeshEdge edge = GetEdge(iEdge);
          if (!edge.IsBoundary)
          {
            //The halfedge is still bounded on one side and isn't a boundary, but opposing
            //edge now is a boundary.  Set it.  Silly immutability.
            TriMeshEdge opposite = GetEdge(edge.OppositeEdge);
            // Records are immutable, so the partner is rebuilt with OppositeEdge set to -1, which
            // makes it a boundary edge of the faces that remain.
            _edgeList[edge.OppositeEdge] = new TriMeshEdge(opposite.HeadVertex, opposite.TailVertex,
              opposite.NextEdge, opposite.PrevEdge, opposite.Face, -1);
          }
          //The edge is no longer needed.
          _edgeList[iEdge] = TriMeshEdge.Empty;
          tails.Add(edge.TailVertex);
        }
        // An empty face has FirstEdge -1, and that marks it unused for packing.
        _faceList[iFace] = TriMeshFace.Empty;
      }
      // A vertex left pointing to an emptied edge takes another of its outgoing edges, or becomes
      // unused if none is left.
      foreach (int iTail in tails)
      {
        TriMeshVertex tail = _vertexList[iTail];
        if (!tail.IsUnused && _edgeList[tail.OutgoingEdge].IsUnused)
        {
          int iOut = _edgeList.FindIndex(e => !e.IsUnused && e.TailVertex == iTail);
          _vertexList[iTail] = iOut < 0 ? TriMeshVertex.Empty : TriMeshVertex.SetOutgoingEdge(tail, iOut);
        }
      }
      // The empty vertex has OutgoingEdge -1, so packing drops it.
      _vertexList[iVertex] = TriMeshVertex.Empty;
    }
    /// <summary>
    /// Packs the internal lists to remove unused facets and edges.
    /// </summary>
    private void PackInternalLists()
    {
      //Our goal here is to compress each element of the list so that
      //we don't have any empties remaining.  To do that, we'll need
      //to compute conversion from current element to new position, and
      //also a renumbering of each element in the list.

      //Create translation tables so that we can easily figure out where each 
      // item will be translated to in the new packed lists.  The key is the 
      // current single-dimensional location, and the value is the target 
      // single-dimensional location.
      List<int> VertexInts = new List<int>(_vertexList.Count);
      // Each table maps an old index to a new dense one; old slots are copied forward in ascending
      // order, so no kept entry is overwritten before it has been read.
      Dictionary<int, int> VertexTranslation = new Dictionary<int, int>(_vertexList.Count);
      List<int> FaceInts = new List<int>(_faceList.Count);
      Dictionary<int, int> FaceTranslation = new Dictionary<int, int>(_faceList.Count);
      List<int> EdgeInts = new List<int>(_edgeList.Count);
      Dictionary<int, int> EdgeTranslation = new Dictionary<int, int>(_edgeList.Count);

      //Walk the vertex list and build the conversion tables, copying the
      //usable entries to the new list as we go.
      int iVertex = 0;
      // Kept entries keep their relative order, so new index <= old index.
      for (int i = 0; i < _vertexList.Count; ++i)
      {
        if (!_vertexList[i].IsUnused)
        {
          //If the current vertex is used, then write it into the next place in
          //the new list, and create a translation.
          VertexTranslation.Add(i, iVertex++);
          VertexInts.Add(i);
        }
      }

      //Same for the faces.
      int iFace = 0;
      for (int i = 0; i < _faceList.Count; ++i)
      {
        TriMeshFace face = _faceList[i];
        if (!face.IsUnused)
        {
          FaceTranslation.Add(i, iFace++);
          FaceInts.Add(i);
        }
      }

      //Same for the edges.
      int iEdge = 0;
      for (int i = 0; i < _edgeList.Count; ++i)
      {
        TriMeshEdge edge = _edgeList[i];
        if (!edge.IsUnused)
        {
          EdgeTranslation.Add(i, iEdge++);
          EdgeInts.Add(i);
        }
      }

      //We can now compute a packed set of vertex data
      for (int i = 0; i < VertexInts.Count; ++i)
      {
        TriMeshVertex vertexOld = _vertexList[VertexInts[i]];
        // The lookup throws KeyNotFoundException if a kept vertex still points to an edge that was
        // emptied.
        _vertexList[i] = new TriMeshVertex(vertexOld.Position, EdgeTranslation[vertexOld.OutgoingEdge]);
      }
      //Remove all entries after the new list end.
      _vertexList.RemoveRange(VertexInts.Count, _vertexList.Count - VertexInts.Count);

      //...then a packed set of face data.
      for (int i = 0; i < FaceInts.Count; ++i)
      {
        TriMeshFace face = _faceList[FaceInts[i]];
        _faceList[i] = new TriMeshFace(EdgeTranslation[face.FirstEdge]);
      }
      _faceList.RemoveRange(FaceInts.Count, _faceList.Count - FaceInts.Count);

      //Finally, a packed, renumbered edge list.
      for (int i = 0; i < EdgeInts.Count; ++i)
      {
        TriMeshEdge edge = _edgeList[EdgeInts[i]];
        // Every link is renumbered; an opposite of -1 stays -1, because boundary edges are not in
        // the table.
        _edgeList[i] = new TriMeshEdge(VertexTranslation[edge.HeadVertex], VertexTranslation[edge.TailVertex],
          EdgeTranslation[edge.NextEdge], EdgeTranslation[edge.PrevEdge], FaceTranslation[edge.Face],
          (edge.IsBoundary ? -1 : EdgeTranslation[edge.OppositeEdge]));
      }
      _edgeList.RemoveRange(EdgeInts.Count, _edgeList.Count - EdgeInts.Count);
    }

    #endregion

    #region Creation-related Methods
    /// <summary>
    /// Create a new triangle mesh at the intersection of each mesh vertex
    /// with the supplied plane.
    /// </summary>
    /// <remarks>This is used to create a profile - i.e. projecting a three-
    /// dimensional solid into a particular plane within the solid.  Only
    /// vertices within the ProjectablePlane are evaluated.</remarks>
    /// <param name="projectionPlane">A ProjectablePlane to use when determining
    /// which vertices are to be kept, and which are to be eliminated.</param>
    /// <returns>A new TriMesh containing only faces at least partially contained
    /// within the bounded plane.
    /// </returns>
    public TriMesh ClipMesh(Plane projectionPlane)
    {
      // A vertex is kept only if its projection into the plane's 2D frame falls inside the bounded
      // extent.
      IExtent2d boundaries = projectionPlane.GetBoundedExtent();
      //Note - the exception is thrown in GetPlacement, because "Identity" is
      //not a valid value (it represents an UnspecifiedPlane!
      AffineMatrix3DVal planealPlacement = projectionPlane.GetPlacement().Value;
      // These are indices in this mesh, and they stay valid in the copy because removal only
      // empties slots.
      List<int> bReject = new List<int>();

      for (int iVertex = 0; iVertex < _vertexList.Count; ++iVertex)
      {
        TriMeshVertex vertex = GetVertex(iVertex);
        //Get the Mesh vertex into planeal coordinates
        Point2DVal coordinates = new Point2DVal(vertex.Position * planealPlacement);
        if (!boundaries.ContainsPoint(coordinates))
          bReject.Add(iVertex);
      }

      //Make a copy, then remove each of the identified vertices from the new copy.
      TriMesh clippedMesh = new TriMesh(this);
      for (int i = 0; i < bReject.Count; ++i)
        clippedMesh.RemoveVertex(bReject[i]);
      // Packing has to run after all removals, because it renumbers the indices that bReject
      // holds.
      clippedMesh.PackInternalLists();
      return clippedMesh;
    }

    /// <summary>
    /// Add a vertex to the triangular mesh.
    /// </summary>
    /// <param name="point">The 3D point to add.</param>
    /// <returns>The index of the inserted vertex.</returns>
    public int AddVertex(Point3DVal point)
    {
      // A new vertex starts with OutgoingEdge -1, so it counts as unused until a face uses it.
      _vertexList.Add(new TriMeshVertex(point));
      return _vertexList.Count - 1;
    }

    /// <summary>
    /// Add a triangle face into the list.
    /// </summary>
    /// <param name="faceSequence">The sequence of vertices that compose the face.</param>
    /// <returns>The index of the inserted face.</returns>
    public int AddFace(IList<int> faceSequence)
    {
      if (null == faceSequence)
      {
        // NullReferenceException is thrown deliberately here, rather than ArgumentNullException.
        throw new NullReferenceException("faceSequence was null");
      }

      if (faceSequence.Count != 3)
      {
        throw new ArgumentException("Only triangular faces may be added", nameof(faceSequence));
      }
      /* Inserting a face introduces another entry into the face table.
       * The  number of the new face index will be equal to the size of the table,
       * so the size is an ideal candidate for the insertion index.*/
      int newFaceIndex = _faceList.Count;
      // The face's three halfedges will sit at firstEdgeOfNewFace + 0, 1 and 2, so next and
      // previous can be given as offsets before they exist.
      int firstEdgeOfNewFace = _edgeList.Count;
      _faceList.Add(new TriMeshFace(firstEdgeOfNewFace));
      //The number of triangle faces is not a good predictor of the number of halfedges
      //in the mesh, because halfedges are shared between adjacent triangle faces.

      for (int i = 0; i < faceSequence.Count; ++i)
      {
        //For each step, we want to create a new halfedge that proceeds counter-clockwise
        //around the face

        //These next two assignments are equivalent to using the modulo operator (e.g. %) except that they
        //avoid the performance penalty of the division operation.
        int iNext = (i + 1);
        if (iNext >= faceSequence.Count)
          iNext -= faceSequence.Count;
        int iNext2 = (i + 2);
        if (iNext2 >= faceSequence.Count)
          iNext2 -= faceSequence.Count;
        // The edge that runs from i to i+1 in this face is stored under that ordered pair.
        Tuple<int, int> currentEdgeKey = new Tuple<int, int>(faceSequence[i], faceSequence[iNext]);

        //Create a halfedge from the "upper right" corner of the foce to the "upper left" corner.
        _edgeList.Add(new TriMeshEdge(faceSequence[iNext], faceSequence[i],
          firstEdgeOfNewFace + iNext, firstEdgeOfNewFace + iNext2, newFaceIndex, -1));
        int edgeIndex = _edgeList.Count - 1;//make our life easier...

        //The tail vertex needs an outgoing edge pointed to the newly created one.  This will only
        //overwrite the existing entry if the current vertex is unused (e.g. empty on creation)
        if (_vertexList[faceSequence[i]].IsUnused)
        {
          TriMeshVertex pVertex = _vertexList[faceSequence[i]];
          _vertexList[faceSequence[i]] = TriMeshVertex.SetOutgoingEdge(pVertex, edgeIndex);
        }

        //If this is the second pass of the ring, then the edge will already be entered
        //in the opposite edge hash.  If not, then we need to add it so the next edge's
        //count will find it.
        if (_oppositeEdgeHash.ContainsKey(currentEdgeKey))
        {
          //Now we can connect the opposite edge to the one already created here.
          int oppositeEdge = _oppositeEdgeHash[currentEdgeKey];

          TriMeshEdge pNewEdge = _edgeList[edgeIndex];
          _edgeList[edgeIndex] = TriMeshEdge.SetOppositeEdge(pNewEdge, oppositeEdge);
          TriMeshEdge pOppositeEdge = _edgeList[_oppositeEdgeHash[currentEdgeKey]];
          _edgeList[oppositeEdge] = TriMeshEdge.SetOppositeEdge(pOppositeEdge, edgeIndex);
        }
        else
        {
          // The pair is stored reversed, which is the key the neighbouring face will look up. If
          // two faces run the same edge the same way, Add throws a duplicate-key
          // ArgumentException.
          currentEdgeKey = new Tuple<int, int>(currentEdgeKey.Item2, currentEdgeKey.Item1);
          _oppositeEdgeHash.Add(currentEdgeKey, edgeIndex);
        }
      }

      return _faceList.Count - 1;
    }
    #endregion

    #region Subdivision
    /// <summary>
    /// Find the next edge description along the boundary in the counter-clockwise direction from the supplied edge.
    /// </summary>
    /// <param name="edge">The edge to analyze.</param>
    /// <returns>TriMeshEdge - a description of the next edge along the boundary.</returns>
    /// <remarks>This is only to be called if the provided edge is a boundary edge - another exception is thrown otherwise.</remarks>
    private TriMeshEdge GetNextBoundaryEdge(TriMeshEdge edge)
    {
      if (!edge.IsBoundary)
        throw new ArgumentException("Specified edge must be on a mesh boundary");

      // This walks around the head vertex through partners until it meets a boundary halfedge, the
      // next part of the same boundary.
      TriMeshEdge next = GetEdge(edge.NextEdge);

      while (!next.IsBoundary)
      {
        int iNext = GetEdge(next.OppositeEdge).NextEdge;
        next = GetEdge(iNext);
      }
      return next;
    }
    /// <summary>
    /// Same as GetNextBoundaryEdge, but follows the clockwise direction.
    /// </summary>
    /// <param name="edge">The edge to analyze.</param>
    /// <returns>TriMeshEdge - a description of the next edge along the boundary.</returns>
    /// <remarks>This is only to be called if the provided edge is a boundary edge - another exception is thrown otherwise.</remarks>
    private TriMeshEdge GetPreviousBoundaryEdge(TriMeshEdge edge)
    {
      if (!edge.IsBoundary)
        throw new ArgumentException("Specified edge must be on a mesh boundary");

      // The mirror of GetNextBoundaryEdge: it walks backward around the tail vertex.
      TriMeshEdge previous = GetEdge(edge.PrevEdge);
      while (!previous.IsBoundary)
      {
        int iPrevious = GetEdge(previous.OppositeEdge).PrevEdge;
        previous = GetEdge(iPrevious);
      }
      return previous;
    }
    /// <summary>
    /// Create a new midpoint based upon the Modified Butter Fly algorithm.
    /// </summary>
    /// <param name="edge">The edge to connect.</param>
    /// <returns>Point3DVal - the position of the new midpoint.</returns>
    /// <remarks>Different rules are used depending on whether the edge lies along a mesh boundary,
    /// and also whether there are sufficient adjacent neighbors along the tail and head vertices.</remarks>
    private Point3DVal ModifiedButterFlyPoint(TriMeshEdge edge)
    {
      //This is a weighted sum.  When all vertices are considered, the sum of the scale factors
      //should add up to 1.0 if they are to remain coplanar within the original vertices.
      //Refer to this page for the basics of the algorithm:
      //      http://www.multires.caltech.edu/pubs/ButterflySIG.pdf
      double fMboundaryScale = 1.0 / 16.0;
      double fMnear0Scale = 9.0 / 16.0;
      double fMwideScale = 1.0 / 2.0;
      double fMfarScale = 1.0 / 8.0;

      TriMeshVertex pHead = GetVertex(edge.HeadVertex);
      TriMeshVertex pTail = GetVertex(edge.TailVertex);
      int iTailValence = GetValence(GetVertex(edge.TailVertex));
      int iHeadValence = GetValence(GetVertex(edge.HeadVertex));
      TriMeshEdge pNext = GetEdge(edge.NextEdge);
      // For a boundary edge OppositeEdge is -1, and GetEdge returns the empty edge, which the
      // boundary branch never reads.
      TriMeshEdge pOpposite = GetEdge(edge.OppositeEdge);
      TriMeshEdge pPrevious = GetEdge(edge.PrevEdge);

      //Create the weighted sum vertex we need...
      List<PersistableTuple<Point3DVal, double>> Points = new List<PersistableTuple<Point3DVal, double>>(8);

      if (edge.IsBoundary)
      {
        //Boundary edges use the neighboring boundary vertices only.
        Points.Add(new PersistableTuple<Point3DVal, double>(pTail.Position, fMnear0Scale));
        Points.Add(new PersistableTuple<Point3DVal, double>(pHead.Position, fMnear0Scale));

        TriMeshEdge next = GetNextBoundaryEdge(edge);
        // The outer points are the far end of the next boundary edge and the start of the previous
        // one.
        Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(next.HeadVertex).Position, -fMboundaryScale));
        TriMeshEdge before = GetPreviousBoundaryEdge(edge);
        Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(before.TailVertex).Position, -fMboundaryScale));

        return Point3DVal.WeightedSum(Points);
      }
      //Use the special positions if all valences are 5 or 6, otherwise revert to the standard points
      else
      {
        // The eight-point stencil is used only when both ends have valence 5 or 6 and both
        // triangles have paired sides; otherwise it falls back to the plain midpoint.
        if (iHeadValence > 4 && iTailValence > 4 && iHeadValence < 7 && iTailValence < 7
          && !pNext.IsBoundary && !pPrevious.IsBoundary
          && !GetEdge(pOpposite.NextEdge).IsBoundary && !GetEdge(pOpposite.PrevEdge).IsBoundary)
        {
          Points.Add(new PersistableTuple<Point3DVal, double>(pTail.Position, fMwideScale));
          Points.Add(new PersistableTuple<Point3DVal, double>(pHead.Position, fMwideScale));

          // The two far points are the third corners of the two triangles that share the edge; the
          // four points given -1/16 are the outer corners of the triangles that border those two.
          TriMeshEdge pOpNext = GetEdge(pNext.OppositeEdge);
          TriMeshEdge pOpOp = GetEdge(pOpposite.NextEdge);
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pNext.HeadVertex).Position, fMfarScale));
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pOpOp.HeadVertex).Position, fMfarScale));

          TriMeshEdge pOpPrev = GetEdge(pPrevious.OppositeEdge);
          TriMeshEdge pWingTip1 = GetEdge(pOpPrev.PrevEdge);
          TriMeshEdge pOpNextOpNext = GetEdge(pOpNext.NextEdge);
          TriMeshEdge pOpOpOpposite = GetEdge(pOpOp.OppositeEdge);
          TriMeshEdge pOpOpOpNext = GetEdge(pOpOpOpposite.NextEdge);
          // pOpPrev is reused here for the opposite face's side, giving the second wing tip.
          pOpPrev = GetEdge(pOpposite.PrevEdge);
          pOpPrev = GetEdge(pOpPrev.OppositeEdge);
          TriMeshEdge pWingTip2 = GetEdge(pOpPrev.PrevEdge);
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pWingTip1.TailVertex).Position, -fMboundaryScale));
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pOpNextOpNext.HeadVertex).Position, -fMboundaryScale));
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pOpOpOpNext.HeadVertex).Position, -fMboundaryScale));
          Points.Add(new PersistableTuple<Point3DVal, double>(GetVertex(pWingTip2.TailVertex).Position, -fMboundaryScale));

          return Point3DVal.WeightedSum(Points);
        }
        //Special positions not possible, so use the old method for Edge Points (by adding the average of the
        //two tail and head vertices).
        else
        {
          Points.Add(new PersistableTuple<Point3DVal, double>(pTail.Position, .5));
          Points.Add(new PersistableTuple<Point3DVal, double>(pHead.Position, .5));

          return Point3DVal.WeightedSum(Points);
        }
      }
    }

    /// <summary>
    /// Create a subdivided version of the current TriMesh.
    /// </summary>
    /// <returns>A new TriMesh object subdivided one iteraction from the current TriMesh.</returns>
    public TriMesh SubDivide()
    {
      //Create a new TriMesh object to receive the subdivisions.
      TriMesh newMesh = new TriMesh();

      //Copy over all vertices, otherwise we'll end up with a ring of vertices that don't exist in the mesh!
      foreach (var vertex in _vertexList)
      {
        // Old vertices keep their indices in the new mesh, so baseFaceVertices can be used there
        // unchanged.
        newMesh.AddVertex(vertex.Position);
      }

      //Walk over every triplane, creating a new vertex (or finding it by hash in the cache if it has already been
      //created) in the middle of each halfedge.
      Dictionary<Tuple<int, int>, int> vertexCache = new Dictionary<Tuple<int, int>, int>();
      int[] newVertices = new int[] { -1, -1, -1 };
      int[] newFaceInts = new int[] { -1, -1, -1 };
      int[] baseFaceVertices = new int[] { -1, -1, -1 };

      foreach (TriMeshFace face in _faceList)
      {
        int iEdge = face.FirstEdge;
        int i = 0;
        do
        {
          TriMeshEdge edge = GetEdge(iEdge);
          // The key is (tail, head), and each new point is stored under (head, tail), which is the
          // key the partner halfedge in the neighbouring face will look up.
          Tuple<int, int> edgeKey = new Tuple<int, int>(edge.TailVertex, edge.HeadVertex);

          //Since all vertices will be visited, we will need to make a list of the
          //three base vertices that form the overall triangle face - this is a list
          //of three snips from which the "ride-along" new faces are made.
          baseFaceVertices[i] = edge.TailVertex;

          int newVertex = -1;
          if (vertexCache.ContainsKey(edgeKey))
          {
            newVertex = vertexCache[edgeKey];
          }
          else
          {
            //Compute then add the new vertex.  Note that because we're walking each halfedge in
            //both directions, the vertex is cached under the reverse key for the opposite halfedge.
            Point3DVal newPoint = ModifiedButterFlyPoint(edge);
            newVertex = newMesh.AddVertex(newPoint);
            // Nothing is stored under edgeKey itself, so each midpoint is found at most once
            // through its partner, and the entry serves that one lookup.
            vertexCache.Add(new Tuple<int, int>(edgeKey.Item2, edgeKey.Item1), newVertex);
          }
          //The ordering here is important - we want each new vertex to correspond to
          //the "Exterior" vertex of the new face - that is, the vertex that is NOT
          //in the center (internal) triangle.
          newVertices[i++] = newVertex;

          iEdge = edge.NextEdge;
        }
        while (iEdge != face.FirstEdge);
        // The inner triangle keeps the winding of the original face.
        newMesh.AddFace(newVertices);

        //add the three snip triangles that make up the rest of the subdivision of the current face...
        for (int j = 0; j < 3; ++j)
        {
          // Corner j is the tail of edge j; its midpoint and the midpoint of the edge before it
          // make the corner triangle, again with the same winding.
          newFaceInts[0] = baseFaceVertices[j];
          newFaceInts[1] = newVertices[j];
          newFaceInts[2] = newVertices[(j + 2) % 3];
          newMesh.AddFace(newFaceInts);
        }
      }
      return newMesh;
    }
    #endregion
  }//class TriMesh
}//end namespace FenleLio.Geometry

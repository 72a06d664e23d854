using System;

namespace FenleLio.Geometry
{
  /// <summary>
  /// Provides a simple triangle record for use in a TriMesh.
  /// </summary>
  public struct TriMeshFace
  {
    private int _firstEdge;
    private double _area;
    private Point3DVal _centroid;
    private Vector3DVal _normal;

    /// <summary>
    /// Represents a default, empty triangulated face.
    /// </summary>
    internal static TriMeshFace Empty => new TriMeshFace(-1);

    /// <summary>
    /// Set per-face properties of a given TriMeshFace object.
    /// </summary>
    /// <param name="face">The base face on which to create a merged face.</param>
    /// <param name="area">The area encompassed by the face.</param>
    /// <param name="centroid">The centroid point of the triangularized face.</param>
    /// <param name="normal">The normal position of the face as calculated by the vertices.</param>
    /// <returns>A new TriMeshFace with the supplied properties.</returns>
    internal static TriMeshFace SetProperties(TriMeshFace face, double area, Point3DVal centroid, Vector3DVal normal)
    {
      return new TriMeshFace(face.FirstEdge, area, centroid.X, centroid.Y, centroid.Z, normal.X, normal.Y, normal.Z);
    }

    /// <summary>
    /// Directly clears the computed properties of a TriMeshFace.
    /// </summary>
    /// <param name="face">The face to modify.</param>
    /// <returns>A new TriMeshFace with the computed properties cleared.</returns>
    internal static TriMeshFace UnSetProperties(TriMeshFace face)
    {
      return new TriMeshFace(face.FirstEdge);
    }

    /// <summary>
    /// Explicit constructor.
    /// </summary>
    /// <param name="firstEdge">The index of the first edge of the triangulated face.</param>
    /// <param name="area">The area encompassed by the face.</param>
    /// <param name="px">The X position of the computed centroid.</param>
    /// <param name="py">The Y position of the computed centroid.</param>
    /// <param name="pz">The Z position of the computed centroid.</param>
    /// <param name="nx">The X extent of the normal.</param>
    /// <param name="ny">The Y extent of the normal.</param>
    /// <param name="nz">The Z extent of the normal.</param>
    internal TriMeshFace(int firstEdge = -1, double area = 0.0, double px = 0.0, double py = 0.0, double pz = 0.0, double nx = 0.0, double ny = 0.0, double nz = 0.0)
    {
      _firstEdge = firstEdge;
      _area = area;
      _centroid = new Point3DVal(px, py, pz);
      // When the normal is given as all zeros, HasComputedProperties stays false.
      _normal = Vector3DVal.Normalize(nx, ny, nz);
    }

    /// <summary>
    /// Gets the index of the face's first edge (these are stored in clockwise order).
    /// </summary>
    /// <value>First edge - an integer index into the parent mesh's edge table.  A value of
    /// -1 indicates an unused edge.</value>
    public int FirstEdge
    {
      get
      {
        return _firstEdge;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the face is unused, and should be ignored by
    /// the TriMesh.
    /// </summary>
    /// <value><c>true</c> if this instance is unused; otherwise, <c>false</c>.</value>
    public bool IsUnused
    {
      // Only the sign of FirstEdge decides whether a face is in use.
      get { return _firstEdge < 0; }
    }

    /// <summary>
    /// Determines whether properties have been computed for the face.
    /// </summary>
    public bool HasComputedProperties
    {
      // Exactly zero means unset; any computed normal, once normalised, has length 1.
      get { return (0.0 != _normal.LengthSquared); }
    }
  }//end struct TriMeshFace

  /// <summary>
  /// Simple record to store a vertex of a triangular mesh.
  /// </summary>
  public struct TriMeshVertex
  {
    private Point3DVal _point;
    private int _outgoingEdge;

    /// <summary>
    /// Represents an empty, default value TriMeshVertex.
    /// </summary>
    internal static TriMeshVertex Empty => new TriMeshVertex(new Point3DVal());

    /// <summary>
    /// Fills in the outgoing edge to the supplied vertex.
    /// </summary>
    /// <param name="original">The vertex to modify.</param>
    /// <param name="outgoingEdge">The index of a valid outgoing edge.</param>
    /// <returns>A new TriMeshVertex object.</returns>
    internal static TriMeshVertex SetOutgoingEdge(TriMeshVertex original, int outgoingEdge)
    {
      return new TriMeshVertex(original.Position, outgoingEdge);
    }

    /// <summary>
    /// Unsets the Outgoing edge for a supplied vertex.
    /// </summary>
    /// <param name="original">The vertex to modify.</param>
    /// <returns>A new TriMeshVertex record with the OutgoingEdge cleared to -1.</returns>
    internal static TriMeshVertex UnsetOutgoingEdge(TriMeshVertex original)
    {
      // Clearing the outgoing edge also marks the vertex unused, because IsUnused depends only on
      // that index.
      return new TriMeshVertex(original.Position, -1);
    }

    /// <summary>
    /// Explicit constructor.
    /// </summary>
    /// <param name="x">The X position of the new vertex.</param>
    /// <param name="y">The Y position of the new vertex.</param>
    /// <param name="z">The Z position of the new vertex.</param>
    /// <param name="outgoingEdge">The integer index of an edge on which this vertex is the
    /// outer extent of the face.</param>
    internal TriMeshVertex(double x, double y, double z, int outgoingEdge = -1)
      : this(new Point3DVal(x, y, z), outgoingEdge)
    { }

    /// <summary>
    /// Explicit constructor.
    /// </summary>
    /// <param name="point">The three-dimensional point of the new vertex.</param>
    /// <param name="outgoingEdge">The integer index of an edge on which this vertex is the
    /// outer extent of the face.</param>
    internal TriMeshVertex(Point3DVal point, int outgoingEdge = -1)
    {
      _point = point;
      _outgoingEdge = outgoingEdge;
    }

    /// <summary>
    /// Gets the vertex position in three-dimensional space.
    /// </summary>
    /// <value>Point3DVal.  The origin of the vertex.</value>
    public Point3DVal Position
    {
      get
      {
        return _point;
      }
    }

    /// <summary>
    /// Gets outgoing edge.  an integer index of an edge on which this vertex is the outer extent
    /// of the face.
    /// </summary>
    /// <value>Int32.  An index of a connected triangle facet.  -1 means this vertex is unused.</value>
    public int OutgoingEdge
    {
      get
      {
        return _outgoingEdge;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this vertex is in use or not.
    /// </summary>
    /// <value><c>true</c> if this instance is unused; otherwise, <c>false</c>.</value>
    public bool IsUnused
    {
      // A vertex that no face has used yet is unused as well, so packing can drop lone vertices.
      get { return _outgoingEdge < 0; }
    }
  }//end struct TriMeshVertex
}//end namespace FenleLio.Geometry

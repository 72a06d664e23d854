using System;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Geometry
{
	using Math = System.Math;
	/// <summary>
	/// Describes an edge in a mesh
	/// </summary>
	/// <remarks>FaceEdge stores the edge in canonical order, with the low vertex index first.
	/// The "Face" vertex is the vertex opposite the "low" vertex.   Use GetOrderedVertices to
	/// determine the vertices in the correct order with respect to a given vertex.</remarks>
	public struct MeshEdge
	{
		private int _vertex1;
		private int _vertex2;
		private int _face;
		private int _otherFace;
		private int _auxVertex;

		/// <summary>
		/// Holds true if the vertex ordering of the edge in
		/// faceList is not the same as the canonical order.
		/// </summary>
		private bool _reverseOrder;

		public MeshEdge(int vertex1, int vertex2, int face,
			int otherFace = -1, int auxVertex = -1)
		{
			// A zero-length edge would make the low and high vertex equal and break the ordering.
			if(vertex1 == vertex2)
			{
				throw new ArgumentException("Vertices must be distinct");
			}

			_vertex1 = Math.Min(vertex1, vertex2);
			_vertex2 = Math.Max(vertex1, vertex2);
			_face = face;
			_otherFace = otherFace;
			// The flag records whether the caller's direction was high-to-low, so the face's
			// original winding can be restored later.
			if(vertex1 != _vertex1)
			{
				_reverseOrder = true;
			}
			else { _reverseOrder = false; }
			_auxVertex = auxVertex;
		}

		public int LowVertex
		{
			get { return _vertex1; }
		}

		public int HighVertex
		{
			get { return _vertex2; }
		}

		public int Face
		{
			get { return _face; }
		}

		public int OtherFace
		{
			get { return _otherFace; }
		}

		public bool HasOtherFace
		{
			get { return _otherFace != -1; }
		}

		public int AuxVertex
		{
			get {  return _auxVertex; }
		}

		public bool ReverseOrder
		{
			get { return _reverseOrder; }
		}

		/// <summary>
		/// Expands out the vertices so that the returned indexes are identical to
		/// the vertex order in the given face (if the file has consistent vertex ordering).
		/// If an extraneous face is passed, it will throw an exception.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="firstIndex"></param>
		/// <param name="secondIndex"></param>
		public void GetOrderedVertices(int context, out int firstIndex, out int secondIndex)
		{
			// Face is tested first, so when Face equals OtherFace the first branch always wins.
			if(context == Face)
			{
				if(ReverseOrder)
				{
					firstIndex = HighVertex;
					secondIndex = LowVertex;
				}
				else
				{
					firstIndex = LowVertex;
					secondIndex = HighVertex;
				}
			}
			else if((context == OtherFace) && (OtherFace != -1))
			{
				if(ReverseOrder)
				{
					firstIndex = LowVertex;
					secondIndex = HighVertex;
				}
				else
				{
					firstIndex = HighVertex;
					secondIndex = LowVertex;
				}
			}
			else
			{
				throw new ArgumentException("Parameter must be one of the faces associated with this edge", "context");
			}
		}

		#region Static Methods

		public static int EdgeComparison(MeshEdge edge1, MeshEdge edge2)
		{
			if(edge1.LowVertex < edge2.LowVertex)
			{
				return -1;
			}
			else if(edge1.LowVertex > edge2.LowVertex)
			{
				return 1;
			}
			// Always true here, since both strict comparisons were already handled. The final
			// return is unreachable.
			if(edge1.LowVertex == edge2.LowVertex)
			{
				if(edge1.HighVertex < edge2.HighVertex)
				{
					return -1;
				}
				else if(edge1.HighVertex > edge2.HighVertex)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			// This shouldn't happen, but if it does ...!
			return 0;
		}

		/// <summary>
		/// Takes two similar edges, which by definition are shared by the same two vertices
		/// and merges them into one edge, which references a third vertex or not as is the case.
		/// </summary>
		/// <remarks>
		/// An exception will occur if an edge with already two faces is added, as this obviously
		/// indicates a problem mesh (self-intersecting).
		/// </remarks>
		public static MeshEdge ConsolidateEdges(MeshEdge edge1, MeshEdge edge2)
		{
			if((edge1.LowVertex != edge2.LowVertex) || (edge1.HighVertex != edge2.HighVertex))
			{
				throw new ArgumentException("OtherEdge does not reference the same vertices.");
			}

			// An edge may be shared by at most two faces. A third face means non-manifold input.
			if(edge1.HasOtherFace || edge2.HasOtherFace)
			{
				throw new ArgumentException("Attempt to assign 3rd face use to AnalysisEdge (eg. self-intersecting mesh)");
			}

			// The vertex pair is passed in edge1's original order so its reverse flag is kept,
			// along with edge1's aux vertex.
			return new MeshEdge(edge1.ReverseOrder ? edge1.HighVertex : edge1.LowVertex,
				edge1.ReverseOrder ? edge1.LowVertex : edge1.HighVertex,
				edge1.Face, edge2.Face, edge1.AuxVertex);
		}

		#endregion
	}

	/// <summary>
	/// Describes a face in a mesh
	/// </summary>
	public class MeshFace
	{
		#region Constructors

		public MeshFace()
		{
			_vertexList = new List<int>();
			_edgeList = new List<int>();
			_area = 0;
			_normal = new Vector3DVal();
			_centroid = new Point3DVal();
			_momentArm = new Vector3DVal();
		}
		public MeshFace(IList<int> vertexList, double area = 0, Vector3DVal normal = default,
			Point3DVal centroid = default)
		{
			_vertexList = new List<int>(vertexList);
			_edgeList = new List<int>();
			_area = area;
			_normal = normal;
			_centroid = centroid;
			// The moment arm is the centroid's position vector crossed with the normal, assuming
			// the vector * operator is the cross product as used elsewhere. It must be refreshed
			// whenever either operand changes, as the setters do.
			_momentArm = new Vector3DVal(_centroid) * _normal;
		}

		#endregion

		/// <summary>
		/// Area
		/// </summary>
		public double Area
		{
			// Area is stored, not derived from the vertices, so editing vertices does not update
			// it.
			get { return _area; }
			set { _area = value; }
		}

		/// <summary>
		/// Normal vector ("out of the plane")
		/// </summary>
		public Vector3DVal Normal
		{
			get { return _normal; }
			set { _normal = value; _momentArm = new Vector3DVal(_centroid) * _normal; }
		}

		/// <summary>
		/// Centroid location
		/// </summary>
		public Point3DVal Centroid
		{
			get { return _centroid; }
			set { _centroid = value; _momentArm = new Vector3DVal(_centroid) * _normal; }
		}

		/// <summary>
		/// 	Calculated property representing vector cross product of Location and Normal,
		/// 	which can be subsequently compared to other centroids for a given direction
		/// 	in order to determine which side the centroid lies on in a Mesh.Split operation
		/// </summary>
		public Vector3DVal MomentArm
		{
			get { return _momentArm; }
		}

		/// <summary>
		/// 	List of IMesh vertices defining the face.
		/// </summary>
		public virtual List<int> VertexList
		{
			get { return _vertexList; }
		}

		/// <summary>
		/// Appends a vertex to the end of the face
		/// </summary>
		/// <param name="vertex"></param>
		public void AddVertex(int vertex)
		{
			_vertexList.Add(vertex);
		}

		/// <summary>
		/// Appends a range of vertices to the end of the face
		/// </summary>
		/// <param name="vertexCollection"></param>
		public void AddVertexRange(IEnumerable<int> vertexCollection)
		{
			_vertexList.AddRange(vertexCollection);
		}

		/// <summary>
		/// Inserts a vertex into the array just before the given vertex (helpful for creating ribbons).
		/// </summary>
		/// <param name="upper"></param>
		/// <param name="aux"></param>
		public void InsertVertexBefore(int upper, int aux)
		{
			// Only the first occurrence is used. If upper is absent, nothing is inserted.
			for(int i = 0; i < _vertexList.Count; i++)
			{
				if(_vertexList[i] == upper)
				{
					_vertexList.Insert(i, aux);
					return;
				}
			}
		}

		/// <summary>
		/// Inserts a vertex into the array, just after the given vertex.
		/// </summary>
		/// <param name="lower"></param>
		/// <param name="aux"></param>
		public void InsertVertexAfter(int lower, int aux)
		{
			for(int i = 0; i < _vertexList.Count; i++)
			{
				if(_vertexList[i] == lower)
				{
					_vertexList.Insert(i + 1, aux);
					return;
				}
			}
		}

		/// <summary>
		/// Inserts a vertex between the specified vertices.  If the pair of adjacent vertices
		/// is found in either order, inserts the third vertex after the first of the pair.
		/// </summary>
		/// <param name="lower"></param>
		/// <param name="upper"></param>
		/// <param name="aux"></param>
		public void InsertVertex(int lower, int upper, int aux)
		{
			for(int i = 0; i < _vertexList.Count; i++)
			{
				// Wraps to index 0 so the closing edge from last to first vertex is also matched.
				int j = (i + 1) % _vertexList.Count;

				if(_vertexList[i] == lower && _vertexList[j] == upper)
				{
					_vertexList.Insert(i + 1, aux);
					return;
				}
				else if(_vertexList[i] == upper && _vertexList[j] == lower)
				{
					// Inserting at i + 1 places aux between the pair in either direction, keeping
					// the existing winding.
					_vertexList.Insert(i + 1, aux);
					return;
				}
			}
		}

		/// <summary>
		/// Remove a vertex from the vertex list
		/// </summary>
		/// <param name="vertex">The vertex to remove</param>
		/// <returns></returns>
		public bool RemoveVertex(int vertex)
		{
			// Removes only the first occurrence. It returns false if the vertex is absent.
			return _vertexList.Remove(vertex);
		}

		/// <summary>
		/// List of edges defined in reference to this mesh
		/// </summary>
		/// <remarks>Typically this will not be exposed to outside code unless it is necessary to inquire
		/// on an individual face, which is not a normal operation.</remarks>
		public int[] EdgeList
		{
			// A copy is returned, so changes to the array do not reach the face.
			get { return _edgeList.ToArray(); }
		}

		public void AddEdge(int edge)
		{
			// Duplicates are ignored, so each edge index appears once. The check makes the call
			// linear in the number of edges.
			if(!_edgeList.Contains(edge))
			{
				_edgeList.Add(edge);
			}
		}

		public void ClearEdgeList()
		{
			_edgeList.Clear();
		}

		protected List<int> _vertexList;
		protected List<int> _edgeList;
		protected double _area;
		protected Vector3DVal _normal;
		protected Point3DVal _centroid;
		protected Vector3DVal _momentArm;
	}
}

// Plain stand-in for the CAD host's SDK (more of Rhino.Geometry.Mesh: normals, topology
// vertices, naked edges, validity, user dictionary), written from the plug-in's calls. The mesh
// keeps its data in the older SDK's mesh it wraps.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RMA.OpenNURBS;

namespace Rhino.Geometry
{
	/// <summary>A single-precision vector (mesh normals, point differences).</summary>
	public struct Vector3f
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }
		public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
		public double Length { get { return Math.Sqrt((double)X * X + (double)Y * Y + (double)Z * Z); } }
		public static explicit operator Vector3d(Vector3f v) { return new Vector3d(v.X, v.Y, v.Z); }
	}

	public partial struct Point3f
	{
		public static Vector3f operator -(Point3f a, Point3f b) { return new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
	}

	public abstract partial class GeometryBase
	{
		private static readonly ConditionalWeakTable<OnGeometry, Collections.ArchivableDictionary> dictionaries = new ConditionalWeakTable<OnGeometry, Collections.ArchivableDictionary>();

		/// <summary>Keyed values kept with the geometry.</summary>
		public Collections.ArchivableDictionary UserDictionary { get { return dictionaries.GetValue(on, g => new Collections.ArchivableDictionary()); } }

		internal void CopyUserDictionaryTo(GeometryBase other)
		{
			Collections.ArchivableDictionary d;
			if (dictionaries.TryGetValue(on, out d)) other.UserDictionary.CopyFrom(d);
		}
	}

	public partial class Mesh
	{
		public MeshFaceNormalList FaceNormals { get { return new MeshFaceNormalList(M); } }
		public MeshVertexNormalList Normals { get { return new MeshVertexNormalList(M); } }
		public MeshTopologyVertexList TopologyVertices { get { return new MeshTopologyVertexList(M); } }

		/// <summary>Appends each mesh in turn.</summary>
		public void Append(IEnumerable<Mesh> meshes) { foreach (Mesh m in meshes) if (m != null) Append(m); }

		/// <summary>Recomputes face normals and vertex normals (the average of the faces around each vertex).</summary>
		public bool RebuildNormals()
		{
			MeshFaceNormalList fn = FaceNormals;
			fn.ComputeFaceNormals();
			return Normals.ComputeNormals();
		}

		/// <summary>Checks vertices and faces; the log lists what is wrong.</summary>
		public bool IsValidWithLog(out string log)
		{
			List<string> problems = new List<string>();
			OnMesh m = M;
			if (m.m_V.Count == 0) problems.Add("Mesh has no vertices.");
			if (m.m_F.Count == 0) problems.Add("Mesh has no faces.");
			for (int i = 0; i < m.m_V.Count; i++)
			{
				On3dPoint p = m.m_V[i];
				if (!p.IsValid()) problems.Add(string.Format("Vertex {0} is not a valid point.", i));
			}
			for (int i = 0; i < m.m_F.Count; i++)
			{
				int[] v = m.m_F[i].vi;
				foreach (int k in v)
					if (k < 0 || k >= m.m_V.Count) { problems.Add(string.Format("Face {0} has vertex index {1} out of range.", i, k)); break; }
			}
			if (m.m_N.Count != 0 && m.m_N.Count != m.m_V.Count) problems.Add("Vertex normal count differs from vertex count.");
			log = string.Join(Environment.NewLine, problems.ToArray());
			return problems.Count == 0;
		}

		/// <summary>Outlines of the edges used by one face only, as polylines; null when there are none.</summary>
		public Polyline[] GetNakedEdges()
		{
			MeshTopologyVertexList topo = TopologyVertices;
			Dictionary<long, int> use = new Dictionary<long, int>();
			foreach (OnMeshFace f in M.m_F)
			{
				int n = f.IsTriangle() ? 3 : 4;
				for (int i = 0; i < n; i++)
				{
					int a = topo.TopologyVertexOf(f.vi[i]), b = topo.TopologyVertexOf(f.vi[(i + 1) % n]);
					if (a == b) continue;
					long key = Key(a, b);
					int c; use.TryGetValue(key, out c); use[key] = c + 1;
				}
			}
			List<int[]> naked = new List<int[]>();
			foreach (KeyValuePair<long, int> kv in use)
				if (kv.Value == 1) naked.Add(new[] { (int)(kv.Key >> 32), (int)(kv.Key & 0xFFFFFFFF) });
			if (naked.Count == 0) return null;

			List<Polyline> result = new List<Polyline>();
			while (naked.Count > 0)
			{
				List<int> chain = new List<int>(naked[0]);
				naked.RemoveAt(0);
				bool grown = true;
				while (grown)
				{
					grown = false;
					for (int i = 0; i < naked.Count; i++)
					{
						int a = naked[i][0], b = naked[i][1];
						if (a == chain[chain.Count - 1]) chain.Add(b);
						else if (b == chain[chain.Count - 1]) chain.Add(a);
						else if (a == chain[0]) chain.Insert(0, b);
						else if (b == chain[0]) chain.Insert(0, a);
						else continue;
						naked.RemoveAt(i);
						grown = true;
						break;
					}
				}
				Polyline pl = new Polyline();
				foreach (int t in chain) pl.Add(topo[t]);
				result.Add(pl);
			}
			return result.ToArray();
		}

		private static long Key(int a, int b) { int lo = Math.Min(a, b), hi = Math.Max(a, b); return ((long)lo << 32) | (uint)hi; }
	}

	public partial class MeshFaceList
	{
		/// <summary>Adds the faces; returns their indices.</summary>
		public int[] AddFaces(IEnumerable<MeshFace> faces)
		{
			List<int> added = new List<int>();
			foreach (MeshFace f in faces) added.Add(AddFace(f));
			return added.ToArray();
		}

		public void Clear() { mesh.m_F.Clear(); mesh.m_FN.Clear(); }

		/// <summary>Removes faces that use a vertex twice (a triangle's repeated last corner aside) or have no area; returns how many.</summary>
		public int CullDegenerateFaces()
		{
			int removed = mesh.m_F.RemoveAll(f =>
			{
				int[] v = f.vi;
				int n = f.IsTriangle() ? 3 : 4;
				for (int i = 0; i < n; i++) for (int j = i + 1; j < n; j++) if (v[i] == v[j]) return true;
				On3dVector c = OnUtil.ON_CrossProduct(mesh.m_V[v[1]] - mesh.m_V[v[0]], mesh.m_V[v[2]] - mesh.m_V[v[0]]);
				return c.Length() <= RhinoMath.ZeroTolerance && (n == 3 || OnUtil.ON_CrossProduct(mesh.m_V[v[2]] - mesh.m_V[v[0]], mesh.m_V[v[3]] - mesh.m_V[v[0]]).Length() <= RhinoMath.ZeroTolerance);
			});
			if (removed > 0) mesh.m_FN.Clear();
			return removed;
		}

		/// <summary>The four corners of a face (a triangle repeats its third).</summary>
		public bool GetFaceVertices(int faceIndex, out Point3f a, out Point3f b, out Point3f c, out Point3f d)
		{
			a = b = c = d = new Point3f();
			if (faceIndex < 0 || faceIndex >= mesh.m_F.Count) return false;
			int[] v = mesh.m_F[faceIndex].vi;
			a = F(mesh.m_V[v[0]]); b = F(mesh.m_V[v[1]]); c = F(mesh.m_V[v[2]]); d = F(mesh.m_V[v[3]]);
			return true;
		}

		private static Point3f F(On3dPoint p) { return new Point3f((float)p.x, (float)p.y, (float)p.z); }
	}

	/// <summary>The face normals of a mesh.</summary>
	public class MeshFaceNormalList
	{
		private readonly OnMesh mesh;
		internal MeshFaceNormalList(OnMesh mesh) { this.mesh = mesh; }
		public Vector3f this[int index] { get { On3dVector n = mesh.m_FN[index]; return new Vector3f((float)n.x, (float)n.y, (float)n.z); } }
		public void Clear() { mesh.m_FN.Clear(); }

		/// <summary>Unit normals of the faces (from the diagonals, counter-clockwise corners pointing out).</summary>
		public bool ComputeFaceNormals()
		{
			mesh.m_FN.Clear();
			foreach (OnMeshFace f in mesh.m_F)
			{
				On3dVector n = f.IsTriangle()
					? OnUtil.ON_CrossProduct(mesh.m_V[f.vi[1]] - mesh.m_V[f.vi[0]], mesh.m_V[f.vi[2]] - mesh.m_V[f.vi[0]])
					: OnUtil.ON_CrossProduct(mesh.m_V[f.vi[2]] - mesh.m_V[f.vi[0]], mesh.m_V[f.vi[3]] - mesh.m_V[f.vi[1]]);
				n.Unitize();
				mesh.m_FN.Add(n);
			}
			return true;
		}
	}

	/// <summary>The vertex normals of a mesh.</summary>
	public class MeshVertexNormalList
	{
		private readonly OnMesh mesh;
		internal MeshVertexNormalList(OnMesh mesh) { this.mesh = mesh; }
		public void Clear() { mesh.m_N.Clear(); }

		/// <summary>Each vertex normal is the unit average of the normals of the faces using it.</summary>
		public bool ComputeNormals()
		{
			if (mesh.m_FN.Count != mesh.m_F.Count) new MeshFaceNormalList(mesh).ComputeFaceNormals();
			On3dVector[] sum = new On3dVector[mesh.m_V.Count];
			for (int i = 0; i < sum.Length; i++) sum[i] = new On3dVector();
			for (int f = 0; f < mesh.m_F.Count; f++)
			{
				OnMeshFace face = mesh.m_F[f];
				int n = face.IsTriangle() ? 3 : 4;
				for (int i = 0; i < n; i++) sum[face.vi[i]] = sum[face.vi[i]] + mesh.m_FN[f];
			}
			mesh.m_N.Clear();
			foreach (On3dVector v in sum) { v.Unitize(); mesh.m_N.Add(v); }
			return true;
		}
	}

	/// <summary>The mesh's vertices merged by position, and the faces around each.</summary>
	public class MeshTopologyVertexList
	{
		private readonly OnMesh mesh;
		private readonly int[] topologyOf;
		private readonly List<Point3f> points = new List<Point3f>();
		private readonly List<List<int>> vertices = new List<List<int>>();

		internal MeshTopologyVertexList(OnMesh mesh)
		{
			this.mesh = mesh;
			topologyOf = new int[mesh.m_V.Count];
			Dictionary<string, int> byPosition = new Dictionary<string, int>();
			for (int i = 0; i < mesh.m_V.Count; i++)
			{
				On3dPoint p = mesh.m_V[i];
				Point3f f = new Point3f((float)p.x, (float)p.y, (float)p.z);
				string key = f.X.ToString("R") + "," + f.Y.ToString("R") + "," + f.Z.ToString("R");
				int t;
				if (!byPosition.TryGetValue(key, out t)) { t = points.Count; byPosition[key] = t; points.Add(f); vertices.Add(new List<int>()); }
				topologyOf[i] = t;
				vertices[t].Add(i);
			}
		}

		public int Count { get { return points.Count; } }
		public Point3f this[int topologyVertexIndex] { get { return points[topologyVertexIndex]; } }
		internal int TopologyVertexOf(int meshVertexIndex) { return topologyOf[meshVertexIndex]; }

		/// <summary>Indices of the faces that use the topology vertex.</summary>
		public int[] ConnectedFaces(int topologyVertexIndex)
		{
			List<int> faces = new List<int>();
			for (int f = 0; f < mesh.m_F.Count; f++)
				foreach (int v in mesh.m_F[f].vi)
					if (topologyOf[v] == topologyVertexIndex) { faces.Add(f); break; }
			return faces.ToArray();
		}
	}
}

namespace Rhino.Collections
{
	/// <summary>Values kept by key with a piece of geometry.</summary>
	public class ArchivableDictionary
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public object this[string key] { get { object v; return values.TryGetValue(key, out v) ? v : null; } set { values[key] = value; } }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		public bool Set(string key, string val) { values[key] = val; return true; }
		public string GetString(string key) { return this[key] as string; }
		public bool Remove(string key) { return values.Remove(key); }
		internal void CopyFrom(ArchivableDictionary other) { foreach (KeyValuePair<string, object> kv in other.values) values[kv.Key] = kv.Value; }
	}
}

// Plain stand-in for the CAD host's SDK (Rhino.Geometry curves, surfaces, breps, meshes),
// written from the plug-in's calls. Each object wraps the older SDK's geometry so both SDKs see
// the same document objects.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace Rhino.Geometry
{
	/// <summary>Index of a piece of an object.</summary>
	public struct ComponentIndex
	{
		public ComponentIndexType ComponentIndexType { get; set; }
		public int Index { get; set; }
		public ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
		public static ComponentIndex Unset { get { return new ComponentIndex(ComponentIndexType.InvalidType, -1); } }
	}

	/// <summary>Kinds of object pieces.</summary>
	public enum ComponentIndexType { InvalidType = 0, BrepVertex = 1, BrepEdge = 2, BrepFace = 3, BrepTrim = 4, BrepLoop = 5, MeshVertex = 11, MeshTopologyVertex = 12, MeshTopologyEdge = 13, MeshFace = 14 }

	/// <summary>Base of geometry.</summary>
	public abstract partial class GeometryBase : IDisposable
	{
		internal OnGeometry on;
		internal GeometryBase(OnGeometry on) { this.on = on; }

		/// <summary>Wraps an older-SDK geometry in the matching class.</summary>
		internal static GeometryBase Wrap(IOnGeometry g)
		{
			if (g == null) return null;
			if (g is OnNurbsCurve) return new NurbsCurve((OnNurbsCurve)g);
			if (g is OnPolylineCurve) return new PolylineCurve((OnPolylineCurve)g);
			if (g is OnLineCurve) return new LineCurve((OnLineCurve)g);
			if (g is OnCurve) return new WrappedCurve((OnCurve)g);
			if (g is OnBrep) return new Brep((OnBrep)g);
			if (g is OnSurface) return new Surface((OnSurface)g);
			if (g is OnMesh) return new Mesh((OnMesh)g);
			if (g is OnPoint) return new Point(P(((OnPoint)g).point));
			return null;
		}

		internal OnGeometry On { get { return on; } }
		public bool IsValid { get { return on != null && on.IsValid(); } }
		/// <summary>
		/// The accurate flag is ignored in this stub; RhinoCommon computes a tighter box when it is
		/// true.
		/// </summary>
		public BoundingBox GetBoundingBox(bool accurate) { return ToBox(on.BoundingBox()); }
		public virtual bool Transform(Geometry.Transform xform) { return on.Transform(xform.ToOn()); }
		public bool Translate(Vector3d v) { return Transform(Geometry.Transform.Translation(v)); }
		public bool Scale(double s) { return Transform(Geometry.Transform.Scale(Point3d.Origin, s)); }
		/// <summary>
		/// Dispose does nothing in this stub, unlike RhinoCommon, which releases the unmanaged
		/// geometry.
		/// </summary>
		public void Dispose() { }

		internal static BoundingBox ToBox(OnBoundingBox b) { return b.IsValid() ? new BoundingBox(P(b.m_min), P(b.m_max)) : BoundingBox.Empty; }
		internal static Point3d P(IOn3dPoint p) { return new Point3d(p.x, p.y, p.z); }
		internal static On3dPoint P(Point3d p) { return new On3dPoint(p.X, p.Y, p.Z); }
		internal static On3dVector V(Vector3d v) { return new On3dVector(v.X, v.Y, v.Z); }
		internal static Vector3d V(IOn3dVector v) { return new Vector3d(v.x, v.y, v.z); }
		internal static OnPlane Pl(Plane p) { return new OnPlane(P(p.Origin), V(p.XAxis), V(p.YAxis)); }
	}

	/// <summary>A point.</summary>
	public class Point : GeometryBase
	{
		public Point(Point3d location) : base(new OnPoint(P(location))) { }
		public Point3d Location { get { return P(((OnPoint)on).point); } set { ((OnPoint)on).point = P(value); } }
	}

	/// <summary>Base of curves.</summary>
	public abstract partial class Curve : GeometryBase
	{
		internal Curve(OnCurve on) : base(on) { }
		internal OnCurve C { get { return (OnCurve)on; } }

		public Interval Domain { get { OnInterval d = C.Domain(); return new Interval(d.m_t0, d.m_t1); } set { C.SetDomain(value.T0, value.T1); } }
		public Point3d PointAtStart { get { return P(C.PointAtStart()); } }
		public Point3d PointAtEnd { get { return P(C.PointAtEnd()); } }
		public Point3d PointAt(double t) { return P(C.PointAt(t)); }
		public bool IsClosed { get { return C.IsClosed(); } }
		public double GetLength() { double l = 0; C.GetLength(ref l); return l; }
		public bool ClosestPoint(Point3d testPoint, out double t) { t = 0; return C.GetClosestPoint(P(testPoint), ref t); }
		public bool Reverse() { return C.Reverse(); }
		public Curve DuplicateCurve() { return (Curve)Wrap(C.DuplicateCurve()); }
		public NurbsCurve ToNurbsCurve() { return new NurbsCurve(C.NurbsCurve()); }

		/// <summary>Joins curves whose ends meet within tolerance.</summary>
		public static Curve[] JoinCurves(IEnumerable<Curve> curves, double tolerance)
		{
			List<OnCurve> input = new List<OnCurve>();
			foreach (Curve c in curves) if (c != null) input.Add(c.C);
			OnCurve[] output = null;
			RMA.Rhino.RhUtil.RhinoMergeCurves(input.ToArray(), ref output, tolerance);
			return Array.ConvertAll(output ?? new OnCurve[0], c => (Curve)Wrap(c));
		}
		public static Curve[] JoinCurves(IEnumerable<Curve> curves) { return JoinCurves(curves, 0.001); }
	}

	/// <summary>A curve of a kind the newer SDK has no class for here.</summary>
	internal class WrappedCurve : Curve
	{
		internal WrappedCurve(OnCurve c) : base(c) { }
	}

	/// <summary>A NURBS curve.</summary>
	public partial class NurbsCurve : Curve
	{
		internal NurbsCurve(OnNurbsCurve c) : base(c) { }
		public NurbsCurve(int dimension, bool rational, int order, int pointCount) : base(new OnNurbsCurve(dimension, rational, order, pointCount)) { }
		internal OnNurbsCurve N { get { return (OnNurbsCurve)on; } }
		public int Order { get { return N.Order(); } }

		/// <summary>A degree-2 rational curve through the circle (nine control points).</summary>
		public static NurbsCurve CreateFromCircle(Circle circle)
		{
			OnNurbsCurve c = new OnNurbsCurve(3, true, 3, 9);
			double w = Math.Sqrt(0.5);
			for (int i = 0; i < 9; i++)
			{
				double a = i * Math.PI / 4;
				double r = i % 2 == 1 ? circle.Radius / Math.Cos(Math.PI / 4) : circle.Radius;
				c.SetCV(i, P(circle.Plane.PointAt(r * Math.Cos(a), r * Math.Sin(a))));
				c.SetWeight(i, i % 2 == 1 ? w : 1.0);
			}
			double[] k = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4 };
			for (int i = 0; i < k.Length; i++) c.SetKnot(i, k[i] * Math.PI / 2);
			return new NurbsCurve(c);
		}

		/// <summary>
		/// The periodic flag is ignored in this stub; RhinoCommon builds a periodic curve when it
		/// is true.
		/// </summary>
		public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
		{
			List<Point3d> pts = new List<Point3d>(points);
			if (pts.Count <= degree) return null;
			OnNurbsCurve c = new OnNurbsCurve(3, false, degree + 1, pts.Count);
			for (int i = 0; i < pts.Count; i++) c.SetCV(i, P(pts[i]));
			return new NurbsCurve(c);
		}
	}

	/// <summary>A line curve.</summary>
	public class LineCurve : Curve
	{
		internal LineCurve(OnLineCurve c) : base(c) { }
		public LineCurve(Line line) : base(new OnLineCurve(new OnLine(P(line.From), P(line.To)))) { }
		public LineCurve(Point3d from, Point3d to) : this(new Line(from, to)) { }
	}

	/// <summary>A polyline curve.</summary>
	public class PolylineCurve : Curve
	{
		internal PolylineCurve(OnPolylineCurve c) : base(c) { }
		public PolylineCurve() : base(new OnPolylineCurve()) { }
		public PolylineCurve(IEnumerable<Point3d> points) : base(new OnPolylineCurve())
		{
			foreach (Point3d p in points) ((OnPolylineCurve)on).m_pline.Append(P(p));
		}
		public int PointCount { get { return ((OnPolylineCurve)on).PointCount(); } }
		public Point3d Point(int index) { return P(((OnPolylineCurve)on).Point(index)); }
		public Polyline ToPolyline() { Polyline pl = new Polyline(); for (int i = 0; i < PointCount; i++) pl.Add(Point(i)); return pl; }
	}

	/// <summary>A surface.</summary>
	public partial class Surface : GeometryBase
	{
		internal Surface(OnSurface s) : base(s) { }
		internal OnSurface S { get { return (OnSurface)on; } }
		public Interval Domain(int direction) { OnInterval d = S.Domain(direction); return new Interval(d.m_t0, d.m_t1); }
		public Point3d PointAt(double u, double v) { return P(S.PointAt(u, v)); }
		public Vector3d NormalAt(double u, double v) { return V(S.NormalAt(u, v)); }
		public bool ClosestPoint(Point3d p, out double u, out double v) { u = v = 0; return S.GetClosestPoint(P(p), ref u, ref v); }
		public Brep ToBrep() { return new Brep(S.BrepForm()); }
		public static Surface CreateExtrusion(Curve profile, Vector3d direction) { return Extrude(profile, direction); }
	}

	/// <summary>A face of a brep.</summary>
	public partial class BrepFace : Surface
	{
		private readonly OnBrepFace face;
		internal BrepFace(OnBrepFace face) : base(face.SurfaceOf()) { this.face = face; }
		/// <summary>
		/// duplicateMeshes is ignored in this stub; RhinoCommon also copies the face's render
		/// meshes when it is true.
		/// </summary>
		public Brep DuplicateFace(bool duplicateMeshes) { OnBrep b = new OnBrep(); b.NewFace((OnSurface)face.SurfaceOf().Duplicate()).m_bRev = face.m_bRev; return new Brep(b); }
	}

	/// <summary>The faces of a brep.</summary>
	public class BrepFaceList : IEnumerable<BrepFace>
	{
		private readonly OnBrep brep;
		internal BrepFaceList(OnBrep brep) { this.brep = brep; }
		public int Count { get { return brep.m_F.Count(); } }
		public BrepFace this[int index] { get { return new BrepFace(brep.m_F[index]); } }
		public IEnumerator<BrepFace> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A boundary representation (faces on surfaces).</summary>
	public partial class Brep : GeometryBase
	{
		internal Brep(OnBrep b) : base(b) { }
		internal OnBrep B { get { return (OnBrep)on; } }
		public BrepFaceList Faces { get { return new BrepFaceList(B); } }
		public bool IsSolid { get { return B.IsSolid(); } }
		public bool IsSurface { get { return B.IsSurface(); } }
		public Brep DuplicateBrep() { return new Brep(B.DuplicateBrep()); }
		public void Flip() { B.Flip(); }
		public double GetArea() { return B.GetArea(); }

		public static Brep CreateFromBox(BoundingBox box) { return new Brep(OnBrep.FromBox(new OnBoundingBox(P(box.Min), P(box.Max)))); }

		/// <summary>A cylinder as a side face (and flat caps when asked).</summary>
		public static Brep CreateFromCylinder(Cylinder cylinder, bool capBottom, bool capTop)
		{
			Circle c = cylinder.BaseCircle;
			int nu = 17;
			// This side is degree 1 through 17 points, so it is a 16-sided prism, whereas
			// RhinoCommon builds an exact round cylinder with planar caps.
			OnNurbsSurface side = new OnNurbsSurface(3, false, 2, 2, nu, 2);
			for (int i = 0; i < nu; i++)
			{
				double u = 2 * Math.PI * i / (nu - 1);
				Point3d p = c.PointAt(u);
				side.SetCV(i, 0, P(p + c.Normal * cylinder.Height1));
				side.SetCV(i, 1, P(p + c.Normal * cylinder.Height2));
			}
			OnBrep b = new OnBrep();
			b.NewFace(side);
			foreach (double h in new[] { capBottom ? cylinder.Height1 : double.NaN, capTop ? cylinder.Height2 : double.NaN })
			{
				if (double.IsNaN(h)) continue;
				OnNurbsSurface cap = new OnNurbsSurface(3, false, 2, 2, nu, 2);
				for (int i = 0; i < nu; i++)
				{
					double u = 2 * Math.PI * i / (nu - 1);
					cap.SetCV(i, 0, P(c.Center + c.Normal * h));
					cap.SetCV(i, 1, P(c.PointAt(u) + c.Normal * h));
				}
				b.NewFace(cap);
			}
			b.solid = capBottom && capTop;
			return new Brep(b);
		}

		/// <summary>Boolean operations are not computed by this stand-in: the first operand is returned.</summary>
		public static Brep[] CreateBooleanDifference(Brep first, Brep second, double tolerance) { return first == null ? null : new[] { first.DuplicateBrep() }; }
	}

	/// <summary>Settings for meshing.</summary>
	public class MeshingParameters
	{
		internal readonly OnMeshParameters on = new OnMeshParameters();
		public MeshingParameters() { }
		public static MeshingParameters Default { get { return new MeshingParameters(); } }
		public bool SimplePlanes { get { return on.m_bSimplePlanes; } set { on.m_bSimplePlanes = value; } }
		public bool RefineGrid { get { return on.m_bRefine; } set { on.m_bRefine = value; } }
		public bool JaggedSeams { get { return on.m_bJaggedSeams; } set { on.m_bJaggedSeams = value; } }
		public double Tolerance { get { return on.m_tolerance; } set { on.m_tolerance = value; } }
		public double RelativeTolerance { get { return on.m_relative_tolerance; } set { on.m_relative_tolerance = value; } }
		public double MinimumEdgeLength { get { return on.m_min_edge_length; } set { on.m_min_edge_length = value; } }
		public double MaximumEdgeLength { get { return on.m_max_edge_length; } set { on.m_max_edge_length = value; } }
		public int GridMinCount { get { return on.m_grid_min_count; } set { on.m_grid_min_count = value; } }
		public int GridMaxCount { get { return on.m_grid_max_count; } set { on.m_grid_max_count = value; } }
		public double GridAspectRatio { get { return on.m_grid_aspect_ratio; } set { on.m_grid_aspect_ratio = value; } }
		public double GridAngle { get { return on.m_grid_angle; } set { on.m_grid_angle = value; } }
		/// <summary>The same settings as the older SDK's mesh parameters (both SDKs share them).</summary>
		private MeshingParameters(OnMeshParameters p) { on = new OnMeshParameters(p); }
		public static implicit operator MeshingParameters(OnMeshParameters p) { return p == null ? null : new MeshingParameters(p); }
		public static implicit operator OnMeshParameters(MeshingParameters m) { return m == null ? null : new OnMeshParameters(m.on); }
	}

	/// <summary>The vertices of a mesh.</summary>
	public class MeshVertexList : IEnumerable<Point3f>
	{
		private readonly OnMesh mesh;
		internal MeshVertexList(OnMesh mesh) { this.mesh = mesh; }
		public int Count { get { return mesh.m_V.Count; } }
		public Point3f this[int index] { get { On3dPoint p = mesh.m_V[index]; return new Point3f((float)p.x, (float)p.y, (float)p.z); } set { mesh.m_V[index] = new On3dPoint(value.X, value.Y, value.Z); } }
		public int Add(double x, double y, double z) { mesh.m_V.Add(new On3dPoint(x, y, z)); return mesh.m_V.Count - 1; }
		public IEnumerator<Point3f> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A single-precision point (mesh vertices).</summary>
	public partial struct Point3f
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }
		public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
		public static implicit operator Point3d(Point3f p) { return new Point3d(p.X, p.Y, p.Z); }
	}

	/// <summary>A mesh face.</summary>
	public struct MeshFace
	{
		public int A { get; set; }
		public int B { get; set; }
		public int C { get; set; }
		public int D { get; set; }
		public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
		public bool IsTriangle { get { return C == D; } }
	}

	/// <summary>The faces of a mesh.</summary>
	public partial class MeshFaceList : IEnumerable<MeshFace>
	{
		private readonly OnMesh mesh;
		internal MeshFaceList(OnMesh mesh) { this.mesh = mesh; }
		public int Count { get { return mesh.m_F.Count; } }
		public MeshFace this[int index] { get { int[] v = mesh.m_F[index].vi; return new MeshFace(v[0], v[1], v[2], v[3]); } }
		public int AddFace(int a, int b, int c, int d) { mesh.SetQuad(mesh.m_F.Count, a, b, c, d); return mesh.m_F.Count - 1; }
		public int AddFace(MeshFace f) { return AddFace(f.A, f.B, f.C, f.D); }
		public int ConvertQuadsToTriangles()
		{
			List<OnMeshFace> faces = new List<OnMeshFace>();
			int n = 0;
			foreach (OnMeshFace f in mesh.m_F)
			{
				if (f.IsTriangle()) { faces.Add(f); continue; }
				faces.Add(new OnMeshFace { vi = new[] { f.vi[0], f.vi[1], f.vi[2], f.vi[2] } });
				faces.Add(new OnMeshFace { vi = new[] { f.vi[0], f.vi[2], f.vi[3], f.vi[3] } });
				n++;
			}
			mesh.m_F.Clear(); mesh.m_F.AddRange(faces);
			return n;
		}
		public IEnumerator<MeshFace> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A mesh: vertices and faces.</summary>
	public partial class Mesh : GeometryBase
	{
		internal Mesh(OnMesh m) : base(m) { }
		public Mesh() : base(new OnMesh()) { }
		internal OnMesh M { get { return (OnMesh)on; } }
		public MeshVertexList Vertices { get { return new MeshVertexList(M); } }
		public MeshFaceList Faces { get { return new MeshFaceList(M); } }
		public bool IsClosed { get { return M.IsClosed(); } }
		public void Append(Mesh other) { M.Append(other.M); }
		/// <summary>
		/// Only face orientation is flipped in this stub; RhinoCommon also flips vertex and face
		/// normals when those flags are true.
		/// </summary>
		public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation) { if (faceOrientation) M.Flip(); }
		public Mesh DuplicateMesh() { Mesh m = new Mesh(M.DuplicateMesh()); CopyUserDictionaryTo(m); return m; }

		/// <summary>A grid mesh of each brep face.</summary>
		public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters parameters)
		{
			OnMesh[] meshes = null;
			brep.B.CreateMesh(parameters == null ? new OnMeshParameters() : parameters.on, ref meshes);
			return Array.ConvertAll(meshes, m => new Mesh(m));
		}
	}

	/// <summary>A leader: a text with an arrow polyline (kept as its points and text).</summary>
	public partial class Leader : GeometryBase
	{
		public Leader() : base(new OnPolylineCurve()) { }
		public string Text { get; set; } = "";
		public string PlainText { get { return Text; } set { Text = value; } }
		public Plane Plane { get; set; } = Plane.WorldXY;
		public Point3d[] Points3D
		{
			get { OnPolyline pl = ((OnPolylineCurve)on).m_pline; List<Point3d> r = new List<Point3d>(); foreach (On3dPoint p in pl) r.Add(P(p)); return r.ToArray(); }
			set { OnPolyline pl = ((OnPolylineCurve)on).m_pline; pl.Empty(); foreach (Point3d p in value) pl.Append(P(p)); }
		}
	}
}

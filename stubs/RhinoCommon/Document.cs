// Plain stand-in for the CAD host's SDK (Rhino.RhinoDoc, Rhino.RhinoApp, Rhino.DocObjects and
// its tables), written from the plug-in's calls. A RhinoDoc is a view of the older SDK's
// document, so both SDKs work on one object table.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino
{
	/// <summary>A document; its objects live in the older SDK's document it wraps.</summary>
	public partial class RhinoDoc
	{
		private static readonly Dictionary<MRhinoDoc, RhinoDoc> docs = new Dictionary<MRhinoDoc, RhinoDoc>();
		internal readonly MRhinoDoc m;

		private RhinoDoc(MRhinoDoc m)
		{
			this.m = m;
			Objects = new DocObjects.Tables.ObjectTable(this);
			Layers = new DocObjects.Tables.LayerTable(this);
			Views = new DocObjects.Tables.ViewTable(this);
			GroundPlane = new Render.GroundPlane();
			Lights = new DocObjects.Tables.LightTable();
			RenderMaterials = new Render.RenderMaterialTable();
		}

		internal static RhinoDoc For(MRhinoDoc m)
		{
			if (m == null) return null;
			RhinoDoc d;
			if (!docs.TryGetValue(m, out d)) { d = new RhinoDoc(m); docs[m] = d; }
			return d;
		}

		/// <summary>Makes a new empty document and makes it the active one (the host's New).</summary>
		public static RhinoDoc CreateHeadless(string templateFileName)
		{
			// The template file name is ignored; RhinoCommon starts the document from the template
			// when one is given.
			MRhinoDoc m = new MRhinoDoc();
			return For(m);
		}

		/// <summary>Makes this document the active one.</summary>
		public void Activate() { MRhinoAppAccess.SetActiveDoc(m); }

		public static RhinoDoc ActiveDoc { get { return For(RhUtil.RhinoApp().ActiveDoc()); } }

		public DocObjects.Tables.ObjectTable Objects { get; private set; }
		public DocObjects.Tables.LayerTable Layers { get; private set; }
		public DocObjects.Tables.ViewTable Views { get; private set; }
		public DocObjects.Tables.LightTable Lights { get; private set; }
		public Render.GroundPlane GroundPlane { get; private set; }
		public Render.RenderMaterialTable RenderMaterials { get; private set; }
		public double ModelAbsoluteTolerance { get { return m.AbsoluteTolerance(); } set { m.SetAbsoluteTolerance(value); } }
		public string Path { get { return m.GetPathName(); } }
		public string Name { get { return m.GetTitle(); } }
		public bool Modified { get { return m.IsModified(); } set { m.SetModifiedFlag(value); } }
		public DocObjects.ObjectAttributes CreateDefaultAttributes() { return new DocObjects.ObjectAttributes(m.GetDefaultObjectAttributes()); }
		public override string ToString() { return m.GetTitle(); }
	}

	/// <summary>Reaches the application's internal setters.</summary>
	internal static class MRhinoAppAccess
	{
		internal static void SetActiveDoc(MRhinoDoc doc) { RhUtil.RhinoApp().SetActiveDoc(doc); }
	}

	/// <summary>The application: command line and main window.</summary>
	public static class RhinoApp
	{
		public static string CommandPrompt { get { return CommandLine.Prompt; } set { RhUtil.RhinoApp().SetCommandPrompt(value); } }
		public static void SetCommandPrompt(string prompt) { RhUtil.RhinoApp().SetCommandPrompt(prompt); }
		public static void WriteLine(string text) { CommandLine.Print(text + Environment.NewLine); }
		public static void WriteLine(string format, params object[] args) { CommandLine.Print(string.Format(format, args) + Environment.NewLine); }
		/// <summary>Runs a typed line: a command name followed by the answers its prompts take.</summary>
		public static bool RunScript(string script, bool echo) { return CommandLine.RunScript(script); }
		public static Commands.Result ExecuteCommand(RhinoDoc document, string commandName)
		{
			// The document argument is ignored and the command name runs as a script line, unlike
			// RhinoCommon, which runs the command in the given document.
			return CommandLine.RunScript(commandName) ? Commands.Result.Success : Commands.Result.Failure;
		}
		/// <summary>Sends typed text to the command line (queued as answers).</summary>
		public static void SendKeystrokes(string characters, bool appendReturn)
		{
			List<string> tokens = CommandLine.Tokenize(characters);
			if (appendReturn && tokens.Count > 0) tokens.Add("Enter");
			CommandLine.Append(tokens);
		}
		/// <summary>
		/// Null here, unlike RhinoCommon, which gives the host's main window.
		/// </summary>
		public static IWin32Window MainWindow() { return null; }
		/// <summary>
		/// Zero here instead of the main window's handle.
		/// </summary>
		public static IntPtr MainWindowHandle() { return IntPtr.Zero; }
	}
}

namespace Rhino.DocObjects
{
	/// <summary>Kinds of document object.</summary>
	[Flags]
	public enum ObjectType : uint
	{
		None = 0, Point = 1, PointSet = 2, Curve = 4, Surface = 8, Brep = 0x10, Mesh = 0x20, Light = 0x100, Annotation = 0x200,
		InstanceReference = 0x1000, TextDot = 0x2000, Grip = 0x4000, Detail = 0x8000, Hatch = 0x10000, MeshFace = 0x80000,
		BrepLoop = 0x80000 << 1, PolysrfFilter = 0x200000, EdgeFilter = 0x400000, Extrusion = 0x40000000, AnyObject = 0xFFFFFFFF
	}

	/// <summary>Attributes of an object.</summary>
	public partial class ObjectAttributes
	{
		internal readonly MRhinoObjectAttributes a;
		internal ObjectAttributes(IOn3dmObjectAttributes a) { this.a = new MRhinoObjectAttributes(a); }
		public string Name { get { return a.m_name; } set { a.m_name = value ?? ""; } }
		public int LayerIndex { get { return a.m_layer_index; } set { a.m_layer_index = value; } }
		public Guid ObjectId { get { return a.m_uuid; } set { a.m_uuid = value; } }
	}

	/// <summary>A document object (a view of the older SDK's object).</summary>
	public partial class RhinoObject
	{
		internal readonly MRhinoObject m;
		internal RhinoObject(MRhinoObject m) { this.m = m; }
		/// <summary>The view of the object: curves and block instances get their own classes.</summary>
		internal static RhinoObject Wrap(MRhinoObject m)
		{
			if (m == null) return null;
			if (m.Geometry() is OnCurve) return new CurveObject(m);
			if (m.Geometry() is OnInstanceRef) return new InstanceObject(m);
			return new RhinoObject(m);
		}

		internal static ObjectType TypeOf(IOnGeometry g)
		{
			if (g == null) return ObjectType.None;
			switch (g.ObjectType())
			{
				case IOn.object_type.point_object: return ObjectType.Point;
				case IOn.object_type.curve_object: return ObjectType.Curve;
				case IOn.object_type.surface_object: return ObjectType.Surface;
				case IOn.object_type.brep_object: return ObjectType.Brep;
				case IOn.object_type.mesh_object: return ObjectType.Mesh;
				case IOn.object_type.instance_reference: return ObjectType.InstanceReference;
				default: return ObjectType.Annotation;
			}
		}

		public Guid Id { get { return m.ModelObjectId(); } }
		public RhinoDoc Document { get { return RhinoDoc.For(m.Document()); } }
		public ObjectType ObjectType { get { return m is MRhinoGripObject ? ObjectType.Grip : TypeOf(m.Geometry()); } }
		public GeometryBase Geometry { get { return GeometryBase.Wrap(m.Geometry()); } }
		public ObjectAttributes Attributes { get { return new ObjectAttributes(m.Attributes()); } set { m.ModifyAttributes(value.a, true); } }
		public int Select(bool on) { return m.Select(on, true); }
		/// <summary>
		/// The meshType argument is ignored and the stub always asks for kind 0, unlike
		/// RhinoCommon, which returns the cached meshes of the requested kind.
		/// </summary>
		public Mesh[] GetMeshes(MeshType meshType) { OnMesh[] ms = null; m.GetMeshes(0, ref ms); return Array.ConvertAll(ms, x => (Mesh)GeometryBase.Wrap(x)); }
		public override bool Equals(object obj) { RhinoObject o = obj as RhinoObject; return o != null && o.m == m; }
		public override int GetHashCode() { return m.GetHashCode(); }
	}

	/// <summary>Kinds of cached mesh.</summary>
	public enum MeshType { Default = 0, Render = 1, Analysis = 2, Preview = 3, Any = 4 }

	/// <summary>A reference to a document object.</summary>
	public class ObjRef
	{
		private readonly Guid id;
		private readonly RhinoObject obj;
		public ObjRef(Guid id) { this.id = id; }
		public Guid ObjectId { get { return id; } }
		public RhinoObject Object() { if (obj != null) return obj; RhinoDoc d = RhinoDoc.ActiveDoc; return d == null ? null : d.Objects.Find(id); }
		public GeometryBase Geometry() { RhinoObject o = Object(); return o == null ? null : o.Geometry; }
		public Curve Curve() { return Geometry() as Curve; }
		public Brep Brep() { GeometryBase g = Geometry(); return g is Brep ? (Brep)g : g is Surface ? ((Surface)g).ToBrep() : null; }
		/// <summary>
		/// Gives the first face of the brep, unlike RhinoCommon, which gives the face the reference
		/// points to.
		/// </summary>
		public BrepFace Face() { Brep b = Brep(); return b != null && b.Faces.Count > 0 ? b.Faces[0] : null; }
		public Mesh Mesh() { return Geometry() as Mesh; }
	}

	/// <summary>A layer's settings.</summary>
	public partial class Layer
	{
		internal OnLayer l;
		internal RhinoDoc doc;
		public Layer() { l = new OnLayer(); }
		/// <summary>A document's layer: reads and writes the table's own settings.</summary>
		internal Layer(RhinoDoc doc, MRhinoLayer live) { this.doc = doc; l = live; }
		public string Name { get { return l.m_name; } set { l.m_name = value; } }
		public Guid Id { get { return l.m_layer_id; } set { l.m_layer_id = value; } }
		public Guid ParentLayerId { get { return l.m_parent_layer_id; } set { l.m_parent_layer_id = value; } }
		public int Index { get { return l.m_layer_index; } }
		public Color Color { get { return l.m_color.ToColor(); } set { l.m_color = new OnColor(value); } }
		/// <summary>
		/// Always false here; RhinoCommon reports whether the layer has been deleted.
		/// </summary>
		public bool IsDeleted { get { return false; } }
	}

	/// <summary>A dimension style (name and text height).</summary>
	public partial class DimensionStyle
	{
	}

	/// <summary>How objects are filtered when listed.</summary>
	public class ObjectEnumeratorSettings
	{
		public bool HiddenObjects { get; set; }
		public bool DeletedObjects { get; set; }
		public bool SelectedObjectsFilter { get; set; }
		public bool ActiveObjects { get; set; } = true;
		public ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;
		public int LayerIndexFilter { get; set; } = -1;
		public string NameFilter { get; set; }
	}
}

namespace Rhino.DocObjects.Tables
{
	/// <summary>The document's objects.</summary>
	public partial class ObjectTable : IEnumerable<RhinoObject>
	{
		private readonly RhinoDoc doc;
		private MRhinoObject mostRecent;
		internal ObjectTable(RhinoDoc doc) { this.doc = doc; }

		private Guid Added(MRhinoObject o) { if (o == null) return Guid.Empty; mostRecent = o; return o.ModelObjectId(); }
		private static IOn3dmObjectAttributes A(ObjectAttributes a) { return a == null ? null : a.a; }

		public Guid Add(GeometryBase geometry) { return Add(geometry, null); }
		public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
		{
			if (geometry is Curve) return AddCurve((Curve)geometry, attributes);
			if (geometry is Brep) return AddBrep((Brep)geometry, attributes);
			if (geometry is Surface) return AddSurface((Surface)geometry, attributes);
			if (geometry is Mesh) return AddMesh((Mesh)geometry, attributes);
			if (geometry is Rhino.Geometry.Point) return AddPoint(((Rhino.Geometry.Point)geometry).Location, attributes);
			// Geometry other than curves, breps, surfaces, meshes and points is not added and
			// gives Guid.Empty; RhinoCommon's Add handles more kinds.
			return Guid.Empty;
		}
		public Guid AddCurve(Curve curve) { return AddCurve(curve, null); }
		public Guid AddCurve(Curve curve, ObjectAttributes attributes) { return Added(doc.m.AddCurveObject((OnCurve)curve.On, A(attributes))); }
		public Guid AddBrep(Brep brep) { return AddBrep(brep, null); }
		public Guid AddBrep(Brep brep, ObjectAttributes attributes) { return Added(doc.m.AddBrepObject((OnBrep)brep.On, A(attributes))); }
		public Guid AddSurface(Surface surface, ObjectAttributes attributes) { return Added(doc.m.AddSurfaceObject((OnSurface)surface.On, A(attributes))); }
		public Guid AddMesh(Mesh mesh) { return AddMesh(mesh, null); }
		public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) { return Added(doc.m.AddMeshObject((OnMesh)mesh.On, A(attributes))); }
		public Guid AddPoint(Point3d point, ObjectAttributes attributes) { return Added(doc.m.AddPointObject(new On3dPoint(point.X, point.Y, point.Z), A(attributes))); }
		/// <summary>
		/// Adds the leader's points as a plain polyline curve, not as a leader annotation object as
		/// RhinoCommon does.
		/// </summary>
		public Guid AddLeader(Leader leader, ObjectAttributes attributes) { return AddCurve(new PolylineCurve(leader.Points3D), attributes); }

		public RhinoObject Find(Guid id) { return RhinoObject.Wrap(doc.m.LookupObject(id)); }
		public RhinoObject FindId(Guid id) { return Find(id); }
		public RhinoObject MostRecentObject() { return RhinoObject.Wrap(mostRecent); }

		public bool Delete(Guid id, bool quiet) { return doc.m.DeleteObject(new MRhinoObjRef(id), quiet); }
		public bool Delete(RhinoObject obj, bool quiet) { return obj != null && Delete(obj.Id, quiet); }

		public bool Replace(Guid id, GeometryBase geometry) { return Replace(new ObjRef(id), geometry); }
		public bool Replace(ObjRef objref, GeometryBase geometry)
		{
			MRhinoObjRef r = new MRhinoObjRef(objref.ObjectId);
			if (geometry is Curve) return doc.m.ReplaceObject(r, (IOnCurve)geometry.On) != null;
			if (geometry is Brep) return doc.m.ReplaceObject(r, (IOnBrep)geometry.On) != null;
			if (geometry is Surface) return doc.m.ReplaceObject(r, (IOnSurface)geometry.On) != null;
			if (geometry is Mesh) return doc.m.ReplaceObject(r, (IOnMesh)geometry.On) != null;
			return false;
		}
		public bool Replace(Guid id, Brep brep) { return Replace(id, (GeometryBase)brep); }

		public Guid Transform(Guid id, Transform xform, bool deleteOriginal)
		{
			MRhinoObject o = doc.m.TransformObject(new MRhinoObjRef(id), xform.ToOn(), deleteOriginal, false, false);
			return o == null ? Guid.Empty : o.ModelObjectId();
		}
		public Guid Transform(RhinoObject obj, Transform xform, bool deleteOriginal) { return Transform(obj.Id, xform, deleteOriginal); }

		/// <summary>
		/// ignoreLayerMode is ignored by both Show and Hide here, unlike RhinoCommon.
		/// </summary>
		public bool Show(Guid id, bool ignoreLayerMode) { return doc.m.ShowObject(new MRhinoObjRef(id)); }
		public bool Hide(Guid id, bool ignoreLayerMode) { return doc.m.HideObject(new MRhinoObjRef(id)); }
		public int UnselectAll() { return doc.m.UnselectAll(); }

		public IEnumerable<RhinoObject> GetObjectList(ObjectType typeFilter)
		{
			foreach (MRhinoObject o in doc.m.AllObjects())
				if (!o.IsDeleted() && (typeFilter == ObjectType.AnyObject || (RhinoObject.TypeOf(o.Geometry()) & typeFilter) != 0)) yield return RhinoObject.Wrap(o);
		}
		public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
		{
			foreach (MRhinoObject o in doc.m.AllObjects())
			{
				// ActiveObjects is never read, so this stub does not filter on it as RhinoCommon
				// does.
				if (o.IsDeleted() && !settings.DeletedObjects) continue;
				if (o.IsHidden() && !settings.HiddenObjects) continue;
				if (settings.SelectedObjectsFilter && o.IsSelected(false) == 0) continue;
				if (settings.LayerIndexFilter >= 0 && o.Attributes().m_layer_index != settings.LayerIndexFilter) continue;
				if (settings.ObjectTypeFilter != ObjectType.AnyObject && (RhinoObject.TypeOf(o.Geometry()) & settings.ObjectTypeFilter) == 0) continue;
				if (!string.IsNullOrEmpty(settings.NameFilter) && o.Attributes().m_name != settings.NameFilter) continue;
				yield return RhinoObject.Wrap(o);
			}
		}
		public BoundingBox BoundingBox
		{
			get { BoundingBox b = Geometry.BoundingBox.Empty; foreach (MRhinoObject o in doc.m.AllObjects()) if (!o.IsDeleted()) b.Union(GeometryBase.ToBox(o.BoundingBox())); return b; }
		}
		public IEnumerator<RhinoObject> GetEnumerator() { return GetObjectList(ObjectType.AnyObject).GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The document's layers.</summary>
	public partial class LayerTable : IEnumerable<Layer>
	{
		private readonly RhinoDoc doc;
		internal LayerTable(RhinoDoc doc) { this.doc = doc; }
		private MRhinoLayerTable T { get { return doc.m.m_layer_table; } }
		public int Count { get { return T.LayerCount(); } }
		private readonly List<Layer> views = new List<Layer>();
		/// <summary>The document's layer at the index (the same object each time).</summary>
		public Layer this[int index]
		{
			get
			{
				MRhinoLayer l = T[index] as MRhinoLayer;
				if (l == null) return null;
				while (views.Count <= index) views.Add(null);
				if (views[index] == null || views[index].l != l) views[index] = new Layer(doc, l);
				return views[index];
			}
		}
		public Layer CurrentLayer { get { return this[T.CurrentLayerIndex()]; } }
		public bool SetCurrentLayerIndex(int index, bool quiet) { return T.SetCurrentLayerIndex(index, quiet); }
		public int Add(Layer layer)
		{
			int i = T.AddLayer(layer.l);
			Layer added = this[i];
			if (added != null) added.RenderMaterial = layer.RenderMaterial;
			return i;
		}
		public int Add(string name, Color color) { return T.AddLayer(new OnLayer { m_name = name, m_color = new OnColor(color) }); }
		public Layer FindName(string name) { int i = T.FindLayer(name); return i < 0 ? null : this[i]; }
		public Layer FindIndex(int index) { return this[index]; }
		public IEnumerator<Layer> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The document's views.</summary>
	public class ViewTable : IEnumerable<Display.RhinoView>
	{
		private readonly RhinoDoc doc;
		internal ViewTable(RhinoDoc doc) { this.doc = doc; }
		/// <summary>
		/// Empty here; in RhinoCommon it redraws the document's views.
		/// </summary>
		public void Redraw() { }
		public Display.RhinoView ActiveView
		{
			get { MRhinoView v = RhUtil.RhinoApp().ActiveView(); return v == null ? null : new Display.RhinoView(v); }
			set { if (value != null) RhUtil.RhinoApp().SetActiveView(value.m); }
		}
		public Display.RhinoView Add(string title, Display.DefinedViewportProjection projection, Rectangle position, bool floating)
		{
			// Projection, position and floating are ignored and only the title is applied, unlike
			// RhinoCommon, which sets up the view with them.
			MRhinoView v = new MRhinoView();
			v.ActiveViewport().SetName(title);
			doc.m.AddView(v);
			return new Display.RhinoView(v);
		}
		public IEnumerator<Display.RhinoView> GetEnumerator() { foreach (MRhinoView v in doc.m.ViewList()) yield return new Display.RhinoView(v); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The document's lights (the sky light switch only).</summary>
	public class LightTable
	{
		public Render.Skylight Skylight { get; } = new Render.Skylight();
	}
}

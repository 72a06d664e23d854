// Plain stand-in for the CAD host's SDK (RMA.Rhino document objects, object references,
// attributes, grips and transform lists), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>Read access to the attributes of a document object.</summary>
	public interface IRhinoObjectAttributes : IOn3dmObjectAttributes
	{
		OnColor DrawColor();
	}

	/// <summary>Attributes of a document object.</summary>
	public class MRhinoObjectAttributes : On3dmObjectAttributes, IRhinoObjectAttributes
	{
		public MRhinoObjectAttributes() { }
		public MRhinoObjectAttributes(IOn3dmObjectAttributes other) : base(other) { }
		/// <summary>The colour the object is drawn in (its own, or its layer's).</summary>
		public OnColor DrawColor() { return DrawColor(RhUtil.RhinoApp().ActiveDoc()); }
		public OnColor DrawColor(MRhinoDoc doc)
		{
			if (ColorSource() == IOn.object_color_source.color_from_object || doc == null) return new OnColor(m_color);
			IRhinoLayer layer = doc.m_layer_table[m_layer_index];
			return layer == null ? new OnColor(m_color) : new OnColor(layer.m_color);
		}
	}

	/// <summary>A growable list of integers.</summary>
	public class Arrayint : OnArray<int>
	{
		public Arrayint() { }
	}

	/// <summary>Read access to a document object.</summary>
	public interface IRhinoObject : IOnObject
	{
		IRhinoObjectAttributes Attributes();
		IOnGeometry Geometry();
		IOn.object_type ObjectType();
		MRhinoDoc Document();
		int IsSelected();
		bool IsSelectable();
		int Select(bool select, bool syncHighlight);
		int Select(bool select);
		int Select(bool select, bool syncHighlight, bool persistentSelect, bool ignoreGripsState);
		int Select(bool select, bool syncHighlight, bool persistentSelect, bool ignoreGripsState, bool ignoreLayerLocking, bool ignoreLayerVisibility);
		bool IsLocked();
		bool IsVisible();
		bool IsDeleted();
		bool IsSolid();
		bool IsInstanceDefinitionGeometry();
		bool GetTightBoundingBox(ref OnBoundingBox box, bool growBox);
		bool GetTightBoundingBox(ref OnBoundingBox box);
		string ShortDescription(bool plural);
		uint m_runtime_object_serial_number { get; }
		bool Highlight(bool enable);
	}

	/// <summary>An object of the document: geometry plus attributes.</summary>
	public class MRhinoObject : OnObject, IRhinoObject
	{
		public override bool IsValid() { return geometry == null || geometry.IsValid(); }
		public override OnClassId ClassId() { return new OnClassId(GetType().Name); }

		/// <summary>A copy of the object (attributes and geometry copied) outside any document.</summary>
		public override OnObject DuplicateOnObject()
		{
			MRhinoObject o = (MRhinoObject)MemberwiseClone();
			o.attributes = new MRhinoObjectAttributes(attributes);
			o.geometry = geometry == null ? null : geometry.Duplicate();
			o.document = null;
			return o;
		}
		private static uint nextSerial = 1;
		internal MRhinoObjectAttributes attributes = new MRhinoObjectAttributes();
		internal OnGeometry geometry;
		internal MRhinoDoc document;
		internal bool deleted;
		internal int selected;
		internal bool highlighted;
		private int gripsOn;

		public MRhinoObject() { m_runtime_object_serial_number = nextSerial++; m_grips = new MRhinoObjectGrips(this); }
		public MRhinoObject(IOn3dmObjectAttributes attributes) : this() { this.attributes = new MRhinoObjectAttributes(attributes); }

		public static MRhinoObject WrapNativePointer(IntPtr p, bool isConst, bool doDelete) { return NativeHandles.Get(p) as MRhinoObject; }

		public uint m_runtime_object_serial_number { get; private set; }
		/// <summary>The serial number the next object made will get.</summary>
		internal static uint NextRuntimeSerialNumber { get { return nextSerial; } }
		/// <summary>Grips of the object's control points, when they are on.</summary>
		public MRhinoObjectGrips m_grips { get; private set; }

		public IRhinoObjectAttributes Attributes() { return attributes; }
		public IOnGeometry Geometry() { return geometry; }
		public virtual IOn.object_type ObjectType() { return geometry == null ? IOn.object_type.unknown_object_type : geometry.ObjectType(); }
		public override Guid ModelObjectId() { return attributes.m_uuid; }
		public MRhinoDoc Document() { return document; }
		/// <summary>
		/// In this stub the sub-object flag is ignored and the result is only ever 0 or 1. The host
		/// can also report persistent selection and selected sub-objects with other values.
		/// </summary>
		public int IsSelected(bool checkSubObjects) { return selected; }
		public int IsSelected() { return selected; }
		public bool IsSelectable() { return !deleted && !IsLocked() && !IsHidden(); }
		public bool IsSelectable(bool ignoreSelectionState) { return IsSelectable(); }
		public bool IsSelectable(bool ignoreSelectionState, bool ignoreGripsState, bool ignoreLayerLocking, bool ignoreLayerVisibility) { return !deleted && (ignoreLayerLocking || !IsLocked()) && (ignoreLayerVisibility || !IsHidden()); }

		public int Select(bool select, bool syncHighlight)
		{
			if (deleted) return 0;
			int before = selected;
			selected = select ? 1 : 0;
			if (syncHighlight) highlighted = select;
			if (document != null && before != selected)
			{
				MRhinoDoc d = document;
				if (select) MRhinoEventWatcher.Raise(w => w.OnSelectObject(ref d, this));
				else MRhinoEventWatcher.Raise(w => w.OnDeselectObject(ref d, this));
			}
			return selected;
		}
		public int Select(bool select) { return Select(select, true); }
		public int Select() { return Select(true, true); }
		/// <summary>
		/// In this stub the persistent flag is ignored, so every selection acts as a plain one. The
		/// host keeps persistent selections apart.
		/// </summary>
		public int Select(bool select, bool syncHighlight, bool persistentSelect) { return Select(select, syncHighlight); }
		public int Select(bool select, bool syncHighlight, bool persistentSelect, bool ignoreGripsState) { return Select(select, syncHighlight); }
		/// <summary>Selects unless the object is locked or hidden (or its layer is), which the flags may ignore.</summary>
		public int Select(bool select, bool syncHighlight, bool persistentSelect, bool ignoreGripsState, bool ignoreLayerLocking, bool ignoreLayerVisibility)
		{
			if (select && !IsSelectable(true, ignoreGripsState, ignoreLayerLocking, ignoreLayerVisibility)) return 0;
			return Select(select, syncHighlight);
		}
		/// <summary>
		/// In this stub the component index is ignored and the whole object is selected or
		/// deselected. The host changes only the named component.
		/// </summary>
		public bool SelectSubObject(IOnCOMPONENT_INDEX componentIndex, bool select, bool syncHighlight) { Select(select, syncHighlight); return true; }
		public bool Highlight(bool enable) { highlighted = enable; return true; }

		public bool IsLocked()
		{
			if (attributes.Mode() == IOn.object_mode.locked_object) return true;
			IRhinoLayer layer = ObjectLayer();
			return layer != null && layer.IsLocked();
		}
		public bool IsHidden() { return attributes.Mode() == IOn.object_mode.hidden_object; }
		public bool IsVisible()
		{
			if (!attributes.IsVisible() || deleted) return false;
			IRhinoLayer layer = ObjectLayer();
			return layer == null || layer.IsVisible();
		}
		public bool IsDeleted() { return deleted; }
		public bool IsSolid() { OnBrep b = geometry as OnBrep; return b != null && b.IsSolid(); }
		public bool IsInstanceDefinitionGeometry() { return attributes.Mode() == IOn.object_mode.idef_object; }
		/// <summary>
		/// In this stub the result is always false, whatever analysis mode is on. The host reports
		/// whether that mode is active on the object.
		/// </summary>
		public bool InAnalysisMode(Guid analysisModeId) { return false; }
		public bool IsKindOf(IOnClassId id) { return id != null && (GetType().Name == id.ClassName() || (geometry != null && geometry.GetType().Name == id.ClassName())); }

		public OnBoundingBox BoundingBox() { return geometry == null ? new OnBoundingBox() : geometry.BoundingBox(); }
		public bool GetTightBoundingBox(ref OnBoundingBox box, bool growBox) { if (geometry == null) return false; return geometry.GetTightBoundingBox(ref box, growBox); }
		public bool GetTightBoundingBox(ref OnBoundingBox box) { return GetTightBoundingBox(ref box, false); }

		public string ShortDescription(bool plural)
		{
			switch (ObjectType())
			{
				case IOn.object_type.point_object: return plural ? "points" : "point";
				case IOn.object_type.curve_object: return plural ? "curves" : "curve";
				case IOn.object_type.surface_object: return plural ? "surfaces" : "surface";
				case IOn.object_type.brep_object: return (geometry as OnBrep) != null && ((OnBrep)geometry).IsSurface() ? (plural ? "surfaces" : "surface") : (plural ? "polysurfaces" : "polysurface");
				case IOn.object_type.mesh_object: return plural ? "meshes" : "mesh";
				case IOn.object_type.instance_reference: return plural ? "block instances" : "block instance";
				default: return plural ? "objects" : "object";
			}
		}

		public IRhinoLayer ObjectLayer() { return document == null ? null : document.m_layer_table.Layer(attributes.m_layer_index); }

		public int GripsOn() { return gripsOn; }
		public bool GripsSelected() { return m_grips.Grips.Exists(g => g.selected != 0); }
		public bool EnableGrips(bool enable)
		{
			gripsOn = enable ? 1 : 0;
			if (enable) m_grips.Build(); else m_grips.Clear();
			return true;
		}
		public int GetGrips(ref MRhinoGripObject[] grips) { grips = m_grips.Grips.ToArray(); return grips.Length; }

		public int MeshCount(int meshType, IOnMeshParameters mp) { OnMesh[] m = null; return GetMeshes(meshType, ref m); }
		public int GetMeshes(int meshType, ref OnMesh[] meshes)
		{
			if (geometry is OnMesh) { meshes = new[] { (OnMesh)geometry }; return 1; }
			OnBrep b = geometry as OnBrep ?? (geometry is OnSurface ? ((OnSurface)geometry).BrepForm() : null);
			if (b == null) { meshes = new OnMesh[0]; return 0; }
			return b.CreateMesh(new OnMeshParameters(), ref meshes);
		}

		public bool ModifyAttributes(IOn3dmObjectAttributes newAttributes, bool quiet)
		{
			if (document != null) return document.ModifyObjectAttributes(new MRhinoObjRef(this), newAttributes, quiet);
			attributes = new MRhinoObjectAttributes(newAttributes);
			return true;
		}
		public bool ModifyAttributes(IOn3dmObjectAttributes newAttributes) { return ModifyAttributes(newAttributes, false); }
		public bool ModifyAttributes(IOn3dmObjectAttributes newAttributes, bool enableUndo, bool quiet) { return ModifyAttributes(newAttributes, quiet); }

		public new bool SetUserString(string key, string value) { return attributes.SetUserString(key, value); }

		/// <summary>Display has nothing to draw in.</summary>
		public void Draw(MRhinoDisplayPipeline pipeline) { }

		internal virtual MRhinoObject Copy()
		{
			MRhinoObject o = (MRhinoObject)Activator.CreateInstance(GetType(), true);
			o.attributes = new MRhinoObjectAttributes(attributes);
			o.geometry = geometry == null ? null : geometry.Duplicate();
			return o;
		}

		public override string ToString() { return ShortDescription(false) + " " + attributes.m_uuid; }
	}

	/// <summary>A point object.</summary>
	public class MRhinoPointObject : MRhinoObject
	{
		public MRhinoPointObject() { geometry = new OnPoint(); }
		public MRhinoPointObject(IOn3dmObjectAttributes attributes) : base(attributes) { geometry = new OnPoint(); }
		public virtual OnPoint Point() { return (OnPoint)geometry; }
		public void SetPoint(IOn3dPoint p) { geometry = new OnPoint(p); }
	}

	/// <summary>A curve object.</summary>
	public class MRhinoCurveObject : MRhinoObject, IRhinoCurveObject
	{
		public MRhinoCurveObject() { }
		public MRhinoCurveObject(IOn3dmObjectAttributes attributes) : base(attributes) { }
		public static MRhinoCurveObject Cast(IOnObject o) { return o as MRhinoCurveObject; }
		public static MRhinoCurveObject ConstCast(IOnObject o) { return o as MRhinoCurveObject; }
		public OnCurve Curve() { return geometry as OnCurve; }
		public OnCurve SetCurve(IOnCurve curve) { geometry = ((OnCurve)curve).DuplicateCurve(); return (OnCurve)geometry; }
		public OnCurve SetCurve(OnCurve curve) { geometry = curve; return curve; }
	}

	/// <summary>Read access to a brep object.</summary>
	public interface IRhinoBrepObject : IRhinoObject
	{
		OnBrep Brep();
	}

	/// <summary>A brep (surface or polysurface) object.</summary>
	public class MRhinoBrepObject : MRhinoObject, IRhinoBrepObject
	{
		public static readonly OnClassId m_CRhinoBrepObject_class_id = new OnClassId("MRhinoBrepObject");
		public MRhinoBrepObject() { }
		public MRhinoBrepObject(IOn3dmObjectAttributes attributes) : base(attributes) { }
		public static MRhinoBrepObject Cast(IOnObject o) { return o as MRhinoBrepObject; }
		public static MRhinoBrepObject ConstCast(IOnObject o) { return o as MRhinoBrepObject; }
		public OnBrep Brep() { return geometry as OnBrep; }
		public OnBrep SetBrep(IOnBrep brep) { geometry = ((OnBrep)brep).DuplicateBrep(); return (OnBrep)geometry; }
		public OnBrep SetBrep(OnBrep brep) { geometry = brep; return brep; }
	}

	/// <summary>Read access to a curve object.</summary>
	public interface IRhinoCurveObject : IRhinoObject
	{
		OnCurve Curve();
	}

	/// <summary>A mesh object.</summary>
	public class MRhinoMeshObject : MRhinoObject
	{
		public MRhinoMeshObject() { }
		public MRhinoMeshObject(IOn3dmObjectAttributes attributes) : base(attributes) { }
		public OnMesh SetMesh(IOnMesh mesh) { geometry = ((OnMesh)mesh).DuplicateMesh(); return (OnMesh)geometry; }
		public OnMesh SetMesh(OnMesh mesh) { geometry = mesh; return mesh; }
	}

	/// <summary>A text dot: a point with a short text.</summary>
	public class MRhinoTextDot : MRhinoObject
	{
		private string textString = "";
		public MRhinoTextDot() { geometry = new OnPoint(); }
		public MRhinoTextDot(IOn3dmObjectAttributes attributes) : base(attributes) { geometry = new OnPoint(); }
		public void SetTextString(string s) { textString = s ?? ""; }
		public void SetPoint(IOn3dPoint p) { geometry = new OnPoint(p); }
		public override IOn.object_type ObjectType() { return IOn.object_type.annotation_object; }
	}

	/// <summary>A temporary object shown during a command; never saved.</summary>
	public class MRhinoPhantomObject : MRhinoObject
	{
		public static MRhinoPhantomObject Cast(IOnObject o) { return o as MRhinoPhantomObject; }
	}

	/// <summary>Grips of an object's control points (NURBS curves and surfaces).</summary>
	public class MRhinoObjectGrips
	{
		internal readonly List<MRhinoGripObject> Grips = new List<MRhinoGripObject>();
		private OnNurbsCurve curve;
		private OnNurbsSurface surface;
		private bool changed;

		internal MRhinoObjectGrips(MRhinoObject owner) { m_owner_object = owner; }

		public MRhinoObject m_owner_object { get; private set; }

		public OnNurbsCurve NurbsCurve() { return curve; }
		public OnNurbsSurface NurbsSurface() { return surface; }
		public int GripCount() { return Grips.Count; }

		internal void Clear() { Grips.Clear(); curve = null; surface = null; changed = false; }

		internal void Build()
		{
			Clear();
			OnGeometry g = m_owner_object.geometry;
			OnBrep b = g as OnBrep;
			if (g is OnCurve) curve = ((OnCurve)g).NurbsCurve();
			else if (g is OnSurface) surface = ((OnSurface)g).NurbsSurface();
			else if (b != null && b.IsSurface()) surface = b.m_S[0].NurbsSurface();
			if (curve != null)
				for (int i = 0; i < curve.CVCount(); i++) Grips.Add(new MRhinoGripObject(this, i, i, -1));
			else if (surface != null)
				for (int i = 0; i < surface.CVCount(0); i++)
					for (int j = 0; j < surface.CVCount(1); j++)
						Grips.Add(new MRhinoGripObject(this, Grips.Count, i, j));
		}

		internal On3dPoint Location(MRhinoGripObject g)
		{
			On3dPoint p = null;
			if (curve != null) curve.GetCV(g.i, ref p);
			else if (surface != null) surface.GetCV(g.i, g.j, ref p);
			return p ?? new On3dPoint();
		}

		internal void Move(MRhinoGripObject g, IOn3dPoint p)
		{
			if (curve != null) curve.SetCV(g.i, p);
			else if (surface != null) surface.SetCV(g.i, g.j, p);
			changed = true;
		}

		public MRhinoGripObject NurbsCurveGrip(int index) { return curve == null ? null : Grips.Find(g => g.i == index); }
		public MRhinoGripObject NurbsSurfaceGrip(int i, int j) { return surface == null ? null : Grips.Find(g => g.i == i && g.j == j); }

		/// <summary>Grip next to this one: dr/ds step along the two directions.</summary>
		internal MRhinoGripObject Neighbor(MRhinoGripObject g, int dr, int ds, bool wrap)
		{
			if (curve != null)
			{
				int k = g.i + dr;
				if (wrap) k = (k % curve.CVCount() + curve.CVCount()) % curve.CVCount();
				return NurbsCurveGrip(k);
			}
			if (surface != null)
			{
				int a = g.i + dr, b = g.j + ds;
				if (wrap) { a = (a % surface.CVCount(0) + surface.CVCount(0)) % surface.CVCount(0); b = (b % surface.CVCount(1) + surface.CVCount(1)) % surface.CVCount(1); }
				return NurbsSurfaceGrip(a, b);
			}
			return null;
		}

		/// <summary>Replaces the owner in its document by an object built from the moved grips.</summary>
		public MRhinoObject NewObject()
		{
			if (!changed) return null;
			MRhinoObject o;
			if (curve != null) { MRhinoCurveObject c = new MRhinoCurveObject(m_owner_object.Attributes()); c.SetCurve(new OnNurbsCurve(curve)); o = c; }
			else if (surface != null)
			{
				OnBrep b = new OnBrep();
				b.NewFace(new OnNurbsSurface(surface));
				MRhinoBrepObject bo = new MRhinoBrepObject(m_owner_object.Attributes());
				bo.SetBrep(b);
				o = bo;
			}
			else return null;
			MRhinoDoc doc = m_owner_object.document;
			if (doc != null) doc.ReplaceObject(new MRhinoObjRef(m_owner_object), o);
			changed = false;
			return o;
		}
	}

	/// <summary>A grip: one control point of its owner, shown as a point object.</summary>
	public class MRhinoGripObject : MRhinoPointObject
	{
		internal readonly int i, j;

		internal MRhinoGripObject(MRhinoObjectGrips owner, int index, int i, int j)
		{
			m_grip_owner = owner; m_grip_index = index; this.i = i; this.j = j;
			m_base_point = owner.Location(this);
			attributes.m_uuid = Guid.NewGuid();
		}

		public static MRhinoGripObject Cast(IOnObject o) { return o as MRhinoGripObject; }
		public static new MRhinoGripObject WrapNativePointer(IntPtr p, bool isConst, bool doDelete) { return NativeHandles.Get(p) as MRhinoGripObject; }

		public MRhinoObjectGrips m_grip_owner { get; private set; }
		public int m_grip_index { get; private set; }
		public On3dPoint m_base_point { get; private set; }

		public MRhinoObject Owner() { return m_grip_owner.m_owner_object; }
		public On3dPoint GripLocation() { return m_grip_owner.Location(this); }
		public On3dPoint GripBasePoint() { return new On3dPoint(m_base_point); }
		public override OnPoint Point() { return new OnPoint(GripLocation()); }
		public override IOn.object_type ObjectType() { return IOn.object_type.point_object; }
		public void MoveGrip(IOn3dPoint p) { m_grip_owner.Move(this, p); }
		public void MoveGrip(IOnXform xform) { m_grip_owner.Move(this, xform.Apply(m_base_point)); }
		public MRhinoGripObject NeighborGrip(int dr, int ds, int dt) { return m_grip_owner.Neighbor(this, dr, ds, false); }

		/// <summary>Appends this grip's curve control point index.</summary>
		public bool GetCurveCVIndices(ref Arrayint cvIndices)
		{
			if (m_grip_owner.NurbsCurve() == null) return false;
			if (cvIndices == null) cvIndices = new Arrayint();
			cvIndices.Append(i);
			return true;
		}

		/// <summary>Appends this grip's surface control point indices (i, j).</summary>
		public bool GetSurfaceCVIndices(ref Arrayint cvIndices)
		{
			if (m_grip_owner.NurbsSurface() == null) return false;
			if (cvIndices == null) cvIndices = new Arrayint();
			cvIndices.Append(i); cvIndices.Append(j);
			return true;
		}
	}

	/// <summary>Read access to an object reference.</summary>
	public interface IRhinoObjRef
	{
		MRhinoObject Object();
		IOnGeometry Geometry();
	}

	/// <summary>A reference to a document object (by id) and the piece of it that was picked.</summary>
	public class MRhinoObjRef : IRhinoObjRef
	{
		private MRhinoObject obj;
		public Guid m_uuid { get; private set; }
		public OnCOMPONENT_INDEX m_component_index = new OnCOMPONENT_INDEX();

		public MRhinoObjRef(IRhinoObject o) { obj = o as MRhinoObject; m_uuid = o == null ? Guid.Empty : o.ModelObjectId(); }
		public MRhinoObjRef(Guid id) { m_uuid = id; }

		public MRhinoObject Object()
		{
			if (obj != null && !obj.deleted) return obj;
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			MRhinoObject found = doc == null ? null : doc.LookupObject(m_uuid);
			return found ?? obj;
		}
		public Guid ObjectUuid() { return m_uuid; }
		public IOnGeometry Geometry() { MRhinoObject o = Object(); return o == null ? null : o.Geometry(); }
		public OnBrep Brep()
		{
			IOnGeometry g = Geometry();
			if (g is OnBrep) return (OnBrep)g;
			if (g is OnSurface) return ((OnSurface)g).BrepForm();
			return null;
		}
		public OnSurface Surface()
		{
			IOnGeometry g = Geometry();
			if (g is OnSurface) return (OnSurface)g;
			OnBrep b = g as OnBrep;
			return b != null && b.m_S.Count() > 0 ? b.m_S[b.m_F.Count() > 0 ? b.m_F[0].m_si : 0] : null;
		}
		public OnCurve Curve() { return Geometry() as OnCurve; }
		public OnMesh Mesh() { return Geometry() as OnMesh; }
		public OnPoint Point()
		{
			MRhinoObject o = Object();
			if (o is MRhinoGripObject) return ((MRhinoGripObject)o).Point();
			return Geometry() as OnPoint;
		}
		public bool IsSubGeometry() { return m_component_index.IsSet(); }
	}

	/// <summary>The objects and grips a transform acts on.</summary>
	public class MRhinoXformObjectList
	{
		private readonly List<MRhinoObject> objects = new List<MRhinoObject>();
		private readonly List<MRhinoGripObject> grips = new List<MRhinoGripObject>();

		public MRhinoXformObjectList() { }

		public MRhinoObject[] m_objects { get { return objects.ToArray(); } }
		public MRhinoGripObject[] m_grips { get { return grips.ToArray(); } }
		public MRhinoObject[] m_grip_owners
		{
			get
			{
				List<MRhinoObject> owners = new List<MRhinoObject>();
				foreach (MRhinoGripObject g in grips) if (!owners.Contains(g.Owner())) owners.Add(g.Owner());
				return owners.ToArray();
			}
		}

		public bool AddObject(IRhinoObject o)
		{
			MRhinoGripObject g = o as MRhinoGripObject;
			if (g != null) { if (!grips.Contains(g)) grips.Add(g); return true; }
			MRhinoObject m = o as MRhinoObject;
			if (m == null || objects.Contains(m)) return false;
			objects.Add(m);
			return true;
		}

		/// <summary>Adds the referenced object (a grip only when grips are included).</summary>
		public bool AddObject(MRhinoObjRef objRef, bool includeGrips)
		{
			MRhinoObject o = objRef == null ? null : objRef.Object();
			if (o == null || (o is MRhinoGripObject && !includeGrips)) return false;
			return AddObject(o);
		}

		/// <summary>Adds the objects (or grips) a get-object picked.</summary>
		public int AddObjects(MRhinoGetObject go, bool includeGrips)
		{
			int n = 0;
			for (int i = 0; i < go.ObjectCount(); i++)
			{
				MRhinoObject o = go.Object(i).Object();
				if (o is MRhinoGripObject && !includeGrips) continue;
				if (AddObject(o)) n++;
			}
			return n;
		}
	}
}

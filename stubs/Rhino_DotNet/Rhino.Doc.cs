// Plain stand-in for the CAD host's SDK (RMA.Rhino.MRhinoDoc: a document whose object table holds
// objects), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>A document: objects, layers, groups, dimension styles, views and settings.</summary>
	public class MRhinoDoc
	{
		private static int nextSerial = 1;
		private readonly List<MRhinoObject> objects = new List<MRhinoObject>();
		private readonly List<MRhinoUndoEventHandler> undoEvents = new List<MRhinoUndoEventHandler>();
		private readonly MRhinoDocProperties properties;
		private readonly On3dmUnitsAndTolerances modelUnits = new On3dmUnitsAndTolerances();
		private readonly On3dmUnitsAndTolerances pageUnits = new On3dmUnitsAndTolerances();
		private readonly List<MRhinoView> views = new List<MRhinoView>();
		private string title = "Untitled";
		private string pathName = "";
		private bool modified;
		private int undoDepth;

		public MRhinoDoc()
		{
			RuntimeSerialNumber = nextSerial++;
			properties = new MRhinoDocProperties(modelUnits);
			m_layer_table = new MRhinoLayerTable(this);
			m_group_table = new MRhinoGroupTable();
			m_dimstyle_table = new MRhinoDimStyleTable();
			FourViewLayout(false);
		}

		public int RuntimeSerialNumber { get; private set; }

		/// <summary>Finds the document a native pointer (from the newer SDK) stands for.</summary>
		public static MRhinoDoc WrapNativePointer(IntPtr pointer, bool isConst, bool doDelete) { return NativeHandles.Get(pointer) as MRhinoDoc; }
		public IntPtr NativePointer() { return NativeHandles.Of(this); }

		public MRhinoLayerTable m_layer_table { get; private set; }
		public MRhinoGroupTable m_group_table { get; private set; }
		public MRhinoDimStyleTable m_dimstyle_table { get; private set; }

		// Settings ------------------------------------------------------------------------------

		public double AbsoluteTolerance() { return modelUnits.m_absolute_tolerance; }
		public void SetAbsoluteTolerance(double t) { modelUnits.m_absolute_tolerance = t; }
		public double AngleToleranceDegrees() { return modelUnits.m_angle_tolerance * 180.0 / Math.PI; }
		public OnUnitSystem ModelUnits() { return modelUnits.m_unit_system; }
		public OnUnitSystem PageUnits() { return pageUnits.m_unit_system; }
		public IOn.unit_system UnitSystem() { return modelUnits.m_unit_system.m_unit_system; }
		public MRhinoDocProperties Properties() { return properties; }
		public string GetTitle() { return title; }
		public string GetPathName() { return pathName; }
		public void SetModifiedFlag(bool modified) { this.modified = modified; }
		public bool IsModified() { return modified; }

		// Objects -------------------------------------------------------------------------------

		internal IEnumerable<MRhinoObject> AllObjects() { return objects.ToArray(); }

		public MRhinoObjectAttributes GetDefaultObjectAttributes() { return new MRhinoObjectAttributes { m_layer_index = m_layer_table.CurrentLayerIndex() }; }
		public void GetDefaultObjectAttributes(ref MRhinoObjectAttributes attributes) { attributes = GetDefaultObjectAttributes(); }
		public void GetDefaultObjectAttributes(ref On3dmObjectAttributes attributes) { attributes = GetDefaultObjectAttributes(); }

		/// <summary>Adds an object created by the caller.</summary>
		public bool AddObject(MRhinoObject obj) { return AddObject(obj, false, false); }
		public bool AddObject(MRhinoObject obj, bool reference, bool inHistory)
		{
			if (obj == null || objects.Contains(obj)) return false;
			if (obj.attributes.m_uuid == Guid.Empty || LookupObject(obj.attributes.m_uuid) != null) obj.attributes.m_uuid = Guid.NewGuid();
			if (m_layer_table[obj.attributes.m_layer_index] == null) obj.attributes.m_layer_index = m_layer_table.CurrentLayerIndex();
			obj.document = this;
			obj.deleted = false;
			objects.Add(obj);
			modified = true;
			MRhinoDoc d = this;
			MRhinoEventWatcher.Raise(w => w.OnAddObject(ref d, ref obj));
			return true;
		}

		private T Add<T>(T obj, IOn3dmObjectAttributes attributes) where T : MRhinoObject
		{
			if (attributes != null) obj.attributes = new MRhinoObjectAttributes(attributes);
			else obj.attributes.m_layer_index = m_layer_table.CurrentLayerIndex();
			return AddObject(obj) ? obj : null;
		}

		public MRhinoCurveObject AddCurveObject(IOnCurve curve) { return AddCurveObject(curve, null); }
		public MRhinoCurveObject AddCurveObject(IOnCurve curve, IOn3dmObjectAttributes attributes)
		{
			if (curve == null) return null;
			MRhinoCurveObject o = new MRhinoCurveObject();
			o.SetCurve(curve);
			return Add(o, attributes);
		}
		public MRhinoCurveObject AddCurveObject(OnPolyline polyline, IOn3dmObjectAttributes attributes) { return AddCurveObject(new OnPolylineCurve(polyline), attributes); }

		public MRhinoBrepObject AddBrepObject(IOnBrep brep) { return AddBrepObject(brep, null); }
		public MRhinoBrepObject AddBrepObject(IOnBrep brep, IOn3dmObjectAttributes attributes)
		{
			if (brep == null) return null;
			MRhinoBrepObject o = new MRhinoBrepObject();
			o.SetBrep(brep);
			return Add(o, attributes);
		}

		public MRhinoBrepObject AddSurfaceObject(IOnSurface surface) { return AddSurfaceObject(surface, null); }
		public MRhinoBrepObject AddSurfaceObject(IOnSurface surface, IOn3dmObjectAttributes attributes)
		{
			if (surface == null) return null;
			OnBrep b = new OnBrep();
			b.NewFace((OnSurface)((OnSurface)surface).Duplicate());
			MRhinoBrepObject o = new MRhinoBrepObject();
			o.SetBrep(b);
			return Add(o, attributes);
		}

		public MRhinoMeshObject AddMeshObject(IOnMesh mesh) { return AddMeshObject(mesh, null); }
		public MRhinoMeshObject AddMeshObject(IOnMesh mesh, IOn3dmObjectAttributes attributes)
		{
			if (mesh == null) return null;
			MRhinoMeshObject o = new MRhinoMeshObject();
			o.SetMesh(mesh);
			return Add(o, attributes);
		}

		public MRhinoPointObject AddPointObject(IOn3dPoint point) { return AddPointObject(point, null); }
		public MRhinoPointObject AddPointObject(IOn3dPoint point, IOn3dmObjectAttributes attributes)
		{
			MRhinoPointObject o = new MRhinoPointObject();
			o.SetPoint(point);
			return Add(o, attributes);
		}

		public MRhinoObject LookupObject(Guid id)
		{
			if (id == Guid.Empty) return null;
			MRhinoObject o = objects.Find(x => x.attributes.m_uuid == id && !x.deleted);
			if (o != null) return o;
			foreach (MRhinoObject x in objects)
				if (!x.deleted && x.GripsOn() != 0)
				{
					MRhinoGripObject g = x.m_grips.Grips.Find(gr => gr.attributes.m_uuid == id);
					if (g != null) return g;
				}
			return null;
		}

		/// <summary>The undeleted objects on the layer; returns their count.</summary>
		public int LookupObject(IRhinoLayer layer, ref MRhinoObject[] objectList)
		{
			int index = layer == null ? -1 : layer.m_layer_index;
			objectList = objects.FindAll(o => !o.deleted && o.attributes.m_layer_index == index).ToArray();
			return objectList.Length;
		}

		public MRhinoObject LookupObjectByRuntimeSerialNumber(uint serial) { return objects.Find(x => x.m_runtime_object_serial_number == serial); }

		/// <summary>Objects answering to a typed id or name ("All" gives every selectable object).</summary>
		internal List<MRhinoObject> FindByIdOrName(string token)
		{
			List<MRhinoObject> found = new List<MRhinoObject>();
			Guid id;
			string bare = CommandLine.Bare(token);
			if (Guid.TryParse(bare, out id)) { MRhinoObject o = LookupObject(id); if (o != null) found.Add(o); return found; }
			if (bare.Equals("All", StringComparison.OrdinalIgnoreCase)) { found.AddRange(objects.FindAll(o => !o.deleted && o.IsSelectable())); return found; }
			foreach (MRhinoObject o in objects)
			{
				if (o.deleted) continue;
				if (string.Equals(o.attributes.m_name, bare, StringComparison.OrdinalIgnoreCase)) found.Add(o);
				if (o.GripsOn() != 0)
					foreach (MRhinoGripObject g in o.m_grips.Grips)
						if (string.Equals(g.attributes.m_name, bare, StringComparison.OrdinalIgnoreCase)) found.Add(g);
			}
			return found;
		}

		public bool DeleteObject(IRhinoObjRef objRef) { return DeleteObject(objRef, false, false); }
		public bool DeleteObject(IRhinoObjRef objRef, bool quiet) { return DeleteObject(objRef, quiet, false); }
		public bool DeleteObject(IRhinoObjRef objRef, bool quiet, bool ignoreModes)
		{
			MRhinoObject o = objRef == null ? null : objRef.Object();
			if (o == null || o.deleted || !objects.Contains(o)) return false;
			if (!ignoreModes && o.IsLocked()) return false;
			o.Select(false, true);
			o.deleted = true;
			modified = true;
			MRhinoDoc d = this;
			MRhinoEventWatcher.Raise(w => w.OnDeleteObject(ref d, ref o));
			return true;
		}

		/// <summary>Puts a new object in the old one's place (same id).</summary>
		public bool ReplaceObject(IRhinoObjRef objRef, MRhinoObject newObject)
		{
			MRhinoObject old = objRef == null ? null : objRef.Object();
			if (old == null || newObject == null || !objects.Contains(old)) return false;
			MRhinoDoc d = this;
			MRhinoEventWatcher.Raise(w => w.OnReplaceObject(ref d, ref old, ref newObject));
			newObject.attributes.m_uuid = old.attributes.m_uuid;
			old.deleted = true;
			MRhinoEventWatcher.Raise(w => w.OnDeleteObject(ref d, ref old));
			newObject.document = this;
			newObject.deleted = false;
			objects[objects.IndexOf(old)] = newObject;
			MRhinoEventWatcher.Raise(w => w.OnAddObject(ref d, ref newObject));
			modified = true;
			return true;
		}

		public bool ReplaceObject(IRhinoObjRef objRef, MRhinoObject newObject, bool ignoreModes) { return ReplaceObject(objRef, newObject); }

		private MRhinoObject ReplaceGeometry(IRhinoObjRef objRef, OnGeometry geometry)
		{
			MRhinoObject old = objRef == null ? null : objRef.Object();
			if (old == null) return null;
			MRhinoObject n;
			if (geometry is OnCurve) { MRhinoCurveObject c = new MRhinoCurveObject(old.Attributes()); c.SetCurve((OnCurve)geometry.Duplicate()); n = c; }
			else if (geometry is OnBrep) { MRhinoBrepObject b = new MRhinoBrepObject(old.Attributes()); b.SetBrep((OnBrep)geometry.Duplicate()); n = b; }
			else if (geometry is OnSurface) { MRhinoBrepObject b = new MRhinoBrepObject(old.Attributes()); b.SetBrep(((OnSurface)geometry).BrepForm()); n = b; }
			else if (geometry is OnMesh) { MRhinoMeshObject m = new MRhinoMeshObject(old.Attributes()); m.SetMesh((OnMesh)geometry.Duplicate()); n = m; }
			else if (geometry is OnPoint) { MRhinoPointObject p = new MRhinoPointObject(old.Attributes()); p.SetPoint(((OnPoint)geometry).point); n = p; }
			else return null;
			return ReplaceObject(objRef, n) ? n : null;
		}

		public MRhinoObject ReplaceObject(IRhinoObjRef objRef, IOnCurve curve) { return ReplaceGeometry(objRef, (OnGeometry)curve); }
		public MRhinoObject ReplaceObject(IRhinoObjRef objRef, IOnSurface surface) { return ReplaceGeometry(objRef, (OnGeometry)surface); }
		public MRhinoObject ReplaceObject(IRhinoObjRef objRef, IOnBrep brep) { return ReplaceGeometry(objRef, (OnGeometry)brep); }
		public MRhinoObject ReplaceObject(IRhinoObjRef objRef, IOnMesh mesh) { return ReplaceGeometry(objRef, (OnGeometry)mesh); }
		public MRhinoObject ReplaceObject(IRhinoObjRef objRef, IOn3dPoint point) { return ReplaceGeometry(objRef, new OnPoint(point)); }

		/// <summary>Moves an object (a transformed copy replaces it unless it is deleted).</summary>
		public MRhinoObject TransformObject(IRhinoObjRef objRef, IOnXform xform, bool deleteOriginal, bool ignoreModes, bool addTransformHistory)
		{
			MRhinoObject old = objRef == null ? null : objRef.Object();
			if (old == null || old.geometry == null) return null;
			MRhinoObject n = old.Copy();
			n.geometry.Transform(xform);
			// The copy that replaces the original stays selected as the original was.
			if (deleteOriginal) { n.selected = old.selected; return ReplaceObject(objRef, n) ? n : null; }
			n.attributes.m_uuid = Guid.Empty;
			return AddObject(n) ? n : null;
		}
		/// <summary>Moves the object; the reference is pointed at the object that replaced it.</summary>
		public MRhinoObject TransformObject(ref MRhinoObjRef objRef, IOnXform xform)
		{
			MRhinoObject o = TransformObject(objRef, xform, true, false, false);
			if (o != null) objRef = new MRhinoObjRef(o);
			return o;
		}

		/// <summary>Transforms every object the iterator gives (each is replaced by its transformed copy).</summary>
		public int TransformObjects(ref MRhinoObjectIterator iterator, IOnXform xform) { return TransformObjects(ref iterator, xform, true, false, false); }
		public int TransformObjects(ref MRhinoObjectIterator iterator, IOnXform xform, bool deleteOriginal, bool ignoreModes, bool addTransformHistory)
		{
			List<MRhinoObject> list = new List<MRhinoObject>();
			for (MRhinoObject o = iterator.First(); o != null; o = iterator.Next()) list.Add(o);
			int n = 0;
			foreach (MRhinoObject o in list)
			{
				MRhinoGripObject g = o as MRhinoGripObject;
				if (g != null) { g.MoveGrip(xform.Apply(g.GripLocation())); n++; continue; }
				if (TransformObject(new MRhinoObjRef(o), xform, deleteOriginal, ignoreModes, addTransformHistory) != null) n++;
			}
			return n;
		}

		public bool ModifyObjectAttributes(IRhinoObjRef objRef, IOn3dmObjectAttributes newAttributes) { return ModifyObjectAttributes(objRef, newAttributes, false); }
		public bool ModifyObjectAttributes(IRhinoObjRef objRef, IOn3dmObjectAttributes newAttributes, bool quiet)
		{
			MRhinoObject o = objRef == null ? null : objRef.Object();
			if (o == null || newAttributes == null) return false;
			MRhinoObjectAttributes old = new MRhinoObjectAttributes(o.attributes);
			Guid id = o.attributes.m_uuid;
			o.attributes = new MRhinoObjectAttributes(newAttributes);
			o.attributes.m_uuid = id;
			modified = true;
			MRhinoDoc d = this;
			MRhinoEventWatcher.Raise(w => w.OnModifyObjectAttributes(ref d, ref o, old));
			return true;
		}

		public bool ShowObject(IRhinoObjRef objRef) { return SetMode(objRef, IOn.object_mode.normal_object, IOn.object_mode.hidden_object); }
		public bool ShowObject(IRhinoObjRef objRef, bool ignoreLayerMode) { return ShowObject(objRef); }
		public bool HideObject(IRhinoObjRef objRef) { return SetMode(objRef, IOn.object_mode.hidden_object, IOn.object_mode.normal_object); }
		public bool UnlockObject(IRhinoObjRef objRef) { return SetMode(objRef, IOn.object_mode.normal_object, IOn.object_mode.locked_object); }
		public bool UnlockObject(IRhinoObjRef objRef, bool ignoreLayerMode) { return UnlockObject(objRef); }

		private bool SetMode(IRhinoObjRef objRef, IOn.object_mode mode, IOn.object_mode from)
		{
			MRhinoObject o = objRef == null ? null : objRef.Object();
			if (o == null || o.attributes.Mode() != from) return false;
			MRhinoObjectAttributes a = new MRhinoObjectAttributes(o.attributes);
			a.SetMode(mode);
			if (mode != IOn.object_mode.normal_object) o.Select(false, true);
			return ModifyObjectAttributes(objRef, a, true);
		}

		public MRhinoObject[] SelectedObjectList() { return objects.FindAll(o => !o.deleted && o.selected != 0).ToArray(); }

		public int UnselectAll(bool ignorePersistentSelections)
		{
			int n = 0;
			foreach (MRhinoObject o in objects)
			{
				if (o.selected != 0) { o.selected = 0; o.highlighted = false; n++; }
				if (o.GripsOn() != 0) foreach (MRhinoGripObject g in o.m_grips.Grips) g.selected = 0;
			}
			MRhinoDoc d = this;
			MRhinoEventWatcher.Raise(w => w.OnDeselectAllObjects(ref d, n));
			return n;
		}
		public int UnselectAll() { return UnselectAll(false); }
		internal int SelectAll() { int n = 0; foreach (MRhinoObject o in objects) if (!o.deleted && o.IsSelectable()) { o.Select(true, true); n++; } return n; }

		// Undo ----------------------------------------------------------------------------------

		public uint BeginUndoRecord(string description) { undoDepth++; return (uint)undoDepth; }
		/// <summary>
		/// Undo records in this stub only count how deeply BeginUndoRecord calls are nested, and no
		/// document changes are recorded. Rhino records the changes made between BeginUndoRecord
		/// and EndUndoRecord so that Undo can reverse them. Here, UndoLast replays only custom undo
		/// events.
		/// </summary>
		public bool EndUndoRecord() { if (undoDepth > 0) undoDepth--; return true; }
		public bool AddCustomUndoEvent(MRhinoUndoEventHandler handler) { if (handler == null) return false; undoEvents.Add(handler); return true; }
		/// <summary>Undoes the last custom undo event (the host's Undo command).</summary>
		internal bool UndoLast()
		{
			if (undoEvents.Count == 0) return false;
			MRhinoUndoEventHandler h = undoEvents[undoEvents.Count - 1];
			undoEvents.RemoveAt(undoEvents.Count - 1);
			h.Undo(null, h.Description, false, (uint)undoEvents.Count + 1);
			return true;
		}

		// Views ---------------------------------------------------------------------------------

		public void Redraw() { }
		/// <summary>
		/// Together with Redraw above, these do nothing in this stub. In Rhino they redraw or
		/// regenerate the views.
		/// </summary>
		public void Regen() { }
		public void ViewModified(MRhinoView view) { }

		public int GetViewList(ref MRhinoView[] viewList) { return GetViewList(ref viewList, true, false); }
		public int GetViewList(ref MRhinoView[] viewList, bool includeStandardViews, bool includePageViews)
		{
			List<MRhinoView> list = views.FindAll(v => (v is MRhinoPageView) ? includePageViews : includeStandardViews);
			viewList = list.ToArray();
			return viewList.Length;
		}

		internal void AddView(MRhinoView v) { views.Add(v); v.document = this; }

		public bool CloseRhinoView(MRhinoView view) { return views.Remove(view); }

		/// <summary>Top, Front, Right and Perspective views.</summary>
		public void FourViewLayout(bool useMatchingViews)
		{
			views.RemoveAll(v => !(v is MRhinoPageView));
			AddView(new MRhinoView("Top", new OnPlane(new On3dPoint(), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0)), IOn.view_projection.parallel_view));
			AddView(new MRhinoView("Front", new OnPlane(new On3dPoint(), new On3dVector(1, 0, 0), new On3dVector(0, 0, 1)), IOn.view_projection.parallel_view));
			AddView(new MRhinoView("Right", new OnPlane(new On3dPoint(), new On3dVector(0, 1, 0), new On3dVector(0, 0, 1)), IOn.view_projection.parallel_view));
			AddView(new MRhinoView("Perspective", new OnPlane(), IOn.view_projection.perspective_view));
			RhUtil.RhinoApp().SetActiveViewInternal(views[views.Count - 1]);
		}

		public void ReplaceModelViews(On3dmView[] viewList)
		{
			views.RemoveAll(v => !(v is MRhinoPageView));
			foreach (On3dmView v in viewList)
			{
				// A viewport's settings record carries that viewport's name, plane and projection.
				MRhinoViewport vp = (v as MRhinoViewportSettings)?.m_vp;
				AddView(vp == null ? new MRhinoView(v.m_name, v.m_cplane.m_plane, IOn.view_projection.parallel_view) : new MRhinoView(vp.Name(), vp.ConstructionPlane().m_plane, vp.Projection()));
			}
		}

		public MRhinoView[] ViewList() { return views.ToArray(); }

		public override string ToString() { return title; }
	}
}

// Plain stand-in for the CAD host's SDK (RMA.Rhino document, its object, layer, group and
// dimension-style tables, and the object iterator), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>The object iterator's filters.</summary>
	public interface IRhinoObjectIterator
	{
		enum object_state { normal_objects = 1, locked_objects = 2, hidden_objects = 4, idef_objects = 8, deleted_objects = 16, normal_or_locked_objects = 3, undeleted_objects = 7, all_objects = 0xFFFF }
		enum object_category { active_objects = 1, reference_objects = 2, active_and_reference_objects = 3 }
	}

	/// <summary>Walks the objects of a document that pass its filters.</summary>
	public class MRhinoObjectIterator : IRhinoObjectIterator, IEnumerable<MRhinoObject>
	{
		private readonly MRhinoDoc doc;
		private readonly IRhinoObjectIterator.object_state state;
		private bool selectedOnly, includeGrips, includeLights, includePhantoms;
		private int layerFilter = -1;
		private IOn.object_type typeFilter = IOn.object_type.any_object;
		private List<MRhinoObject> snapshot;
		private int position;

		public MRhinoObjectIterator(IRhinoObjectIterator.object_state state) : this(RhUtil.RhinoApp().ActiveDoc(), state, IRhinoObjectIterator.object_category.active_objects) { }
		public MRhinoObjectIterator(IRhinoObjectIterator.object_state state, IRhinoObjectIterator.object_category category) : this(RhUtil.RhinoApp().ActiveDoc(), state, category) { }
		public MRhinoObjectIterator(MRhinoDoc doc, IRhinoObjectIterator.object_state state) : this(doc, state, IRhinoObjectIterator.object_category.active_objects) { }
		/// <summary>
		/// The category argument is dropped in this stub, so reference objects are never set apart
		/// from active ones; the host's iterator filters on it.
		/// </summary>
		public MRhinoObjectIterator(MRhinoDoc doc, IRhinoObjectIterator.object_state state, IRhinoObjectIterator.object_category category)
		{
			this.doc = doc;
			this.state = state;
		}

		public void EnableSelectedFilter(bool enable) { selectedOnly = enable; }
		/// <summary>
		/// checkSubObjects is ignored in this stub, while the host also returns objects that have
		/// only a selected sub-object when it is true.
		/// </summary>
		public void EnableSelectedFilter(bool enable, bool checkSubObjects) { selectedOnly = enable; }
		public void IncludeGrips(bool include) { includeGrips = include; }
		public void SetLayerFilter(int layerIndex) { layerFilter = layerIndex; }
		public void SetObjectFilter(uint filter) { typeFilter = (IOn.object_type)filter; }
		/// <summary>Model space is the only space here: a filter on page space lists nothing.</summary>
		public void SetSpaceFilter(bool enable, IOn.active_space space, bool alsoIncludeReferences) { pageSpaceOnly = enable && space == IOn.active_space.page_space; }
		private bool pageSpaceOnly;

		private bool Passes(MRhinoObject o)
		{
			if (o.deleted && (state & IRhinoObjectIterator.object_state.deleted_objects) == 0) return false;
			IOn.object_mode mode = o.attributes.Mode();
			if (!o.deleted)
			{
				if (mode == IOn.object_mode.normal_object && (state & IRhinoObjectIterator.object_state.normal_objects) == 0) return false;
				if (mode == IOn.object_mode.locked_object && (state & IRhinoObjectIterator.object_state.locked_objects) == 0) return false;
				if (mode == IOn.object_mode.hidden_object && (state & IRhinoObjectIterator.object_state.hidden_objects) == 0) return false;
				if (mode == IOn.object_mode.idef_object && (state & IRhinoObjectIterator.object_state.idef_objects) == 0) return false;
				if (mode == IOn.object_mode.normal_object && (state & IRhinoObjectIterator.object_state.hidden_objects) == 0 && state != IRhinoObjectIterator.object_state.all_objects)
				{
					IRhinoLayer layer = o.ObjectLayer();
					if (layer != null && !layer.IsVisible() && (state & IRhinoObjectIterator.object_state.normal_objects) != 0 && state == IRhinoObjectIterator.object_state.normal_objects) return false;
				}
			}
			if (pageSpaceOnly) return false;
			if (selectedOnly && o.selected == 0) return false;
			if (layerFilter >= 0 && o.attributes.m_layer_index != layerFilter) return false;
			if (typeFilter != IOn.object_type.any_object && typeFilter != 0 && (o.ObjectType() & typeFilter) == 0) return false;
			return true;
		}

		public MRhinoObject First()
		{
			snapshot = new List<MRhinoObject>();
			if (doc != null)
				foreach (MRhinoObject o in doc.AllObjects())
				{
					if (!Passes(o)) continue;
					snapshot.Add(o);
					if (includeGrips && o.GripsOn() != 0)
						foreach (MRhinoGripObject g in o.m_grips.Grips)
							if (!selectedOnly || g.selected != 0) snapshot.Add(g);
				}
			position = 0;
			return Next();
		}

		public MRhinoObject Next()
		{
			if (snapshot == null) return First();
			return position < snapshot.Count ? snapshot[position++] : null;
		}

		public IEnumerator<MRhinoObject> GetEnumerator()
		{
			for (MRhinoObject o = First(); o != null; o = Next()) yield return o;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>Read access to a layer of the document.</summary>
	public interface IRhinoLayer : IOnLayer
	{
		bool m_sublayer_bVisible { get; }
		bool m_sublayer_bLocked { get; }
		bool IsDeleted();
		IRhinoLayer ParentLayer();
		IRhinoLayer ParentLayer(bool rootLevelParent);
	}

	/// <summary>A layer of the document's layer table.</summary>
	public class MRhinoLayer : OnLayer, IRhinoLayer
	{
		internal MRhinoLayerTable table;
		internal bool deleted;

		internal MRhinoLayer(MRhinoLayerTable table, IOnLayer settings) : base(settings) { this.table = table; }

		public bool m_sublayer_bVisible { get; set; } = true;
		public bool m_sublayer_bLocked { get; set; }
		public bool IsDeleted() { return deleted; }
		public IRhinoLayer ParentLayer() { return m_parent_layer_id == Guid.Empty ? null : table.FindLayer(m_parent_layer_id); }
		/// <summary>The parent layer, or the top-level ancestor when asked; null at the top level.</summary>
		public IRhinoLayer ParentLayer(bool rootLevelParent)
		{
			IRhinoLayer p = ParentLayer();
			if (!rootLevelParent) return p;
			while (p != null && p.ParentLayer() != null) p = p.ParentLayer();
			return p;
		}
		public IRhinoLayer[] Children() { return table.ChildrenOf(m_layer_id); }
		public bool IsChildOf(IRhinoLayer other)
		{
			for (IRhinoLayer p = ParentLayer(); p != null; p = p.ParentLayer())
				if (p.m_layer_id == other.m_layer_id) return true;
			return false;
		}
		/// <summary>
		/// Does nothing and always reports success in this stub; the host sets the layer's
		/// visibility in that viewport.
		/// </summary>
		public bool SetPerViewportVisible(Guid viewportId, bool visible) { return true; }
	}

	/// <summary>Read access to the layer table.</summary>
	public interface IRhinoLayerTable
	{
		IRhinoLayer this[int index] { get; }
	}

	/// <summary>The document's layers.</summary>
	public class MRhinoLayerTable : IRhinoLayerTable
	{
		private readonly MRhinoDoc doc;
		private readonly List<MRhinoLayer> layers = new List<MRhinoLayer>();
		private int current;

		internal MRhinoLayerTable(MRhinoDoc doc)
		{
			this.doc = doc;
			OnLayer def = new OnLayer { m_name = "Default" };
			AddLayer(def);
		}

		public int LayerCount() { return layers.Count; }
		public int CurrentLayerIndex() { return current; }
		public IRhinoLayer CurrentLayer() { return layers[current]; }
		public IRhinoLayer this[int index] { get { return index >= 0 && index < layers.Count ? layers[index] : null; } }
		public IRhinoLayer Layer(int index) { return this[index]; }

		internal MRhinoLayer FindLayer(Guid id) { return layers.Find(l => l.m_layer_id == id && !l.deleted); }
		internal IRhinoLayer[] ChildrenOf(Guid id) { return layers.FindAll(l => l.m_parent_layer_id == id && !l.deleted && id != Guid.Empty).ToArray(); }

		public int FindLayer(string name) { return layers.FindIndex(l => !l.deleted && string.Equals(l.m_name, name, StringComparison.OrdinalIgnoreCase)); }
		public int FindLayer(string name, bool ignoreDeletedLayers) { return layers.FindIndex(l => (!ignoreDeletedLayers || !l.deleted) && string.Equals(l.m_name, name, StringComparison.OrdinalIgnoreCase)); }

		public int AddLayer(IOnLayer settings)
		{
			MRhinoLayer layer = new MRhinoLayer(this, settings);
			if (layer.m_layer_id == Guid.Empty) layer.m_layer_id = Guid.NewGuid();
			if (FindLayer(layer.m_layer_id) != null) layer.m_layer_id = Guid.NewGuid();
			if (string.IsNullOrEmpty(layer.m_name)) layer.m_name = "Layer " + (layers.Count + 1).ToString("00");
			layer.m_layer_index = layers.Count;
			layers.Add(layer);
			Raise(IRhinoEventWatcher.layer_event.layer_added, layer.m_layer_index, null);
			return layer.m_layer_index;
		}

		public bool ModifyLayer(IOnLayer settings, int index) { return ModifyLayer(settings, index, false); }
		public bool ModifyLayer(IOnLayer settings, int index, bool quiet)
		{
			if (index < 0 || index >= layers.Count) return false;
			MRhinoLayer layer = layers[index];
			OnLayer old = new OnLayer(layer);
			Guid id = layer.m_layer_id;
			layer.CopyFrom(settings);
			layer.m_layer_id = id;
			layer.m_layer_index = index;
			Raise(IRhinoEventWatcher.layer_event.layer_modified, index, old);
			return true;
		}

		public bool DeleteLayer(int index, bool quiet)
		{
			if (index < 0 || index >= layers.Count || index == current) return false;
			foreach (MRhinoObject o in doc.AllObjects())
				if (!o.deleted && o.attributes.m_layer_index == index) doc.DeleteObject(new MRhinoObjRef(o), true, quiet);
			layers[index].deleted = true;
			Raise(IRhinoEventWatcher.layer_event.layer_deleted, index, null);
			return true;
		}

		public bool SetCurrentLayerIndex(int index) { return SetCurrentLayerIndex(index, false); }
		public bool SetCurrentLayerIndex(int index, bool quiet)
		{
			if (index < 0 || index >= layers.Count || layers[index].deleted) return false;
			current = index;
			Raise(IRhinoEventWatcher.layer_event.current_layer, index, null);
			return true;
		}

		/// <summary>Layers in table order.</summary>
		public int GetSortedList(out IRhinoLayer[] sortedList)
		{
			sortedList = layers.FindAll(l => !l.deleted).ToArray();
			return sortedList.Length;
		}

		private void Raise(IRhinoEventWatcher.layer_event e, int index, IOnLayer old)
		{
			MRhinoEventWatcher.Raise(w => w.LayerTableEvent(e, this, index, old));
		}
	}

	/// <summary>The document's groups; members carry the group index in their attributes.</summary>
	public class MRhinoGroupTable
	{
		private readonly List<OnGroup> groups = new List<OnGroup>();
		public int AddGroup(OnGroup group) { OnGroup g = new OnGroup(group); g.m_group_index = groups.Count; groups.Add(g); return g.m_group_index; }
		/// <summary>Adds the group and puts the objects in it.</summary>
		public int AddGroup(OnGroup group, IRhinoObject[] objects)
		{
			int index = AddGroup(group);
			if (objects != null)
				foreach (IRhinoObject o in objects)
				{
					MRhinoObject m = o as MRhinoObject;
					if (m != null) m.attributes.AddToGroup(index);
				}
			return index;
		}
		public OnGroup this[int index] { get { return index >= 0 && index < groups.Count ? groups[index] : null; } }
	}

	/// <summary>The document's dimension styles.</summary>
	public class MRhinoDimStyleTable
	{
		private readonly List<OnDimStyle> styles = new List<OnDimStyle> { new OnDimStyle() };
		private int current;
		public bool SetCurrentDimStyleIndex(int index, bool quiet) { if (index < 0 || index >= styles.Count) return false; current = index; return true; }
		public bool SetCurrentDimStyleIndex(int index) { return SetCurrentDimStyleIndex(index, false); }
		public int FindDimStyle(string name) { return styles.FindIndex(s => s.Name() == name); }
		public int AddDimStyle(IOnDimStyle style) { styles.Add(new OnDimStyle(style)); return styles.Count - 1; }
		public int AddDimStyle(IOnDimStyle style, bool reference) { return AddDimStyle(style); }
		public IOnDimStyle this[int index] { get { return styles[index]; } }
		/// <summary>
		/// RemoveAt shifts every later style down one index. The host's table keeps the entry and
		/// marks it deleted, so indices held elsewhere stay valid.
		/// </summary>
		public bool DeleteDimStyle(int index, bool quiet) { if (index <= 0 || index >= styles.Count || index == current) return false; styles.RemoveAt(index); return true; }
	}

	/// <summary>The document's properties (notes, units).</summary>
	public class MRhinoDocProperties
	{
		internal On3dmNotes notes = new On3dmNotes();
		private readonly On3dmUnitsAndTolerances units;
		internal MRhinoDocProperties(On3dmUnitsAndTolerances units) { this.units = units; }
		public On3dmUnitsAndTolerances ModelUnitsAndTolerances() { return units; }
		public On3dmNotes Notes() { return notes; }
		public void SetNotes(On3dmNotes notes) { this.notes = new On3dmNotes(notes); }
	}
}

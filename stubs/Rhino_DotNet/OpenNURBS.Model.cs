// Plain stand-in for the CAD host's SDK (RMA.OpenNURBS model data: layers, object attributes,
// notes, units, construction planes, archives; and OnUtil), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace RMA.OpenNURBS
{
	/// <summary>Shared constants and helpers of the geometry library.</summary>
	public static class OnUtil
	{
		public const double On_UNSET_VALUE = -1.23432101234321e+308;
		public const double On_ZERO_TOLERANCE = 1.0e-12;

		public static On3dVector On_xaxis { get { return new On3dVector(1, 0, 0); } }
		public static On3dVector On_yaxis { get { return new On3dVector(0, 1, 0); } }
		public static On3dVector On_zaxis { get { return new On3dVector(0, 0, 1); } }
		public static OnPlane On_xy_plane { get { return new OnPlane(new On3dPoint(), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0)); } }
		public static OnPlane On_yz_plane { get { return new OnPlane(new On3dPoint(), new On3dVector(0, 1, 0), new On3dVector(0, 0, 1)); } }
		public static OnPlane On_zx_plane { get { return new OnPlane(new On3dPoint(), new On3dVector(0, 0, 1), new On3dVector(1, 0, 0)); } }

		public static On3dVector ON_CrossProduct(IOn3dVector a, IOn3dVector b)
		{
			return new On3dVector(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static double ON_DotProduct(IOn3dVector a, IOn3dVector b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		/// <summary>Line/plane intersection: the line parameter where the infinite line meets the plane.</summary>
		public static bool ON_Intersect(IOnLine line, IOnPlane plane, ref double lineParameter)
		{
			On3dVector n = plane.Normal();
			double d0 = plane.DistanceTo(line.from), d1 = plane.DistanceTo(line.to);
			if (Math.Abs(d0 - d1) <= On_ZERO_TOLERANCE) { lineParameter = 0.5; return false; }
			lineParameter = d0 / (d0 - d1);
			return true;
		}

		/// <summary>Metres per unit of each unit system.</summary>
		private static double Meters(IOn.unit_system u)
		{
			switch (u)
			{
				case IOn.unit_system.millimeters: return 0.001;
				case IOn.unit_system.centimeters: return 0.01;
				case IOn.unit_system.meters: return 1.0;
				case IOn.unit_system.kilometers: return 1000.0;
				case IOn.unit_system.inches: return 0.0254;
				case IOn.unit_system.feet: return 0.3048;
				case IOn.unit_system.miles: return 1609.344;
				default: return 1.0;
			}
		}

		/// <summary>Factor that converts a length in units "from" to units "to".</summary>
		public static double UnitScale(IOn.unit_system from, IOn.unit_system to) { return Meters(from) / Meters(to); }
	}

	/// <summary>Read access to a unit system.</summary>
	public interface IOnUnitSystem
	{
		IOn.unit_system m_unit_system { get; }
	}

	/// <summary>A unit system.</summary>
	public class OnUnitSystem : IOnUnitSystem
	{
		public IOn.unit_system m_unit_system { get; set; }
		public OnUnitSystem() { m_unit_system = IOn.unit_system.meters; }
		public OnUnitSystem(IOn.unit_system u) { m_unit_system = u; }
		public static implicit operator OnUnitSystem(IOn.unit_system u) { return new OnUnitSystem(u); }
		public override string ToString() { return m_unit_system.ToString(); }
	}

	/// <summary>Units and tolerances of a model.</summary>
	public class On3dmUnitsAndTolerances
	{
		public OnUnitSystem m_unit_system = new OnUnitSystem();
		public double m_absolute_tolerance = 0.001;
		public double m_angle_tolerance = Math.PI / 180.0;
		public double m_relative_tolerance = 0.01;
		/// <summary>Factor from this model's units to the given units.</summary>
		public double Scale(IOn.unit_system us) { return OnUtil.UnitScale(m_unit_system.m_unit_system, us); }
	}

	/// <summary>Read access to layer settings.</summary>
	public interface IOnLayer
	{
		string m_name { get; }
		Guid m_layer_id { get; }
		Guid m_parent_layer_id { get; }
		int m_layer_index { get; }
		OnColor m_color { get; }
		bool IsVisible();
		bool IsLocked();
		string LayerName();
		int LayerIndex();
	}

	/// <summary>Layer settings.</summary>
	public class OnLayer : IOnLayer
	{
		public string m_name { get; set; } = "";
		public Guid m_layer_id { get; set; }
		public Guid m_parent_layer_id { get; set; }
		public int m_layer_index { get; set; } = -1;
		public OnColor m_color { get; set; } = new OnColor();
		public bool m_bVisible = true;
		public bool m_bLocked;
		public int m_material_index = -1;
		public int m_linetype_index = -1;

		public OnLayer() { }
		public OnLayer(IOnLayer other) { CopyFrom(other); }

		internal void CopyFrom(IOnLayer other)
		{
			OnLayer o = (OnLayer)other;
			m_name = o.m_name; m_layer_id = o.m_layer_id; m_parent_layer_id = o.m_parent_layer_id; m_layer_index = o.m_layer_index;
			m_color = new OnColor(o.m_color); m_bVisible = o.m_bVisible; m_bLocked = o.m_bLocked;
			m_material_index = o.m_material_index; m_linetype_index = o.m_linetype_index;
		}

		public bool IsVisible() { return m_bVisible; }
		/// <summary>A layer is valid when it has a name.</summary>
		public bool IsValid() { return !string.IsNullOrEmpty(m_name); }
		public bool IsLocked() { return m_bLocked; }
		public void SetVisible(bool visible) { m_bVisible = visible; }
		public void SetLocked(bool locked) { m_bLocked = locked; }
		public bool SetLayerName(string name) { m_name = name; return true; }
		public string LayerName() { return m_name; }
		public int LayerIndex() { return m_layer_index; }
		public void SetColor(IOnColor c) { m_color = new OnColor(c); }
	}

	/// <summary>Read access to object attributes.</summary>
	public interface IOn3dmObjectAttributes
	{
		string m_name { get; }
		int m_layer_index { get; }
		Guid m_uuid { get; }
		OnColor m_color { get; }
		int m_wire_density { get; }
		IOn.object_mode Mode();
		IOn.object_color_source ColorSource();
		int TopGroup();
		bool SetUserString(string key, string value);
		bool GetUserString(string key, ref string value);
	}

	/// <summary>Attributes of an object: name, layer, colour, mode and user strings.</summary>
	public class On3dmObjectAttributes : IOn3dmObjectAttributes, IOnObject
	{
		public Guid ModelObjectId() { return m_uuid; }
		public OnObject DuplicateOnObject() { return null; }
		public int TopGroup() { return groups.Count == 0 ? -1 : groups[groups.Count - 1]; }
		public string m_name { get; set; } = "";
		public int m_layer_index { get; set; }
		public Guid m_uuid { get; set; }
		public OnColor m_color { get; set; } = new OnColor();
		public int m_wire_density { get; set; } = 1;
		public int m_material_index = -1;
		public int m_linetype_index = -1;
		public string m_url = "";
		private IOn.object_mode mode = IOn.object_mode.normal_object;
		private IOn.object_color_source colorSource = IOn.object_color_source.color_from_layer;
		private int materialSource;
		private bool visible = true;
		private readonly Dictionary<string, string> userStrings = new Dictionary<string, string>();
		private readonly List<int> groups = new List<int>();

		public On3dmObjectAttributes() { }
		public On3dmObjectAttributes(IOn3dmObjectAttributes other) { CopyFrom(other); }

		public void CopyFrom(IOn3dmObjectAttributes other)
		{
			On3dmObjectAttributes o = (On3dmObjectAttributes)other;
			m_name = o.m_name; m_layer_index = o.m_layer_index; m_uuid = o.m_uuid; m_color = new OnColor(o.m_color);
			m_wire_density = o.m_wire_density; m_material_index = o.m_material_index; m_linetype_index = o.m_linetype_index;
			mode = o.mode; colorSource = o.colorSource; materialSource = o.materialSource; m_url = o.m_url; visible = o.visible;
			userStrings.Clear();
			foreach (var kv in o.userStrings) userStrings[kv.Key] = kv.Value;
			groups.Clear(); groups.AddRange(o.groups);
		}

		public void Default() { CopyFrom(new On3dmObjectAttributes()); }
		public IOn.object_mode Mode() { return mode; }
		public void SetMode(IOn.object_mode m) { mode = m; }
		public IOn.object_color_source ColorSource() { return colorSource; }
		public void SetColorSource(IOn.object_color_source c) { colorSource = c; }
		public int MaterialSource() { return materialSource; }
		public void SetMaterialSource(int s) { materialSource = s; }
		public bool SetUserString(string key, string value) { if (value == null) userStrings.Remove(key); else userStrings[key] = value; return true; }
		public bool GetUserString(string key, ref string value) { return userStrings.TryGetValue(key, out value); }
		public bool IsVisible() { return visible && mode != IOn.object_mode.hidden_object; }
		public void AddToGroup(int groupIndex) { if (!groups.Contains(groupIndex)) groups.Add(groupIndex); }
		public int[] GetGroupList() { return groups.ToArray(); }
	}

	/// <summary>The notes text of a model.</summary>
	public class On3dmNotes
	{
		public string m_notes = "";
		public bool m_bVisible;
		public bool m_bHTML;
		public On3dmNotes() { }
		public On3dmNotes(On3dmNotes other) { m_notes = other.m_notes; m_bVisible = other.m_bVisible; m_bHTML = other.m_bHTML; }
	}

	/// <summary>Read access to a construction plane.</summary>
	public interface IOn3dmConstructionPlane
	{
		OnPlane m_plane { get; }
		string m_name { get; }
	}

	/// <summary>A named construction plane.</summary>
	public class On3dmConstructionPlane : IOn3dmConstructionPlane
	{
		public OnPlane m_plane { get; set; } = new OnPlane();
		public string m_name { get; set; } = "";
		public On3dmConstructionPlane() { }
		public On3dmConstructionPlane(IOn3dmConstructionPlane other) { m_plane = new OnPlane(other.m_plane); m_name = other.m_name; }
	}

	/// <summary>Settings of a view.</summary>
	public class On3dmView
	{
		public string m_name = "";
		public IOn.view_type m_view_type = IOn.view_type.model_view_type;
		public On3dmConstructionPlane m_cplane = new On3dmConstructionPlane();
		public On3dmView() { }
	}

	/// <summary>Read access to a dimension style.</summary>
	public interface IOnDimStyle
	{
		enum eArrowType { solidtriangle = 0, dot = 1, tick = 2, shorttriangle = 3, arrow = 4, rectangle = 5, longtriangle = 6, longertriangle = 7 }
		double m_textheight { get; }
	}

	/// <summary>A dimension style.</summary>
	public class OnDimStyle : IOnDimStyle
	{
		private string name = "";
		private double textHeight = 1, textGap = 0.25, leaderArrowSize = 1;
		private IOnDimStyle.eArrowType leaderArrowType;
		public OnDimStyle() { }
		public OnDimStyle(IOnDimStyle other) { OnDimStyle o = (OnDimStyle)other; name = o.name; textHeight = o.textHeight; textGap = o.textGap; leaderArrowSize = o.leaderArrowSize; leaderArrowType = o.leaderArrowType; }
		public string Name() { return name; }
		public void SetName(string n) { name = n; }
		public double m_textheight { get { return textHeight; } set { textHeight = value; } }
		public void SetTextHeight(double h) { textHeight = h; }
		public void SetTextGap(double g) { textGap = g; }
		public void SetLeaderArrowSize(double s) { leaderArrowSize = s; }
		public void SetLeaderArrowType(IOnDimStyle.eArrowType t) { leaderArrowType = t; }
	}

	/// <summary>Index of a sub-part (vertex, edge, face, grip ...) of an object.</summary>
	public interface IOnCOMPONENT_INDEX
	{
		OnCOMPONENT_INDEX.TYPE m_type { get; }
		int m_index { get; }
	}

	/// <summary>Index of a sub-part of an object.</summary>
	public class OnCOMPONENT_INDEX : IOnCOMPONENT_INDEX
	{
		public enum TYPE { invalid_type = 0, brep_vertex = 1, brep_edge = 2, brep_face = 3, brep_trim = 4, brep_loop = 5, mesh_vertex = 11, meshtop_vertex = 12, meshtop_edge = 13, mesh_face = 14, polycurve_segment = 31, pointcloud_point = 41, group_member = 51, extrusion_bottom_profile = 61, no_type = 0x7fffffff }
		public OnCOMPONENT_INDEX.TYPE m_type { get; set; }
		public int m_index { get; set; } = -1;
		public OnCOMPONENT_INDEX() { }
		public bool IsSet() { return m_type != TYPE.invalid_type && m_index >= 0; }
	}

	/// <summary>Type codes of archive chunks.</summary>
	public static class TypeCodes
	{
		/// <summary>A chunk whose content only its writer knows.</summary>
		public const uint TC_ANONYMOUS_CHUNK = 0x40000001;
	}

	/// <summary>A named group of objects.</summary>
	public class OnGroup
	{
		private string name = "";
		public int m_group_index = -1;
		public Guid m_group_id = Guid.NewGuid();
		public OnGroup() { }
		public OnGroup(OnGroup other) { name = other.name; m_group_index = other.m_group_index; m_group_id = other.m_group_id; }
		public string GroupName() { return name; }
		public bool SetGroupName(string groupName) { name = groupName ?? ""; return true; }
	}

	/// <summary>A chunked binary archive over a stream (writes and reads back what it wrote).</summary>
	public class OnBinaryArchive
	{
		private readonly Stream stream;
		private readonly BinaryWriter writer;
		private readonly BinaryReader reader;
		private readonly Stack<long> chunkStarts = new Stack<long>();
		private readonly Stack<long> chunkEnds = new Stack<long>();
		private int version = 60;

		public OnBinaryArchive(Stream stream, bool writing)
		{
			this.stream = stream;
			if (writing) writer = new BinaryWriter(stream); else reader = new BinaryReader(stream);
		}

		public int Archive3dmVersion() { return version; }

		public bool WriteInt(int i) { writer.Write(i); return true; }
		public bool ReadInt(ref int i) { if (stream.Position + 4 > stream.Length) return false; i = reader.ReadInt32(); return true; }
		public bool WriteDouble(double d) { writer.Write(d); return true; }
		public bool ReadDouble(ref double d) { if (stream.Position + 8 > stream.Length) return false; d = reader.ReadDouble(); return true; }
		public bool WriteBool(bool b) { writer.Write(b); return true; }
		public bool ReadBool(ref bool b) { if (stream.Position + 1 > stream.Length) return false; b = reader.ReadBoolean(); return true; }
		public bool WriteString(string s) { writer.Write(s ?? ""); return true; }
		public bool ReadString(ref string s) { try { s = reader.ReadString(); return true; } catch (EndOfStreamException) { return false; } }
		public bool WriteUuid(Guid g) { writer.Write(g.ToByteArray()); return true; }
		public bool ReadUuid(ref Guid g) { if (stream.Position + 16 > stream.Length) return false; g = new Guid(reader.ReadBytes(16)); return true; }

		public bool Write3dmChunkVersion(int major, int minor) { writer.Write(major); writer.Write(minor); return true; }
		public bool Read3dmChunkVersion(ref int major, ref int minor)
		{
			if (stream.Position + 8 > stream.Length) return false;
			major = reader.ReadInt32(); minor = reader.ReadInt32(); return true;
		}

		public bool BeginWrite3dmChunk(uint typecode, int value) { return BeginWrite3dmChunk(typecode, (long)value); }
		public bool BeginWrite3dmChunk(uint typecode, long value)
		{
			writer.Write(typecode); writer.Write(value);
			chunkStarts.Push(stream.Position);
			writer.Write(0L);
			return true;
		}

		public bool EndWrite3dmChunk()
		{
			long start = chunkStarts.Pop();
			long end = stream.Position;
			stream.Position = start;
			writer.Write(end - start - 8);
			stream.Position = end;
			return true;
		}

		public bool BeginRead3dmChunk(ref uint typecode, ref int value)
		{
			long v = 0;
			if (!BeginRead3dmChunk(ref typecode, ref v)) return false;
			value = (int)v;
			return true;
		}

		public bool BeginRead3dmChunk(ref uint typecode, ref long value)
		{
			if (stream.Position + 20 > stream.Length) return false;
			typecode = reader.ReadUInt32(); value = reader.ReadInt64();
			long length = reader.ReadInt64();
			chunkEnds.Push(stream.Position + length);
			return true;
		}

		public bool EndRead3dmChunk()
		{
			if (chunkEnds.Count == 0) return false;
			stream.Position = chunkEnds.Pop();
			return true;
		}
	}
}

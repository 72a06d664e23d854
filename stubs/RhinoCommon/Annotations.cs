// Plain stand-in for the CAD host's SDK (Rhino.Geometry text and leader annotations, fonts, block
// definitions and instances, curve objects), written from the plug-in's calls. Texts are kept in
// the document as text dots; block definitions hold their member objects.
using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.Geometry
{
	/// <summary>Where a text sits relative to its plane's origin.</summary>
	[Flags]
	public enum TextJustification { None = 0, Left = 1, Center = 2, Right = 4, Bottom = 0x10000, Middle = 0x20000, Top = 0x40000 }

	/// <summary>A text on a plane (kept as its plane, height, font and text).</summary>
	public class TextEntity : GeometryBase
	{
		public TextEntity() : base(new OnPoint()) { }
		public Plane Plane { get { return plane; } set { plane = value; ((OnPoint)on).point = P(value.Origin); } }
		private Plane plane = Plane.WorldXY;
		public double TextHeight { get; set; } = 1.0;
		public Font Font { get; set; }
		public string PlainText { get; set; } = "";
		public TextJustification Justification { get; set; }
	}

	public partial class Leader
	{
		private double textHeight = 1.0;
		public double TextHeight { get { return textHeight; } set { textHeight = value; } }
		public DimensionStyle.ArrowType LeaderArrowType { get; set; } = DimensionStyle.ArrowType.SolidTriangle;

		/// <summary>The leader's points in its plane's coordinates.</summary>
		public Point2d[] Points2D
		{
			get
			{
				Point3d[] p = Points3D;
				Point2d[] r = new Point2d[p.Length];
				for (int i = 0; i < p.Length; i++) { double s, t; Plane.ClosestParameter(p[i], out s, out t); r[i] = new Point2d(s, t); }
				return r;
			}
			set
			{
				List<Point3d> p = new List<Point3d>();
				if (value != null) foreach (Point2d q in value) p.Add(Plane.PointAt(q.X, q.Y));
				Points3D = p.ToArray();
			}
		}
	}
}

namespace Rhino.DocObjects
{
	public partial class DimensionStyle
	{
		/// <summary>Arrowheads.</summary>
		public enum ArrowType { None = 0, SolidTriangle = 1 }
	}

	/// <summary>A font of the document's font table.</summary>
	public class Font
	{
		internal Font(int index, string faceName, bool bold, bool italic) { Index = index; FaceName = faceName; Bold = bold; Italic = italic; }
		public int Index { get; private set; }
		public string FaceName { get; private set; }
		public bool Bold { get; private set; }
		public bool Italic { get; private set; }
	}

	/// <summary>A curve object.</summary>
	public class CurveObject : RhinoObject
	{
		internal CurveObject(MRhinoObject m) : base(m) { }
		public Curve CurveGeometry { get { return Geometry as Curve; } }
	}

	/// <summary>A placed block: its definition and placement.</summary>
	public class InstanceObject : RhinoObject
	{
		internal InstanceObject(MRhinoObject m) : base(m) { }
		private IOnInstanceRef Ref { get { return m.Geometry() as IOnInstanceRef; } }
		public InstanceDefinition InstanceDefinition
		{
			get { RhinoDoc d = Document ?? RhinoDoc.ActiveDoc; return d == null || Ref == null ? null : d.InstanceDefinitions.FindId(Ref.m_instance_definition_uuid); }
		}
	}

	/// <summary>A block definition: a name and the objects it is made of.</summary>
	public class InstanceDefinition
	{
		internal readonly List<MRhinoObject> objects = new List<MRhinoObject>();
		public Guid Id { get; } = Guid.NewGuid();
		public int Index { get; private set; }
		public string Name { get; private set; }
		public int ObjectCount { get { return objects.Count; } }
		public RhinoObject Object(int index) { return index >= 0 && index < objects.Count ? RhinoObject.Wrap(objects[index]) : null; }
		public RhinoObject[] GetObjects() { return objects.ConvertAll(RhinoObject.Wrap).ToArray(); }
	}
}

namespace Rhino.DocObjects.Tables
{
	/// <summary>The document's fonts.</summary>
	public class FontTable
	{
		private readonly List<Font> fonts = new List<Font>();
		public Font this[int index] { get { return index >= 0 && index < fonts.Count ? fonts[index] : null; } }

		/// <summary>The index of the font with the face and style, added when missing.</summary>
		public int FindOrCreate(string face, bool bold, bool italic)
		{
			int i = fonts.FindIndex(f => string.Equals(f.FaceName, face, StringComparison.OrdinalIgnoreCase) && f.Bold == bold && f.Italic == italic);
			if (i >= 0) return i;
			fonts.Add(new Font(fonts.Count, face, bold, italic));
			return fonts.Count - 1;
		}
	}

	/// <summary>The document's block definitions.</summary>
	public class InstanceDefinitionTable
	{
		private readonly List<InstanceDefinition> definitions = new List<InstanceDefinition>();
		public InstanceDefinition this[int index] { get { return index >= 0 && index < definitions.Count ? definitions[index] : null; } }
		public InstanceDefinition FindId(Guid id) { return definitions.Find(d => d.Id == id); }

		/// <summary>Replaces the definition's objects by copies of the geometry.</summary>
		public bool ModifyGeometry(int idefIndex, IEnumerable<GeometryBase> newGeometry)
		{
			InstanceDefinition d = this[idefIndex];
			if (d == null || newGeometry == null) return false;
			d.objects.Clear();
			Fill(d, newGeometry, Transform.Identity);
			return true;
		}

		private static void Fill(InstanceDefinition d, IEnumerable<GeometryBase> geometry, Transform xform)
		{
			foreach (GeometryBase g in geometry)
			{
				if (g == null) continue;
				OnGeometry copy = g.On.Duplicate();
				copy.Transform(xform.ToOn());
				MRhinoObject o;
				if (copy is OnCurve) { MRhinoCurveObject c = new MRhinoCurveObject(); c.SetCurve((OnCurve)copy); o = c; }
				else if (copy is OnBrep) { MRhinoBrepObject b = new MRhinoBrepObject(); b.SetBrep((OnBrep)copy); o = b; }
				else if (copy is OnSurface) { MRhinoBrepObject b = new MRhinoBrepObject(); b.SetBrep(((OnSurface)copy).BrepForm()); o = b; }
				else if (copy is OnMesh) { MRhinoMeshObject m = new MRhinoMeshObject(); m.SetMesh((OnMesh)copy); o = m; }
				else if (copy is OnPoint) { MRhinoPointObject p = new MRhinoPointObject(); p.SetPoint(((OnPoint)copy).point); o = p; }
				else continue;
				MRhinoObjectAttributes a = new MRhinoObjectAttributes { m_uuid = Guid.NewGuid() };
				a.SetMode(IOn.object_mode.idef_object);
				o.ModifyAttributes(a);
				d.objects.Add(o);
			}
		}
	}

	public partial class ObjectTable
	{
		/// <summary>Adds the text (kept as a text dot at its plane's origin).</summary>
		public Guid AddText(TextEntity text, ObjectAttributes attributes)
		{
			if (text == null) return Guid.Empty;
			MRhinoTextDot d = attributes == null ? new MRhinoTextDot() : new MRhinoTextDot(A(attributes));
			d.SetTextString(text.PlainText);
			d.SetPoint(new On3dPoint(text.Plane.Origin.X, text.Plane.Origin.Y, text.Plane.Origin.Z));
			return doc.m.AddObject(d) ? Added(d) : Guid.Empty;
		}

		/// <summary>The undeleted object with the runtime serial number, or null.</summary>
		public RhinoObject Find(uint runtimeSerialNumber)
		{
			MRhinoObject o = doc.m.LookupObjectByRuntimeSerialNumber(runtimeSerialNumber);
			return o == null || o.IsDeleted() ? null : RhinoObject.Wrap(o);
		}
	}
}

namespace Rhino
{
	public partial class RhinoDoc
	{
		private DocObjects.Tables.FontTable fonts;
		private DocObjects.Tables.InstanceDefinitionTable instanceDefinitions;
		public DocObjects.Tables.FontTable Fonts { get { return fonts ?? (fonts = new DocObjects.Tables.FontTable()); } }
		public DocObjects.Tables.InstanceDefinitionTable InstanceDefinitions { get { return instanceDefinitions ?? (instanceDefinitions = new DocObjects.Tables.InstanceDefinitionTable()); } }
	}
}

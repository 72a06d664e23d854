// Plain stand-in for the CAD host's SDK (Rhino.Render contents, fields and ground plane;
// Rhino.Display colours and the rest of the pipeline's calls; appearance settings), written from
// the plug-in's calls. There is no renderer: materials keep their fields and drawing draws nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Rhino.Geometry;

namespace Rhino.Display
{
	/// <summary>A colour with float channels in [0, 1].</summary>
	public struct Color4f
	{
		public Color4f(float red, float green, float blue, float alpha) { R = red; G = green; B = blue; A = alpha; }
		public Color4f(Color color) : this(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f) { }
		public float R { get; private set; }
		public float G { get; private set; }
		public float B { get; private set; }
		public float A { get; private set; }
		public Color AsSystemColor() { return Color.FromArgb(Byte(A), Byte(R), Byte(G), Byte(B)); }
		private static int Byte(float f) { return Math.Max(0, Math.Min(255, (int)Math.Round(f * 255f))); }
	}

	public partial class DisplayPipelineAttributes
	{
		public bool ShadingEnabled { get; set; }
	}

	public partial class DisplayPipeline
	{
		public void DrawCylinder(Cylinder cylinder, Color color) { }
		public void DrawSurface(Surface surface, Color wireColor, int wireDensity) { }
	}
}

namespace Rhino.ApplicationSettings
{
	public static partial class AppearanceSettings
	{
		public static Color LockedObjectColor { get; set; } = Color.Gray;
	}
}

namespace Rhino.Render
{
	public partial class GroundPlane
	{
		public bool AutoAltitude { get; set; } = true;
		public bool ShadowOnly { get; set; }
		public Guid MaterialInstanceId { get; set; }
	}

	/// <summary>A named value of a render content.</summary>
	public class Field
	{
		private readonly Func<object> get;
		private readonly Action<object> set;
		internal Field(string name, Func<object> get, Action<object> set) { Name = name; this.get = get; this.set = set; }
		public string Name { get; private set; }
		public T GetValue<T>() { object v = get(); return v is T ? (T)v : default(T); }
		public void SetValue(object value) { if (set != null) set(value); }
	}

	/// <summary>The fields of a render content by name.</summary>
	public class FieldDictionary
	{
		private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
		internal void Add(Field f) { fields[f.Name] = f; }
		public Field GetField(string fieldName) { Field f; return fields.TryGetValue(fieldName, out f) ? f : null; }
		public bool ContainsField(string fieldName) { return fields.ContainsKey(fieldName); }
	}

	/// <summary>Base of materials and other render contents.</summary>
	public abstract class RenderContent
	{
		protected RenderContent() { Fields = new FieldDictionary(); }
		public FieldDictionary Fields { get; private set; }

		/// <summary>
		/// Loads a saved material (null when the file is missing): plain XML, &lt;material name="..."&gt; with
		/// one element per field, a colour as "r,g,b,a" in [0, 1], else a number.
		/// </summary>
		public static RenderContent LoadFromFile(string filename)
		{
			if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return null;
			System.Xml.Linq.XElement xml = System.Xml.Linq.XElement.Load(filename);
			var material = new RenderMaterial { Name = (string)xml.Attribute("name") };
			foreach (System.Xml.Linq.XElement e in xml.Elements())
			{
				string[] v = e.Value.Split(',');
				Func<int, float> at = i => float.Parse(v[i], System.Globalization.CultureInfo.InvariantCulture);
				object stored = v.Length == 4 ? (object)new Display.Color4f(at(0), at(1), at(2), at(3)) : double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture);
				if (!material.Fields.ContainsField(e.Name.LocalName)) material.Fields.Add(new Field(e.Name.LocalName, () => stored, x => stored = x));
				material.Fields.GetField(e.Name.LocalName).SetValue(stored);
			}
			return material;
		}
	}

	public partial class RenderMaterial
	{
		public RenderMaterial()
		{
			Fields.Add(new Field("diffuse", () => new Display.Color4f(DiffuseColor), v => { if (v is Display.Color4f) DiffuseColor = ((Display.Color4f)v).AsSystemColor(); else if (v is Color) DiffuseColor = (Color)v; }));
		}
	}
}

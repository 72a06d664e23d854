// Plain stand-in for the CAD host's SDK (Rhino.Display): conduits, pipeline, views and viewports,
// written from the plug-in's calls. There is no renderer: conduits are kept enabled or not and
// drawing calls draw nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.Display
{
	/// <summary>Point display styles.</summary>
	public enum PointStyle { Simple = 0, ControlPoint = 1, ActivePoint = 2, X = 3, RoundSimple = 4, RoundControlPoint = 5, RoundActivePoint = 6, Square = 7, Circle = 8, Triangle = 9, Heart = 10, Chevron = 11, Clover = 12, Tag = 13, Asterisk = 14, Pin = 15, ArrowTail = 16, ArrowTip = 17 }

	/// <summary>Standard view projections.</summary>
	public enum DefinedViewportProjection { None = 0, Top = 1, Bottom = 2, Left = 3, Right = 4, Front = 5, Back = 6, Perspective = 7, TwoPointPerspective = 8 }

	/// <summary>A shaded-display material.</summary>
	public class DisplayMaterial
	{
		public DisplayMaterial(Color diffuse) { Diffuse = diffuse; }
		public DisplayMaterial(Color diffuse, double transparency) { Diffuse = diffuse; Transparency = transparency; }
		public Color Diffuse { get; set; } = Color.White;
		public double Transparency { get; set; }
	}

	/// <summary>Display settings of a pipeline.</summary>
	public partial class DisplayPipelineAttributes
	{
	}

	/// <summary>The display pipeline (draws nothing).</summary>
	public partial class DisplayPipeline
	{
		public DisplayPipelineAttributes DisplayPipelineAttributes { get; } = new DisplayPipelineAttributes();
		public void DrawPoint(Point3d point, Color color) { }
		public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) { }
		public void DrawDottedLine(Point3d from, Point3d to, Color color) { }
		public void DrawArrow(Line line, Color color) { }
		public void DrawLineArrow(Line line, Color color, int thickness, double size) { }
		public void DrawPolyline(IEnumerable<Point3d> polyline, Color color) { }
		public void DrawCircle(Circle circle, Color color) { }
		public void DrawSphere(Sphere sphere, Color color) { }
		public void DrawCurve(Curve curve, Color color) { }
		public void DrawCurve(Curve curve, Color color, int thickness) { }
		public void DrawBrepWires(Brep brep, Color color) { }
		public void DrawBrepShaded(Brep brep, DisplayMaterial material) { }
		public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
		public void DrawMeshWires(Mesh mesh, Color color) { }
		public void DrawDot(Point3d worldPosition, string text) { }
		public void DrawDot(Point3d worldPosition, string text, Color dotColor, Color textColor) { }
		public void Draw2dText(string text, Color color, Point3d worldPosition, bool middleJustified) { }
		public void DrawBox(BoundingBox box, Color color) { }
	}

	/// <summary>A viewport (construction plane and projection of a view).</summary>
	public class RhinoViewport
	{
		internal readonly MRhinoViewport m;
		internal RhinoViewport(MRhinoViewport m) { this.m = m; }
		public RhinoViewport() : this(new MRhinoViewport()) { }
		public Guid Id { get { return m.ViewportId; } }
		public bool IsPerspectiveProjection { get { return m.Projection() == IOn.view_projection.perspective_view; } }
		public bool IsParallelProjection { get { return m.Projection() == IOn.view_projection.parallel_view; } }
		public Plane ConstructionPlane()
		{
			OnPlane p = m.ConstructionPlane().m_plane;
			return new Plane(new Point3d(p.origin.x, p.origin.y, p.origin.z), new Vector3d(p.xaxis.x, p.xaxis.y, p.xaxis.z), new Vector3d(p.yaxis.x, p.yaxis.y, p.yaxis.z));
		}
		/// <summary>The camera frame: the construction plane with its normal towards the viewer.</summary>
		public bool GetCameraFrame(out Plane frame) { frame = ConstructionPlane(); return true; }
		public DisplayModeDescription DisplayMode { get; set; } = new DisplayModeDescription();
	}

	/// <summary>A display mode (name only).</summary>
	public class DisplayModeDescription
	{
		public string EnglishName { get; set; } = "Wireframe";
		/// <summary>
		/// A fixed list of three modes, unlike RhinoCommon, which lists the display modes installed
		/// in the application.
		/// </summary>
		public static DisplayModeDescription[] GetDisplayModes() { return new[] { new DisplayModeDescription(), new DisplayModeDescription { EnglishName = "Shaded" }, new DisplayModeDescription { EnglishName = "Rendered" } }; }
		public static DisplayModeDescription FindByName(string englishName) { return Array.Find(GetDisplayModes(), d => string.Equals(d.EnglishName, englishName, StringComparison.OrdinalIgnoreCase)); }
	}

	/// <summary>A view of the document.</summary>
	public class RhinoView
	{
		internal readonly MRhinoView m;
		internal RhinoView(MRhinoView m) { this.m = m; }
		public RhinoViewport ActiveViewport { get { return new RhinoViewport(m.ActiveViewport()); } }
		public Guid ActiveViewportID { get { return m.ActiveViewport().ViewportId; } }
	}

	/// <summary>Arguments of the drawing channels.</summary>
	public class DrawEventArgs : EventArgs
	{
		/// <summary>
		/// Never assigned, so Display is null here, unlike RhinoCommon, where it is the pipeline
		/// drawing the current frame.
		/// </summary>
		public DisplayPipeline Display { get; private set; }
	}

	/// <summary>Arguments of the per-object drawing channel.</summary>
	public class DrawObjectEventArgs : DrawEventArgs
	{
		public DocObjects.RhinoObject RhinoObject { get; private set; }
		public bool DrawObject { get; set; } = true;
	}

	/// <summary>Arguments of the bounding-box channel.</summary>
	public class CalculateBoundingBoxEventArgs : DrawEventArgs
	{
		private BoundingBox box = BoundingBox.Empty;
		/// <summary>
		/// The collected box is never read, so including one has no effect here; in RhinoCommon it
		/// grows the box the view uses for clipping and zooming.
		/// </summary>
		public void IncludeBoundingBox(BoundingBox b) { box.Union(b); }
	}

	/// <summary>Hooks into the display; only its enabled state is kept.</summary>
	public abstract class DisplayConduit
	{
		private bool enabled;
		protected DisplayConduit() { }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		/// <summary>
		/// No pipeline calls these overrides in this stub; in RhinoCommon, enabling a conduit makes
		/// the host call them during each redraw.
		/// </summary>
		protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
		protected virtual void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) { }
		protected virtual void PreDrawObject(DrawObjectEventArgs e) { }
		protected virtual void PostDrawObjects(DrawEventArgs e) { }
		protected virtual void DrawForeground(DrawEventArgs e) { }
		protected virtual void DrawOverlay(DrawEventArgs e) { }
	}
}

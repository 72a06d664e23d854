// Plain stand-in for the CAD host's SDK (RMA.Rhino application, settings, views, viewports,
// display pipeline and conduits, RhUtil), written from the plug-in's calls. There is no display:
// views keep their construction planes and drawing calls draw nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>General application settings.</summary>
	public interface IRhinoAppGeneralSettings
	{
		bool m_bSplitCreasedSurfaces { get; }
	}

	/// <summary>General application settings (copied in and out by the plug-in).</summary>
	public class MRhinoAppGeneralSettings : IRhinoAppGeneralSettings
	{
		public bool m_bSplitCreasedSurfaces { get; set; } = true;
		public MRhinoAppGeneralSettings() { }
		public MRhinoAppGeneralSettings(IRhinoAppGeneralSettings other) { m_bSplitCreasedSurfaces = other.m_bSplitCreasedSurfaces; }
	}

	/// <summary>Appearance settings.</summary>
	public class MRhinoAppAppearanceSettings
	{
		private OnColor selected = new OnColor(255, 255, 0);
		public OnColor SelectedObjectColor() { return selected; }
	}

	/// <summary>Modelling-aid settings.</summary>
	public class MRhinoAppModelAidSettings
	{
		public double m_nudge_key_step = 1.0;
	}

	/// <summary>View settings.</summary>
	public class MRhinoAppViewSettings
	{
		public bool m_linked_viewports;
	}

	/// <summary>The application's settings.</summary>
	public class MRhinoAppSettings
	{
		private MRhinoAppGeneralSettings general = new MRhinoAppGeneralSettings();
		private readonly MRhinoAppAppearanceSettings appearance = new MRhinoAppAppearanceSettings();
		private readonly MRhinoAppModelAidSettings modelAid = new MRhinoAppModelAidSettings();
		private readonly MRhinoAppViewSettings view = new MRhinoAppViewSettings();
		private readonly OnColor tracking = new OnColor(255, 255, 255);

		public IRhinoAppGeneralSettings GeneralSettings() { return general; }
		public void SetGeneralSettings(IRhinoAppGeneralSettings settings) { general = new MRhinoAppGeneralSettings(settings); }
		public MRhinoAppAppearanceSettings AppearanceSettings() { return appearance; }
		public MRhinoAppModelAidSettings ModelAidSettings() { return modelAid; }
		public MRhinoAppViewSettings ViewSettings() { return view; }
		public OnColor TrackingColor() { return tracking; }
	}

	/// <summary>The application: its document, views, settings and command line.</summary>
	public class MRhinoApp
	{
		private static readonly MRhinoApp app = new MRhinoApp();
		private readonly MRhinoAppSettings settings = new MRhinoAppSettings();
		private MRhinoDoc activeDoc;
		private MRhinoView activeView;

		internal static MRhinoApp Instance { get { return app; } }

		public MRhinoDoc ActiveDoc() { return activeDoc; }
		internal void SetActiveDoc(MRhinoDoc doc) { activeDoc = doc; activeView = null; if (doc != null) { MRhinoView[] v = doc.ViewList(); if (v.Length > 0) activeView = v[v.Length - 1]; } }
		public MRhinoView ActiveView() { return activeView; }
		public bool SetActiveView(MRhinoView view) { activeView = view; return view != null; }
		internal void SetActiveViewInternal(MRhinoView view) { activeView = view; }
		public MRhinoAppSettings AppSettings() { return settings; }
		/// <summary>The host's main window; there is none here.</summary>
		public IWin32Window MainWnd() { return null; }
		public void RestoreWindowBars(bool restore) { }

		/// <summary>Writes to the command line (standard output).</summary>
		public void Print(string text) { CommandLine.Print(text); }
		public void SetCommandPrompt(string prompt) { CommandLine.Prompt = string.IsNullOrEmpty(prompt) ? "Command" : prompt; }

		/// <summary>Runs a typed line: a command name followed by the answers its prompts take.</summary>
		public bool RunScript(string script) { return CommandLine.RunScript(script); }
		/// <summary>
		/// echoMode is ignored here, so every script runs the same way; in the host this argument
		/// decides whether the script's text is echoed to the command line.
		/// </summary>
		public bool RunScript(string script, int echoMode) { return CommandLine.RunScript(script); }
	}

	/// <summary>Global functions of the host.</summary>
	public static class RhUtil
	{
		public static MRhinoApp RhinoApp() { return MRhinoApp.Instance; }

		public static On3dmConstructionPlane RhinoActiveCPlane()
		{
			MRhinoView v = MRhinoApp.Instance.ActiveView();
			return v == null ? new On3dmConstructionPlane() : v.ActiveViewport().ConstructionPlane();
		}

		/// <summary>Shows the colour dialog seeded with the colour.</summary>
		public static bool RhinoColorDialog(IWin32Window parent, ref OnColor color)
		{
			using (ColorDialog d = new ColorDialog())
			{
				d.Color = color == null ? Color.Black : color.ToColor();
				if (d.ShowDialog(parent) != DialogResult.OK) return false;
				color = new OnColor(d.Color);
				return true;
			}
		}
		public static bool RhinoColorDialog(Control parent, ref OnColor color) { return RhinoColorDialog((IWin32Window)parent, ref color); }

		private static bool cullControlPolygon = true;
		public static bool RhinoCullControlPolygon() { return cullControlPolygon; }

		/// <summary>
		/// Only checks that a view was given and zooms nothing, unlike the host, which dollies the
		/// view out to the extents of all (or the selected) objects; the viewport's DollyExtents
		/// below likewise just returns true.
		/// </summary>
		public static bool RhinoDollyExtents(MRhinoView view, bool selectedOnly) { return view != null; }

		/// <summary>Joins curves whose ends meet within tolerance into polylines through their samples.</summary>
		public static bool RhinoMergeCurves(OnCurve[] input, ref OnCurve[] output, double tolerance)
		{
			List<List<On3dPoint>> chains = new List<List<On3dPoint>>();
			foreach (OnCurve c in input)
			{
				if (c == null) continue;
				List<On3dPoint> pts = new List<On3dPoint>();
				OnInterval d = c.Domain();
				// Each curve is sampled at 65 evenly spaced domain parameters (i from 0 to 64), so
				// a joined arc comes back as a 64-segment polyline, whereas the host's merge keeps
				// each curve's own geometry.
				for (int i = 0; i <= 64; i++) pts.Add(c.PointAt(d.ParameterAt(i / 64.0)));
				chains.Add(pts);
			}
			bool joined = true;
			while (joined && chains.Count > 1)
			{
				joined = false;
				for (int a = 0; a < chains.Count && !joined; a++)
					for (int b = 0; b < chains.Count && !joined; b++)
					{
						if (a == b) continue;
						List<On3dPoint> A = chains[a], B = chains[b];
						if (A[A.Count - 1].DistanceTo(B[0]) <= tolerance) { A.AddRange(B.GetRange(1, B.Count - 1)); }
						else if (A[A.Count - 1].DistanceTo(B[B.Count - 1]) <= tolerance) { B.Reverse(); A.AddRange(B.GetRange(1, B.Count - 1)); }
						else continue;
						chains.RemoveAt(b);
						joined = true;
					}
			}
			output = new OnCurve[chains.Count];
			for (int i = 0; i < chains.Count; i++) output[i] = new OnPolylineCurve(chains[i].ConvertAll(p => (IOn3dPoint)p));
			return output.Length > 0;
		}

		/// <summary>A NURBS surface with the points as its control net (clamped uniform knots).</summary>
		public static OnNurbsSurface RhinoSrfPtGrid(int[] pointCount, int[] degree, bool[] isClosed, On3dPointArray points)
		{
			// isClosed is never read, so a grid flagged closed still gives an open surface; the
			// host makes the surface closed in that direction.
			if (pointCount[0] <= degree[0] || pointCount[1] <= degree[1] || points.Count() < pointCount[0] * pointCount[1]) return null;
			OnNurbsSurface s = new OnNurbsSurface(3, false, degree[0] + 1, degree[1] + 1, pointCount[0], pointCount[1]);
			for (int i = 0; i < pointCount[0]; i++)
				for (int j = 0; j < pointCount[1]; j++)
					s.SetCV(i, j, points[i * pointCount[1] + j]);
			return s;
		}
	}

	/// <summary>Which channels of the display pipeline a conduit takes part in.</summary>
	public class MSupportChannels
	{
		public const uint SC_CALCBOUNDINGBOX = 0x00000001;
		public const uint SC_DRAWOVERLAY = 0x00000400;
		public MSupportChannels(uint channels) { Channels = channels; }
		public uint Channels { get; private set; }
	}

	/// <summary>Ids of the host's analysis modes.</summary>
	public static class MRhinoVisualAnalysisMode
	{
		public static readonly Guid RhinoCurvatureGraphAnalysisModeID = new Guid("639E9144-1C1A-4bba-8248-D330F50D7B69");
	}

	/// <summary>The display pipeline of a viewport; draws nothing here.</summary>
	public class MRhinoDisplayPipeline
	{
		internal MRhinoViewport viewport;
		private readonly Stack<uint> objectColors = new Stack<uint>();
		public MRhinoViewport GetRhinoVP() { return viewport; }
		public void DrawLine(IOn3dPoint from, IOn3dPoint to) { }
		public void DrawLine(IOn3dPoint from, IOn3dPoint to, uint color) { }
		public void DrawLine(IOn3dPoint from, IOn3dPoint to, uint color, int thickness) { }
		public void DrawLine(IOn3dPoint from, IOn3dPoint to, Color color, int thickness) { }
		public void DrawDot(IOn3dPoint point, string text, uint dotColor) { }
		public void DrawDot(IOn3dPoint point, string text, OnColor dotColor) { }
		public void DrawPoint(IOn3dPoint point) { }
		public void DrawPoint(IOn3dPoint point, int size, int style, uint color) { }
		public void DrawBrep(IOnBrep brep, uint wireColor, int wireDensity) { }
		public void DrawBrep(IOnBrep brep, OnColor color) { }
		public void DrawCurve(IOnCurve curve, uint color, int thickness) { }
		public void DrawObject(IRhinoObject obj) { }
		public void DrawObject(IRhinoObject obj, IOnXform xform) { }
		public void PushObjectColor(uint color) { objectColors.Push(color); }
		public void PopObjectColor() { if (objectColors.Count > 0) objectColors.Pop(); }
	}

	/// <summary>Hooks into the display pipeline; enabled conduits are kept, nothing is drawn.</summary>
	public class MRhinoDisplayConduit
	{
		private bool enabled;
		protected MRhinoDisplayConduit(MSupportChannels channels) { Channels = channels; }
		public MSupportChannels Channels { get; private set; }
		/// <summary>The viewport being drawn (the active view's, as there is one display here).</summary>
		protected MRhinoViewport m_pVP { get { MRhinoView v = RhUtil.RhinoApp().ActiveView(); return v != null ? v.ActiveViewport() : idle; } }
		private readonly MRhinoViewport idle = new MRhinoViewport();
		public void Enable() { enabled = true; }
		public void Disable() { enabled = false; }
		public bool IsEnabled() { return enabled; }
		/// <summary>Detaches the conduit from every view (it stops drawing).</summary>
		public void UnbindAll() { enabled = false; }
		public void Dispose() { enabled = false; }
		public virtual bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag) { return true; }
	}

	/// <summary>A viewport: its name, construction plane and projection.</summary>
	public class MRhinoViewport
	{
		private On3dmConstructionPlane cplane = new On3dmConstructionPlane();
		private readonly MRhinoDisplayPipeline pipeline = new MRhinoDisplayPipeline();
		private OnColor drawColor = new OnColor();
		internal string name = "";
		internal IOn.view_projection projection = IOn.view_projection.parallel_view;

		public MRhinoViewport() { pipeline.viewport = this; settings = new MRhinoViewportSettings(this); }
		internal MRhinoViewport(string name, IOnPlane plane, IOn.view_projection projection) : this()
		{
			this.name = name; this.projection = projection;
			cplane.m_plane = new OnPlane(plane); cplane.m_name = name;
		}

		public Guid ViewportId { get; } = Guid.NewGuid();
		internal MRhinoView view;
		internal bool isPageMain;
		/// <summary>The viewport's settings record (view type and the viewport itself).</summary>
		public MRhinoViewportSettings m_v { get { return settings; } }
		private MRhinoViewportSettings settings;
		public MRhinoView View() { return view; }
		public bool IsPageViewMainViewport() { return isPageMain; }
		/// <summary>
		/// Only the projection and name change here; updateConstructionPlane is ignored and the
		/// camera is not moved, unlike the host.
		/// </summary>
		public bool SetToPerspectiveView(string name, bool updateConstructionPlane) { projection = IOn.view_projection.perspective_view; if (name != null) this.name = name; return true; }
		/// <summary>
		/// This call, SetCameraDirection and SetCameraUp return true but keep nothing; in the host
		/// they move or turn the viewport's camera.
		/// </summary>
		public bool SetTargetAndCameraLocation(IOn3dPoint target, IOn3dPoint camera, bool updateTargetLocation) { return true; }
		public bool SetCameraDirection(IOn3dVector direction) { return true; }
		public void SetShowWorldAxes(bool show) { }
		public void SetShowConstructionGrid(bool show) { }
		public void SetShowConstructionAxes(bool show) { }
		public string Name() { return name; }
		public void SetName(string n) { name = n; }
		public On3dmConstructionPlane ConstructionPlane() { return cplane; }
		public void SetConstructionPlane(IOn3dmConstructionPlane plane) { cplane = new On3dmConstructionPlane(plane); }
		public MRhinoDisplayPipeline DisplayPipeline() { return pipeline; }
		public IOn.view_projection Projection() { return projection; }
		public bool SetProjection(IOn.view_projection p) { projection = p; return true; }
		public bool SetCameraUp(IOn3dVector up) { return true; }
		public void CopyFrom(MRhinoViewport other) { cplane = new On3dmConstructionPlane(other.cplane); name = other.name; projection = other.projection; }
		public OnColor SetDrawColor(IOnColor c) { OnColor old = drawColor; drawColor = new OnColor(c); return old; }
		/// <summary>Sets the colour given packed as the host packs it (0x00BBGGRR); returns the old one.</summary>
		public OnColor SetDrawColor(uint packed) { return SetDrawColor(new OnColor((int)(packed & 0xFF), (int)((packed >> 8) & 0xFF), (int)((packed >> 16) & 0xFF), (int)((packed >> 24) & 0xFF))); }
		public void DrawBrep(IOnBrep brep) { }
		public void DrawCurve(IOnCurve curve) { }
		public void Flush() { }
		public void DrawSurface(IOnSurface surface, int wireDensity) { }
		public void DrawLine(IOn3dPoint from, IOn3dPoint to) { }
		/// <summary>
		/// Always gives a fixed 1 pixel per unit, whatever the point, zoom or projection; the host
		/// works the scale out from the viewport's projection.
		/// </summary>
		public bool GetWorldToScreenScale(IOn3dPoint point, ref double pixelsPerUnit) { pixelsPerUnit = 1.0; return true; }
		public bool DollyExtents(OnBoundingBox box, IOn.coordinate_system cs) { return true; }
	}

	/// <summary>A viewport's view settings as the host keeps them.</summary>
	public class MRhinoViewportSettings : On3dmView
	{
		internal MRhinoViewportSettings(MRhinoViewport vp) { m_vp = vp; }
		public MRhinoViewport m_vp { get; private set; }
	}

	/// <summary>A view: one main viewport.</summary>
	public class MRhinoView
	{
		internal MRhinoDoc document;
		private readonly MRhinoViewport viewport;

		public MRhinoView() : this("View", new OnPlane(), IOn.view_projection.parallel_view) { }
		internal MRhinoView(string name, IOnPlane plane, IOn.view_projection projection) { viewport = new MRhinoViewport(name, plane, projection); viewport.view = this; }
		public MRhinoViewport m_vp { get { return viewport; } }

		public MRhinoViewport ActiveViewport() { return viewport; }
		public MRhinoViewport MainViewport() { return viewport; }
		public void Redraw() { }
	}

	/// <summary>A page (layout) view.</summary>
	public class MRhinoPageView : MRhinoView
	{
		private double width = 297, height = 210;
		internal MRhinoPageView(string name) : base(name, new OnPlane(), IOn.view_projection.parallel_view) { MainViewport().isPageMain = true; }

		/// <summary>Creates a layout in the active document.</summary>
		public static MRhinoPageView CreatePageView(string name)
		{
			MRhinoPageView v = new MRhinoPageView(name);
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			if (doc != null) doc.AddView(v);
			return v;
		}

		public bool SetPaperSize(double width, double height) { this.width = width; this.height = height; return true; }
		/// <summary>Sets the paper size given in a unit system; kept in the document's page units.</summary>
		public bool SetPaperSize(IOn.unit_system units, double width, double height) { MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc(); double s = doc == null ? 1.0 : OnUtil.UnitScale(units, doc.PageUnits().m_unit_system); return SetPaperSize(width * s, height * s); }
	}
}

// Plain stand-in for the CAD host's SDK (RMA.UI dock bars and their manager), written from the
// plug-in's calls. A dock bar is a plain panel holding the plug-in's control; the manager keeps
// the bars and their visibility.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RMA.UI
{
	/// <summary>A dock bar: an id, a name and the control it hosts.</summary>
	public class MRhinoUiDockBar
	{
		public enum DockLocation
		{
			floating = 0, left = 1, top = 2, right = 3, bottom = 4,
			Floating = floating, Left = left, Top = top, Right = right, Bottom = bottom
		}

		/// <summary>
		/// Sides a bar may dock to. The capitalised members give the matching Windows Forms dock
		/// style, so derived bars' DockStyle.Fill and the like keep their Windows Forms meaning.
		/// </summary>
		public struct DockStyle
		{
			private readonly int value;
			private DockStyle(int value) { this.value = value; }
			public static readonly DockStyle none = new DockStyle(0), left = new DockStyle(1), top = new DockStyle(2), right = new DockStyle(4), bottom = new DockStyle(8),
				left_right = new DockStyle(5), top_bottom = new DockStyle(10), any = new DockStyle(15), FloatingASingleTabWindow = new DockStyle(16);
			public static System.Windows.Forms.DockStyle None { get { return System.Windows.Forms.DockStyle.None; } }
			public static System.Windows.Forms.DockStyle Fill { get { return System.Windows.Forms.DockStyle.Fill; } }
			public static System.Windows.Forms.DockStyle Top { get { return System.Windows.Forms.DockStyle.Top; } }
			public static System.Windows.Forms.DockStyle Left { get { return System.Windows.Forms.DockStyle.Left; } }
			public static System.Windows.Forms.DockStyle Right { get { return System.Windows.Forms.DockStyle.Right; } }
			public static System.Windows.Forms.DockStyle Bottom { get { return System.Windows.Forms.DockStyle.Bottom; } }
			public static DockStyle operator |(DockStyle a, DockStyle b) { return new DockStyle(a.value | b.value); }
			public static implicit operator System.Windows.Forms.DockStyle(DockStyle s)
			{
				switch (s.value) { case 1: return System.Windows.Forms.DockStyle.Left; case 2: return System.Windows.Forms.DockStyle.Top; case 4: return System.Windows.Forms.DockStyle.Right; case 8: return System.Windows.Forms.DockStyle.Bottom; case 15: return System.Windows.Forms.DockStyle.Fill; default: return System.Windows.Forms.DockStyle.None; }
			}
			public static implicit operator DockStyle(System.Windows.Forms.DockStyle s)
			{
				switch (s) { case System.Windows.Forms.DockStyle.Left: return left; case System.Windows.Forms.DockStyle.Top: return top; case System.Windows.Forms.DockStyle.Right: return right; case System.Windows.Forms.DockStyle.Bottom: return bottom; case System.Windows.Forms.DockStyle.Fill: return any; default: return none; }
			}
		}

		public enum caption_button { close = 0, minimize = 1, maximize = 2, cb_close = close, cb_minimize = minimize, cb_maximize = maximize }

		private Panel bar = new Panel();
		private DockLocation location = DockLocation.floating;

		/// <summary>The control shown in the bar; assigning it puts it in the bar's panel.</summary>
		protected Control m_control
		{
			get { return bar.Controls.Count > 0 ? bar.Controls[0] : null; }
			set { bar.Controls.Clear(); if (value != null) { value.Dock = System.Windows.Forms.DockStyle.Fill; bar.Controls.Add(value); } }
		}

		public Guid m_id { get; protected set; }
		public string m_name { get; protected set; }
		public Size m_szMinVert { get; set; }
		public Size m_szMaxVert { get; set; }
		public Size m_szMinHorz { get; set; }
		public Size m_szMaxHorz { get; set; }
		public Size m_szFloat { get; set; }

		public MRhinoUiDockBar() { m_id = Guid.NewGuid(); m_name = GetType().Name; }
		public MRhinoUiDockBar(Guid id, string name, Control control)
		{
			m_id = id; m_name = name;
			m_control = control;
		}

		/// <summary>The hosted control.</summary>
		public Control BarControl { get { return m_control; } }
		public DockLocation GetDockLocation() { return location; }
		internal void SetDockLocation(DockLocation l) { DockLocation old = location; location = l; if (old != l) OnDockBarPositionChanged(l); }
		/// <summary>Whether the bar sits at a side of the main window rather than floating.</summary>
		public bool IsDocked() { return location != DockLocation.floating; }

		public void SetInitialSizeFloating(Size size) { m_szFloat = size; }
		public void SetInitialSizeDockedHorz(Size size) { m_szMinHorz = size; }
		public void SetInitialSizeDockedVert(Size size) { m_szMinVert = size; }
		public void ShowCaptionButton(caption_button button, bool show) { }

		public virtual bool CanClose() { return true; }
		public virtual void OnDockBarPositionChanged(DockLocation newLocation) { }
		public virtual void OnToggleDocking(bool bStart) { }
		public virtual void OnShowDockBar(bool show) { }
	}

	/// <summary>Keeps the dock bars created by plug-ins and whether each is shown.</summary>
	public static class MRhinoDockBarManager
	{
		private static readonly Dictionary<Guid, MRhinoUiDockBar> bars = new Dictionary<Guid, MRhinoUiDockBar>();
		private static readonly Dictionary<Guid, bool> visible = new Dictionary<Guid, bool>();

		/// <summary>Registers the bar for the plug-in, placed at the location and shown or not.</summary>
		public static bool CreateRhinoDockBar(object plugIn, MRhinoUiDockBar dockBar, bool show, MRhinoUiDockBar.DockLocation location, MRhinoUiDockBar.DockStyle allowedStyles, Point floatPoint)
		{
			if (dockBar == null) return false;
			bars[dockBar.m_id] = dockBar;
			dockBar.SetDockLocation(location);
			ShowDockBar(dockBar.m_id, show, false);
			return true;
		}

		public static bool IsDockBarVisible(Guid id) { bool v; return visible.TryGetValue(id, out v) && v; }

		public static bool ShowDockBar(Guid id, bool show, bool delay)
		{
			MRhinoUiDockBar bar;
			if (!bars.TryGetValue(id, out bar)) return false;
			bool was = IsDockBarVisible(id);
			visible[id] = show;
			if (bar.BarControl != null) bar.BarControl.Visible = show;
			if (was != show) bar.OnShowDockBar(show);
			return true;
		}

		public static MRhinoUiDockBar FindDockBar(Guid id) { MRhinoUiDockBar bar; return bars.TryGetValue(id, out bar) ? bar : null; }

		public static void DisableHideOnDeactivate(bool disable) { }
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Docks toolbars (and menu strips) on the edges of a dock station (usually the main form),
	/// outside the other docked windows, in rows in the order they are added. Its menu items show
	/// and hide the toolbars.
	/// </summary>
	public class ToolBarManager
	{
		private ScrollableControl _dockStation;
		private List<ToolBarDockHolder> _holders = new List<ToolBarDockHolder>();

		/// <summary>
		/// Toolbars are docked in <paramref name="dockStation"/>; <paramref name="mainForm"/> is the
		/// form they belong to.
		/// </summary>
		public ToolBarManager(ScrollableControl dockStation, Form mainForm)
		{
			if (dockStation == null)
			{
				throw new ArgumentNullException("dockStation");
			}
			_dockStation = dockStation;
		}

		/// <summary>
		/// Docks a toolbar on the edge it names (the top when it names none), in a row inside the
		/// toolbars already on that edge.
		/// </summary>
		public void AddControl(ToolStrip c)
		{
			AddControl(c, c.Dock, null, DockStyle.None);
		}

		/// <summary>
		/// Docks a toolbar on <paramref name="site"/>. With a <paramref name="refControl"/> docked on
		/// the same edge, <paramref name="refSite"/> says on which side of it the toolbar goes
		/// (Bottom below a top toolbar, Right beside a left one, ...); otherwise it goes inside the
		/// toolbars already there.
		/// </summary>
		public void AddControl(Control c, DockStyle site, Control refControl, DockStyle refSite)
		{
			if (c == null)
			{
				throw new ArgumentNullException("c");
			}
			if (site == DockStyle.None || site == DockStyle.Fill)
			{
				site = DockStyle.Top;
			}
			ToolBarDockHolder holder = GetHolder(c);
			if (holder == null)
			{
				holder = new ToolBarDockHolder(c);
				_holders.Add(holder);
			}
			c.Dock = site;
			Control.ControlCollection controls = _dockStation.Controls;
			if (!controls.Contains(c))
			{
				controls.Add(c);
			}
			// Docking lays out from the back of the z-order, so a higher index is further out.
			if (refControl != null && controls.Contains(refControl) && refControl.Dock == site)
			{
				int refIndex = controls.GetChildIndex(refControl);
				bool inside = IsInside(site, refSite);
				controls.SetChildIndex(c, inside ? refIndex : refIndex + 1);
			}
			else
			{
				// Inside the innermost toolbar already on this edge, or outside everything else.
				int index = controls.Count - 1;
				foreach (ToolBarDockHolder other in _holders)
				{
					if (other != holder && other.Control.Dock == site && controls.Contains(other.Control))
					{
						index = System.Math.Min(index, controls.GetChildIndex(other.Control));
					}
				}
				controls.SetChildIndex(c, index);
			}
		}

		/// <summary>
		/// Takes a toolbar out of the dock station; it is not disposed.
		/// </summary>
		public void RemoveControl(Control c)
		{
			ToolBarDockHolder holder = GetHolder(c);
			if (holder != null)
			{
				_holders.Remove(holder);
			}
			if (c != null && _dockStation.Controls.Contains(c))
			{
				_dockStation.Controls.Remove(c);
			}
		}

		/// <summary>
		/// The holder of a toolbar added here, or null.
		/// </summary>
		public ToolBarDockHolder GetHolder(Control c)
		{
			foreach (ToolBarDockHolder holder in _holders)
			{
				if (holder.Control == c)
				{
					return holder;
				}
			}
			return null;
		}

		/// <summary>
		/// The toolbars added here, in the order they were added.
		/// </summary>
		public ICollection GetControls()
		{
			ArrayList controls = new ArrayList();
			foreach (ToolBarDockHolder holder in _holders)
			{
				controls.Add(holder.Control);
			}
			return controls;
		}

		/// <summary>
		/// One checked item per toolbar, titled by the toolbar's text; clicking it shows or hides
		/// the toolbar.
		/// </summary>
		public ToolStripItem[] ContextMenuItems
		{
			get
			{
				List<ToolStripItem> items = new List<ToolStripItem>();
				foreach (ToolBarDockHolder holder in _holders)
				{
					Control toolbar = holder.Control;
					ToolStripMenuItem item = new ToolStripMenuItem(holder.ToolbarTitle);
					item.Checked = toolbar.Visible;
					item.Click += delegate
					{
						toolbar.Visible = !toolbar.Visible;
						item.Checked = toolbar.Visible;
					};
					items.Add(item);
				}
				return items.ToArray();
			}
		}

		/// <summary>
		/// Whether a control docked on <paramref name="site"/> and placed on <paramref name="refSite"/>
		/// of another lies nearer the middle of the station than that other one.
		/// </summary>
		private static bool IsInside(DockStyle site, DockStyle refSite)
		{
			switch (site)
			{
				case DockStyle.Top:
					return refSite != DockStyle.Top;
				case DockStyle.Bottom:
					return refSite != DockStyle.Bottom;
				case DockStyle.Left:
					return refSite != DockStyle.Left;
				case DockStyle.Right:
					return refSite != DockStyle.Right;
				default:
					return true;
			}
		}
	}
}

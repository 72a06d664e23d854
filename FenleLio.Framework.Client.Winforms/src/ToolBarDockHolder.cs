using System;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// The place of one toolbar in a <see cref="ToolBarManager"/>: the edge it is docked on and the
	/// edges it may be docked on.
	/// </summary>
	public class ToolBarDockHolder
	{
		private AllowedBorders _allowedBorders = AllowedBorders.All;

		internal ToolBarDockHolder(Control control)
		{
			Control = control;
		}

		/// <summary>
		/// The toolbar held.
		/// </summary>
		public Control Control { get; private set; }

		/// <summary>
		/// The toolbar's title (its text, else "Menu" or "Toolbar"), shown in the manager's
		/// show/hide menu.
		/// </summary>
		public string ToolbarTitle
		{
			get
			{
				if (!string.IsNullOrEmpty(Control.Text))
				{
					return Control.Text;
				}
				return Control is MenuStrip ? "Menu" : "Toolbar";
			}
		}

		/// <summary>
		/// The edges the toolbar may dock on; a toolbar on an edge no longer allowed moves to the
		/// first allowed one (top, left, bottom, right).
		/// </summary>
		public AllowedBorders AllowedBorders
		{
			get { return _allowedBorders; }
			set
			{
				_allowedBorders = value;
				if (!IsAllowed(Control.Dock))
				{
					foreach (DockStyle side in new[] { DockStyle.Top, DockStyle.Left, DockStyle.Bottom, DockStyle.Right })
					{
						if (IsAllowed(side))
						{
							Control.Dock = side;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Whether the toolbar may dock on <paramref name="side"/>; DockStyle.None (floating) is
		/// always allowed.
		/// </summary>
		public bool IsAllowed(DockStyle side)
		{
			switch (side)
			{
				case DockStyle.Top:
					return (_allowedBorders & AllowedBorders.Top) != 0;
				case DockStyle.Left:
					return (_allowedBorders & AllowedBorders.Left) != 0;
				case DockStyle.Bottom:
					return (_allowedBorders & AllowedBorders.Bottom) != 0;
				case DockStyle.Right:
					return (_allowedBorders & AllowedBorders.Right) != 0;
				default:
					return true;
			}
		}
	}
}

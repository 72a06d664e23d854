// A small stand-in for Crownwood.Magic.Docking.Content, written from the project's calls
// (Title, Control, Visible).
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// A control that the docking manager shows as a titled tab of a docked window.
	/// </summary>
	public class Content
	{
		internal Content(DockingManager manager, Control control, string title, ImageList imageList, int imageIndex)
		{
			Manager = manager;
			Control = control;
			Title = title ?? string.Empty;
			ImageList = imageList;
			ImageIndex = imageIndex;
			LastState = State.DockRight;
		}

		public string Title { get; }

		public Control Control { get; }

		/// <summary>
		/// Whether the content is shown in a docked window.
		/// </summary>
		public bool Visible { get; internal set; }

		internal DockingManager Manager { get; }

		internal ImageList ImageList { get; }

		internal int ImageIndex { get; }

		/// <summary>
		/// The window showing the content, or null before it is docked.
		/// </summary>
		internal WindowContent Window { get; set; }

		internal State LastState { get; set; }

		/// <summary>
		/// The tab hosting <see cref="Control"/> inside its window.
		/// </summary>
		internal System.Windows.Forms.TabPage Page { get; set; }
	}
}

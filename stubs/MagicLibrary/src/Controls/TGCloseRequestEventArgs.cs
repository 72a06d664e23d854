// A small stand-in for Crownwood.Magic.Controls.TGCloseRequestEventArgs, written from the
// project's calls (e.TabPage, e.Cancel in TabbedGroups.PageCloseRequest handlers).
using System.ComponentModel;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// Asks whether a tab the user closes may go; setting Cancel keeps it open.
	/// </summary>
	public class TGCloseRequestEventArgs : CancelEventArgs
	{
		public TGCloseRequestEventArgs(TabPage tabPage)
		{
			TabPage = tabPage;
		}

		/// <summary>
		/// The page the user asked to close.
		/// </summary>
		public TabPage TabPage { get; }
	}
}

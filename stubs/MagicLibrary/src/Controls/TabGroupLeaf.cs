// A small stand-in for Crownwood.Magic.Controls.TabGroupLeaf, written from the project's calls
// (TabPages, GroupControl).
using System.Windows.Forms;
using Crownwood.Magic.Collections;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// One group of tabs inside a <see cref="TabbedGroups"/>, shown by its own tab control.
	/// </summary>
	public class TabGroupLeaf
	{
		private readonly TabControl _tabControl;

		internal TabGroupLeaf(TabbedGroups tabbedGroups)
		{
			_tabControl = new TabControl();
			_tabControl.CloseRequested += page => tabbedGroups.OnPageCloseRequest(this, page);
		}

		/// <summary>
		/// The pages of this group; adding one shows it as a new tab.
		/// </summary>
		public TabPageCollection TabPages
		{
			get { return _tabControl.TabPages; }
		}

		/// <summary>
		/// The control showing this group: a <see cref="TabControl"/>.
		/// </summary>
		public Control GroupControl
		{
			get { return _tabControl; }
		}
	}
}

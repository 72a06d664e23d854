// A small stand-in for the node event arguments of Aga.Controls.Tree, written for the project's
// tree views (expand/collapse and mouse clicks on a node).
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// Names the node an expand or collapse event is about.
	/// </summary>
	public class TreeViewAdvEventArgs : System.EventArgs
	{
		public TreeViewAdvEventArgs(TreeNodeAdv node)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; }
	}

	/// <summary>
	/// A mouse click on a node; the location is in the tree's client coordinates.
	/// </summary>
	public class TreeNodeAdvMouseEventArgs : MouseEventArgs
	{
		public TreeNodeAdvMouseEventArgs(TreeNodeAdv node, MouseButtons button, int clicks, int x, int y)
			: base(button, clicks, x, y, 0)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; }
	}
}

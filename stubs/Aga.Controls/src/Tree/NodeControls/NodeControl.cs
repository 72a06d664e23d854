// A small stand-in for Aga.Controls.Tree.NodeControls.NodeControl, written for the project's tree
// views (the parts of a node row: text, icon).
using System.ComponentModel;

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>
	/// One part of how a node is drawn; added to <see cref="TreeViewAdv.NodeControls"/>.
	/// </summary>
	public abstract class NodeControl : Component
	{
		internal TreeViewAdv Tree { get; set; }

		/// <summary>
		/// Asks the tree to draw its nodes again after a setting changed.
		/// </summary>
		protected void RefreshTree()
		{
			if (Tree != null)
				Tree.RefreshNodeControls();
		}
	}
}

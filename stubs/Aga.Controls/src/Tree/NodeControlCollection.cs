// A small stand-in for the node-control list of Aga.Controls.Tree.TreeViewAdv, written for the
// project's tree views.
using System;
using System.Collections.ObjectModel;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// The parts drawn for every node of one tree; changing the list redraws the nodes.
	/// </summary>
	public class NodeControlCollection : Collection<NodeControl>
	{
		private readonly TreeViewAdv _tree;

		internal NodeControlCollection(TreeViewAdv tree)
		{
			_tree = tree;
		}

		protected override void InsertItem(int index, NodeControl item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.InsertItem(index, item);
			item.Tree = _tree;
			_tree.RefreshNodeControls();
		}

		protected override void SetItem(int index, NodeControl item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			this[index].Tree = null;
			base.SetItem(index, item);
			item.Tree = _tree;
			_tree.RefreshNodeControls();
		}

		protected override void RemoveItem(int index)
		{
			this[index].Tree = null;
			base.RemoveItem(index);
			_tree.RefreshNodeControls();
		}

		protected override void ClearItems()
		{
			foreach (NodeControl c in this)
				c.Tree = null;
			base.ClearItems();
			_tree.RefreshNodeControls();
		}
	}
}

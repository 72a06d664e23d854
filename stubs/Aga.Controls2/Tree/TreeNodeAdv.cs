// A small stand-in for Aga.Controls2.Tree, written from the project's calls: one node of the
// tree, holding a model item in its Tag.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Aga.Controls2.Tree
{
	/// <summary>A node of a TreeViewAdv; Tag is the model item it shows.</summary>
	public class TreeNodeAdv
	{
		internal readonly List<TreeNodeAdv> ChildList = new List<TreeNodeAdv>();
		private readonly ReadOnlyCollection<TreeNodeAdv> _children;
		private bool _isExpanded;

		internal TreeNodeAdv(TreeViewAdv tree, object tag)
		{
			Tree = tree;
			Tag = tag;
			_children = new ReadOnlyCollection<TreeNodeAdv>(ChildList);
		}

		internal TreeViewAdv Tree { get; }

		public object Tag { get; }

		/// <summary>The node above; the tree's Root for top-level nodes and null for the Root.</summary>
		public TreeNodeAdv Parent { get; internal set; }

		/// <summary>The child nodes read so far from the model.</summary>
		public ReadOnlyCollection<TreeNodeAdv> Children { get { return _children; } }

		public bool IsLeaf { get; internal set; }

		/// <summary>Whether the children were read from the model at least once.</summary>
		public bool IsExpandedOnce { get; internal set; }

		/// <summary>When nodes load on demand: whether the node shows an expander before its first expansion.</summary>
		internal bool ShowExpandable { get; set; }

		public bool IsExpanded
		{
			get { return _isExpanded; }
			internal set { _isExpanded = value; }
		}

		public bool IsSelected
		{
			get { return Tree.IsNodeSelected(this); }
			set { SetSelected(value, true); }
		}

		/// <summary>Selects or unselects the node; with raiseEvent the tree's NodeSelectionChanged follows at once.</summary>
		public void SetSelected(bool value, bool raiseEvent)
		{
			Tree.SetNodeSelected(this, value);
			if (raiseEvent)
				Tree.FlushNodeSelectionEventCache();
		}

		/// <summary>Shows the node's children, reading them from the model the first time.</summary>
		public void Expand()
		{
			Tree.ExpandNode(this, true);
		}

		internal int Level
		{
			get
			{
				int level = 0;
				for (TreeNodeAdv node = Parent; node != null; node = node.Parent)
					level++;
				return level;
			}
		}

		internal bool CanExpand
		{
			get { return !IsLeaf && (IsExpandedOnce ? ChildList.Count > 0 : ShowExpandable); }
		}

		public override string ToString()
		{
			return Tag != null ? Tag.ToString() : base.ToString();
		}
	}
}

// A small stand-in for Aga.Controls.Tree.TreeNodeAdv, written for the project's tree views
// (009's taxonomy tree finds, selects and expands the node of a model object).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// A node of a <see cref="TreeViewAdv"/> showing one model object (its <see cref="Tag"/>).
	/// Children are read from the model the first time the node is expanded.
	/// </summary>
	public class TreeNodeAdv
	{
		private readonly List<TreeNodeAdv> _children = new List<TreeNodeAdv>();

		internal TreeNodeAdv(TreeViewAdv tree, TreeNodeAdv parent, object tag, TreeNode native)
		{
			Tree = tree;
			Parent = parent;
			Tag = tag;
			Native = native;
		}

		public TreeViewAdv Tree { get; }

		/// <summary>
		/// The model object shown by this node; null for the root.
		/// </summary>
		public object Tag { get; }

		/// <summary>
		/// The parent node; the invisible root for top-level nodes, null for the root itself.
		/// </summary>
		public TreeNodeAdv Parent { get; internal set; }

		/// <summary>
		/// The child nodes read so far (empty until the node is first expanded).
		/// </summary>
		public ReadOnlyCollection<TreeNodeAdv> Children
		{
			get { return _children.AsReadOnly(); }
		}

		/// <summary>
		/// True when the model says the object can have no children.
		/// </summary>
		public bool IsLeaf { get; internal set; }

		public bool IsExpanded
		{
			get { return Native == null || Native.IsExpanded; }
			set
			{
				if (Native == null)
					return;
				if (value)
					Native.Expand();
				else
					Native.Collapse();
			}
		}

		/// <summary>
		/// Whether the node is in the tree's selection; setting it raises the tree's
		/// SelectionChanged.
		/// </summary>
		public bool IsSelected
		{
			get { return SelectedFlag; }
			set { Tree.SetNodeSelected(this, value); }
		}

		internal TreeNode Native { get; }

		internal List<TreeNodeAdv> ChildList
		{
			get { return _children; }
		}

		internal bool ChildrenLoaded { get; set; }

		internal bool SelectedFlag { get; set; }
	}
}

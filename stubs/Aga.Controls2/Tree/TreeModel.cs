// A small stand-in for Aga.Controls2.Tree, written from the project's calls: the model a tree
// reads its nodes from, the paths that name a node by the items above it, and the model's events.
using System;
using System.Collections;
using System.Linq;
using Aga.Controls2.Tree.NodeControls;

namespace Aga.Controls2.Tree
{
	/// <summary>Gives a tree its items: the children of a path and whether an item can have any.</summary>
	public interface ITreeModel
	{
		/// <summary>The items under the path; the empty path gives the top-level items.</summary>
		IEnumerable GetChildren(TreePath treePath);

		/// <summary>True when the item at the path never has children.</summary>
		bool IsLeaf(TreePath treePath);

		/// <summary>When nodes load on demand: whether a node not yet expanded shows an expander.</summary>
		bool OnDemandShowAsExpandable(TreePath treePath);

		event EventHandler<TreeModelEventArgs> NodesChanged;
		event EventHandler<TreeModelEventArgs> NodesInserted;
		event EventHandler<TreeModelEventArgs> NodesRemoved;
		event EventHandler<TreePathEventArgs> StructureChanged;
	}

	/// <summary>The items from the top of the tree down to one item.</summary>
	public class TreePath
	{
		public static readonly TreePath Empty = new TreePath();

		private readonly object[] _path;

		public TreePath()
		{
			_path = new object[0];
		}

		public TreePath(object[] path)
		{
			_path = path == null ? new object[0] : (object[])path.Clone();
		}

		/// <summary>The items, top-level item first.</summary>
		public object[] FullPath { get { return (object[])_path.Clone(); } }

		/// <summary>The item the path leads to; null for the empty path.</summary>
		public object LastNode { get { return _path.Length == 0 ? null : _path[_path.Length - 1]; } }

		public bool IsEmpty()
		{
			return _path.Length == 0;
		}

		public override string ToString()
		{
			return string.Join("/", _path.Select(p => Convert.ToString(p)));
		}
	}

	/// <summary>An event about the item at a path.</summary>
	public class TreePathEventArgs : EventArgs
	{
		public TreePathEventArgs()
		{
			Path = TreePath.Empty;
		}

		public TreePathEventArgs(TreePath path)
		{
			Path = path ?? TreePath.Empty;
		}

		public TreePath Path { get; }
	}

	/// <summary>Children of the item at Path that were changed, inserted (at Indices) or removed.</summary>
	public class TreeModelEventArgs : TreePathEventArgs
	{
		public TreeModelEventArgs(TreePath parent, object[] children) : this(parent, null, children)
		{
		}

		public TreeModelEventArgs(TreePath parent, int[] indices, object[] children) : base(parent)
		{
			Indices = indices;
			Children = children ?? new object[0];
		}

		public object[] Children { get; }

		/// <summary>Where inserted children go among their siblings; null appends them.</summary>
		public int[] Indices { get; }
	}

	/// <summary>An item known by a Guid, so the tree can find its node by that Guid.</summary>
	public interface ITreeNodeGuid
	{
		Guid Guid { get; set; }
	}

	/// <summary>Gives the tool tip text of a node control on a node.</summary>
	public interface IToolTipProvider
	{
		string GetToolTip(TreeNodeAdv node, NodeControl nodeControl);
	}
}

// A small stand-in for Aga.Controls.Tree.ITreeModel, written for the project's tree views
// (009's taxonomy tree feeds a TreeViewAdv from its presenter through this model).
using System;
using System.Collections;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// What a <see cref="TreeViewAdv"/> shows: children are asked for when a node is first expanded,
	/// and the events tell the tree what changed.
	/// </summary>
	public interface ITreeModel
	{
		/// <summary>
		/// The child objects of the object at <paramref name="treePath"/>; the empty path asks for
		/// the top-level objects.
		/// </summary>
		IEnumerable GetChildren(TreePath treePath);

		/// <summary>
		/// True when the object at <paramref name="treePath"/> can have no children (no expand box).
		/// </summary>
		bool IsLeaf(TreePath treePath);

		/// <summary>Children of Path changed their text or icon.</summary>
		event EventHandler<TreeModelEventArgs> NodesChanged;

		/// <summary>Children were added under Path.</summary>
		event EventHandler<TreeModelEventArgs> NodesInserted;

		/// <summary>Children were removed from under Path.</summary>
		event EventHandler<TreeModelEventArgs> NodesRemoved;

		/// <summary>Everything under Path must be read again.</summary>
		event EventHandler<TreePathEventArgs> StructureChanged;
	}
}

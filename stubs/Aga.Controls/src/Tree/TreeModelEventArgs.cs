// A small stand-in for Aga.Controls.Tree.TreePathEventArgs and TreeModelEventArgs, written for
// the project's tree views (the events of ITreeModel).
using System;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// Names the object (by its path) that an <see cref="ITreeModel"/> event is about.
	/// </summary>
	public class TreePathEventArgs : EventArgs
	{

		public TreePathEventArgs(TreePath path)
		{
			Path = path ?? TreePath.Empty;
		}

		public TreePath Path { get; }
	}

	/// <summary>
	/// Names a parent (by its path) and the children an <see cref="ITreeModel"/> event is about.
	/// Indices, when given, are the children's positions under the parent.
	/// </summary>
	public class TreeModelEventArgs : TreePathEventArgs
	{
		public TreeModelEventArgs(TreePath parent, object[] children)
			: this(parent, null, children)
		{
		}

		public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
			: base(parent)
		{
			if (children == null)
				throw new ArgumentNullException("children");
			if (indices != null && indices.Length != children.Length)
				throw new ArgumentException("indices and children must have the same length", "indices");
			Indices = indices;
			Children = children;
		}

		public object[] Children { get; }

		/// <summary>
		/// Positions of <see cref="Children"/> under the parent, or null when not given.
		/// </summary>
		public int[] Indices { get; }
	}
}

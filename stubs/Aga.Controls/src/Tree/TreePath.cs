// A small stand-in for Aga.Controls.Tree.TreePath, written for the project's tree views (009's
// taxonomy tree) that address model objects by their chain from the root.
using System;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// The chain of model objects from a top-level object down to one object. The empty path
	/// stands for the (invisible) root.
	/// </summary>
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
			if (path == null)
				throw new ArgumentNullException("path");
			_path = (object[])path.Clone();
		}

		/// <summary>
		/// The path of <paramref name="node"/>, a child of the last object of <paramref name="parent"/>.
		/// </summary>
		public TreePath(TreePath parent, object node)
		{
			object[] start = parent == null ? new object[0] : parent._path;
			_path = new object[start.Length + 1];
			Array.Copy(start, _path, start.Length);
			_path[start.Length] = node;
		}

		/// <summary>
		/// A copy of the chain, root side first.
		/// </summary>
		public object[] FullPath
		{
			get { return (object[])_path.Clone(); }
		}

		public object LastNode
		{
			get { return _path.Length > 0 ? _path[_path.Length - 1] : null; }
		}

		public bool IsEmpty()
		{
			return _path.Length == 0;
		}
	}
}

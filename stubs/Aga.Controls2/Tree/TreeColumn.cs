// A small stand-in for Aga.Controls2.Tree, written from the project's calls: the tree's columns
// and the collections of columns and node controls.
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Aga.Controls2.Tree.NodeControls;

namespace Aga.Controls2.Tree
{
	/// <summary>A column of the tree; node controls name their column in ParentColumn.</summary>
	public class TreeColumn
	{
		private int _width = 50;
		private int _maxColumnWidth;

		public string Header { get; set; }

		public SortOrder SortOrder { get; set; }

		public bool Sortable { get; set; }

		public string TooltipText { get; set; }

		public int Width
		{
			get { return _width; }
			set
			{
				_width = System.Math.Max(0, value);
				if (_maxColumnWidth > 0 && _width > _maxColumnWidth)
					_width = _maxColumnWidth;
				Owner?.UpdateView();
			}
		}

		/// <summary>The widest the column may be; 0 for no limit.</summary>
		public int MaxColumnWidth
		{
			get { return _maxColumnWidth; }
			set
			{
				_maxColumnWidth = System.Math.Max(0, value);
				Width = _width;
			}
		}

		internal TreeViewAdv Owner { get; set; }
	}

	/// <summary>The columns of a tree, left to right.</summary>
	public class TreeColumnCollection : Collection<TreeColumn>
	{
		private readonly TreeViewAdv _tree;

		internal TreeColumnCollection(TreeViewAdv tree)
		{
			_tree = tree;
		}

		protected override void InsertItem(int index, TreeColumn item)
		{
			item.Owner = _tree;
			base.InsertItem(index, item);
			_tree.UpdateView();
		}

		protected override void RemoveItem(int index)
		{
			this[index].Owner = null;
			base.RemoveItem(index);
			_tree.UpdateView();
		}

		protected override void ClearItems()
		{
			foreach (TreeColumn column in this)
				column.Owner = null;
			base.ClearItems();
			_tree.UpdateView();
		}

		protected override void SetItem(int index, TreeColumn item)
		{
			this[index].Owner = null;
			item.Owner = _tree;
			base.SetItem(index, item);
			_tree.UpdateView();
		}
	}

	/// <summary>The node controls of a tree, drawn left to right within their columns.</summary>
	public class NodeControlsCollection : Collection<NodeControl>
	{
		private readonly TreeViewAdv _tree;

		internal NodeControlsCollection(TreeViewAdv tree)
		{
			_tree = tree;
		}

		protected override void InsertItem(int index, NodeControl item)
		{
			item.Parent = _tree;
			base.InsertItem(index, item);
			_tree.UpdateView();
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
			_tree.UpdateView();
		}

		protected override void ClearItems()
		{
			foreach (NodeControl control in this)
				control.Parent = null;
			base.ClearItems();
			_tree.UpdateView();
		}

		protected override void SetItem(int index, NodeControl item)
		{
			this[index].Parent = null;
			item.Parent = _tree;
			base.SetItem(index, item);
			_tree.UpdateView();
		}
	}
}

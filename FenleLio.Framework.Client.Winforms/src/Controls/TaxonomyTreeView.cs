using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using FenleLio.Framework.Client.Controls;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// The taxonomy tree: shows what its <see cref="ITaxonomyTreePresenter"/> gives (children, names,
	/// icons), passes the user's selection, renames and right clicks to it, and follows the
	/// changes it reports.
	/// </summary>
	public class TaxonomyTreeView : TreeViewAdv, ITaxonomyTreeView
	{
		private ITaxonomyTreePresenter _presenter;
		private PresenterTreeModel _treeModel;
		private NodeTextBox _nodeText;
		private NodeIcon _nodeIcon;
		/// <summary>
		/// The selection as last applied or reported. User changes are diffed against it, so it has
		/// to follow every change the tree shows.
		/// </summary>
		private List<object> _shownSelection = new List<object>();
		/// <summary>
		/// Set while selection changes from the presenter are applied, so the tree's
		/// SelectionChanged is not echoed back to the presenter.
		/// </summary>
		private bool _applyingSelection;

		public TaxonomyTreeView()
		{
			_nodeIcon = new NodeIcon();
			_nodeIcon.ValueNeeded += OnIconNeeded;
			_nodeText = new NodeTextBox();
			_nodeText.ValueNeeded += OnTextNeeded;
			_nodeText.ValuePushed += OnTextPushed;
			_nodeText.IsEditEnabledValueNeeded += OnEditEnabledNeeded;
			_nodeText.EditEnabled = true;
			NodeControls.Add(_nodeIcon);
			NodeControls.Add(_nodeText);
			SelectionChanged += OnTreeSelectionChanged;
			NodeMouseClick += OnTreeNodeMouseClick;
		}

		#region ITaxonomyTreeView

		/// <summary>
		/// The presenter the tree shows; setting it reads the top-level nodes again.
		/// </summary>
		public ITaxonomyTreePresenter Presenter
		{
			get { return _presenter; }
			set
			{
				if (_presenter == value)
				{
					return;
				}
				_presenter = value;
				// The old presenter's objects mean nothing to the new one and must not come out as
				// removed in the next diff.
				_shownSelection.Clear();
				_treeModel = _presenter == null ? null : new PresenterTreeModel(_presenter);
				Model = _treeModel;
			}
		}

		/// <summary>
		/// Reads the whole tree again from the presenter.
		/// </summary>
		public void Reset()
		{
			if (_treeModel != null)
			{
				_treeModel.RaiseStructureChanged(TreePath.Empty);
			}
		}

		public void OnChildNodesAdded(object parent, IEnumerable affectedChildren)
		{
			if (_treeModel == null || affectedChildren == null)
			{
				return;
			}
			TreeNodeAdv parentNode = FindShownNode(parent);
			if (parentNode == null)
			{
				// The parent is the model root, or not read yet: read the top level again.
				_treeModel.RaiseStructureChanged(TreePath.Empty);
				return;
			}
			TreePath path = GetPath(parentNode);
			foreach (object child in affectedChildren)
			{
				// Rebuilt for each child, so the children inserted earlier in this loop count when
				// the presenter picks the next index.
				List<object> shown = new List<object>();
				foreach (TreeNodeAdv node in parentNode.Children)
				{
					shown.Add(node.Tag);
				}
				// A child that is already shown, for example one read when the parent loaded its
				// children, is not inserted twice.
				if (shown.Contains(child))
				{
					continue;
				}
				int index = _presenter.GetNodeIndex(shown, parentNode.Tag, child);
				_treeModel.RaiseNodesInserted(new TreeModelEventArgs(path, new[] { index }, new[] { child }));
			}
		}

		public void OnChildNodesRemoved(object parent, IEnumerable affectedChildren)
		{
			if (_treeModel == null || affectedChildren == null)
			{
				return;
			}
			foreach (object child in affectedChildren)
			{
				TreeNodeAdv node = FindNodeByTag(child);
				if (node != null)
				{
					_treeModel.RaiseNodesRemoved(new TreeModelEventArgs(GetPath(node.Parent), new[] { child }));
				}
				// Dropped from the baseline even when the child is not shown, so a later diff does
				// not report it as removed.
				_shownSelection.Remove(child);
			}
		}

		public void OnStructureChanged(object parent)
		{
			if (_treeModel == null)
			{
				return;
			}
			TreeNodeAdv node = FindShownNode(parent);
			// When the parent is unknown, the whole tree is read again.
			_treeModel.RaiseStructureChanged(node == null ? TreePath.Empty : GetPath(node));
		}

		public void OnNodesChanged(object parent, IEnumerable affectedChildren)
		{
			if (_treeModel == null || affectedChildren == null)
			{
				return;
			}
			foreach (object child in affectedChildren)
			{
				TreeNodeAdv node = FindNodeByTag(child);
				if (node != null)
				{
					_treeModel.RaiseNodesChanged(new TreeModelEventArgs(GetPath(node.Parent), new[] { child }));
				}
			}
		}

		public void ResetSelectionSet(IEnumerable selectedNodes)
		{
			ApplySelection(delegate
			{
				ClearSelection();
				SelectNodesCore(selectedNodes);
			});
		}

		public void SelectNodes(IEnumerable changedNodes)
		{
			ApplySelection(delegate { SelectNodesCore(changedNodes); });
		}

		public void DeselectNodes(IEnumerable changedNodes)
		{
			ApplySelection(delegate
			{
				if (changedNodes == null)
				{
					return;
				}
				foreach (object o in changedNodes)
				{
					TreeNodeAdv node = FindNodeByTag(o);
					if (node != null)
					{
						node.IsSelected = false;
					}
				}
			});
		}

		/// <summary>
		/// Shows the context menu the main window has for the type of the node at a point of the tree
		/// (else the tree's own, when one is set) at that point.
		/// </summary>
		public void DisplayContextMenu(IContext context, int x, int y)
		{
			TreeNodeAdv node = GetNodeAt(new Point(x, y));
			frmMain main = context as frmMain;
			// The tree's own menu is the fallback when the context is not the main window or no
			// node is at the point. When neither menu exists, nothing shows.
			ContextMenuStrip menu = main != null && node != null ? main.GetContextMenu(node.Tag) : ContextMenuStrip;
			if (menu != null)
			{
				menu.Show(this, new Point(x, y));
			}
		}

		#endregion

		/// <summary>
		/// The shown node of a model object: the node whose object it is, or whose object holds it as
		/// data. Null when the object is not shown (or is the model root).
		/// </summary>
		private TreeNodeAdv FindShownNode(object o)
		{
			if (o == null)
			{
				return null;
			}
			TreeNodeAdv node = FindNodeByTag(o);
			if (node != null)
			{
				return node;
			}
			// This walks every node on each lookup, but only when the object is not itself a
			// node's tag.
			foreach (TreeNodeAdv n in AllNodes)
			{
				IDataObjectHolder holder = n.Tag as IDataObjectHolder;
				if (holder != null && holder.Data == o)
				{
					return n;
				}
			}
			return null;
		}

		private void SelectNodesCore(IEnumerable nodes)
		{
			if (nodes == null)
			{
				return;
			}
			foreach (object o in nodes)
			{
				TreeNodeAdv node = FindNodeByTag(o);
				if (node != null)
				{
					node.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Changes the shown selection for the presenter without reporting it back to it.
		/// </summary>
		private void ApplySelection(Action change)
		{
			// The try blocks are nested so that EndUpdate and the flag reset still run when the
			// change throws.
			_applyingSelection = true;
			try
			{
				BeginUpdate();
				try
				{
					change();
				}
				finally
				{
					EndUpdate();
				}
			}
			finally
			{
				_applyingSelection = false;
				// Taken after the flag is cleared, so the baseline matches what is shown even
				// after a failed change.
				_shownSelection = SelectedTags();
			}
		}

		private List<object> SelectedTags()
		{
			List<object> tags = new List<object>();
			foreach (TreeNodeAdv node in SelectedNodes)
			{
				tags.Add(node.Tag);
			}
			return tags;
		}

		private void OnTreeSelectionChanged(object sender, EventArgs e)
		{
			if (_applyingSelection)
			{
				return;
			}
			List<object> now = SelectedTags();
			// Contains compares with Equals, so this diff depends on the presenter's objects
			// having consistent equality.
			List<object> added = now.FindAll(o => !_shownSelection.Contains(o));
			List<object> removed = _shownSelection.FindAll(o => !now.Contains(o));
			_shownSelection = now;
			// A selection event that leaves the set unchanged reaches the presenter as nothing.
			if (_presenter != null && (added.Count > 0 || removed.Count > 0))
			{
				_presenter.OnViewSelectionChanged(added, removed);
			}
		}

		private void OnTreeNodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
		{
			if (_presenter != null && e.Button == MouseButtons.Right)
			{
				_presenter.DisplayContextMenu(e.Node.Tag, e.X, e.Y);
			}
		}

		private void OnTextNeeded(object sender, NodeControlValueEventArgs e)
		{
			e.Value = _presenter == null ? null : _presenter.GetNodeName(e.Node.Tag);
		}

		private void OnTextPushed(object sender, NodeControlValueEventArgs e)
		{
			if (_presenter != null)
			{
				_presenter.SetNodeName(e.Node.Tag, e.Value as string);
			}
		}

		private void OnEditEnabledNeeded(object sender, NodeControlValueEventArgs e)
		{
			e.Value = _presenter != null && _presenter.IsNodeNameEditEnabled(e.Node.Tag);
		}

		private void OnIconNeeded(object sender, NodeControlValueEventArgs e)
		{
			if (_presenter == null)
			{
				return;
			}
			// Only an expanded node that is not a leaf gets the expanded image. Leaves always get
			// the collapsed one.
			e.Value = e.Node.IsExpanded && !e.Node.IsLeaf
				? _presenter.GetImageExpanded(e.Node.Tag)
				: _presenter.GetImageCollapsed(e.Node.Tag);
		}

		/// <summary>
		/// Serves the tree the presenter's nodes; the view raises the change events.
		/// </summary>
		private class PresenterTreeModel : ITreeModel
		{
			private readonly ITaxonomyTreePresenter _presenter;

			public PresenterTreeModel(ITaxonomyTreePresenter presenter)
			{
				_presenter = presenter;
			}

			public event EventHandler<TreeModelEventArgs> NodesChanged;
			public event EventHandler<TreeModelEventArgs> NodesInserted;
			public event EventHandler<TreeModelEventArgs> NodesRemoved;
			public event EventHandler<TreePathEventArgs> StructureChanged;

			public IEnumerable GetChildren(TreePath treePath)
			{
				// The empty path is the model root and is passed to the presenter as null. Only
				// real nodes get LoadNodeData, and they get it before their children are read.
				object node = treePath.IsEmpty() ? null : treePath.LastNode;
				if (node != null)
				{
					_presenter.LoadNodeData(node);
				}
				return _presenter.GetChildren(node);
			}

			public bool IsLeaf(TreePath treePath)
			{
				return !_presenter.IsExpandable(treePath.LastNode);
			}

			public void RaiseNodesChanged(TreeModelEventArgs e)
			{
				if (NodesChanged != null)
				{
					NodesChanged(this, e);
				}
			}

			public void RaiseNodesInserted(TreeModelEventArgs e)
			{
				if (NodesInserted != null)
				{
					NodesInserted(this, e);
				}
			}

			public void RaiseNodesRemoved(TreeModelEventArgs e)
			{
				if (NodesRemoved != null)
				{
					NodesRemoved(this, e);
				}
			}

			public void RaiseStructureChanged(TreePath path)
			{
				if (StructureChanged != null)
				{
					StructureChanged(this, new TreePathEventArgs(path));
				}
			}
		}
	}
}

// A small stand-in for Aga.Controls.Tree.TreeViewAdv, written from the project's calls
// (SelectionMode = TreeSelectionMode.Multi on 009's taxonomy tree views) and for the tree view
// 009 builds on it: a Windows Forms TreeView filled from an ITreeModel, reporting selection and
// label edits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
	/// <summary>
	/// Shows the objects of an <see cref="ITreeModel"/> as a tree. Children are read when a node is
	/// first expanded; the model's events update the shown nodes. Text and image come from the
	/// first <see cref="NodeTextBox"/> and <see cref="NodeIcon"/> in <see cref="NodeControls"/>.
	/// </summary>
	public class TreeViewAdv : Control
	{
		private const string NoImageKey = "\u0001none";

		private readonly TreeView _view;
		private readonly ImageList _images;
		private readonly Dictionary<Image, string> _imageKeys = new Dictionary<Image, string>();
		private readonly List<TreeNodeAdv> _selection = new List<TreeNodeAdv>();
		private ITreeModel _model;
		private TreeNodeAdv _anchor;
		private int _updateCount;
		private bool _selectionChangedPending;
		private bool _syncing;

		public TreeViewAdv()
		{
			_images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
			_images.Images.Add(NoImageKey, new Bitmap(16, 16));
			_view = new TreeView
			{
				Dock = DockStyle.Fill,
				HideSelection = false,
				ImageIndex = 0,
				SelectedImageIndex = 0
			};
			_view.BeforeExpand += OnViewBeforeExpand;
			_view.AfterExpand += OnViewAfterExpand;
			_view.BeforeCollapse += OnViewBeforeCollapse;
			_view.AfterCollapse += OnViewAfterCollapse;
			_view.AfterSelect += OnViewAfterSelect;
			_view.NodeMouseClick += OnViewNodeMouseClick;
			_view.NodeMouseDoubleClick += OnViewNodeMouseDoubleClick;
			_view.BeforeLabelEdit += OnViewBeforeLabelEdit;
			_view.AfterLabelEdit += OnViewAfterLabelEdit;
			_view.MouseDown += (s, e) => OnMouseDown(ToOwn(e));
			_view.MouseUp += (s, e) => OnMouseUp(ToOwn(e));
			_view.MouseClick += (s, e) => OnMouseClick(ToOwn(e));
			_view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(ToOwn(e));
			_view.KeyDown += (s, e) => OnKeyDown(e);
			_view.KeyUp += (s, e) => OnKeyUp(e);
			Root = new TreeNodeAdv(this, null, null, null) { ChildrenLoaded = true };
			NodeControls = new NodeControlCollection(this);
			Controls.Add(_view);
		}

		/// <summary>Raised when nodes join or leave the selection.</summary>
		public event EventHandler SelectionChanged;

		public event EventHandler<TreeViewAdvEventArgs> Expanding;
		public event EventHandler<TreeViewAdvEventArgs> Expanded;
		public event EventHandler<TreeViewAdvEventArgs> Collapsing;
		public event EventHandler<TreeViewAdvEventArgs> Collapsed;

		/// <summary>Raised after a click on a node has updated the selection.</summary>
		public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;

		public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

		/// <summary>
		/// The objects shown; setting it reads the top-level objects again and clears the selection.
		/// </summary>
		public ITreeModel Model
		{
			get { return _model; }
			set
			{
				if (_model == value)
					return;
				if (_model != null)
					UnhookModel(_model);
				_model = value;
				if (_model != null)
					HookModel(_model);
				Reload();
			}
		}

		public TreeSelectionMode SelectionMode { get; set; } = TreeSelectionMode.Single;

		public NodeControlCollection NodeControls { get; }

		/// <summary>
		/// The invisible node above the top-level nodes.
		/// </summary>
		public TreeNodeAdv Root { get; }

		/// <summary>
		/// The selected nodes, in the order they were selected.
		/// </summary>
		public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
		{
			get { return new ReadOnlyCollection<TreeNodeAdv>(_selection.ToArray()); }
		}

		/// <summary>
		/// The node selected last, or null; setting it makes it the only selected node.
		/// </summary>
		public TreeNodeAdv SelectedNode
		{
			// The getter gives the node selected last. The library's TreeViewAdv gives the current
			// node when that node is selected, and the first selected node otherwise.
			get { return _selection.Count > 0 ? _selection[_selection.Count - 1] : null; }
			set
			{
				BeginSelectionBatch();
				try
				{
					ClearSelectionCore();
					if (value != null)
						SelectCore(value, true);
					_anchor = value;
				}
				finally
				{
					EndSelectionBatch();
				}
			}
		}

		/// <summary>
		/// Every node read so far, parents before children.
		/// </summary>
		public IEnumerable<TreeNodeAdv> AllNodes
		{
			get
			{
				Stack<TreeNodeAdv> stack = new Stack<TreeNodeAdv>();
				for (int i = Root.ChildList.Count - 1; i >= 0; i--)
					stack.Push(Root.ChildList[i]);
				while (stack.Count > 0)
				{
					TreeNodeAdv node = stack.Pop();
					yield return node;
					for (int i = node.ChildList.Count - 1; i >= 0; i--)
						stack.Push(node.ChildList[i]);
				}
			}
		}

		/// <summary>
		/// Holds back drawing and SelectionChanged until the matching <see cref="EndUpdate"/>;
		/// SelectionChanged is then raised once if the selection changed.
		/// </summary>
		public void BeginUpdate()
		{
			_view.BeginUpdate();
			BeginSelectionBatch();
		}

		public void EndUpdate()
		{
			EndSelectionBatch();
			_view.EndUpdate();
		}

		public void ClearSelection()
		{
			BeginSelectionBatch();
			try
			{
				ClearSelectionCore();
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		/// <summary>
		/// The first node read so far whose model object equals <paramref name="tag"/>, or null.
		/// </summary>
		public TreeNodeAdv FindNodeByTag(object tag)
		{
			foreach (TreeNodeAdv node in AllNodes)
			{
				if (Equals(node.Tag, tag))
					return node;
			}
			return null;
		}

		/// <summary>
		/// The node at a point in this control's client coordinates, or null.
		/// </summary>
		public TreeNodeAdv GetNodeAt(Point point)
		{
			Point p = _view.PointToClient(PointToScreen(point));
			TreeNode native = _view.GetNodeAt(p);
			return native == null ? null : native.Tag as TreeNodeAdv;
		}

		/// <summary>
		/// The path of model objects leading to <paramref name="node"/>; empty for the root.
		/// </summary>
		public TreePath GetPath(TreeNodeAdv node)
		{
			if (node == null || node == Root)
				return TreePath.Empty;
			List<object> chain = new List<object>();
			for (TreeNodeAdv n = node; n != null && n != Root; n = n.Parent)
				chain.Insert(0, n.Tag);
			return new TreePath(chain.ToArray());
		}

		/// <summary>
		/// Reads the text and image of every node again, e.g. after node controls changed.
		/// </summary>
		internal void RefreshNodeControls()
		{
			NodeTextBox textBox = FindControl<NodeTextBox>();
			_view.LabelEdit = textBox != null && textBox.EditEnabled;
			_view.ImageList = FindControl<NodeIcon>() != null ? _images : null;
			_view.BeginUpdate();
			foreach (TreeNodeAdv node in AllNodes)
				UpdateNode(node);
			_view.EndUpdate();
		}

		internal void SetNodeSelected(TreeNodeAdv node, bool value)
		{
			BeginSelectionBatch();
			try
			{
				SelectCore(node, value);
				if (value)
					_anchor = node;
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_view.Focus();
		}

		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			base.OnContextMenuStripChanged(e);
			_view.ContextMenuStrip = ContextMenuStrip;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _model != null)
			{
				UnhookModel(_model);
				_model = null;
			}
			base.Dispose(disposing);
		}

		#region nodes

		private T FindControl<T>() where T : NodeControl
		{
			foreach (NodeControl c in NodeControls)
			{
				T found = c as T;
				if (found != null)
					return found;
			}
			return null;
		}

		private static TreeNodeCollection NativeChildren(TreeViewAdv tree, TreeNodeAdv node)
		{
			return node.Native == null ? tree._view.Nodes : node.Native.Nodes;
		}

		private void Reload()
		{
			BeginSelectionBatch();
			try
			{
				ClearSelectionCore();
				_anchor = null;
				Root.ChildList.Clear();
				_view.Nodes.Clear();
				LoadChildren(Root);
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		/// <summary>
		/// Replaces the node's children (or the expand placeholder) by the model's children.
		/// </summary>
		private void LoadChildren(TreeNodeAdv parent)
		{
			TreeNodeCollection natives = NativeChildren(this, parent);
			parent.ChildList.Clear();
			natives.Clear();
			parent.ChildrenLoaded = true;
			if (_model == null)
				return;
			TreePath path = GetPath(parent);
			IEnumerable children = _model.GetChildren(path);
			if (children == null)
				return;
			_view.BeginUpdate();
			try
			{
				foreach (object child in children)
					AddChildNode(parent, parent.ChildList.Count, child, path);
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		private TreeNodeAdv AddChildNode(TreeNodeAdv parent, int index, object tag, TreePath parentPath)
		{
			TreeNode native = new TreeNode();
			TreeNodeAdv node = new TreeNodeAdv(this, parent, tag, native);
			native.Tag = node;
			node.IsLeaf = _model == null || _model.IsLeaf(new TreePath(parentPath, tag));
			if (!node.IsLeaf)
				native.Nodes.Add(new TreeNode()); // placeholder for the expand box; Tag null
			if (index < 0 || index > parent.ChildList.Count)
				index = parent.ChildList.Count;
			parent.ChildList.Insert(index, node);
			NativeChildren(this, parent).Insert(index, native);
			UpdateNode(node);
			return node;
		}

		private void RemoveNode(TreeNodeAdv node)
		{
			DeselectSubtree(node);
			if (_anchor != null && IsInSubtree(_anchor, node))
				_anchor = null;
			if (node.Parent != null)
				node.Parent.ChildList.Remove(node);
			node.Native.Remove();
		}

		private void UpdateNode(TreeNodeAdv node)
		{
			if (node.Native == null)
				return;
			NodeTextBox textBox = FindControl<NodeTextBox>();
			node.Native.Text = textBox != null ? textBox.GetLabel(node)
				: (node.Tag == null ? string.Empty : node.Tag.ToString());
			NodeIcon icon = FindControl<NodeIcon>();
			string key = NoImageKey;
			if (icon != null)
			{
				Image image = icon.GetIcon(node);
				if (image != null && !_imageKeys.TryGetValue(image, out key))
				{
					key = "img" + _imageKeys.Count;
					_images.Images.Add(key, image);
					_imageKeys.Add(image, key);
				}
				key = key ?? NoImageKey;
			}
			node.Native.ImageKey = key;
			node.Native.SelectedImageKey = key;
			UpdateColors(node);
		}

		private void UpdateColors(TreeNodeAdv node)
		{
			if (node.Native == null)
				return;
			node.Native.BackColor = node.SelectedFlag ? SystemColors.Highlight : Color.Empty;
			node.Native.ForeColor = node.SelectedFlag ? SystemColors.HighlightText : Color.Empty;
		}

		private TreeNodeAdv FindNode(TreePath path, bool load)
		{
			if (path == null)
				return null;
			TreeNodeAdv node = Root;
			foreach (object tag in path.FullPath)
			{
				if (!node.ChildrenLoaded)
				{
					if (!load)
						return null;
					LoadChildren(node);
				}
				TreeNodeAdv next = null;
				foreach (TreeNodeAdv child in node.ChildList)
				{
					if (Equals(child.Tag, tag))
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				node = next;
			}
			return node;
		}

		private static bool IsInSubtree(TreeNodeAdv node, TreeNodeAdv top)
		{
			for (TreeNodeAdv n = node; n != null; n = n.Parent)
			{
				if (n == top)
					return true;
			}
			return false;
		}

		#endregion

		#region selection

		private void BeginSelectionBatch()
		{
			_updateCount++;
		}

		private void EndSelectionBatch()
		{
			if (_updateCount > 0)
				_updateCount--;
			if (_updateCount == 0 && _selectionChangedPending)
			{
				_selectionChangedPending = false;
				SyncNativeSelection();
				SelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void SelectCore(TreeNodeAdv node, bool value)
		{
			if (node == null || node == Root || node.SelectedFlag == value)
				return;
			if (value && SelectionMode == TreeSelectionMode.Single)
				ClearSelectionCore();
			node.SelectedFlag = value;
			if (value)
				_selection.Add(node);
			else
				_selection.Remove(node);
			UpdateColors(node);
			_selectionChangedPending = true;
		}

		private void ClearSelectionCore()
		{
			foreach (TreeNodeAdv node in _selection.ToArray())
				SelectCore(node, false);
		}

		private void DeselectSubtree(TreeNodeAdv top)
		{
			BeginSelectionBatch();
			try
			{
				foreach (TreeNodeAdv node in _selection.ToArray())
				{
					if (IsInSubtree(node, top))
						SelectCore(node, false);
				}
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		/// <summary>
		/// Keeps the inner tree's own highlighted node among the selected ones.
		/// </summary>
		private void SyncNativeSelection()
		{
			TreeNodeAdv last = SelectedNode;
			TreeNode wanted = last == null ? null : last.Native;
			TreeNode current = _view.SelectedNode;
			TreeNodeAdv currentAdv = current == null ? null : current.Tag as TreeNodeAdv;
			if (currentAdv != null && currentAdv.SelectedFlag)
				return;
			if (current == wanted)
				return;
			_syncing = true;
			try
			{
				_view.SelectedNode = wanted;
			}
			finally
			{
				_syncing = false;
			}
		}

		/// <summary>
		/// Selection by the user: plain click selects one node, Ctrl+click toggles a node and
		/// Shift+click selects the shown nodes between the last clicked node and this one.
		/// </summary>
		private void UserSelect(TreeNodeAdv node, Keys modifiers)
		{
			bool multi = SelectionMode == TreeSelectionMode.Multi;
			BeginSelectionBatch();
			try
			{
				if (multi && (modifiers & Keys.Control) == Keys.Control)
				{
					SelectCore(node, !node.SelectedFlag);
					_anchor = node;
				}
				else if (multi && (modifiers & Keys.Shift) == Keys.Shift && _anchor != null && _anchor.SelectedFlag)
				{
					List<TreeNodeAdv> shown = ShownNodes();
					int from = shown.IndexOf(_anchor);
					int to = shown.IndexOf(node);
					ClearSelectionCore();
					if (from < 0 || to < 0)
					{
						SelectCore(node, true);
						_anchor = node;
					}
					else
					{
						int step = from <= to ? 1 : -1;
						for (int i = from; i != to + step; i += step)
							SelectCore(shown[i], true);
					}
				}
				else
				{
					ClearSelectionCore();
					SelectCore(node, true);
					_anchor = node;
				}
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		private List<TreeNodeAdv> ShownNodes()
		{
			List<TreeNodeAdv> shown = new List<TreeNodeAdv>();
			TreeNode native = _view.Nodes.Count > 0 ? _view.Nodes[0] : null;
			while (native != null)
			{
				TreeNodeAdv node = native.Tag as TreeNodeAdv;
				if (node != null)
					shown.Add(node);
				native = native.NextVisibleNode;
			}
			return shown;
		}

		#endregion

		#region inner tree events

		private MouseEventArgs ToOwn(MouseEventArgs e)
		{
			Point p = PointToClient(_view.PointToScreen(e.Location));
			return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
		}

		private void OnViewBeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
			if (node == null)
				return;
			Expanding?.Invoke(this, new TreeViewAdvEventArgs(node));
			if (!node.ChildrenLoaded)
				LoadChildren(node);
		}

		private void OnViewAfterExpand(object sender, TreeViewEventArgs e)
		{
			TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
			if (node == null)
				return;
			UpdateNode(node);
			Expanded?.Invoke(this, new TreeViewAdvEventArgs(node));
		}

		private void OnViewBeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
			if (node != null)
				Collapsing?.Invoke(this, new TreeViewAdvEventArgs(node));
		}

		private void OnViewAfterCollapse(object sender, TreeViewEventArgs e)
		{
			TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
			if (node == null)
				return;
			UpdateNode(node);
			Collapsed?.Invoke(this, new TreeViewAdvEventArgs(node));
		}

		private void OnViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Mouse selection is handled in NodeMouseClick; here only the keyboard moves it.
			if (_syncing || e.Action != TreeViewAction.ByKeyboard)
				return;
			TreeNodeAdv node = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
			if (node != null)
				UserSelect(node, ModifierKeys & Keys.Shift);
		}

		private void OnViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNodeAdv node = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
			if (node == null)
				return;
			TreeViewHitTestInfo hit = _view.HitTest(e.Location);
			if (hit != null && hit.Location == TreeViewHitTestLocations.PlusMinus)
				return;
			if (e.Button == MouseButtons.Left)
				UserSelect(node, ModifierKeys);
			else if (e.Button == MouseButtons.Right && !node.SelectedFlag)
				UserSelect(node, Keys.None);
			Point p = PointToClient(_view.PointToScreen(e.Location));
			NodeMouseClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(node, e.Button, e.Clicks, p.X, p.Y));
		}

		private void OnViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNodeAdv node = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
			if (node == null)
				return;
			Point p = PointToClient(_view.PointToScreen(e.Location));
			NodeMouseDoubleClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(node, e.Button, e.Clicks, p.X, p.Y));
		}

		private void OnViewBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			TreeNodeAdv node = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
			NodeTextBox textBox = FindControl<NodeTextBox>();
			if (node == null || textBox == null || !textBox.IsEditEnabled(node))
				e.CancelEdit = true;
		}

		private void OnViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			TreeNodeAdv node = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
			NodeTextBox textBox = FindControl<NodeTextBox>();
			if (node == null || textBox == null || e.Label == null)
				return;
			textBox.CommitLabel(node, e.Label);
			// The shown text is read back from the model, which may refuse the new text; once
			// more after the inner tree has applied the edited text itself.
			UpdateNode(node);
			if (IsHandleCreated)
				BeginInvoke(new Action<TreeNodeAdv>(UpdateNode), node);
		}

		#endregion

		#region model events

		private void HookModel(ITreeModel model)
		{
			model.NodesChanged += OnModelNodesChanged;
			model.NodesInserted += OnModelNodesInserted;
			model.NodesRemoved += OnModelNodesRemoved;
			model.StructureChanged += OnModelStructureChanged;
		}

		private void UnhookModel(ITreeModel model)
		{
			model.NodesChanged -= OnModelNodesChanged;
			model.NodesInserted -= OnModelNodesInserted;
			model.NodesRemoved -= OnModelNodesRemoved;
			model.StructureChanged -= OnModelStructureChanged;
		}

		/// <summary>
		/// Model events from another thread are handled on the control's thread.
		/// </summary>
		private bool MarshalToOwnThread<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
		{
			if (IsHandleCreated && InvokeRequired)
			{
				Invoke(handler, sender, e);
				return true;
			}
			return false;
		}

		private void OnModelNodesChanged(object sender, TreeModelEventArgs e)
		{
			if (MarshalToOwnThread(OnModelNodesChanged, sender, e))
				return;
			TreeNodeAdv parent = FindNode(e.Path, false);
			if (parent == null || !parent.ChildrenLoaded)
				return;
			foreach (object child in e.Children)
			{
				foreach (TreeNodeAdv node in parent.ChildList)
				{
					if (Equals(node.Tag, child))
						UpdateNode(node);
				}
			}
		}

		private void OnModelNodesInserted(object sender, TreeModelEventArgs e)
		{
			if (MarshalToOwnThread(OnModelNodesInserted, sender, e))
				return;
			TreeNodeAdv parent = FindNode(e.Path, false);
			if (parent == null)
				return;
			if (!parent.ChildrenLoaded)
			{
				// Not read yet: the children come with the first expand; only the expand box is due.
				parent.IsLeaf = false;
				if (parent.Native != null && parent.Native.Nodes.Count == 0)
					parent.Native.Nodes.Add(new TreeNode());
				return;
			}
			parent.IsLeaf = false;
			TreePath path = GetPath(parent);
			for (int i = 0; i < e.Children.Length; i++)
			{
				int index = e.Indices != null ? e.Indices[i] : parent.ChildList.Count;
				AddChildNode(parent, index, e.Children[i], path);
			}
		}

		private void OnModelNodesRemoved(object sender, TreeModelEventArgs e)
		{
			if (MarshalToOwnThread(OnModelNodesRemoved, sender, e))
				return;
			TreeNodeAdv parent = FindNode(e.Path, false);
			if (parent == null || !parent.ChildrenLoaded)
				return;
			BeginSelectionBatch();
			try
			{
				for (int i = 0; i < e.Children.Length; i++)
				{
					TreeNodeAdv found = null;
					foreach (TreeNodeAdv node in parent.ChildList)
					{
						if (Equals(node.Tag, e.Children[i]))
						{
							found = node;
							break;
						}
					}
					if (found == null && e.Indices != null && e.Indices[i] >= 0 && e.Indices[i] < parent.ChildList.Count)
						found = parent.ChildList[e.Indices[i]];
					if (found != null)
						RemoveNode(found);
				}
			}
			finally
			{
				EndSelectionBatch();
			}
		}

		private void OnModelStructureChanged(object sender, TreePathEventArgs e)
		{
			if (MarshalToOwnThread(OnModelStructureChanged, sender, e))
				return;
			TreeNodeAdv node = FindNode(e.Path, false);
			if (node == null)
				return;
			ReloadNode(node);
		}

		/// <summary>
		/// Reads a node's children again, keeping expanded and selected the nodes whose objects
		/// come back.
		/// </summary>
		private void ReloadNode(TreeNodeAdv node)
		{
			bool expanded = node == Root || node.Native.IsExpanded;
			HashSet<object> expandedTags = new HashSet<object>();
			HashSet<object> selectedTags = new HashSet<object>();
			foreach (TreeNodeAdv n in Descendants(node))
			{
				if (n.Native.IsExpanded)
					expandedTags.Add(n.Tag ?? this);
				if (n.SelectedFlag)
					selectedTags.Add(n.Tag ?? this);
			}

			BeginSelectionBatch();
			_view.BeginUpdate();
			try
			{
				foreach (TreeNodeAdv child in node.ChildList.ToArray())
					DeselectSubtree(child);
				if (node != Root)
					node.IsLeaf = _model == null || _model.IsLeaf(GetPath(node));
				if (expanded)
				{
					LoadChildren(node);
					Restore(node, expandedTags, selectedTags);
					if (node != Root && node.ChildList.Count > 0)
						node.Native.Expand();
				}
				else
				{
					node.ChildList.Clear();
					node.Native.Nodes.Clear();
					node.ChildrenLoaded = false;
					if (!node.IsLeaf)
						node.Native.Nodes.Add(new TreeNode());
				}
			}
			finally
			{
				_view.EndUpdate();
				EndSelectionBatch();
			}
		}

		private void Restore(TreeNodeAdv node, HashSet<object> expandedTags, HashSet<object> selectedTags)
		{
			foreach (TreeNodeAdv child in node.ChildList.ToArray())
			{
				object key = child.Tag ?? this;
				if (selectedTags.Contains(key))
					SelectCore(child, true);
				if (expandedTags.Contains(key) && !child.IsLeaf)
				{
					child.Native.Expand();
					Restore(child, expandedTags, selectedTags);
				}
			}
		}

		private static IEnumerable<TreeNodeAdv> Descendants(TreeNodeAdv top)
		{
			Stack<TreeNodeAdv> stack = new Stack<TreeNodeAdv>(top.ChildList);
			while (stack.Count > 0)
			{
				TreeNodeAdv n = stack.Pop();
				yield return n;
				foreach (TreeNodeAdv c in n.ChildList)
					stack.Push(c);
			}
		}

		#endregion
	}
}

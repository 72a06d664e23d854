// A small stand-in for Aga.Controls2.Tree, written from the project's calls: the tree view. It
// reads its nodes from an ITreeModel (all at once, or a node's children when it is first expanded
// with LoadOnDemand), follows the model's change events, draws every visible node with the node
// controls of each column, selects nodes with the mouse and keys (reporting changes through
// NodeSelectionChanged), lets node controls handle clicks and keys, finds nodes by the Guid of
// their item, and drags selected nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls2.Tree.NodeControls;

namespace Aga.Controls2.Tree
{
	/// <summary>A tree view with columns and node controls.</summary>
	public class TreeViewAdv : UserControl
	{
		private const int Indent = 16;
		private const int HeaderHeight = 20;

		private readonly TreeNodeAdv _root;
		private readonly TreeColumnCollection _columns;
		private readonly NodeControlsCollection _nodeControls;
		private readonly List<TreeNodeAdv> _selection = new List<TreeNodeAdv>();
		private readonly ReadOnlyCollection<TreeNodeAdv> _readOnlySelection;
		private readonly List<TreeNodeAdv> _changedNodes = new List<TreeNodeAdv>();
		private readonly Dictionary<Guid, TreeNodeAdv> _nodesByGuid = new Dictionary<Guid, TreeNodeAdv>();
		private readonly ToolTip _toolTip = new ToolTip();
		private bool _selectionCleared;
		private List<TreeNodeAdv> _rows = new List<TreeNodeAdv>();
		private bool _rowsDirty = true;
		private ITreeModel _model;
		private int _updateCount;
		private TreeNodeAdv _anchor;
		private TreeNodeAdv _pendingSelect;
		private Point _dragStart;
		private bool _dragging;
		private DropPosition _dropPosition;
		private bool _showDropPosition;
		private string _toolTipShown;
		private string _searchText = string.Empty;
		private DateTime _lastSearch;

		/// <summary>Set while the view must not be refreshed; UpdateView does nothing then.</summary>
		protected bool _suspendUpdate;

		public TreeViewAdv()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			_root = new TreeNodeAdv(this, null) { IsExpanded = true, IsExpandedOnce = true };
			_columns = new TreeColumnCollection(this);
			_nodeControls = new NodeControlsCollection(this);
			_readOnlySelection = new ReadOnlyCollection<TreeNodeAdv>(_selection);
			AutoScroll = true;
			BackColor = SystemColors.Window;
			LineColor = SystemColors.ControlDark;
			DragDropMarkColor = Color.Black;
			TopEdgeSensivity = 0.3f;
			BottomEdgeSensivity = 0.3f;
			TabStop = true;
		}

		#region Properties

		/// <summary>Where the nodes come from; setting it reads the tree anew.</summary>
		public ITreeModel Model
		{
			get { return _model; }
			set
			{
				if (_model == value)
					return;
				EndEdit(false);
				if (_model != null)
				{
					_model.NodesChanged -= Model_NodesChanged;
					_model.NodesInserted -= Model_NodesInserted;
					_model.NodesRemoved -= Model_NodesRemoved;
					_model.StructureChanged -= Model_StructureChanged;
				}
				_model = value;
				if (_model != null)
				{
					_model.NodesChanged += Model_NodesChanged;
					_model.NodesInserted += Model_NodesInserted;
					_model.NodesRemoved += Model_NodesRemoved;
					_model.StructureChanged += Model_StructureChanged;
				}
				ClearNodes();
				ReadChildren(_root, null);
				UpdateView();
			}
		}

		/// <summary>The hidden node above the top-level nodes.</summary>
		public TreeNodeAdv Root { get { return _root; } }

		/// <summary>Every node read so far, depth first.</summary>
		public IEnumerable<TreeNodeAdv> AllNodes
		{
			get
			{
				List<TreeNodeAdv> nodes = new List<TreeNodeAdv>();
				CollectNodes(_root, nodes, false);
				return nodes;
			}
		}

		public TreeColumnCollection Columns { get { return _columns; } }

		public NodeControlsCollection NodeControls { get { return _nodeControls; } }

		public ReadOnlyCollection<TreeNodeAdv> SelectedNodes { get { return _readOnlySelection; } }

		/// <summary>The first selected node; setting it selects only that node (null clears the selection).</summary>
		public TreeNodeAdv SelectedNode
		{
			get { return _selection.Count > 0 ? _selection[0] : null; }
			set
			{
				SelectOnly(value);
				CurrentNode = value;
				FlushNodeSelectionEventCache();
			}
		}

		/// <summary>The node that has the keyboard focus.</summary>
		public TreeNodeAdv CurrentNode { get; private set; }

		public TreeSelectionMode SelectionMode { get; set; }

		/// <summary>Whether a node's children are read only when it is first expanded.</summary>
		public bool LoadOnDemand { get; set; }

		/// <summary>Whether node controls are laid out in the columns (with column headers).</summary>
		public bool UseColumns
		{
			get { return _useColumns; }
			set { _useColumns = value; UpdateView(); }
		}
		private bool _useColumns;

		public bool ShowNodeToolTips { get; set; }

		/// <summary>Kept for the callers; dragged nodes are not drawn under the mouse.</summary>
		public bool DisplayDraggingNodes { get; set; }

		/// <summary>Kept for the callers; every row has the same height.</summary>
		public bool AutoRowHeight { get; set; }

		/// <summary>Whether the selection is drawn across the whole row.</summary>
		public bool FullRowSelect { get; set; }

		public GridLineStyle GridLineStyle { get; set; }

		public Color LineColor { get; set; }

		public Color DragDropMarkColor { get; set; }

		/// <summary>The tool tips of node controls that have no ToolTipProvider.</summary>
		public IToolTipProvider DefaultToolTipProvider { get; set; }

		/// <summary>The top part of a row, as a share of its height, that drops before the node.</summary>
		public float TopEdgeSensivity { get; set; }

		/// <summary>The bottom part of a row, as a share of its height, that drops after the node.</summary>
		public float BottomEdgeSensivity { get; set; }

		/// <summary>Where a drop would land, while nodes are dragged over the tree.</summary>
		public DropPosition DropPosition { get { return _dropPosition; } }

		private int RowHeight { get { return Math.Max(18, Font.Height + 4); } }

		private int TopOffset { get { return UseColumns ? HeaderHeight : 0; } }

		#endregion

		#region Events

		/// <summary>Raised when nodes were selected or unselected.</summary>
		public event EventHandler<TreeViewMultiNodeSelectionEventArgs> NodeSelectionChanged;

		/// <summary>Raised when the user starts dragging selected nodes.</summary>
		public event ItemDragEventHandler ItemDrag;

		#endregion

		#region Updates

		public void BeginUpdate()
		{
			_updateCount++;
		}

		public void EndUpdate()
		{
			if (_updateCount > 0)
				_updateCount--;
			if (_updateCount == 0)
				UpdateView();
		}

		/// <summary>Lays the visible rows out again and repaints, unless updates are suspended.</summary>
		public void UpdateView()
		{
			_rowsDirty = true;
			if (_suspendUpdate || _updateCount > 0)
				return;
			UpdateScrollSize();
			Invalidate();
		}

		/// <summary>Reads every node anew from the model, keeping expanded and selected nodes.</summary>
		public void Reset()
		{
			EndEdit(false);
			ReloadChildren(_root);
			UpdateView();
		}

		private void UpdateScrollSize()
		{
			List<TreeNodeAdv> rows = VisibleRows;
			int width;
			if (UseColumns)
			{
				width = _columns.Sum(c => c.Width);
			}
			else
			{
				width = 0;
				foreach (TreeNodeAdv node in rows)
				{
					List<KeyValuePair<NodeControl, Rectangle>> layout = Layout(node, 0, null);
					if (layout.Count > 0)
						width = Math.Max(width, layout[layout.Count - 1].Value.Right);
				}
			}
			AutoScrollMinSize = new Size(width, TopOffset + rows.Count * RowHeight);
		}

		#endregion

		#region Nodes and the model

		private void ClearNodes()
		{
			foreach (TreeNodeAdv node in AllNodes.ToList())
				Forget(node);
			_root.ChildList.Clear();
			_selection.Clear();
			_changedNodes.Clear();
			_nodesByGuid.Clear();
			CurrentNode = null;
			_anchor = null;
			_rowsDirty = true;
		}

		/// <summary>The path of items from the top down to the node; empty for the Root.</summary>
		public TreePath GetPath(TreeNodeAdv node)
		{
			if (node == null || node == _root)
				return TreePath.Empty;
			Stack<object> items = new Stack<object>();
			for (TreeNodeAdv n = node; n != null && n != _root; n = n.Parent)
				items.Push(n.Tag);
			return new TreePath(items.ToArray());
		}

		/// <summary>The node whose item has the Guid; null when no such node was read.</summary>
		public TreeNodeAdv FindNodeByGuid(Guid guid)
		{
			TreeNodeAdv node;
			if (!_nodesByGuid.TryGetValue(guid, out node))
				return null;
			if (!IsAttached(node))
			{
				_nodesByGuid.Remove(guid);
				return null;
			}
			return node;
		}

		/// <summary>Files a node found under an old Guid under its item's new Guid.</summary>
		public void ReplaceKey(Guid oldKey, Guid newKey)
		{
			TreeNodeAdv node;
			if (!_nodesByGuid.TryGetValue(oldKey, out node))
				return;
			_nodesByGuid.Remove(oldKey);
			_nodesByGuid[newKey] = node;
		}

		private bool IsAttached(TreeNodeAdv node)
		{
			while (node.Parent != null)
			{
				if (!node.Parent.ChildList.Contains(node))
					return false;
				node = node.Parent;
			}
			return node == _root;
		}

		private TreeNodeAdv CreateNode(TreeNodeAdv parent, object item)
		{
			TreeNodeAdv node = new TreeNodeAdv(this, item) { Parent = parent };
			ITreeNodeGuid withGuid = item as ITreeNodeGuid;
			if (withGuid != null)
				_nodesByGuid[withGuid.Guid] = node;
			RefreshNodeState(node);
			return node;
		}

		private void RefreshNodeState(TreeNodeAdv node)
		{
			if (_model == null)
				return;
			TreePath path = GetPath(node);
			node.IsLeaf = _model.IsLeaf(path);
			node.ShowExpandable = !node.IsLeaf && (!LoadOnDemand || _model.OnDemandShowAsExpandable(path));
		}

		/// <summary>Reads the node's children from the model; without LoadOnDemand, the whole subtree.</summary>
		private void ReadChildren(TreeNodeAdv node, NodeMemory memory)
		{
			node.ChildList.Clear();
			node.IsExpandedOnce = true;
			if (_model == null || (node != _root && node.IsLeaf))
				return;
			IEnumerable children = _model.GetChildren(GetPath(node));
			if (children != null)
				foreach (object item in children)
					node.ChildList.Add(CreateNode(node, item));
			foreach (TreeNodeAdv child in node.ChildList)
			{
				bool expand = memory != null && memory.WasExpanded(child);
				if (memory != null && memory.WasSelected(child) && !_selection.Contains(child))
					_selection.Add(child);
				if (!child.IsLeaf && (expand || !LoadOnDemand))
					ReadChildren(child, memory);
				if (expand)
					child.IsExpanded = true;
			}
			_rowsDirty = true;
		}

		private void ReloadChildren(TreeNodeAdv node)
		{
			NodeMemory memory = new NodeMemory(this, node);
			foreach (TreeNodeAdv child in node.ChildList.ToList())
				RemoveSubtree(child, false);
			ReadChildren(node, memory);
			if (node != _root && node.ChildList.Count == 0)
				node.IsExpanded = false;
		}

		private void RemoveSubtree(TreeNodeAdv node, bool raiseSelection)
		{
			List<TreeNodeAdv> nodes = new List<TreeNodeAdv> { node };
			CollectNodes(node, nodes, false);
			foreach (TreeNodeAdv n in nodes)
			{
				if (_selection.Remove(n) && raiseSelection && !_changedNodes.Contains(n))
					_changedNodes.Add(n);
				Forget(n);
			}
			node.Parent?.ChildList.Remove(node);
			_rowsDirty = true;
		}

		private void Forget(TreeNodeAdv node)
		{
			ITreeNodeGuid withGuid = node.Tag as ITreeNodeGuid;
			TreeNodeAdv filed;
			if (withGuid != null && _nodesByGuid.TryGetValue(withGuid.Guid, out filed) && filed == node)
				_nodesByGuid.Remove(withGuid.Guid);
			if (CurrentNode == node)
				CurrentNode = null;
			if (_anchor == node)
				_anchor = null;
		}

		private static void CollectNodes(TreeNodeAdv node, List<TreeNodeAdv> nodes, bool visibleOnly)
		{
			foreach (TreeNodeAdv child in node.ChildList)
			{
				nodes.Add(child);
				if (!visibleOnly || child.IsExpanded)
					CollectNodes(child, nodes, visibleOnly);
			}
		}

		private static bool SameItem(object a, object b)
		{
			if (ReferenceEquals(a, b) || Equals(a, b))
				return true;
			ITreeNodeGuid ga = a as ITreeNodeGuid;
			ITreeNodeGuid gb = b as ITreeNodeGuid;
			return ga != null && gb != null && ga.Guid == gb.Guid;
		}

		private TreeNodeAdv FindNode(TreePath path)
		{
			TreeNodeAdv node = _root;
			foreach (object item in path.FullPath)
			{
				node = node.ChildList.FirstOrDefault(c => SameItem(c.Tag, item));
				if (node == null)
					return null;
			}
			return node;
		}

		internal void ExpandNode(TreeNodeAdv node, bool expand)
		{
			if (node == _root)
				return;
			if (expand)
			{
				if (!node.IsExpandedOnce)
					ReadChildren(node, null);
				node.IsExpanded = node.ChildList.Count > 0;
			}
			else
			{
				node.IsExpanded = false;
			}
			UpdateView();
		}

		private void Model_NodesInserted(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent == null)
				return;
			if (!parent.IsExpandedOnce)
			{
				RefreshNodeState(parent);
				UpdateView();
				return;
			}
			for (int i = 0; i < e.Children.Length; i++)
			{
				TreeNodeAdv node = CreateNode(parent, e.Children[i]);
				int index = e.Indices != null && i < e.Indices.Length ? e.Indices[i] : parent.ChildList.Count;
				parent.ChildList.Insert(Math.Max(0, Math.Min(index, parent.ChildList.Count)), node);
				if (!LoadOnDemand && !node.IsLeaf)
					ReadChildren(node, null);
			}
			if (parent != _root)
				parent.IsLeaf = false;
			UpdateView();
		}

		private void Model_NodesRemoved(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent == null)
				return;
			EndEdit(false);
			foreach (object item in e.Children)
			{
				TreeNodeAdv node = parent.ChildList.FirstOrDefault(c => SameItem(c.Tag, item));
				if (node != null)
					RemoveSubtree(node, true);
			}
			if (parent != _root && parent.ChildList.Count == 0)
				parent.IsExpanded = false;
			FlushNodeSelectionEventCache();
			UpdateView();
		}

		private void Model_NodesChanged(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent == null)
				return;
			bool reloadParent = false;
			foreach (object item in e.Children)
			{
				TreeNodeAdv node = parent.ChildList.FirstOrDefault(c => SameItem(c.Tag, item));
				if (node == null)
				{
					// An item the tree does not show: the parent's children are read again.
					reloadParent = true;
					continue;
				}
				RefreshNodeState(node);
				if (node.IsExpandedOnce && !node.IsLeaf && (node.IsExpanded || !LoadOnDemand))
					ReloadChildren(node);
				else if (node.IsExpandedOnce && LoadOnDemand)
				{
					foreach (TreeNodeAdv child in node.ChildList.ToList())
						RemoveSubtree(child, true);
					node.IsExpandedOnce = false;
				}
			}
			if (reloadParent && parent.IsExpandedOnce)
				ReloadChildren(parent);
			FlushNodeSelectionEventCache();
			UpdateView();
		}

		private void Model_StructureChanged(object sender, TreePathEventArgs e)
		{
			TreeNodeAdv node = FindNode(e.Path);
			if (node == null)
				return;
			EndEdit(false);
			if (node != _root)
				RefreshNodeState(node);
			ReloadChildren(node);
			UpdateView();
		}

		/// <summary>Which nodes under a node were expanded or selected, to restore them after reading anew.</summary>
		private sealed class NodeMemory
		{
			private readonly List<object> _expanded = new List<object>();
			private readonly List<object> _selected = new List<object>();

			internal NodeMemory(TreeViewAdv tree, TreeNodeAdv top)
			{
				List<TreeNodeAdv> nodes = new List<TreeNodeAdv>();
				CollectNodes(top, nodes, false);
				foreach (TreeNodeAdv node in nodes)
				{
					if (node.IsExpanded)
						_expanded.Add(node.Tag);
					if (tree._selection.Contains(node))
						_selected.Add(node.Tag);
				}
			}

			internal bool WasExpanded(TreeNodeAdv node)
			{
				return _expanded.Any(item => SameItem(item, node.Tag));
			}

			internal bool WasSelected(TreeNodeAdv node)
			{
				return _selected.Any(item => SameItem(item, node.Tag));
			}
		}

		#endregion

		#region Selection

		internal bool IsNodeSelected(TreeNodeAdv node)
		{
			return _selection.Contains(node);
		}

		internal void SetNodeSelected(TreeNodeAdv node, bool value)
		{
			if (node == null || node == _root || IsNodeSelected(node) == value)
				return;
			if (value && SelectionMode == TreeSelectionMode.Single)
				foreach (TreeNodeAdv other in _selection.ToList())
					SetNodeSelected(other, false);
			if (value)
				_selection.Add(node);
			else
				_selection.Remove(node);
			if (!_changedNodes.Contains(node))
				_changedNodes.Add(node);
			Invalidate();
		}

		/// <summary>Whether the node is drawn as selected; its own selection unless overridden.</summary>
		public virtual bool GetSelectionForNode(TreeNodeAdv node)
		{
			return node.IsSelected;
		}

		/// <summary>Unselects every node and reports it at once.</summary>
		public void ClearSelection()
		{
			foreach (TreeNodeAdv node in _selection.ToList())
				SetNodeSelected(node, false);
			_selectionCleared = true;
			FlushNodeSelectionEventCache();
		}

		/// <summary>Reports the selection changes collected so far through NodeSelectionChanged.</summary>
		public void FlushNodeSelectionEventCache()
		{
			if (_changedNodes.Count == 0 && !_selectionCleared)
				return;
			TreeViewMultiNodeSelectionEventArgs e = new TreeViewMultiNodeSelectionEventArgs(_selectionCleared, _changedNodes.ToList());
			_changedNodes.Clear();
			_selectionCleared = false;
			NodeSelectionChanged?.Invoke(this, e);
		}

		/// <summary>Forgets the selection changes collected so far without reporting them.</summary>
		public void ClearNodeSelectionEventCache()
		{
			_changedNodes.Clear();
			_selectionCleared = false;
		}

		private void SelectOnly(TreeNodeAdv node)
		{
			foreach (TreeNodeAdv other in _selection.ToList())
				if (other != node)
					SetNodeSelected(other, false);
			if (node != null)
				SetNodeSelected(node, true);
		}

		private void SelectRange(TreeNodeAdv from, TreeNodeAdv to)
		{
			List<TreeNodeAdv> rows = VisibleRows;
			int a = rows.IndexOf(from);
			int b = rows.IndexOf(to);
			if (a < 0 || b < 0)
			{
				SelectOnly(to);
				return;
			}
			foreach (TreeNodeAdv other in _selection.ToList())
				SetNodeSelected(other, false);
			for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
				SetNodeSelected(rows[i], true);
		}

		#endregion

		#region Layout and painting

		private List<TreeNodeAdv> VisibleRows
		{
			get
			{
				if (_rowsDirty)
				{
					List<TreeNodeAdv> rows = new List<TreeNodeAdv>();
					CollectNodes(_root, rows, true);
					_rows = rows;
					_rowsDirty = false;
				}
				return _rows;
			}
		}

		/// <summary>The node controls shown on a node, with their places in view coordinates (g is null when only measuring).</summary>
		private List<KeyValuePair<NodeControl, Rectangle>> Layout(TreeNodeAdv node, int top, Graphics g)
		{
			List<KeyValuePair<NodeControl, Rectangle>> layout = new List<KeyValuePair<NodeControl, Rectangle>>();
			DrawContext context = new DrawContext { Graphics = g, Font = Font, Enabled = Enabled };
			int indent = (node.Level - 1) * Indent + Indent;
			if (UseColumns && _columns.Count > 0)
			{
				int left = 0;
				for (int c = 0; c < _columns.Count; c++)
				{
					TreeColumn column = _columns[c];
					int x = left + (c == 0 ? indent : 0);
					int right = left + column.Width;
					foreach (NodeControl control in _nodeControls)
						if (control.ParentColumn == column || (control.ParentColumn == null && c == 0))
							x = Place(layout, control, node, context, x, top, right);
					left = right;
				}
			}
			else
			{
				int x = indent;
				foreach (NodeControl control in _nodeControls)
					x = Place(layout, control, node, context, x, top, int.MaxValue / 2);
			}
			return layout;
		}

		private int Place(List<KeyValuePair<NodeControl, Rectangle>> layout, NodeControl control, TreeNodeAdv node, DrawContext context, int x, int top, int right)
		{
			if (x >= right || !control.IsVisible(node))
				return x;
			context.Bounds = new Rectangle(x, top, right - x, RowHeight);
			int width = control.LeftMargin + control.MeasureSize(node, context).Width;
			Rectangle bounds = new Rectangle(x, top, Math.Min(width, right - x), RowHeight);
			// A text control may use the rest of its column.
			if (control is NodeTextBox)
				bounds.Width = Math.Max(bounds.Width, right - x < int.MaxValue / 4 ? right - x : bounds.Width);
			layout.Add(new KeyValuePair<NodeControl, Rectangle>(control, bounds));
			return x + width;
		}

		/// <summary>Where a node control sits on a node, in client coordinates.</summary>
		internal Rectangle GetControlClientBounds(TreeNodeAdv node, NodeControl control)
		{
			int row = VisibleRows.IndexOf(node);
			if (row < 0)
				return Rectangle.Empty;
			foreach (KeyValuePair<NodeControl, Rectangle> item in Layout(node, row * RowHeight, null))
				if (item.Key == control)
					return ViewToClient(item.Value);
			return Rectangle.Empty;
		}

		private Rectangle ViewToClient(Rectangle r)
		{
			return new Rectangle(r.X + AutoScrollPosition.X, r.Y + AutoScrollPosition.Y + TopOffset, r.Width, r.Height);
		}

		private Point ClientToView(Point p)
		{
			return new Point(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y - TopOffset);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			List<TreeNodeAdv> rows = VisibleRows;
			int rowHeight = RowHeight;
			int top = TopOffset;
			int contentWidth = Math.Max(ClientSize.Width - AutoScrollPosition.X, UseColumns ? _columns.Sum(c => c.Width) : 0);

			g.SetClip(new Rectangle(0, top, ClientSize.Width, Math.Max(0, ClientSize.Height - top)));
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y + top);
			int first = Math.Max(0, -AutoScrollPosition.Y / rowHeight);
			int last = Math.Min(rows.Count - 1, (-AutoScrollPosition.Y + ClientSize.Height) / rowHeight);
			using (Pen linePen = new Pen(LineColor))
			{
				for (int i = first; i <= last; i++)
					PaintRow(g, rows[i], i * rowHeight, contentWidth, linePen);
				if (UseColumns && (GridLineStyle == GridLineStyle.Vertical || GridLineStyle == GridLineStyle.HorizontalAndVertical))
				{
					int x = 0;
					int bottom = Math.Max(rows.Count * rowHeight, ClientSize.Height - AutoScrollPosition.Y);
					foreach (TreeColumn column in _columns)
					{
						x += column.Width;
						g.DrawLine(linePen, x - 1, 0, x - 1, bottom);
					}
				}
			}
			if (_showDropPosition)
				PaintDropMark(g, rows, rowHeight, contentWidth);
			g.ResetTransform();
			g.ResetClip();
			if (UseColumns)
				PaintHeaders(g);
		}

		private void PaintRow(Graphics g, TreeNodeAdv node, int y, int contentWidth, Pen linePen)
		{
			int rowHeight = RowHeight;
			bool selected = GetSelectionForNode(node);
			List<KeyValuePair<NodeControl, Rectangle>> layout = Layout(node, y, g);
			if (selected)
			{
				int left = FullRowSelect || layout.Count == 0 ? 0 : layout[0].Value.X;
				Rectangle rect = new Rectangle(left, y, contentWidth - left, rowHeight);
				using (Brush brush = new SolidBrush(Focused ? SystemColors.Highlight : SystemColors.InactiveBorder))
					g.FillRectangle(brush, rect);
			}
			if (Focused && node == CurrentNode)
				ControlPaint.DrawFocusRectangle(g, new Rectangle(0, y, contentWidth, rowHeight));
			if (GridLineStyle == GridLineStyle.Horizontal || GridLineStyle == GridLineStyle.HorizontalAndVertical)
				g.DrawLine(linePen, 0, y + rowHeight - 1, contentWidth, y + rowHeight - 1);

			// The expander.
			if (node.CanExpand)
			{
				int x = (node.Level - 1) * Indent + 3;
				Rectangle box = new Rectangle(x, y + (rowHeight - 9) / 2, 8, 8);
				g.FillRectangle(SystemBrushes.Window, box);
				g.DrawRectangle(linePen, box);
				g.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
				if (!node.IsExpanded)
					g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
			}

			DrawContext context = new DrawContext { Graphics = g, Font = Font, DrawSelection = selected, Enabled = Enabled };
			foreach (KeyValuePair<NodeControl, Rectangle> item in layout)
			{
				context.Bounds = item.Value;
				Region clip = g.Clip;
				g.IntersectClip(item.Value);
				item.Key.Draw(node, context);
				g.Clip = clip;
			}
		}

		private void PaintDropMark(Graphics g, List<TreeNodeAdv> rows, int rowHeight, int contentWidth)
		{
			if (_dropPosition.Node == null)
				return;
			int index = rows.IndexOf(_dropPosition.Node);
			if (index < 0)
				return;
			int y = index * rowHeight;
			using (Pen pen = new Pen(DragDropMarkColor, 2))
			{
				if (_dropPosition.Position == NodePosition.Inside)
					g.DrawRectangle(pen, 1, y + 1, contentWidth - 3, rowHeight - 2);
				else
				{
					int lineY = _dropPosition.Position == NodePosition.Before ? y + 1 : y + rowHeight - 1;
					g.DrawLine(pen, 0, lineY, contentWidth, lineY);
				}
			}
		}

		private void PaintHeaders(Graphics g)
		{
			int x = AutoScrollPosition.X;
			foreach (TreeColumn column in _columns)
			{
				Rectangle rect = new Rectangle(x, 0, column.Width, HeaderHeight);
				g.FillRectangle(SystemBrushes.Control, rect);
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
				TextRenderer.DrawText(g, column.Header ?? string.Empty, Font, Rectangle.Inflate(rect, -4, 0), SystemColors.ControlText,
					TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
				if (column.Sortable && column.SortOrder != SortOrder.None && column.Width > 16)
				{
					int ax = rect.Right - 10;
					int ay = rect.Top + rect.Height / 2;
					Point[] arrow = column.SortOrder == SortOrder.Ascending
						? new[] { new Point(ax - 3, ay + 2), new Point(ax + 3, ay + 2), new Point(ax, ay - 2) }
						: new[] { new Point(ax - 3, ay - 2), new Point(ax + 3, ay - 2), new Point(ax, ay + 2) };
					g.FillPolygon(SystemBrushes.ControlDark, arrow);
				}
				x += column.Width;
			}
			if (x < ClientSize.Width)
				g.FillRectangle(SystemBrushes.Control, new Rectangle(x, 0, ClientSize.Width - x, HeaderHeight));
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			EndEdit(true);
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			EndEdit(true);
			base.OnMouseWheel(e);
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion

		#region Mouse, keys and editing

		internal NodeTextBox CurrentEditor { get; set; }

		internal void EndEdit(bool apply)
		{
			NodeTextBox editor = CurrentEditor;
			CurrentEditor = null;
			editor?.EndEdit(apply);
		}

		/// <summary>The node at a client point, with the node control there and its place in view coordinates.</summary>
		private TreeNodeAdv HitTest(Point client, out NodeControl control, out Rectangle controlBounds, out bool onExpander)
		{
			control = null;
			controlBounds = Rectangle.Empty;
			onExpander = false;
			if (client.Y < TopOffset)
				return null;
			Point view = ClientToView(client);
			int index = view.Y / RowHeight;
			List<TreeNodeAdv> rows = VisibleRows;
			if (view.Y < 0 || index >= rows.Count)
				return null;
			TreeNodeAdv node = rows[index];
			int expanderLeft = (node.Level - 1) * Indent;
			if (node.CanExpand && view.X >= expanderLeft && view.X < expanderLeft + Indent)
			{
				onExpander = true;
				return node;
			}
			foreach (KeyValuePair<NodeControl, Rectangle> item in Layout(node, index * RowHeight, null))
				if (item.Value.Contains(view))
				{
					control = item.Key;
					controlBounds = item.Value;
					break;
				}
			return node;
		}

		private TreeNodeAdvMouseEventArgs MouseArgs(MouseEventArgs e, TreeNodeAdv node, Rectangle controlBounds)
		{
			return new TreeNodeAdvMouseEventArgs(e)
			{
				Node = node,
				ViewLocation = ClientToView(e.Location),
				ControlBounds = controlBounds,
				ModifierKeys = Control.ModifierKeys,
			};
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			EndEdit(true);
			if (!Focused)
				Focus();
			_pendingSelect = null;
			_dragging = false;
			NodeControl control;
			Rectangle controlBounds;
			bool onExpander;
			TreeNodeAdv node = HitTest(e.Location, out control, out controlBounds, out onExpander);
			if (node == null)
			{
				if (e.Button == MouseButtons.Left && (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0 && _selection.Count > 0)
					ClearSelection();
				return;
			}
			if (onExpander)
			{
				ExpandNode(node, !node.IsExpanded);
				return;
			}
			TreeNodeAdvMouseEventArgs args = MouseArgs(e, node, controlBounds);
			if (control != null)
			{
				control.MouseDown(args);
				if (args.Handled)
					return;
			}

			Keys modifiers = Control.ModifierKeys;
			bool multi = SelectionMode == TreeSelectionMode.Multi;
			if (multi && (modifiers & Keys.Control) != 0 && e.Button == MouseButtons.Left)
			{
				SetNodeSelected(node, !node.IsSelected);
				_anchor = node;
			}
			else if (multi && (modifiers & Keys.Shift) != 0 && e.Button == MouseButtons.Left)
			{
				SelectRange(_anchor ?? CurrentNode ?? node, node);
			}
			else if (node.IsSelected && _selection.Count > 1)
			{
				// A click on one of several selected nodes may start dragging them all; the
				// selection narrows to this node only if the button comes up without a drag.
				_pendingSelect = node;
			}
			else if (e.Button == MouseButtons.Left || !node.IsSelected)
			{
				SelectOnly(node);
				_anchor = node;
			}
			CurrentNode = node;
			FlushNodeSelectionEventCache();
			Invalidate();

			if (control != null)
			{
				TreeNodeAdvMouseEventArgs post = MouseArgs(e, node, controlBounds);
				control.PostInputMouseDown(post);
			}
			if (e.Button == MouseButtons.Left && node.IsSelected)
				_dragStart = e.Location;
			else
				_dragStart = new Point(int.MinValue, int.MinValue);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left && !_dragging && _dragStart.X != int.MinValue)
			{
				Size drag = SystemInformation.DragSize;
				if (Math.Abs(e.X - _dragStart.X) > drag.Width / 2 || Math.Abs(e.Y - _dragStart.Y) > drag.Height / 2)
				{
					_dragging = true;
					_pendingSelect = null;
					ItemDrag?.Invoke(this, new ItemDragEventArgs(MouseButtons.Left, _selection.ToArray()));
				}
				return;
			}
			if (e.Button == MouseButtons.None)
				UpdateToolTip(e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_pendingSelect != null && !_dragging)
			{
				SelectOnly(_pendingSelect);
				_anchor = _pendingSelect;
				FlushNodeSelectionEventCache();
			}
			_pendingSelect = null;
			_dragging = false;
			_dragStart = new Point(int.MinValue, int.MinValue);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			NodeControl control;
			Rectangle controlBounds;
			bool onExpander;
			TreeNodeAdv node = HitTest(e.Location, out control, out controlBounds, out onExpander);
			if (node == null || onExpander)
				return;
			if (control != null)
			{
				TreeNodeAdvMouseEventArgs args = MouseArgs(e, node, controlBounds);
				control.MouseDoubleClick(args);
				if (args.Handled)
					return;
			}
			if (e.Button == MouseButtons.Left && node.CanExpand)
				ExpandNode(node, !node.IsExpanded);
		}

		private void UpdateToolTip(Point location)
		{
			string text = null;
			if (ShowNodeToolTips)
			{
				NodeControl control;
				Rectangle bounds;
				bool onExpander;
				TreeNodeAdv node = HitTest(location, out control, out bounds, out onExpander);
				IToolTipProvider provider = control?.ToolTipProvider ?? DefaultToolTipProvider;
				if (node != null && control != null && provider != null)
					text = provider.GetToolTip(node, control);
			}
			if (text != _toolTipShown)
			{
				_toolTipShown = text;
				_toolTip.SetToolTip(this, text);
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Space:
				case Keys.F2:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || CurrentEditor != null)
				return;
			foreach (NodeControl control in _nodeControls.ToList())
			{
				control.KeyDown(e);
				if (e.Handled)
					return;
			}
			List<TreeNodeAdv> rows = VisibleRows;
			if (rows.Count == 0)
				return;
			int index = CurrentNode == null ? -1 : rows.IndexOf(CurrentNode);
			int pageRows = Math.Max(1, (ClientSize.Height - TopOffset) / RowHeight - 1);
			switch (e.KeyCode)
			{
				case Keys.Up: MoveTo(rows, Math.Max(0, index - 1), e.Shift); break;
				case Keys.Down: MoveTo(rows, Math.Min(rows.Count - 1, index + 1), e.Shift); break;
				case Keys.PageUp: MoveTo(rows, Math.Max(0, index - pageRows), e.Shift); break;
				case Keys.PageDown: MoveTo(rows, Math.Min(rows.Count - 1, index + pageRows), e.Shift); break;
				case Keys.Home: MoveTo(rows, 0, e.Shift); break;
				case Keys.End: MoveTo(rows, rows.Count - 1, e.Shift); break;
				case Keys.Left:
					if (CurrentNode != null && CurrentNode.IsExpanded)
						ExpandNode(CurrentNode, false);
					else if (CurrentNode != null && CurrentNode.Parent != null && CurrentNode.Parent != _root)
						MoveTo(rows, rows.IndexOf(CurrentNode.Parent), false);
					break;
				case Keys.Right:
					if (CurrentNode != null && CurrentNode.CanExpand && !CurrentNode.IsExpanded)
						ExpandNode(CurrentNode, true);
					else if (CurrentNode != null && CurrentNode.IsExpanded && CurrentNode.ChildList.Count > 0)
						MoveTo(VisibleRows, VisibleRows.IndexOf(CurrentNode.ChildList[0]), false);
					break;
				default:
					return;
			}
			e.Handled = true;
		}

		private void MoveTo(List<TreeNodeAdv> rows, int index, bool extend)
		{
			if (index < 0 || index >= rows.Count)
				return;
			TreeNodeAdv node = rows[index];
			if (extend && SelectionMode == TreeSelectionMode.Multi)
				SelectRange(_anchor ?? CurrentNode ?? node, node);
			else
			{
				SelectOnly(node);
				_anchor = node;
			}
			CurrentNode = node;
			FlushNodeSelectionEventCache();
			EnsureVisible(index);
			Invalidate();
		}

		private void EnsureVisible(int index)
		{
			int top = index * RowHeight;
			int scroll = -AutoScrollPosition.Y;
			int height = ClientSize.Height - TopOffset;
			if (top < scroll)
				scroll = top;
			else if (top + RowHeight > scroll + height)
				scroll = top + RowHeight - height;
			AutoScrollPosition = new Point(-AutoScrollPosition.X, scroll);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || CurrentEditor != null || char.IsControl(e.KeyChar))
				return;
			NodeTextBox text = _nodeControls.OfType<NodeTextBox>().FirstOrDefault(c => c.IncrementalSearchEnabled);
			if (text == null)
				return;
			if ((DateTime.Now - _lastSearch).TotalSeconds > 1)
				_searchText = string.Empty;
			_lastSearch = DateTime.Now;
			_searchText += e.KeyChar;
			List<TreeNodeAdv> rows = VisibleRows;
			int start = CurrentNode == null ? 0 : Math.Max(0, rows.IndexOf(CurrentNode));
			if (_searchText.Length == 1)
				start++;
			for (int i = 0; i < rows.Count; i++)
			{
				int index = (start + i) % rows.Count;
				if (text.GetLabel(rows[index]).StartsWith(_searchText, StringComparison.CurrentCultureIgnoreCase))
				{
					MoveTo(rows, index, false);
					break;
				}
			}
			e.Handled = true;
		}

		#endregion

		#region Drag and drop

		/// <summary>Starts dragging the selected nodes, as a TreeNodeAdv[].</summary>
		public void DoDragDropSelectedNodes(DragDropEffects allowedEffects)
		{
			if (_selection.Count == 0)
				return;
			DoDragDrop(_selection.ToArray(), allowedEffects);
		}

		private void UpdateDropPosition(int screenX, int screenY)
		{
			Point client = PointToClient(new Point(screenX, screenY));
			Point view = ClientToView(client);
			List<TreeNodeAdv> rows = VisibleRows;
			int index = view.Y / RowHeight;
			if (client.Y < TopOffset || view.Y < 0 || index >= rows.Count)
			{
				_dropPosition = new DropPosition(null, NodePosition.Inside);
			}
			else
			{
				float within = (view.Y - index * RowHeight) / (float)RowHeight;
				NodePosition position = within < TopEdgeSensivity ? NodePosition.Before
					: within > 1 - BottomEdgeSensivity ? NodePosition.After : NodePosition.Inside;
				_dropPosition = new DropPosition(rows[index], position);
			}
			_showDropPosition = true;
			Invalidate();
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			UpdateDropPosition(drgevent.X, drgevent.Y);
			base.OnDragOver(drgevent);
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			UpdateDropPosition(drgevent.X, drgevent.Y);
			base.OnDragEnter(drgevent);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			_showDropPosition = false;
			Invalidate();
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			UpdateDropPosition(drgevent.X, drgevent.Y);
			base.OnDragDrop(drgevent);
			_showDropPosition = false;
			_dropPosition = new DropPosition(null, NodePosition.Inside);
			Invalidate();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}

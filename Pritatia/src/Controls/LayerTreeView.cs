/*
 * Shows the active Rhino document's layers and objects in a multi-column tree and keeps the tree
 * and the document in step in both directions. LayerTreeModel reads the children of a node from
 * the document only when that node is expanded and sorts them with RhinoTreeNodeSorter. Renames,
 * drag-and-drop reparenting and tree selection are written back to the document, mostly inside
 * undo records. The nested PritatiaEventWatcher listens to document, object and layer-table events
 * and raises the model's change events so the displayed nodes follow the document. Both sides
 * share the SelectionSetEventsEnabled flag and clear it while mirroring a selection change, so the
 * other side does not echo it back. A context menu command hides whatever is not selected: it
 * first marks a state for each layer, then applies visibility in a second pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Aga.Controls2.Tree;
using Aga.Controls2.Tree.NodeControls;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;
using Orca;

namespace Pritatia.Controls
{
	/// <summary>
	/// Tree control whose columns, node controls, comparer and model are all built by ResetTree.
	/// Its document watcher runs only while the control is visible.
	/// </summary>
	public class LayerTreeView : TreeViewAdv
	{
		/// <summary>
		/// Node controls and columns are recreated on every ResetTree. The description text box
		/// also handles renaming and the bold drawing of the current layer.
		/// </summary>
		NodeTextBox m_ltbDescription;
		NodeTextBox m_tbUUIDControl;
		NodeStateIcon m_nodeStateIcon;
		NodeVisibilityControl m_visibilityControl;
		NodeCurrentLayerCheckbox m_currentLayerCheckBox;
		NodeLockedStateControl m_lockedStateControl;
		/// <summary>
		/// A NodeColorControl that shares the fixed-width checkbox column with the visibility,
		/// current-layer and lock controls.
		/// </summary>
		NodeColorControl m_CheckBoxed;
		Aga.Controls2.Tree.TreeColumn colName;
		Aga.Controls2.Tree.TreeColumn colCheckBoxes;
		Aga.Controls2.Tree.TreeColumn colUUID;

		/// <summary>
		/// Document event watcher. It is registered in the constructor and switched on or off by
		/// OnVisibleChanged, so document events are not mirrored while the tree is hidden.
		/// </summary>
		PritatiaEventWatcher mrev;
		/// <summary>
		/// Container created by InitializeComponent and disposed in Dispose.
		/// </summary>
		IContainer components;

		/// <summary>
		/// The model is replaced on every ResetTree. The watcher raises its NodesInserted,
		/// NodesRemoved and NodesChanged events to update single nodes without reloading the tree.
		/// </summary>
		internal LayerTreeView.LayerTreeModel InnerModel { get; private set; }
		/// <summary>
		/// The same comparer sorts the lists returned by GetChildren and positions new nodes in
		/// GetInsertIndex, so inserted nodes land where a reload would put them.
		/// </summary>
		internal IComparer<RhinoTreeNode> Comparer { get; private set; }

		/// <summary>
		/// Forwards to the single-argument FindNodeByGuid, so the parent argument has no effect on
		/// the result.
		/// </summary>
		internal TreeNodeAdv FindNodeByGuid(Guid guid, TreeNodeAdv parent)
		{
			return FindNodeByGuid(guid);
		}

		/// <summary>
		/// Depth-first search that returns the first node, in pre-order, whose tag carries the id.
		/// A null parent starts at Root, whose own tag is never compared. Only nodes already
		/// present in parent.Children are visited.
		/// </summary>
		internal TreeNodeAdv FindNodeByGuidOld(Guid guid, TreeNodeAdv parent)
		{
			if (parent == null)
			{
				parent = Root;
			}
			else
			{
				RhinoTreeNode node = parent.Tag as RhinoTreeNode;

				if (node != null)
				{
					if (node.Guid == guid)
						return parent;
				}
			}

			// Recursion checks each child itself before descending into that child's children.
			foreach (TreeNodeAdv nodeAdv in parent.Children)
			{
				TreeNodeAdv other = FindNodeByGuidOld(guid, nodeAdv);

				if (other != null)
					return other;
			}

			return null;
		}

		/// <summary>
		/// Returns null both when no node has the id and when the found node's tag is not a
		/// RhinoTreeNode.
		/// </summary>
		internal RhinoTreeNode FindRhinoNodeByGuid(Guid guid)
		{
			TreeNodeAdv node = FindNodeByGuid(guid, Root);
			if (node == null) return null;
			return (node.Tag as RhinoTreeNode);
		}

		// Constructs the display tree from scratch
		public LayerTreeView(int width, PritatiaPlugInData plugIn)
		{
			// The components container must exist first. ResetTree then builds the columns, node
			// controls and model that the remaining settings and the watcher rely on.
			InitializeComponent();
			ResetTree(width);

			// Multi-select lets several objects be dragged or selected together. With load on
			// demand, GetChildren runs only when a node is expanded, which the watcher's
			// AddLayerGUI and AddObjectGUI check before inserting nodes.
			SelectionMode = TreeSelectionMode.Multi;
			LoadOnDemand = true;

			// The watcher is created after ResetTree because its handlers use InnerModel and
			// Comparer. It is registered and then enabled.
			mrev = new PritatiaEventWatcher(this, plugIn);
			mrev.Register();
			mrev.Enable(true);

			// Starts true so that selection changes flow in both directions from the start.
			SelectionSetEventsEnabled = true;
			UseColumns = true;
			ShowNodeToolTips = true;
			// Pushes selections made in the tree into the document.
			NodeSelectionChanged += OnNodeSelectionChanged;

			// Implement a drag-and-drop recipient
			AllowDrop = true;

			// We like that self-drawing shadow thing
			DisplayDraggingNodes = true;

			// Add details about the drop location so that it can be visualised.
			DragDropMarkColor = System.Drawing.Color.Black;

			// handle the first few drag-and-drop things
			DragDrop += new DragEventHandler(LayerTreeView_DragDrop);
			// ItemDrag starts the drag, DragOver decides whether the current target accepts it,
			// and DragDrop changes the parents.
			ItemDrag += new ItemDragEventHandler(LayerTreeView_ItemDrag);
			DragOver += new DragEventHandler(LayerTreeView_DragOver);

			// An empty menu; its items are rebuilt on every Popup.
			ContextMenu = new ContextMenu();
			ContextMenu.Popup += ContextMenu_Popup;

			// Visibility switches the watcher on and off, and the tree is reset when it is shown
			// again.
			VisibleChanged += OnVisibleChanged;
		}

		/// <summary>
		/// Rebuilds the display from nothing. The model is detached first, and the new model is
		/// assigned only after every column, control and handler is in place, so the tree never
		/// queries a half-built setup.
		/// </summary>
		public void ResetTree(int width)
		{
			colName = null;
			colUUID = null;
			colCheckBoxes = null;
			m_ltbDescription = null;
			m_nodeStateIcon = null;
			m_visibilityControl = null;
			m_currentLayerCheckBox = null;
			m_lockedStateControl = null;
			m_CheckBoxed = null;
			m_tbUUIDControl = null;
			// Detaches the previous model before its controls are replaced.
			Model = null;

			colName = new Aga.Controls2.Tree.TreeColumn() {
				Header = "Name",
				SortOrder = SortOrder.Ascending,
				Sortable = true,
				TooltipText = "Object/Layer name",
			};

			// The name column fills what the 51-pixel checkbox column leaves. For example, a width
			// of 300 gives a name column of 237. Widths of 100 or less fall back to 200.
			if (width > 100)
			{
				colName.Width = width - 63;
			}
			else
			{
				colName.Width = 200;
			}

			// Fixed at 51 pixels: MaxColumnWidth equals Width, so the four state controls sharing
			// it cannot be widened.
			colCheckBoxes = new Aga.Controls2.Tree.TreeColumn() {
				Header = "",
				SortOrder = SortOrder.Ascending,
				Sortable = true,
				TooltipText = "Object/Layer CheckState",
				Width=51,
				MaxColumnWidth=51
			};

			// Constructs the UUID column
			colUUID = new Aga.Controls2.Tree.TreeColumn() {
				Header = "UUID",
				SortOrder = SortOrder.None,
				Sortable = false,
				TooltipText = "Object/Layer UUID",
				Width=250,
			};

			// Displaying the Layer Text
			m_ltbDescription = new NodeTextBox() {
				IncrementalSearchEnabled = true,
				LeftMargin = 3,
				ParentColumn = colName,
				VirtualMode = true,
				UseCompatibleTextRendering = true,
				Trimming = StringTrimming.EllipsisCharacter,
				ToolTipProvider = new NameToolTipProvider(this),
			};
			// Bolds the current layer's name while it is drawn.
			m_ltbDescription.DrawText += OnLoadingNodeIconControl;

			// Control to show an UUID
			m_tbUUIDControl = new NodeTextBox() {
				IncrementalSearchEnabled = true,
				LeftMargin = 3,
				ParentColumn = colUUID,
				VirtualMode = true,
				UseCompatibleTextRendering = true,
				Trimming = StringTrimming.EllipsisCharacter,
				ToolTipProvider = new UuidToolTipProvider(),
				EditEnabled = false
			};

			// Show the little icon of the layer next to the name
			m_nodeStateIcon = new NodeStateIcon {
				LeftMargin = 1,
				ParentColumn = colName
			};

			m_currentLayerCheckBox = new NodeCurrentLayerCheckbox {
				ParentColumn = colCheckBoxes
			};
			// Controls the layer's visibility state
			m_visibilityControl = new NodeVisibilityControl {
				ParentColumn = colCheckBoxes
			};

			// Controls whether a layer is locked
			m_lockedStateControl = new NodeLockedStateControl {
				ParentColumn = colCheckBoxes
			};

			m_CheckBoxed = new NodeColorControl {
				ParentColumn = colCheckBoxes
			};

			// Both collections are cleared before adding, so repeated ResetTree calls do not stack
			// columns or controls.
			Columns.Clear();
			Columns.Add(colName);
			Columns.Add(colCheckBoxes);

			NodeControls.Clear();
			NodeControls.Add(m_nodeStateIcon);
			NodeControls.Add(m_currentLayerCheckBox);
			NodeControls.Add(m_visibilityControl);
			NodeControls.Add(m_lockedStateControl);
			NodeControls.Add(m_CheckBoxed);
			NodeControls.Add(m_ltbDescription);
			NodeControls.Add(m_tbUUIDControl);

			// Handle each control attempting to retrieve or modify the data associated with the displayed node
			m_ltbDescription.IsEditEnabledValueNeeded += OnEditEnabledValueNeeded;
			m_ltbDescription.ValueNeeded += OnGetNodeName;
			m_ltbDescription.ValuePushed += OnSetNodeName;
			m_tbUUIDControl.ValueNeeded += OnGetNodeUUID;

			// Constructs a sorting object
			Comparer = new RhinoTreeNodeSorter(true);

			// Constructs an inner list that contains the displayed data
			InnerModel = new LayerTreeView.LayerTreeModel(this);

			TopEdgeSensivity = 0;
			BottomEdgeSensivity = 0;

			// Sets the model
			Model = InnerModel;
		}

		// Names can always be edited
		public void OnEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			// Every node reports its name as editable, layers and objects alike.
			e.Value = true;
		}

		// Sets value for NodeTextBox
		public void OnSetNodeName(object sender, NodeControlValueEventArgs e)
		{
			// Nodes without a RhinoTreeNode tag are ignored. The rename is wrapped in an undo
			// record so it can be undone as one step.
			RhinoTreeNode node = e.Node.Tag as RhinoTreeNode;

			if (node == null)
				return;

			RhinoTreeNode.GetDoc().BeginUndoRecord("");
			node.SetName(e.Value as string);
			RhinoTreeNode.GetDoc().EndUndoRecord();
		}

		// Gets value for NodeTextBox
		public void OnGetNodeName(object sender, NodeControlValueEventArgs e)
		{
			RhinoTreeNode node = e.Node.Tag as RhinoTreeNode;

			if (node == null)
				return;

			// When the tag is missing, e.Value is left untouched.
			e.Value = node.GetName();
		}

		// Gets value for Node UUID
		public void OnGetNodeUUID(object sender, NodeControlValueEventArgs e)
		{
			RhinoTreeNode node = e.Node.Tag as RhinoTreeNode;
			if (node == null)
				return;
			// The "D" format gives the hyphenated 36-character form, written the same way in every
			// culture.
			e.Value = node.Guid.ToString("D", CultureInfo.InvariantCulture);
		}

		// False while selection changes are being synchronised with the document
		public bool SelectionSetEventsEnabled { get; set; }

		// Handle the selection of multiple nodes
		public void OnNodeSelectionChanged(object sender, TreeViewMultiNodeSelectionEventArgs e)
		{
			MRhinoApp application;
			MRhinoDoc document;
			bool redraw;

			// False means the change came from the watcher mirroring a document selection.
			// Returning here keeps it from being pushed back into the document.
			if (!SelectionSetEventsEnabled)
				return;

			// Cleared so that document selection events caused by the calls below are not mirrored
			// back into the tree by the watcher.
			SelectionSetEventsEnabled = false;
			redraw = false;

			// A cleared tree selection clears the document selection as well, and a redraw is
			// needed afterwards.
			if (e.IsCleared)
			{
				application = RhUtil.RhinoApp();

				// Check if the application exists
				if (application == null)
					return;

				document = application.ActiveDoc();

				if (document != null)
				{
					document.UnselectAll();
					redraw = true;
				}
			}

			// Each node whose selection changed is applied to its document object.
			foreach (TreeNodeAdv modifiedNode in e.ChangedNodes)
			{
				RhinoTreeNode node = modifiedNode.Tag as RhinoTreeNode;

				// A node without a tag stops the loop. The remaining changed nodes are not
				// applied, and the flag is restored before returning.
				if (node == null)
				{
					SelectionSetEventsEnabled = true;
					return;
				}

				// Layers have no document selection state and are skipped.
				if (node.IsRhinoLayer)
					continue;

				MRhinoObject rhinoObject = node.GetRhinoObject();

				if (rhinoObject == null)
				{
					SelectionSetEventsEnabled = true;
					return;
				}

				bool selected = modifiedNode.IsSelected;
				// The ids returned by the host helper get the same selection state in the tree, so
				// grouped objects show as selected or unselected together.
				Guid[] guids = HostGlue.SelectWithGroupMembers(rhinoObject, selected).Array();

				// Apply the new state to every related node
				if (guids != null)
				{
					// _suspendUpdate is held while related nodes are set, then reset before
					// UpdateView and the flush of cached selection events. The reset also runs
					// when the helper returned no ids.
					_suspendUpdate = true;

					foreach (Guid guid in guids)
					{
						TreeNodeAdv relatedNode = FindNodeByGuid(guid);

						if (relatedNode != null)
							relatedNode.SetSelected(selected, false);
					}
				}

				_suspendUpdate = false;
				UpdateView();
				FlushNodeSelectionEventCache();
				redraw = true;
			}

			// A single document redraw after all changed nodes are handled.
			if (redraw)
			{
				application = RhUtil.RhinoApp();

				// Check if the application exists
				if (application == null)
				{
					SelectionSetEventsEnabled = true;
					return;
				}

				document = application.ActiveDoc();

				if (document != null)
					document.Redraw();
			}

			SelectionSetEventsEnabled = true;
		}

		// Prevents selecting nodes whose objects cannot be selected
		public void OnSelectingNode(object sender, TreeViewAdvCancelEventArgs e)
		{
			RhinoTreeNode node = e.Node.Tag as RhinoTreeNode;

			// Nodes without a tag can never be selected.
			if (node==null)
			{
				e.Cancel = true;
				return;
			}

			// A layer can be selected only when nothing else is. For example, with one object
			// selected, clicking a layer is cancelled; with an empty selection it is allowed.
			if (node.IsRhinoLayer)
			{
				if (SelectedNodes.Count > 0)
					e.Cancel = true;
				return;
			}

			MRhinoObject rhinoObject = node.GetRhinoObject();

			// Object nodes are cancelled when their object is gone or reports it cannot be
			// selected.
			if (rhinoObject == null || !rhinoObject.IsSelectable(true))
				e.Cancel = true;
		}

		// Handle the user starting to drag a node with the mouse.
		private void LayerTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Starts a move drag of the selected nodes. DragOver and DragDrop expect the data as a
			// TreeNodeAdv[].
			DoDragDropSelectedNodes(DragDropEffects.Move);
		}

		// Handle the user dragging the selection over possible drop targets
		private void LayerTreeView_DragOver(object sender, DragEventArgs e)
		{
			TreeNodeAdv[] treeNodes;
			TreeNodeAdv targetNodeAdv;
			RhinoTreeNode[] draggedNodes;
			DropPosition dropPos;

			// Data of another type is ignored, and e.Effect is left as it was.
			if (!e.Data.GetDataPresent(typeof(TreeNodeAdv[])))
				return;

			// DropPosition comes from the tree and describes the node under the pointer, plus
			// whether the drop is before, after or inside it.
			dropPos = DropPosition;
			targetNodeAdv = dropPos.Node;

			// Dropping on empty space is only allowed for layers, which then become root layers
			if (targetNodeAdv == null)
			{
				// Dropping on empty space is accepted only when every dragged node is a layer. A
				// single object among them refuses the whole drop.
				bool allLayers = true;

				treeNodes = e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[];
				draggedNodes = new RhinoTreeNode[treeNodes.Length];

				for (var i = 0; i < treeNodes.Length; i++)
				{
					draggedNodes[i] = treeNodes[i].Tag as RhinoTreeNode;

					if (draggedNodes[i].GetRhinoLayer() == null)
						allLayers = false;
				}

				e.Effect = allLayers ? e.AllowedEffect : DragDropEffects.None;
				return;
			}

			// Dropping before or after a node targets its parent
			dropPos = DropPosition;
			// A drop before or after a node targets that node's parent. For example, dropping
			// after layer B, which sits under layer A, targets A.
			if (dropPos.Position != NodePosition.Inside)
			{
				targetNodeAdv = targetNodeAdv.Parent;
			}

			int targetLayerIndex;
			MRhinoLayerTable layerTable;
			// Also returns the target's layer index, which the cycle check below compares against.
			IRhinoLayer targetLayer = (targetNodeAdv.Tag as RhinoTreeNode).GetRhinoLayer(out targetLayerIndex, out layerTable);

			// Only layers accept dropped nodes
			if (targetLayer == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			treeNodes = e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[];
			draggedNodes = new RhinoTreeNode[treeNodes.Length];
			// Stays true only when every dragged node is an object. In that case no layer cycle is
			// possible and the checks below are skipped.
			bool onlyObjects = true;

			for (var i = 0; i < treeNodes.Length; i++)
			{
				draggedNodes[i] = treeNodes[i].Tag as RhinoTreeNode;

				if (draggedNodes[i].GetRhinoObject() == null)
					onlyObjects = false;
			}

			if (!onlyObjects)
			{
				// A layer cannot be dropped onto itself or onto one of its own sublayers
				for (int i = 0; i < draggedNodes.Length; i++)
				{
					int layerIndex;

					if (draggedNodes[i].GetRhinoLayer(out layerIndex) == null)
						continue;

					// A layer cannot be dropped onto itself.
					if (layerIndex == targetLayerIndex)
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

					// When there is no active document or the index is out of range, the cycle
					// check is skipped for this dragged node only.
					if (rhinoDoc == null || targetLayerIndex < 0 || targetLayerIndex >= rhinoDoc.Layers.Count)
						continue;

					Rhino.DocObjects.Layer targetRhinoLayer = rhinoDoc.Layers[targetLayerIndex];

					// Refuses a drop whose target lies below the dragged layer. Moving layer A
					// onto its own sublayer A::B would make A its own ancestor.
					if (targetRhinoLayer != null && targetRhinoLayer.IsChildOf(layerIndex))
					{
						e.Effect = DragDropEffects.None;
						return;
					}
				}
			}

			// All checks passed, so the effect offered by the drag source is accepted.
			e.Effect = e.AllowedEffect;
		}

		// Carry out the process of making something a child of another
		private void LayerTreeView_DragDrop(object sender, DragEventArgs e)
		{
			TreeNodeAdv[] treeNodes;
			IRhinoLayer parentLayer;
			DropPosition dropPos;

			// The update and the undo record are opened before the try and closed in the finally
			// block, so every return, including the early ones, closes both.
			BeginUpdate();
			RhinoTreeNode.GetDoc().BeginUndoRecord("");

			try
			{
				dropPos = DropPosition;

				// Dropping on empty space moves the nodes to the root
				if (dropPos.Node == null)
				{
					// A drop on empty space makes each dragged node a root layer by passing a null
					// parent.
					treeNodes = (TreeNodeAdv[])e.Data.GetData(typeof(TreeNodeAdv[]));

					for (var i = 0; i < treeNodes.Length; i++)
					{
						(treeNodes[i].Tag as RhinoTreeNode).SetParentLayer(null);
					}

					return;
				}

				treeNodes = (TreeNodeAdv[])e.Data.GetData(typeof(TreeNodeAdv[]));
				// The layer of the node dropped on becomes the new parent.
				parentLayer = (DropPosition.Node.Tag as RhinoTreeNode).GetRhinoLayer();

				// Only drops inside a node change parents.
				if (DropPosition.Position != NodePosition.Inside)
				{
					return;
				}

				// Alter the tag data to put one node inside of another
				for (var i = 0; i < treeNodes.Length; i++)
				{
					(treeNodes[i].Tag as RhinoTreeNode).SetParentLayer(parentLayer);
				}
			}
			finally
			{
				RhinoTreeNode.GetDoc().EndUndoRecord();
				EndUpdate();
			}
		}

		// Show the current layer in bold
		private void OnLoadingNodeIconControl(object sender, DrawEventArgs e)
		{
			RhinoTreeNode node = e.Node.Tag as RhinoTreeNode;

			if (node != null && node.IsCurrentLayer)
			{
				// A bold copy of the current font is used for the current layer only. Other nodes
				// keep the font they were given.
				e.Font = new Font(e.Font, FontStyle.Bold);
				return;
			}
		}

		public override ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		// Marks a layer and its sublayers: 1 = holds selected objects, 2 = current layer, 3 = selected itself.
		// Returns true when nothing on or below the layer is selected.
		private bool MarkLayerAndChildren(MRhinoDoc doc, MRhinoLayerTable layerTable, List<Guid> selectedIds, int layerIndex, int[] layerStates)
		{
			// Starts true and becomes false as soon as the layer, a sublayer or an object on it is
			// marked.
			bool unselected = true;
			IRhinoLayer layer = layerTable[layerIndex];

			// A selected layer gets 3 and returns at once, so its sublayers are never marked and
			// keep 0.
			if (selectedIds.Contains(layer.m_layer_id))
			{
				layerStates[layerIndex] = 3;
				return false;
			}

			// The current layer gets 2 so it stays visible, and it counts as marked so that its
			// parents get 1.
			if (layerTable.CurrentLayer().m_layer_index == layerIndex)
			{
				layerStates[layerIndex] = 2;
				unselected = false;
			}

			Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

			if (rhinoDoc != null && layerIndex >= 0 && layerIndex < rhinoDoc.Layers.Count)
			{
				Rhino.DocObjects.Layer[] children = rhinoDoc.Layers[layerIndex].GetChildren();

				if (children != null)
				{
					for (int i = 0; i < children.Length; i++)
					{
						// Any sublayer holding a selection marks this layer 1, which overwrites a
						// 2. For example, a current layer P whose child C holds a selected object
						// ends as 1.
						if (!MarkLayerAndChildren(doc, layerTable, selectedIds, children[i].Index, layerStates))
						{
							layerStates[layerIndex] = 1;
							unselected = false;
						}
					}
				}
			}

			// Once the result is already false, the object scan can be skipped.
			if (!unselected)
				return false;

			// Undeleted objects on this layer alone. Any selected one marks the layer 1. A layer
			// state of 2 stays 2 because this scan is skipped.
			MRhinoObjectIterator iterator = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.undeleted_objects);
			iterator.SetLayerFilter(layerIndex);

			foreach (object item in iterator)
			{
				MRhinoObject rhinoObject = item as MRhinoObject;

				if (rhinoObject == null)
					continue;

				if (selectedIds.Contains(rhinoObject.Attributes().m_uuid))
				{
					layerStates[layerIndex] = 1;
					unselected = false;
				}
			}

			return unselected;
		}

		private void RecursivelyShowLayersAndChildren(MRhinoDoc doc, MRhinoLayerTable layerTable, List<Guid> selectedIds, int layerIndex, int[] layerStates)
		{
			Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;
			IRhinoLayer layer = layerTable[layerIndex];
			Rhino.DocObjects.Layer[] children;

			// States come from MarkLayerAndChildren. Values outside 0 to 3 do nothing.
			switch (layerStates[layerIndex])
			{
				// Hosts newer than version 4 use IsVisible. Older ones read m_sublayer_bVisible.
				// An already hidden layer is left unmodified.
				case 0:
					// Nothing selected on or below this layer: hide it
					if (HostGlue.HostMajorVersion() > 4 ? !layer.IsVisible() : !layer.m_sublayer_bVisible)
						return;

					// Visibility is changed on a copy of the layer, which is then written back
					// through ModifyLayer. Sublayers of a layer in state 0 are not visited.
					OnLayer hiddenLayer = new OnLayer(layer);
					hiddenLayer.SetVisible(false);
					layerTable.ModifyLayer(hiddenLayer, layerIndex, true);
					return;

				// The layer is made visible, and only the selected objects on it are shown.
				case 1:
				case 2:
					// Show the layer and only the selected objects on it
					if (HostGlue.HostMajorVersion() > 4 ? !layer.IsVisible() : !layer.m_sublayer_bVisible)
					{
						OnLayer shownLayer = new OnLayer(layer);
						shownLayer.SetVisible(true);
						layerTable.ModifyLayer(shownLayer, layerIndex, true);
					}

					MRhinoObjectIterator iterator = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.undeleted_objects);
					iterator.SetLayerFilter(layerIndex);

					foreach (object item in iterator)
					{
						MRhinoObject rhinoObject = item as MRhinoObject;

						if (rhinoObject == null)
							continue;

						bool selected = selectedIds.Contains(rhinoObject.Attributes().m_uuid);
						bool hidden = rhinoObject.Attributes().Mode() == IOn.object_mode.hidden_object;

						// Skips objects already in the right state: selected and visible, or
						// unselected and hidden. A selected hidden object is shown, and an
						// unselected visible one is hidden.
						if (selected != hidden)
							continue;

						if (selected)
							doc.ShowObject(new MRhinoObjRef(rhinoObject));
						else
							doc.HideObject(new MRhinoObjRef(rhinoObject));
					}

					// Handle its children
					if (rhinoDoc == null || layerIndex < 0 || layerIndex >= rhinoDoc.Layers.Count)
						return;

					children = rhinoDoc.Layers[layerIndex].GetChildren();

					if (children == null)
						return;

					// Sublayers are handled by their own marked state.
					for (int i = 0; i < children.Length; i++)
					{
						RecursivelyShowLayersAndChildren(doc, layerTable, selectedIds, children[i].Index, layerStates);
					}
					return;

				// Shows the layer, every hidden object on it, and its direct sublayers with their
				// objects. Deeper sublayers are not visited from here.
				case 3:
					// The layer itself is selected: show it and its sublayers completely
					ShowLayerAndObjects(doc, layerTable, layerIndex);

					if (rhinoDoc == null || layerIndex < 0 || layerIndex >= rhinoDoc.Layers.Count)
						return;

					children = rhinoDoc.Layers[layerIndex].GetChildren();

					if (children == null)
						return;

					for (int i = 0; i < children.Length; i++)
					{
						ShowLayerAndObjects(doc, layerTable, children[i].Index);
					}
					return;

				default:
					return;
			}
		}

		// Makes a layer and all hidden objects on it visible
		private void ShowLayerAndObjects(MRhinoDoc doc, MRhinoLayerTable layerTable, int layerIndex)
		{
			// The layer is made visible if needed, using the same version-dependent check as
			// above. Every hidden undeleted object on it is then shown. Visible objects are left
			// alone.
			IRhinoLayer layer = layerTable[layerIndex];

			if (HostGlue.HostMajorVersion() > 4 ? !layer.IsVisible() : !layer.m_sublayer_bVisible)
			{
				OnLayer shownLayer = new OnLayer(layer);
				shownLayer.SetVisible(true);
				layerTable.ModifyLayer(shownLayer, layerIndex, true);
			}

			MRhinoObjectIterator objectIterator = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.undeleted_objects);
			objectIterator.SetLayerFilter(layerIndex);

			foreach (object item in objectIterator)
			{
				MRhinoObject enumObject = item as MRhinoObject;

				if (enumObject == null)
					continue;

				if (enumObject.Attributes().Mode() == IOn.object_mode.hidden_object)
				{
					doc.ShowObject(new MRhinoObjRef(enumObject));
				}
			}
		}

		// Shows only the selected layers and objects
		private void OnContextMenuItemClick(object sender, EventArgs e)
		{
			MRhinoDoc active_doc;
			MRhinoLayerTable layers;
			int[] layer_state;
			IRhinoLayer[] sortedLayers;
			List<Guid> selectedGuids;

			// Ids of every selected node, layers and objects mixed. Nodes without a tag are
			// skipped.
			selectedGuids = new List<Guid>();

			foreach (TreeNodeAdv selectedNodeAdv in SelectedNodes)
			{
				var selected_node = selectedNodeAdv.Tag as RhinoTreeNode;

				if (selected_node == null)
					continue;

				selectedGuids.Add(selected_node.Guid);
			}

			active_doc = RhinoTreeNode.GetDoc();
			layers = active_doc.m_layer_table;
			// One state per layer index, all starting at 0, which means hide.
			layer_state = new int[layers.LayerCount()];

			layers.GetSortedList(out sortedLayers);

			foreach (var elem in sortedLayers)
			{
				// Only top-level layers start the marking. MarkLayerAndChildren reaches their
				// sublayers by recursion.
				if (elem.m_parent_layer_id == Guid.Empty)
				{
					MarkLayerAndChildren(active_doc, layers, selectedGuids, elem.m_layer_index, layer_state);
				}
			}

			// Marking only reads the document. All changes happen in this second pass inside one
			// undo record, so the whole view change is undone as one step.
			active_doc.BeginUndoRecord("Set View Part");

			foreach (var item in sortedLayers)
			{
				if (item.m_parent_layer_id == Guid.Empty)
				{
					RecursivelyShowLayersAndChildren(active_doc, layers, selectedGuids, item.m_layer_index, layer_state);
				}
			}

			active_doc.EndUndoRecord();
			// Shows the hidden and shown layers and objects.
			active_doc.Redraw();
		}

		// Build the context menu
		private void ContextMenu_Popup(object sender, EventArgs e)
		{
			ContextMenu contextMenu = ContextMenu;
			// Rebuilt on each popup, so the menu holds exactly one item. The ampersand makes "v"
			// its access key.
			contextMenu.MenuItems.Clear();

			contextMenu.MenuItems.Add(new MenuItem("Set &view part", new EventHandler(OnContextMenuItemClick)));
		}

		public void OnVisibleChanged(object sender, EventArgs e)
		{
			// Events are handled only while visible. Reset is called each time the tree is shown,
			// because document changes made while it was hidden were not mirrored.
			mrev.Enable(Visible);

			if (Visible)
			{
				Reset();
			}
		}

		/// <summary>
		/// For object nodes the document's selection is the authority, so the tree shows what is
		/// selected in the document. Layers and untagged nodes use the tree's own flag.
		/// </summary>
		public override bool GetSelectionForNode(TreeNodeAdv node)
		{
			RhinoTreeNode rhinoTreeNode = node.Tag as RhinoTreeNode;

			if (rhinoTreeNode == null)
				return node.IsSelected;

			MRhinoObject mrhinoObject = rhinoTreeNode.GetRhinoObject();

			if (mrhinoObject == null)
				return node.IsSelected;

			return mrhinoObject.IsSelected() != 0;
		}

		/// <summary>
		/// Standard dispose pattern: the components container is released only on explicit
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		#region RhinoTreeNodeSorter Class

		// Sort the tree view nodes from their tag data
		internal class RhinoTreeNodeSorter : IComparer<RhinoTreeNode>
		{
			// Member Fields

			private bool layersOnTop; // Layers appear above objects

			// Default Constructor

			public RhinoTreeNodeSorter(bool layersOnTop)
			{
				// True sorts layers before objects and names ascending. False reverses the whole
				// order.
				this.layersOnTop = layersOnTop;
			}

			// Compare names, or ids when both names are empty
			private int Compare(Guid nodexGuid, string nodexName, Guid nodeyGuid, string nodeyName)
			{
				// Named entries come before unnamed ones, and two unnamed entries fall back to
				// their ids. With layersOnTop true, "A" against "B" is negative and "A" against ""
				// returns -1.
				if (nodexName != string.Empty)
				{
					if (nodeyName != string.Empty)
					{
						if (layersOnTop)
							return nodexName.CompareTo(nodeyName);
						else
							return -nodexName.CompareTo(nodeyName);
					}

					if (layersOnTop)
						return -1;
					else
						return 1;
				}

				if (nodeyName != string.Empty)
				{
					if (layersOnTop)
						return 1;
					else
						return -1;
				}

				return nodexGuid.CompareTo(nodeyGuid);
			}

			// Implementation of IComparer<T>
			public int Compare(RhinoTreeNode nodeX, RhinoTreeNode nodeY)
			{
				// Order with layersOnTop true: non-null before null, layers before objects,
				// objects before nodes that are neither. Within each group entries are ordered by
				// name.
				Guid guidX, guidY;
				IRhinoLayer treeLayerX, treeLayerY;
				string nameX, nameY;

				if (nodeX == null)
				{
					if (nodeY == null)
						return 0;

					if (layersOnTop)
						return 1;
					else
						return -1;
				}

				if (nodeY == null)
					if (layersOnTop)
						return -1;
					else
						return 1;

				// The ids break ties when both names are empty.
				guidX = nodeX.Guid;
				guidY = nodeY.Guid;

				treeLayerX = nodeX.GetRhinoLayer();
				treeLayerY = nodeY.GetRhinoLayer();

				// Compare layers by name
				if (treeLayerX != null)
				{
					// Two layers are compared by their layer names only.
					if (treeLayerY != null)
						return Compare(guidX, treeLayerX.m_name, guidY, treeLayerY.m_name);

					if (layersOnTop)
						return -1;
					else
						return 1;
				}

				if (treeLayerY != null)
				{
					if (layersOnTop)
						return 1;
					else
						return -1;
				}

				// Compare objects by name or description
				MRhinoObject rhinoObjectX, rhinoObjectY;

				rhinoObjectX = nodeX.GetRhinoObject();
				rhinoObjectY = nodeY.GetRhinoObject();

				if (rhinoObjectX != null)
				{
					if (rhinoObjectY == null)
					{
						if (layersOnTop)
							return -1;
						else
							return 1;
					}

					// An object without a name is sorted by its short description, so unnamed
					// objects still group by kind.
					nameX = rhinoObjectX.Attributes().m_name == string.Empty ? rhinoObjectX.ShortDescription(false) : rhinoObjectX.Attributes().m_name;
					nameY = rhinoObjectY.Attributes().m_name == string.Empty ? rhinoObjectY.ShortDescription(false) : rhinoObjectY.Attributes().m_name;
					return Compare(guidX, nameX, guidY, nameY);
				}

				// Nodes that are neither layer nor object compare equal to each other and sort
				// after objects.
				if (rhinoObjectY == null)
					return 0;

				if (layersOnTop)
					return 1;
				else
					return -1;
			}
		}
		#endregion

		#region PritatiaEventWatcher Class

		// Implements an event watcher that deals with events occuring in the Rhino document
		private class PritatiaEventWatcher : RMA.Rhino.MRhinoEventWatcher
		{
			/// <summary>
			/// Plug-in data whose AddInsideOfReplaceGUID decides whether pending replace tracking
			/// survives unrelated adds and deletes.
			/// </summary>
			private PritatiaPlugInData _plugin;
			private LayerTreeView ltv;
			/// <summary>
			/// Set while a document opens or is created under load on demand. Every handler returns
			/// early while it is set, and the tree is reset afterwards.
			/// </summary>
			private bool loading;
			/// <summary>
			/// Written by OnReplaceObject. The delete of the old id and the add or undelete of the
			/// new id that follow are recognised through these two fields. Those events then leave
			/// the renamed node in place, and each field is cleared on its match.
			/// </summary>
			private Guid _replacedObject = Guid.Empty;
			private Guid _replacementObject = Guid.Empty;
			// Objects of this class are never listed in the tree
			private static Guid ignoredClassId = new Guid("e8051834-e23a-4d14-9258-0ea572216b6d");

			public PritatiaEventWatcher(LayerTreeView ltv_, PritatiaPlugInData plugInData)
			{
				ltv = ltv_;
				_plugin = plugInData;
			}

			// Moves an object between layers and refreshes its node when its display changes
			public override void OnModifyObjectAttributes(ref MRhinoDoc doc, ref MRhinoObject rhinoObj, IRhinoObjectAttributes old_attributes)
			{
				IRhinoObjectAttributes attributes;
				TreeNodeAdv parentTreeNodeAdv, treeNodeAdv;

				// Nothing is mirrored while a document is loading.
				if (loading)
					return;

				attributes = rhinoObj.Attributes();

				// Object's layer
				if (old_attributes.m_layer_index != attributes.m_layer_index)
				{
					// Unrelated changes end any pending replace tracking unless the plug-in marks
					// an add inside a replace.
					if (_plugin.AddInsideOfReplaceGUID == Guid.Empty)
					{
						_replacedObject = _replacementObject = Guid.Empty;
					}

					parentTreeNodeAdv = ltv.FindNodeByGuid(doc.m_layer_table[old_attributes.m_layer_index].m_layer_id);
					treeNodeAdv = ltv.FindNodeByGuid(rhinoObj.Attributes().m_uuid);

					if (parentTreeNodeAdv != null && treeNodeAdv != null)
					{
						ltv.InnerModel.RaiseNodesRemoved(ltv.GetPath(parentTreeNodeAdv), new object[] { treeNodeAdv.Tag });
					}

					AddObjectGUI(doc, rhinoObj);
				}

				// Object's mode, color or color source
				if (old_attributes.Mode() != attributes.Mode() ||
					!old_attributes.m_color.Equals(attributes.m_color) ||
					old_attributes.ColorSource() != attributes.ColorSource())
				{
					parentTreeNodeAdv = ltv.FindNodeByGuid(doc.m_layer_table[attributes.m_layer_index].m_layer_id);
					treeNodeAdv = ltv.FindNodeByGuid(attributes.m_uuid);

					if (parentTreeNodeAdv != null && treeNodeAdv != null)
					{
						ltv.InnerModel.RaiseNodesChanged(ltv.GetPath(parentTreeNodeAdv), new object[] { treeNodeAdv.Tag });
					}
				}

				// The base handler runs after the tree is updated.
				base.OnModifyObjectAttributes(ref doc, ref rhinoObj, old_attributes);
			}

			public override void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject old_object, ref MRhinoObject new_object)
			{
				RhinoTreeNode data;
				IRhinoObjectAttributes old_attributes, new_attributes;
				TreeNodeAdv parentTreeNodeAdv;

				if (loading)
					return;

				old_attributes = old_object.Attributes();
				new_attributes = new_object.Attributes();
				// The node for the old id, if it is listed.
				data = ltv.FindRhinoNodeByGuid(old_attributes.m_uuid);

				if (data != null)
				{
					_replacedObject = old_attributes.m_uuid;
					_replacementObject = new_attributes.m_uuid;

					// An empty new id is treated as the same object, so no re-keying happens.
					if (Guid.Empty == _replacementObject)
					{
						_replacementObject = _replacedObject;
					}
					else if (!_replacementObject.Equals(_replacedObject))
					{
						// The node keeps its place and takes the new id. ReplaceKey receives both
						// ids.
						data.Guid = _replacementObject;
						ltv.ReplaceKey(_replacedObject, _replacementObject);
					}

					parentTreeNodeAdv = ltv.FindNodeByGuid(doc.m_layer_table[old_attributes.m_layer_index].m_layer_id);

					if (parentTreeNodeAdv != null)
					{
						// Redraws the node under the old object's layer.
						ltv.InnerModel.RaiseNodesChanged(ltv.GetPath(parentTreeNodeAdv), new object[] { data });
					}
				}

				base.OnReplaceObject(ref doc, ref old_object, ref new_object);
			}

			//Insert new layer
			private void AddLayerGUI(IRhinoLayer layer)
			{
				TreeNodeAdv nodeAdv;

				if (loading)
					return;

				// Find the parent of the tree node.
				nodeAdv = ltv.FindNodeByGuid(layer.m_parent_layer_id, null);

				if (nodeAdv == null && layer.m_parent_layer_id.Equals(Guid.Empty))
				{
					nodeAdv = ltv.Root;
				}

				if (nodeAdv == null)
					return;

				// A parent that was never expanded only needs to be refreshed
				if (ltv.LoadOnDemand && !nodeAdv.IsExpandedOnce)
				{
					ltv.InnerModel.RaiseNodesChanged(ltv.GetPath(nodeAdv.Parent), new object[] { nodeAdv.Tag });
					return;
				}

				RhinoTreeNode node = new RhinoTreeNode(layer.m_layer_id);
				// Insertion index that keeps the children in comparer order.
				int index = GetInsertIndex(node, nodeAdv);
				ltv.InnerModel.RaiseNodesInserted(ltv.GetPath(nodeAdv), new int[] { index }, new object[] { node });
			}

			// Insert new object under its layer
			private void AddObjectGUI(MRhinoDoc doc, MRhinoObject rhinoObject)
			{
				TreeNodeAdv parentTreeNode, childNode;
				Guid classId;

				if (loading)
					return;

				// Objects of the ignored class and phantom objects never get nodes, matching their
				// absence from the listing below.
				classId = ((OnObject)rhinoObject).ClassId().Uuid();

				if (classId.Equals(ignoredClassId))
					return;

				if (MRhinoPhantomObject.Cast((OnObject)rhinoObject) != null)
					return;

				// An object whose layer has no node yet gets no node either.
				parentTreeNode = ltv.FindNodeByGuid(doc.m_layer_table[rhinoObject.Attributes().m_layer_index].m_layer_id, null);

				if (parentTreeNode == null)
					return;

				// A layer that was never expanded only needs to be refreshed
				if (ltv.LoadOnDemand && !parentTreeNode.IsExpandedOnce)
				{
					ltv.InnerModel.RaiseNodesChanged(ltv.GetPath(parentTreeNode.Parent), new object[] { parentTreeNode.Tag });
					return;
				}

				RhinoTreeNode node = new RhinoTreeNode(rhinoObject.Attributes().m_uuid);
				int index = GetInsertIndex(node, parentTreeNode);

				ltv.InnerModel.RaiseNodesInserted(ltv.GetPath(parentTreeNode), new int[] { index }, new object[] { node });

				// A newly inserted node is selected when its object is already selected in the
				// document.
				if (rhinoObject.IsSelected() == 0)
					return;

				childNode = ltv.FindNodeByGuid(rhinoObject.Attributes().m_uuid, parentTreeNode);

				if (childNode != null)
				{
					childNode.IsSelected = true;
				}
			}

			// For undoing things like deleting an object.
			public override void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
			{
				if (loading)
					return;

				// The undelete of a replacement is consumed here, so its node is not added twice.
				if (rhinoObj.Attributes().m_uuid == _replacementObject)
				{
					_replacementObject = Guid.Empty;
				}
				else
				{
					_replacedObject = _replacementObject = Guid.Empty;

					AddObjectGUI(doc, rhinoObj);
				}

				base.OnUnDeleteObject(ref doc, ref rhinoObj);
			}

			// Inserting objects into the tree view
			private int GetInsertIndex(RhinoTreeNode rhinoTreeNode, TreeNodeAdv parentNode)
			{
				// Linear scan returning the index of the first child that sorts at or after the
				// new node. Ties go before the existing equal child. For example, children A and C
				// with new node B give 1. An empty parent gives 0.
				int insertIndex = 0;
				if (ltv.Comparer == null)
				{
					return insertIndex;
				}
				if (parentNode == null)
				{
					parentNode = ltv.Root;
				}
				foreach (TreeNodeAdv child in parentNode.Children)
				{
					// A child without a tag passes null, which the sorter places after every
					// non-null node.
					if (ltv.Comparer.Compare(child.Tag as RhinoTreeNode, rhinoTreeNode) >= 0)
					{
						return insertIndex;
					}
					insertIndex++;
				}
				return insertIndex;
			}

			public override void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
			{
				if (loading)
					return;

				// The replacement of a replaced object keeps its node
				if (rhinoObj.Attributes().m_uuid == _replacementObject)
				{
					_replacementObject = Guid.Empty;
				}
				else
				{
					if (_plugin.AddInsideOfReplaceGUID == Guid.Empty)
					{
						_replacedObject = _replacementObject = Guid.Empty;
					}

					// Adds the object's node under its layer, subject to AddObjectGUI's filters.
					AddObjectGUI(doc, rhinoObj);
				}

				base.OnAddObject(ref doc, ref rhinoObj);
			}

			// Handle the event of a Rhino object being deleted
			public override void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
			{
				TreeNodeAdv parentTreeNodeAdv, treeNodeAdv;

				if (loading)
					return;

				// The replaced object keeps its node
				if (rhinoObj.Attributes().m_uuid == _replacedObject)
				{
					_replacedObject = Guid.Empty;
				}
				else
				{
					if (_plugin.AddInsideOfReplaceGUID == Guid.Empty)
					{
						_replacedObject = _replacementObject = Guid.Empty;
					}

					// Removes the node from under the layer the object is on.
					parentTreeNodeAdv = ltv.FindNodeByGuid(doc.m_layer_table[rhinoObj.Attributes().m_layer_index].m_layer_id);
					treeNodeAdv = ltv.FindNodeByGuid(rhinoObj.Attributes().m_uuid);

					if (parentTreeNodeAdv != null && treeNodeAdv != null)
					{
						ltv.InnerModel.RaiseNodesRemoved(ltv.GetPath(parentTreeNodeAdv), new object[] { treeNodeAdv.Tag });
					}
				}

				base.OnDeleteObject(ref doc, ref rhinoObj);
			}

			// Handle the selection of Rhino objects
			public override void OnSelectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj)
			{
				if (loading)
					return;

				// False means the tree itself caused this selection, so it is not mirrored back.
				if (ltv.SelectionSetEventsEnabled == false)
					return;

				bool multiSelect;
				// Keeps the previous value, always true past the guard, to restore after the tree
				// is updated.
				multiSelect = ltv.SelectionSetEventsEnabled;
				ltv.SelectionSetEventsEnabled = false;

				// Drop a selection that holds no objects
				if (!HasSelectedObjectNode())
					ltv.ClearSelection();

				TreeNodeAdv foundNode = ltv.FindNodeByGuid(rhinoObj.Attributes().m_uuid, null);

				if (foundNode != null)
					foundNode.SetSelected(true, true);

				ltv.SelectionSetEventsEnabled = multiSelect;
				base.OnSelectObject(ref doc, rhinoObj);
			}

			// Handle the selection of multiple Rhino objects
			public override void OnSelectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
			{
				if (loading)
					return;

				if (ltv.SelectionSetEventsEnabled == false)
					return;

				bool multiSelect;
				multiSelect = ltv.SelectionSetEventsEnabled;
				ltv.SelectionSetEventsEnabled = false;

				// Drop a selection that holds no objects
				if (!HasSelectedObjectNode())
					ltv.ClearSelection();

				// Batches the node updates so the tree redraws once for the whole set.
				ltv.BeginUpdate();

				for (var objectIndex = 0; objectIndex < objects.Length; objectIndex++)
				{
					TreeNodeAdv foundNode = ltv.FindNodeByGuid(objects[objectIndex].Attributes().m_uuid, null);

					if (foundNode == null)
						continue;

					foundNode.SetSelected(true, false);
				}

				// Cached selection events are cleared here, while the single-object and deselect
				// handlers flush them instead.
				ltv.ClearNodeSelectionEventCache();
				ltv.EndUpdate();

				ltv.SelectionSetEventsEnabled = multiSelect;
				base.OnSelectObjects(ref doc, objects);
			}

			// Returns true if an object node is selected in the tree
			private bool HasSelectedObjectNode()
			{
				foreach (TreeNodeAdv selectedNode in ltv.SelectedNodes)
				{
					RhinoTreeNode node = selectedNode.Tag as RhinoTreeNode;

					if (node != null && node.IsRhinoObject)
						return true;
				}

				return false;
			}

			// Handle the deselect of single Rhino objects
			public override void OnDeselectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj)
			{
				if (loading)
					return;

				if (ltv.SelectionSetEventsEnabled == false)
					return;

				bool multiselect;
				multiselect = ltv.SelectionSetEventsEnabled;
				ltv.SelectionSetEventsEnabled = false;

				TreeNodeAdv foundNode = ltv.FindNodeByGuid(rhinoObj.Attributes().m_uuid, null);

				// Only a listed node is deselected. Objects without nodes are ignored.
				if (foundNode != null)
					foundNode.SetSelected(false, true);

				ltv.SelectionSetEventsEnabled = multiselect;
				base.OnDeselectObject(ref doc, rhinoObj);
			}

			// Handle the deselect of multiple Rhino objects
			public override void OnDeselectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
			{
				if (loading)
					return;

				if (ltv.SelectionSetEventsEnabled == false)
					return;

				bool multiSelect;
				multiSelect = ltv.SelectionSetEventsEnabled;
				ltv.SelectionSetEventsEnabled = false;

				for (var objectIndex = 0; objectIndex < objects.Length; objectIndex++)
				{
					TreeNodeAdv foundNode = ltv.FindNodeByGuid(objects[objectIndex].Attributes().m_uuid, null);

					if (foundNode == null)
						continue;

					foundNode.SetSelected(false, false);
				}

				// Flushes the selection events collected by the loop, while the flag still
				// suppresses mirroring into the document.
				ltv.FlushNodeSelectionEventCache();

				ltv.SelectionSetEventsEnabled = multiSelect;
				base.OnDeselectObjects(ref doc, objects);
			}

			// Deselect all items
			public override void OnDeselectAllObjects(ref MRhinoDoc doc, int count)
			{
				if (loading)
					return;

				if (ltv.SelectionSetEventsEnabled == false)
					return;

				bool multiSelect;
				multiSelect = ltv.SelectionSetEventsEnabled;
				ltv.SelectionSetEventsEnabled = false;

				// Clears the whole tree selection, including selected layers.
				ltv.ClearSelection();

				ltv.SelectionSetEventsEnabled = multiSelect;
				base.OnDeselectAllObjects(ref doc, count);
			}

			// Handle layer table events
			public override void LayerTableEvent(RMA.Rhino.IRhinoEventWatcher.layer_event l_event, RMA.Rhino.IRhinoLayerTable layer_table, int layer_index, RMA.OpenNURBS.IOnLayer old_settings)
			{
				IRhinoLayer layer;
				Rhino.RhinoDoc rhinoDoc;
				LayerTreeModel model;
				TreeNodeAdv layerNode;
				TreeNodeAdv parentNode;
				Rhino.DocObjects.Layer rhinoLayer;

				if (loading)
					return;

				model = ltv.InnerModel;
				rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

				switch (l_event)
				{
					// Added and undeleted layers are inserted the same way.
					case RMA.Rhino.IRhinoEventWatcher.layer_event.layer_added:
					case RMA.Rhino.IRhinoEventWatcher.layer_event.layer_undeleted:
						AddLayerGUI(layer_table[layer_index]);
						break;

					case RMA.Rhino.IRhinoEventWatcher.layer_event.layer_deleted:
						layer = layer_table[layer_index];
						layerNode = ltv.FindNodeByGuid(layer.m_layer_id, null);

						// A listed layer is removed from its parent. When it is not listed, its
						// parent's node is refreshed, with the layer id passed as the changed
						// child.
						if (layerNode != null)
						{
							model.RaiseNodesRemoved(ltv.GetPath(layerNode.Parent), new object[] { layerNode.Tag });
							break;
						}

						// Refresh the parent of a layer that is not listed
						if (rhinoDoc == null || layer.m_layer_index < 0 || layer.m_layer_index >= rhinoDoc.Layers.Count)
							break;

						rhinoLayer = rhinoDoc.Layers[layer.m_layer_index];

						if (rhinoLayer == null || rhinoLayer.ParentLayerId == Guid.Empty)
							break;

						parentNode = ltv.FindNodeByGuid(rhinoLayer.ParentLayerId);

						if (parentNode != null)
						{
							model.RaiseNodesChanged(ltv.GetPath(parentNode), new object[] { layer.m_layer_id });
						}
						break;

					case RMA.Rhino.IRhinoEventWatcher.layer_event.layer_modified:
						layer = layer_table[layer_index];
						layerNode = ltv.FindNodeByGuid(layer.m_layer_id, null);

						// A changed parent moves the node: it is removed from its old position and
						// inserted under the new parent by AddLayerGUI.
						if (old_settings.m_parent_layer_id != layer.m_parent_layer_id)
						{
							// The layer moved: remove it from its old parent and insert it under the new one
							if (layerNode != null)
							{
								RhinoTreeNode node = layerNode.Tag as RhinoTreeNode;
								model.RaiseNodesRemoved(ltv.GetPath(layerNode.Parent), new object[] { node });
								AddLayerGUI(layer);
								break;
							}

							// When the layer was not listed, the new parent's node is refreshed
							// before AddLayerGUI tries the insert.
							if (rhinoDoc == null || layer.m_layer_index < 0 || layer.m_layer_index >= rhinoDoc.Layers.Count)
								break;

							rhinoLayer = rhinoDoc.Layers[layer.m_layer_index];

							if (rhinoLayer != null && rhinoLayer.ParentLayerId != Guid.Empty)
							{
								parentNode = ltv.FindNodeByGuid(rhinoLayer.ParentLayerId);

								if (parentNode != null)
								{
									model.RaiseNodesChanged(ltv.GetPath(parentNode), new object[] { layer.m_layer_id });
								}
							}

							AddLayerGUI(layer);
							break;
						}

						// Other changes, such as name, visibility, lock or color, only redraw the
						// node.
						if (layerNode != null)
						{
							model.RaiseNodesChanged(ltv.GetPath(layerNode.Parent), new object[] { layerNode.Tag });
							break;
						}

						if (rhinoDoc == null || layer.m_layer_index < 0 || layer.m_layer_index >= rhinoDoc.Layers.Count)
							break;

						rhinoLayer = rhinoDoc.Layers[layer.m_layer_index];

						if (rhinoLayer == null || rhinoLayer.ParentLayerId == Guid.Empty)
							break;

						parentNode = ltv.FindNodeByGuid(rhinoLayer.ParentLayerId);

						if (parentNode != null)
						{
							model.RaiseNodesChanged(ltv.GetPath(parentNode), new object[] { layer.m_layer_id });
						}
						break;

					// Redraws the new current layer so its name turns bold and its current-layer
					// checkbox updates.
					case RMA.Rhino.IRhinoEventWatcher.layer_event.current_layer:
						layer = layer_table[layer_index];
						layerNode = ltv.FindNodeByGuid(layer.m_layer_id, null);

						if (layerNode != null)
						{
							model.RaiseNodesChanged(ltv.GetPath(layerNode.Parent), new object[] { layerNode.Tag });
						}
						break;

					// Sorting events change nothing, because the comparer fixes the order.
					case RMA.Rhino.IRhinoEventWatcher.layer_event.layer_sorted:
						break;
				}

				base.LayerTableEvent(l_event, layer_table, layer_index, old_settings);
			}

			// Handle calling the plugin to a stop
			public override void OnCloseRhino(ref MRhinoApp rhinoApp)
			{
				// The watcher unregisters itself when Rhino closes.
				base.OnCloseRhino(ref rhinoApp);
				base.UnRegister();
			}

			// Handle what happens when a document begins loading
			public override void OnBeginOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
			{
				// Updates are suspended only under load on demand. Without it the handlers keep
				// running while the document opens.
				if (ltv.LoadOnDemand) // fixes slow loading and crashing when LOD
				{
					loading = true;
				}
				base.OnBeginOpenDocument(ref doc, filename, bMerge, bReference);
			}

			// Handle what happens when a document finishes loading
			public override void OnEndOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
			{
				base.OnEndOpenDocument(ref doc, filename, bMerge, bReference);
				// Cleared whatever the mode, after which Reset rebuilds the tree against the
				// opened document.
				loading = false;
				ltv.Reset();
			}

			// Handle what happens when a new document is created
			public override void OnNewDocument(ref MRhinoDoc doc)
			{
				// Suspended around the base call only, then the tree is reset for the new
				// document.
				if (ltv.LoadOnDemand) // fixes slow loading and crashing when LOD
				{
					loading = true;
				}
				base.OnNewDocument(ref doc);
				if (ltv.LoadOnDemand)
				{
					loading = false;
				}
				ltv.Reset();
			}
		}
		#endregion

		#region LayerTreeModel

		// Handles a tree of nodes that represents layers and objects
		internal class LayerTreeModel : ITreeModel
		{
			/// <summary>
			/// The owning view, whose Comparer sorts the child lists.
			/// </summary>
			private LayerTreeView ltv;

			public LayerTreeModel(LayerTreeView ltv_)
			{
				ltv = ltv_;
			}

			// Provides the layers and objects below a node
			public IEnumerable GetChildren(TreePath treePath)
			{
				// Returns null when there is no application, document or active RhinoDoc.
				List<RhinoTreeNode> items = new List<RhinoTreeNode>();
				MRhinoApp application = RhUtil.RhinoApp();

				if (application == null)
					return null;

				MRhinoDoc document = application.ActiveDoc();

				if (document == null)
					return null;

				Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

				if (rhinoDoc == null)
					return null;

				if (treePath.IsEmpty())
				{
					// Root level: every top-level layer
					IRhinoLayer[] sortedLayers = null;
					// The root lists every undeleted top-level layer from the sorted layer list.
					document.m_layer_table.GetSortedList(out sortedLayers);

					for (int i = 0; i < sortedLayers.Length; i++)
					{
						IRhinoLayer layer = sortedLayers[i];

						if (layer.m_parent_layer_id != Guid.Empty || layer.IsDeleted())
							continue;

						items.Add(new RhinoTreeNode(layer));
					}
				}
				else
				{
					// A layer node lists its undeleted sublayers first and then its undeleted
					// objects. Object nodes get an empty list.
					RhinoTreeNode parent = treePath.LastNode as RhinoTreeNode;

					if (parent != null)
					{
						IRhinoLayer layer = parent.GetRhinoLayer();

						if (layer != null)
						{
							// Sublayers
							if (layer.m_layer_index >= 0 && layer.m_layer_index < rhinoDoc.Layers.Count)
							{
								Rhino.DocObjects.Layer rhinoLayer = rhinoDoc.Layers[layer.m_layer_index];

								if (rhinoLayer != null && rhinoLayer.GetChildren() != null)
								{
									Rhino.DocObjects.Layer[] children = rhinoLayer.GetChildren();

									for (int i = 0; i < children.Length; i++)
									{
										Rhino.DocObjects.Layer child = children[i];

										if (child != null && !child.IsDeleted)
											items.Add(new RhinoTreeNode(child.Id));
									}
								}
							}

							// Objects on the layer
							MRhinoObjectIterator iterator = new MRhinoObjectIterator(document, IRhinoObjectIterator.object_state.undeleted_objects);
							iterator.SetLayerFilter(layer.m_layer_index);

							foreach (object item in iterator)
							{
								IRhinoObject rhinoObject = item as IRhinoObject;

								if (rhinoObject == null || rhinoObject.IsDeleted())
									continue;

								items.Add(new RhinoTreeNode(rhinoObject));
							}
						}
					}
				}

				// Sorting puts layers above objects regardless of the order they were collected
				// in.
				if (ltv.Comparer != null)
				{
					items.Sort(ltv.Comparer);
				}

				return items;
			}

			// A layer shows as expandable when it has sublayers or objects
			public bool OnDemandShowAsExpandable(TreePath treePath)
			{
				MRhinoApp application = RhUtil.RhinoApp();

				if (application == null)
					return false;

				MRhinoDoc document = application.ActiveDoc();

				if (document == null)
					return false;

				Rhino.RhinoDoc rhinoDoc = Rhino.RhinoDoc.ActiveDoc;

				if (rhinoDoc == null)
					return false;

				// The root is always expandable. Object and untagged nodes never are.
				if (treePath.IsEmpty())
					return true;

				RhinoTreeNode node = treePath.LastNode as RhinoTreeNode;

				if (node == null)
					return false;

				IRhinoLayer layer = node.GetRhinoLayer();

				if (layer == null)
					return false;

				// Sublayers alone make a layer expandable, without scanning its objects.
				if (layer.m_layer_index >= 0 && layer.m_layer_index < rhinoDoc.Layers.Count)
				{
					Rhino.DocObjects.Layer rhinoLayer = rhinoDoc.Layers[layer.m_layer_index];

					if (rhinoLayer != null && rhinoLayer.GetChildren() != null && rhinoLayer.GetChildren().Length != 0)
						return true;
				}

				MRhinoObjectIterator iterator = new MRhinoObjectIterator(document, IRhinoObjectIterator.object_state.undeleted_objects);
				iterator.SetLayerFilter(layer.m_layer_index);
				IEnumerator enumerator = iterator.GetEnumerator();

				try
				{
					// One MoveNext tells whether any undeleted object is on the layer, without
					// walking them all. The enumerator is disposed in every case.
					return enumerator.MoveNext();
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;

					if (disposable != null)
						disposable.Dispose();
				}
			}

			public bool IsLeaf(TreePath treePath)
			{
				RhinoTreeNode node = treePath.LastNode as RhinoTreeNode;

				if (node == null)
					return true;

				// Layers are never leaves, even empty ones. Untagged nodes and objects always are.
				return !node.IsRhinoLayer;
			}

			public event EventHandler<TreeModelEventArgs> NodesChanged;

			public void RaiseNodesChanged(TreePath treePath, object[] children)
			{
				// Each Raise method fires its event only when a handler is attached, so raising
				// before the tree binds the model does nothing.
				if (NodesChanged != null)
					NodesChanged(this, new TreeModelEventArgs(treePath, children));
			}

			public event EventHandler<TreeModelEventArgs> NodesInserted;

			public void RaiseNodesInserted(TreePath treePath, int[] indices, object[] children)
			{
				// Indices pair with children by position, for example index 2 for the single
				// inserted node.
				if (NodesInserted != null)
					NodesInserted(this, new TreeModelEventArgs(treePath, indices, children));
			}

			public event EventHandler<TreeModelEventArgs> NodesRemoved;

			public void RaiseNodesRemoved(TreePath treePath, object[] children)
			{
				if (NodesRemoved != null)
					NodesRemoved(this, new TreeModelEventArgs(treePath, children));
			}

			public event EventHandler<TreePathEventArgs> StructureChanged;

			/// <summary>
			/// Signals that everything below the path must be read again.
			/// </summary>
			public void RaiseStructureChanged(TreePath treePath)
			{
				if (StructureChanged != null)
					StructureChanged(this, new TreePathEventArgs(treePath));
			}
		}
		#endregion

		#region Tooltip providers

		// Shows the node's name as tooltip
		private class NameToolTipProvider : IToolTipProvider
		{
			private LayerTreeView ltv;

			public NameToolTipProvider(LayerTreeView ltv_)
			{
				ltv = ltv_;
			}

			public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
			{
				// Tooltip text is the same name the text box shows.
				return (node.Tag as RhinoTreeNode).GetName();
			}
		}

		// Shows the node's UUID as tooltip
		private class UuidToolTipProvider : IToolTipProvider
		{
			public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
			{
				// Same "D" format as the UUID column, so tooltip and cell text match.
				return (node.Tag as RhinoTreeNode).Guid.ToString("D", CultureInfo.InvariantCulture);
			}
		}
		#endregion
	}
}

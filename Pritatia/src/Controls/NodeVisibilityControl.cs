/*
 * Draws a per-node visibility icon in a tree column and lets the user show or hide the selected
 * layers. Draw asks GetNodeState, which reads the visibility from the node's RhinoTreeNode tag and
 * picks one of three images. A left click on the icon, or Space, works out one target state from
 * the clicked or current node. SetSelectedNodesVisibilityState then applies that state to every
 * selected RhinoTreeNode inside one Rhino undo record and redraws the document. The tree view is
 * refreshed afterwards so the icons match the new state.
 */
using System.Runtime.CompilerServices;
namespace Pritatia.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using Aga.Controls2.Tree;
	using Aga.Controls2.Tree.NodeControls;
	using Pritatia.Properties;
	using RMA.Rhino;

	public class NodeVisibilityControl : InteractiveControl
	{
		/// <summary>
		/// The three icons are loaded once in the constructor, with white pixels made transparent
		/// so the tree background shows around them.
		/// </summary>
		private Bitmap visibleImage;
		private Bitmap hiddenImage;
		private Bitmap parentHiddenImage;

		public NodeVisibilityControl()
		{
			this.visibleImage = global::Pritatia.Properties.Resources.imageLayerVisible;
			this.visibleImage.MakeTransparent(Color.White);
			this.hiddenImage = global::Pritatia.Properties.Resources.imageLayerHidden;
			this.hiddenImage.MakeTransparent(Color.White);
			this.parentHiddenImage = global::Pritatia.Properties.Resources.imageLayerParentHidden;
			this.parentHiddenImage.MakeTransparent(Color.White);

			// removes left indent as we don't have a left node control and this dead space looks ugly
			this.LeftMargin = 0;
		}

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			// Every node gets the same 12x13 cell, whatever its state.
			return new Size(12, 13);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			// A node that is the current layer draws nothing, so its cell stays blank.
			if (node.Tag is RhinoTreeNode && ((Pritatia.Controls.RhinoTreeNode)node.Tag).IsCurrentLayer)
				return;

			Rectangle bounds = this.GetBounds(node, context);
			Pritatia.Controls.RhinoTreeNode.Visibility nodeState = this.GetNodeState(node);

			switch (nodeState)
			{
				case RhinoTreeNode.Visibility.visible:
					context.Graphics.DrawImage(this.visibleImage, bounds.Location);
					return;

				case RhinoTreeNode.Visibility.hidden:
					context.Graphics.DrawImage(this.hiddenImage, bounds.Location);
					return;

				case RhinoTreeNode.Visibility.parent_hidden:
				// Any value other than visible or hidden, including parent_hidden, falls back to
				// the parent-hidden image.
				default:
					context.Graphics.DrawImage(this.parentHiddenImage, bounds.Location);
					return;
			}
		}

		protected virtual RhinoTreeNode.Visibility GetNodeState(TreeNodeAdv node)
		{
			RhinoTreeNode rhinoTreeNode = node.Tag as RhinoTreeNode;

			// A node whose tag is not a RhinoTreeNode reports parent_hidden, so it shows the
			// parent-hidden image.
			if (rhinoTreeNode != null)
				return ((RhinoTreeNode)node.Tag).GetVisibility();
			else
				return RhinoTreeNode.Visibility.parent_hidden;
		}

		protected virtual void SetSelectedNodesVisibilityState(bool bVisible)
		{
			// All SetVisible calls sit between BeginUndoRecord and EndUndoRecord, so one undo
			// reverts the whole batch.
			RhinoTreeNode.GetDoc().BeginUndoRecord("");
			TreeNodeAdv[] selectedNodes = new TreeNodeAdv[base.Parent.SelectedNodes.Count];
			base.Parent.SelectedNodes.CopyTo(selectedNodes, 0);
			// The loop runs over a copy of the selection taken into an array, not over the live
			// collection; tags that are not RhinoTreeNode are skipped.
			foreach (TreeNodeAdv advance in selectedNodes)
				if (advance.Tag as RhinoTreeNode != null)
					((RhinoTreeNode)advance.Tag).SetVisible(bVisible, true);
			RhinoTreeNode.GetDoc().EndUndoRecord();
			// The active document is redrawn after the undo record closes, so the viewports show
			// the new visibility.
			RhUtil.RhinoApp().ActiveDoc().Redraw();
		}

		private void ToggleVisibility(TreeNodeAdvMouseEventArgs args)
		{
			// The target comes from the clicked node alone: if it is hidden, all selected nodes
			// are shown (true); if it is visible or parent_hidden, all are hidden (false).
			this.SetSelectedNodesVisibilityState(
				GetNodeState(args.Node) == RhinoTreeNode.Visibility.hidden);
			// Repaints the tree so the icons reflect the states that were just set.
			base.Parent.UpdateView();
		}

		public override void MouseDown(TreeNodeAdvMouseEventArgs args)
		{
			if (args.Button == MouseButtons.Left && base.IsEditEnabled(args.Node))
			{
				// A click toggles only with no modifier keys, on a node that is already selected.
				// The click must also land inside this control's bounds, which are rebuilt from a
				// fresh DrawContext.
				if ((args.ModifierKeys == 0) && args.Node.IsSelected && args.Node.Tag as RhinoTreeNode != null)
				{
					DrawContext context = new DrawContext();
					context.Bounds = args.ControlBounds;
					if (this.GetBounds(args.Node, context).Contains(args.ViewLocation))
					{
						this.ToggleVisibility(args);
						args.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Unlike MouseDown, this path needs neither a selected node nor the absence of modifier
		/// keys; only a left click inside the icon bounds.
		/// </summary>
		public override void PostInputMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			if (args.Button == MouseButtons.Left && base.IsEditEnabled(args.Node)
				&& (args.Node.Tag as RhinoTreeNode != null))
			{
				DrawContext context = new DrawContext();
				context.Bounds = args.ControlBounds;
				if (this.GetBounds(args.Node, context).Contains(args.ViewLocation))
				{
					this.ToggleVisibility(args);
					args.Handled = true;
				}
			}
		}

		public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			// Every double click over this control is marked handled, so no later handler acts on
			// it.
			args.Handled = true;
		}

		public override void KeyDown(KeyEventArgs args)
		{
			if ((args.KeyCode == Keys.Space) && base.EditEnabled)
			{
				// The finally block makes sure EndUpdate runs even if setting visibility throws,
				// so the tree resumes painting.
				base.Parent.BeginUpdate();
				try
				{
					if (base.Parent.CurrentNode != null)
					{
						// The target state follows the current node, using the same
						// hidden-means-show rule as a click.
						bool bVisible = GetNodeState(base.Parent.CurrentNode) == RhinoTreeNode.Visibility.hidden;
						using (IEnumerator<TreeNodeAdv> enumerator = base.Parent.SelectedNodes.GetEnumerator())
						{
							TreeNodeAdv current;
							while (enumerator.MoveNext())
							{
								current = enumerator.Current;
								RhinoTreeNode rhinoTreeNode = current.Tag as RhinoTreeNode;
								// Only selected nodes that are editable and not the current layer
								// trigger a call, and each call sets every selected RhinoTreeNode.
								if ((rhinoTreeNode == null || !rhinoTreeNode.IsCurrentLayer) && base.IsEditEnabled(current))
								{
									this.SetSelectedNodesVisibilityState(bVisible);
								}
							}
						}
					}
				}
				finally
				{
					base.Parent.EndUpdate();
				}
				// Space is consumed whenever editing is enabled, even if there is no current node.
				args.Handled = true;
			}
		}
	}
}

// A small stand-in for Aga.Controls2.Tree, written from the project's calls: the tree's option
// enums, the drop position while dragging, the drawing context of node controls and the tree's
// event arguments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls2.Tree
{
	/// <summary>How many nodes can be selected.</summary>
	public enum TreeSelectionMode
	{
		Single,
		Multi,
	}

	/// <summary>Where a drop lands relative to the node under the mouse.</summary>
	public enum NodePosition
	{
		Inside,
		Before,
		After,
	}

	/// <summary>Which grid lines are drawn between rows and columns.</summary>
	public enum GridLineStyle
	{
		None,
		Horizontal,
		Vertical,
		HorizontalAndVertical,
	}

	/// <summary>The node under the mouse while dragging, and where on it a drop would land.</summary>
	public struct DropPosition
	{
		internal DropPosition(TreeNodeAdv node, NodePosition position)
		{
			Node = node;
			Position = position;
		}

		/// <summary>Null when the mouse is over no node.</summary>
		public TreeNodeAdv Node { get; }

		public NodePosition Position { get; }
	}

	/// <summary>What a node control draws with and where.</summary>
	public class DrawContext
	{
		public Graphics Graphics { get; set; }

		/// <summary>The node control's place in the tree's view (the scrolled content).</summary>
		public Rectangle Bounds { get; set; }

		internal Font Font { get; set; }

		internal bool DrawSelection { get; set; }

		internal bool Enabled { get; set; } = true;
	}

	/// <summary>A mouse event on a node control.</summary>
	public class TreeNodeAdvMouseEventArgs : MouseEventArgs
	{
		internal TreeNodeAdvMouseEventArgs(MouseEventArgs args) : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
		{
		}

		public TreeNodeAdv Node { get; internal set; }

		/// <summary>The point in view coordinates (those of DrawContext.Bounds).</summary>
		public Point ViewLocation { get; internal set; }

		/// <summary>The node control's place on the node, in view coordinates.</summary>
		public Rectangle ControlBounds { get; internal set; }

		public Keys ModifierKeys { get; internal set; }

		/// <summary>Set by a node control that has dealt with the event.</summary>
		public bool Handled { get; set; }
	}

	/// <summary>A node about to be selected; Cancel keeps it unselected.</summary>
	public class TreeViewAdvCancelEventArgs : EventArgs
	{
		public TreeViewAdvCancelEventArgs(TreeNodeAdv node)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; }

		public bool Cancel { get; set; }
	}

	/// <summary>Nodes whose selection changed; IsCleared when the whole selection was cleared first.</summary>
	public class TreeViewMultiNodeSelectionEventArgs : EventArgs
	{
		internal TreeViewMultiNodeSelectionEventArgs(bool isCleared, IList<TreeNodeAdv> changedNodes)
		{
			IsCleared = isCleared;
			ChangedNodes = new ReadOnlyCollection<TreeNodeAdv>(changedNodes);
		}

		public bool IsCleared { get; }

		public ReadOnlyCollection<TreeNodeAdv> ChangedNodes { get; }
	}
}

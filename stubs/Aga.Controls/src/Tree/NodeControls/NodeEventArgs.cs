// A small stand-in for the node-control event arguments of Aga.Controls.Tree, written for the
// project's tree views (values asked for and pushed back per node, label edits).
using System;

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>
	/// Names the node a node-control event is about.
	/// </summary>
	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(TreeNodeAdv node)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; }
	}

	/// <summary>
	/// A value of a node: filled in by ValueNeeded handlers, or the edited value for ValuePushed.
	/// </summary>
	public class NodeControlValueEventArgs : NodeEventArgs
	{
		public NodeControlValueEventArgs(TreeNodeAdv node)
			: base(node)
		{
		}

		public object Value { get; set; }
	}

	/// <summary>
	/// A node's text was edited by the user.
	/// </summary>
	public class LabelEventArgs : EventArgs
	{
		public LabelEventArgs(object subject, string oldLabel, string newLabel)
		{
			Subject = subject;
			OldLabel = oldLabel;
			NewLabel = newLabel;
		}

		/// <summary>
		/// The model object of the edited node.
		/// </summary>
		public object Subject { get; }

		public string OldLabel { get; }

		public string NewLabel { get; }
	}
}

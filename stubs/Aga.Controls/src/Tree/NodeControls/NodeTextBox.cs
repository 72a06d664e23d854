// A small stand-in for Aga.Controls.Tree.NodeControls.NodeTextBox, written for the project's tree
// views (the node's name, shown and edited in place).
using System;

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>
	/// The text of a node. With <see cref="EditEnabled"/>, the user edits it in place (F2 or a
	/// second click); the new text is pushed back through <see cref="BindableControl.SetValue"/>
	/// and reported by <see cref="LabelChanged"/>. Unbound, the text is the model object's
	/// ToString().
	/// </summary>
	public class NodeTextBox : BindableControl
	{
		private bool _editEnabled;

		public bool EditEnabled
		{
			get { return _editEnabled; }
			set
			{
				_editEnabled = value;
				RefreshTree();
			}
		}

		/// <summary>
		/// Asks whether one node may be edited; the handler sets Value to a bool. Without handlers
		/// every node may be edited while <see cref="EditEnabled"/> is set.
		/// </summary>
		public event EventHandler<NodeControlValueEventArgs> IsEditEnabledValueNeeded;

		/// <summary>
		/// Raised after an edited text was pushed back.
		/// </summary>
		public event EventHandler<LabelEventArgs> LabelChanged;

		internal string GetLabel(TreeNodeAdv node)
		{
			if (!IsBound)
				return node.Tag == null ? string.Empty : node.Tag.ToString();
			object value = GetValue(node);
			return value == null ? string.Empty : value.ToString();
		}

		internal bool IsEditEnabled(TreeNodeAdv node)
		{
			if (!_editEnabled)
				return false;
			if (IsEditEnabledValueNeeded == null)
				return true;
			NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
			args.Value = true;
			IsEditEnabledValueNeeded(this, args);
			return args.Value is bool && (bool)args.Value;
		}

		internal void CommitLabel(TreeNodeAdv node, string newLabel)
		{
			string oldLabel = GetLabel(node);
			if (oldLabel == newLabel)
				return;
			SetValue(node, newLabel);
			LabelChanged?.Invoke(this, new LabelEventArgs(node.Tag, oldLabel, newLabel));
		}
	}
}

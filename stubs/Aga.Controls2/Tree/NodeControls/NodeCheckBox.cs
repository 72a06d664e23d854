// A small stand-in for Aga.Controls2.Tree.NodeControls, written from the project's calls: a check
// box on each node, bound to a bool (or CheckState) property of the node's item.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls2.Tree.NodeControls
{
	/// <summary>Shows and toggles a check state on every node.</summary>
	public class NodeCheckBox : InteractiveControl
	{
		public NodeCheckBox() : this(string.Empty)
		{
		}

		/// <param name="propertyName">The bool or CheckState property of the node's item.</param>
		public NodeCheckBox(string propertyName)
		{
			DataPropertyName = propertyName;
		}

		/// <summary>Raised after the user changed a node's check state; Path leads to the node's item.</summary>
		public event EventHandler<TreePathEventArgs> CheckStateChanged;

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return new Size(13, 13);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			Rectangle rect = GetBounds(node, context);
			ButtonState state;
			switch (GetCheckState(node))
			{
				case CheckState.Checked:
					state = ButtonState.Checked;
					break;
				case CheckState.Indeterminate:
					state = ButtonState.Checked | ButtonState.Inactive;
					break;
				default:
					state = ButtonState.Normal;
					break;
			}
			if (!context.Enabled)
				state |= ButtonState.Inactive;
			ControlPaint.DrawCheckBox(context.Graphics, rect, state | ButtonState.Flat);
		}

		/// <summary>The node's state: from a CheckState or bool value; Indeterminate for anything else.</summary>
		protected virtual CheckState GetCheckState(TreeNodeAdv node)
		{
			object value = GetValue(node);
			if (value is CheckState)
				return (CheckState)value;
			if (value is bool)
				return (bool)value ? CheckState.Checked : CheckState.Unchecked;
			return CheckState.Indeterminate;
		}

		protected virtual void SetCheckState(TreeNodeAdv node, CheckState value)
		{
			object current = GetValue(node);
			Type type = ValueType(node);
			if (current is CheckState || type == typeof(CheckState))
				SetValue(node, value);
			else
				SetValue(node, value == CheckState.Checked);
		}

		private void Toggle(TreeNodeAdv node)
		{
			SetCheckState(node, GetCheckState(node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
			CheckStateChanged?.Invoke(this, new TreePathEventArgs(Parent.GetPath(node)));
			Parent.UpdateView();
		}

		public override void MouseDown(TreeNodeAdvMouseEventArgs args)
		{
			if (args.Button != MouseButtons.Left || !IsEditEnabled(args.Node))
				return;
			DrawContext context = new DrawContext { Bounds = args.ControlBounds };
			if (!GetBounds(args.Node, context).Contains(args.ViewLocation))
				return;
			Toggle(args.Node);
			args.Handled = true;
		}

		public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			args.Handled = true;
		}

		public override void KeyDown(KeyEventArgs args)
		{
			if (args.KeyCode != Keys.Space || Parent == null || Parent.CurrentNode == null)
				return;
			if (!IsVisible(Parent.CurrentNode) || !IsEditEnabled(Parent.CurrentNode))
				return;
			Toggle(Parent.CurrentNode);
			args.Handled = true;
		}
	}
}

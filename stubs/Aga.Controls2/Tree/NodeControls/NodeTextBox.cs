// A small stand-in for Aga.Controls2.Tree.NodeControls, written from the project's calls: the text
// of each node, read from a property of the node's item (or asked for in VirtualMode) and edited
// in a text box on double-click or F2.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls2.Tree.NodeControls
{
	/// <summary>Shows a node's text and lets the user edit it.</summary>
	public class NodeTextBox : InteractiveControl
	{
		private TextBox _editor;
		private TreeNodeAdv _editNode;

		/// <summary>Whether typing in the tree jumps to the next node whose text starts with the typed letters.</summary>
		public bool IncrementalSearchEnabled { get; set; }

		/// <summary>Draws with GDI+ (Graphics.DrawString) rather than GDI.</summary>
		public bool UseCompatibleTextRendering { get; set; }

		/// <summary>How text too long for its column is cut.</summary>
		public StringTrimming Trimming { get; set; }

		/// <summary>Raised before a node's text is measured or drawn; handlers may change font and colour.</summary>
		public event EventHandler<DrawEventArgs> DrawText;

		internal string GetLabel(TreeNodeAdv node)
		{
			object value = IsBound ? GetValue(node) : node.Tag;
			return value == null ? string.Empty : Convert.ToString(value);
		}

		private DrawEventArgs Prepare(TreeNodeAdv node, DrawContext context)
		{
			Font font = context.Font ?? Parent?.Font ?? Control.DefaultFont;
			DrawEventArgs e = new DrawEventArgs(node, context, GetLabel(node)) { Font = font };
			bool enabled = context.Enabled && (Parent == null || Parent.Enabled);
			if (!enabled)
				e.TextColor = SystemColors.GrayText;
			else if (context.DrawSelection && Parent != null && Parent.Focused)
				e.TextColor = SystemColors.HighlightText;
			else
				e.TextColor = Parent?.ForeColor ?? SystemColors.ControlText;
			DrawText?.Invoke(this, e);
			if (e.Font == null)
				e.Font = font;
			return e;
		}

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			DrawEventArgs e = Prepare(node, context);
			Size size = TextRenderer.MeasureText(e.Text.Length == 0 ? " " : e.Text, e.Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
			return new Size(size.Width + 2, size.Height);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			DrawEventArgs e = Prepare(node, context);
			if (e.Text.Length == 0)
				return;
			Rectangle rect = GetBounds(node, context);
			// The text may run to the end of the control's space, cut as Trimming says.
			rect.Width = Math.Max(rect.Width, context.Bounds.Right - rect.X);
			if (UseCompatibleTextRendering)
			{
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = Trimming, LineAlignment = StringAlignment.Center })
				using (Brush brush = new SolidBrush(e.TextColor))
					context.Graphics.DrawString(e.Text, e.Font, brush, rect, format);
			}
			else
			{
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
				if (Trimming != StringTrimming.None)
					flags |= TextFormatFlags.EndEllipsis;
				TextRenderer.DrawText(context.Graphics, e.Text, e.Font, rect, e.TextColor, flags);
			}
		}

		public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			if (args.Button != MouseButtons.Left || !IsEditEnabled(args.Node))
				return;
			BeginEdit(args.Node);
			args.Handled = true;
		}

		public override void KeyDown(KeyEventArgs args)
		{
			if (args.KeyCode != Keys.F2 || Parent == null || Parent.CurrentNode == null)
				return;
			if (!IsVisible(Parent.CurrentNode) || !IsEditEnabled(Parent.CurrentNode))
				return;
			BeginEdit(Parent.CurrentNode);
			args.Handled = true;
		}

		/// <summary>Shows a text box over the node's text.</summary>
		internal void BeginEdit(TreeNodeAdv node)
		{
			TreeViewAdv tree = Parent;
			if (tree == null)
				return;
			tree.EndEdit(true);
			Rectangle bounds = tree.GetControlClientBounds(node, this);
			if (bounds.Width <= 0)
				return;
			if (_editor == null)
			{
				_editor = new TextBox { BorderStyle = BorderStyle.FixedSingle };
				_editor.KeyDown += (sender, e) =>
				{
					if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
					{
						e.Handled = true;
						e.SuppressKeyPress = true;
						Parent?.EndEdit(e.KeyCode == Keys.Enter);
					}
				};
				_editor.Leave += (sender, e) => Parent?.EndEdit(true);
			}
			_editNode = node;
			_editor.Font = tree.Font;
			_editor.Text = GetLabel(node);
			bounds.Width = Math.Max(bounds.Width, 80);
			_editor.Bounds = new Rectangle(bounds.X + LeftMargin, bounds.Y, bounds.Width - LeftMargin, bounds.Height);
			_editor.Parent = tree;
			tree.CurrentEditor = this;
			_editor.Visible = true;
			_editor.Focus();
			_editor.SelectAll();
		}

		/// <summary>Hides the text box; with apply the text goes to the node's item.</summary>
		internal void EndEdit(bool apply)
		{
			TreeNodeAdv node = _editNode;
			if (node == null)
				return;
			_editNode = null;
			bool hadFocus = _editor.Focused;
			string text = _editor.Text;
			_editor.Visible = false;
			if (hadFocus)
				Parent?.Focus();
			if (apply && text != GetLabel(node))
			{
				SetValue(node, text);
				Parent?.UpdateView();
			}
		}
	}
}

// A small stand-in for Aga.Controls2.Tree.NodeControls, written from the project's calls: the
// base of the node controls that a tree draws side by side on every node. A node control measures
// and draws itself on a node and gets the mouse and key events aimed at it.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Aga.Controls2.Tree.NodeControls
{
	/// <summary>Draws one piece of every node (an icon, a check box, a text).</summary>
	public abstract class NodeControl
	{
		private TreeColumn _parentColumn;
		private int _leftMargin = 3;

		/// <summary>The tree the control was added to.</summary>
		public TreeViewAdv Parent { get; internal set; }

		/// <summary>The column the control is drawn in when the tree uses columns.</summary>
		public TreeColumn ParentColumn
		{
			get { return _parentColumn; }
			set { _parentColumn = value; Parent?.UpdateView(); }
		}

		/// <summary>Space left free before the control.</summary>
		public int LeftMargin
		{
			get { return _leftMargin; }
			set { _leftMargin = Math.Max(0, value); Parent?.UpdateView(); }
		}

		/// <summary>Gives the tool tip shown over the control; the tree's DefaultToolTipProvider when null.</summary>
		public IToolTipProvider ToolTipProvider { get; set; }

		/// <summary>Asks whether the control shows on a node; Value starts true.</summary>
		public event EventHandler<NodeControlValueEventArgs> IsVisibleValueNeeded;

		/// <summary>The size the control needs on the node.</summary>
		public abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);

		/// <summary>Draws the control on the node within context.Bounds.</summary>
		public abstract void Draw(TreeNodeAdv node, DrawContext context);

		/// <summary>
		/// Where the control's content sits: after LeftMargin at the left of context.Bounds, as
		/// wide and high as MeasureSize says and centred in the row's height.
		/// </summary>
		protected Rectangle GetBounds(TreeNodeAdv node, DrawContext context)
		{
			Rectangle r = context.Bounds;
			Size size = MeasureSize(node, context);
			int x = r.X + LeftMargin;
			int width = Math.Max(0, Math.Min(size.Width, r.Right - x));
			int y = r.Y + (r.Height - size.Height) / 2;
			return new Rectangle(x, y, width, size.Height);
		}

		internal bool IsVisible(TreeNodeAdv node)
		{
			if (IsVisibleValueNeeded == null)
				return true;
			NodeControlValueEventArgs e = new NodeControlValueEventArgs(node) { Value = true };
			IsVisibleValueNeeded(this, e);
			return !(e.Value is bool) || (bool)e.Value;
		}

		/// <summary>A mouse button went down on the control, before the tree changes the selection.</summary>
		public virtual void MouseDown(TreeNodeAdvMouseEventArgs args)
		{
		}

		/// <summary>A mouse button went down on the control and the tree has updated the selection.</summary>
		public virtual void PostInputMouseDown(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
		}

		/// <summary>A key was pressed in the tree; every control is asked until one sets Handled.</summary>
		public virtual void KeyDown(KeyEventArgs args)
		{
		}
	}

	/// <summary>A node control showing a value: a property of the node's item, or asked for in VirtualMode.</summary>
	public abstract class BindableControl : NodeControl
	{
		/// <summary>The property of the node's item (its Tag) shown by the control.</summary>
		public string DataPropertyName { get; set; }

		/// <summary>When true the value comes from ValueNeeded and goes back through ValuePushed.</summary>
		public bool VirtualMode { get; set; }

		public event EventHandler<NodeControlValueEventArgs> ValueNeeded;
		public event EventHandler<NodeControlValueEventArgs> ValuePushed;

		internal bool IsBound
		{
			get { return VirtualMode || !string.IsNullOrEmpty(DataPropertyName); }
		}

		internal virtual object GetValue(TreeNodeAdv node)
		{
			if (VirtualMode)
			{
				NodeControlValueEventArgs e = new NodeControlValueEventArgs(node);
				ValueNeeded?.Invoke(this, e);
				return e.Value;
			}
			PropertyInfo property = FindProperty(node);
			return property != null && property.CanRead ? property.GetValue(node.Tag, null) : null;
		}

		internal virtual void SetValue(TreeNodeAdv node, object value)
		{
			if (VirtualMode)
			{
				ValuePushed?.Invoke(this, new NodeControlValueEventArgs(node) { Value = value });
				return;
			}
			PropertyInfo property = FindProperty(node);
			if (property != null && property.CanWrite)
				property.SetValue(node.Tag, value, null);
		}

		internal Type ValueType(TreeNodeAdv node)
		{
			PropertyInfo property = VirtualMode ? null : FindProperty(node);
			return property?.PropertyType;
		}

		private PropertyInfo FindProperty(TreeNodeAdv node)
		{
			if (node == null || node.Tag == null || string.IsNullOrEmpty(DataPropertyName))
				return null;
			return node.Tag.GetType().GetProperty(DataPropertyName, BindingFlags.Public | BindingFlags.Instance);
		}
	}

	/// <summary>A node control the user can act on when editing is enabled.</summary>
	public abstract class InteractiveControl : BindableControl
	{
		public bool EditEnabled { get; set; } = true;

		/// <summary>Asks whether the control may be edited on a node; Value starts true.</summary>
		public event EventHandler<NodeControlValueEventArgs> IsEditEnabledValueNeeded;

		protected bool IsEditEnabled(TreeNodeAdv node)
		{
			if (!EditEnabled)
				return false;
			NodeControlValueEventArgs e = new NodeControlValueEventArgs(node) { Value = true };
			IsEditEnabledValueNeeded?.Invoke(this, e);
			return !(e.Value is bool) || (bool)e.Value;
		}
	}

	/// <summary>A node and a value asked for or given by a node control.</summary>
	public class NodeControlValueEventArgs : EventArgs
	{
		internal NodeControlValueEventArgs(TreeNodeAdv node)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; }

		public object Value { get; set; }
	}

	/// <summary>A text about to be drawn; handlers may change its font and colour.</summary>
	public class DrawEventArgs : EventArgs
	{
		internal DrawEventArgs(TreeNodeAdv node, DrawContext context, string text)
		{
			Node = node;
			Context = context;
			Text = text;
		}

		public TreeNodeAdv Node { get; }

		internal DrawContext Context { get; }

		public string Text { get; }

		public Font Font { get; set; }

		public Color TextColor { get; set; }
	}
}

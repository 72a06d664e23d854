// A small stand-in for Aga.Controls.Tree.NodeControls.BindableControl, written for the project's
// tree views (a node part whose value comes from a property of the model object or from a
// handler).
using System;
using System.ComponentModel;

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>
	/// A node part with a value per node. The value is asked of <see cref="ValueNeeded"/> handlers
	/// when there are any, otherwise read from the property <see cref="DataPropertyName"/> of the
	/// node's model object.
	/// </summary>
	public abstract class BindableControl : NodeControl
	{
		private string _dataPropertyName;

		/// <summary>
		/// Property of the model object holding the value.
		/// </summary>
		public string DataPropertyName
		{
			get { return _dataPropertyName; }
			set
			{
				_dataPropertyName = value;
				RefreshTree();
			}
		}

		/// <summary>
		/// Asks for the value of a node; the handler sets Value.
		/// </summary>
		public event EventHandler<NodeControlValueEventArgs> ValueNeeded;

		/// <summary>
		/// Hands an edited value back; without handlers the value is written to the property.
		/// </summary>
		public event EventHandler<NodeControlValueEventArgs> ValuePushed;

		internal bool IsBound
		{
			get { return ValueNeeded != null || !string.IsNullOrEmpty(_dataPropertyName); }
		}

		public virtual object GetValue(TreeNodeAdv node)
		{
			if (ValueNeeded != null)
			{
				NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
				ValueNeeded(this, args);
				return args.Value;
			}
			PropertyDescriptor property = FindProperty(node);
			return property == null ? null : property.GetValue(node.Tag);
		}

		public virtual void SetValue(TreeNodeAdv node, object value)
		{
			if (ValuePushed != null)
			{
				NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
				args.Value = value;
				ValuePushed(this, args);
				return;
			}
			PropertyDescriptor property = FindProperty(node);
			if (property == null || property.IsReadOnly)
				return;
			if (value != null && !property.PropertyType.IsInstanceOfType(value))
				value = property.Converter.ConvertFrom(value);
			property.SetValue(node.Tag, value);
		}

		private PropertyDescriptor FindProperty(TreeNodeAdv node)
		{
			if (node == null || node.Tag == null || string.IsNullOrEmpty(_dataPropertyName))
				return null;
			return TypeDescriptor.GetProperties(node.Tag)[_dataPropertyName];
		}
	}
}

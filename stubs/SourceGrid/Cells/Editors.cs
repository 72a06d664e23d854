// A small stand-in for SourceGrid.Cells.Editors, written from the project's calls: the editors
// that show a text box or a combo box over a cell, then turn what was typed or picked into a value
// of their type (through the validator's TypeConverter).
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using DevAge.ComponentModel.Validator;
using DevAge.Windows.Forms;

namespace SourceGrid.Cells.Editors
{
	/// <summary>
	/// Edits cells of one value type. One editor may serve many cells; it owns one edit control
	/// that the grid places over the cell being edited.
	/// </summary>
	public abstract class EditorBase : ValidatorTypeConverter
	{
		private System.Windows.Forms.Control _control;

		protected EditorBase(Type valueType) : base(valueType)
		{
			EditableMode = EditableMode.Default;
		}

		/// <summary>What starts editing; None makes the cells read-only.</summary>
		public EditableMode EditableMode { get; set; }

		/// <summary>The control shown over the cell while it is edited.</summary>
		public System.Windows.Forms.Control Control
		{
			get
			{
				if (_control == null)
					_control = CreateControl();
				return _control;
			}
		}

		/// <summary>Raised by the editor when the user has finished (for example picked an item).</summary>
		internal event EventHandler CommitRequested;

		internal virtual System.Windows.Forms.Control CreateControl()
		{
			return new System.Windows.Forms.TextBox { BorderStyle = BorderStyle.None, AutoSize = false };
		}

		/// <summary>Fills the control from the value, or with the key that started the edit.</summary>
		internal virtual void BeginEditing(object value, char? firstKey)
		{
			System.Windows.Forms.TextBox box = (System.Windows.Forms.TextBox)Control;
			if (firstKey.HasValue)
			{
				box.Text = firstKey.Value.ToString();
				box.SelectionStart = box.Text.Length;
			}
			else
			{
				box.Text = ValueToDisplayString(value);
				box.SelectAll();
			}
		}

		/// <summary>The value from the control; false when the control holds no valid value.</summary>
		internal virtual bool TryGetEditedValue(out object value)
		{
			return TryStringToValue(Control.Text, out value);
		}

		protected void RequestCommit()
		{
			CommitRequested?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>A text box editor for any type that converts from text.</summary>
	internal class TextBoxEditor : EditorBase
	{
		public TextBoxEditor(Type valueType) : base(valueType)
		{
		}
	}

	/// <summary>A text box editor for numbers: only characters of a number can be typed.</summary>
	public class TextBoxNumeric : EditorBase
	{
		public TextBoxNumeric(Type valueType) : base(valueType)
		{
		}

		internal override System.Windows.Forms.Control CreateControl()
		{
			System.Windows.Forms.Control box = base.CreateControl();
			box.KeyPress += (sender, e) =>
			{
				if (!char.IsControl(e.KeyChar) && !IsNumberChar(e.KeyChar))
					e.Handled = true;
			};
			return box;
		}

		internal static bool IsNumberChar(char c)
		{
			NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
			string s = c.ToString();
			return char.IsDigit(c) || c == 'e' || c == 'E' || c == '+' || c == '-'
				|| s == format.NumberDecimalSeparator || s == format.NumberGroupSeparator
				|| s == format.NegativeSign || s == format.PositiveSign || c == '.' || c == ',';
		}
	}

	/// <summary>A combo box editor offering a list of values of its type.</summary>
	public class ComboBox : EditorBase
	{
		private readonly ArrayList _standardValues;
		private readonly bool _exclusive;

		/// <param name="standardValues">The values offered in the list.</param>
		/// <param name="isStandardValuesExclusive">True when only listed values are accepted.</param>
		public ComboBox(Type valueType, ICollection standardValues, bool isStandardValuesExclusive) : base(valueType)
		{
			_standardValues = standardValues == null ? new ArrayList() : new ArrayList(standardValues);
			_exclusive = isStandardValuesExclusive;
		}

		/// <summary>The drop-down list shown over the cell.</summary>
		public new DevAgeComboBox Control
		{
			get { return (DevAgeComboBox)base.Control; }
		}

		internal override System.Windows.Forms.Control CreateControl()
		{
			DevAgeComboBox combo = new DevAgeComboBox { DropDownStyle = ComboBoxStyle.DropDown };
			foreach (object item in _standardValues)
				combo.Items.Add(item);
			combo.SelectionChangeCommitted += (sender, e) => RequestCommit();
			return combo;
		}

		internal override void BeginEditing(object value, char? firstKey)
		{
			DevAgeComboBox combo = Control;
			int index = value == null ? -1 : combo.Items.IndexOf(value);
			if (index < 0 && value != null)
			{
				string text = ValueToDisplayString(value);
				for (int i = 0; i < combo.Items.Count && index < 0; i++)
					if (ValueToDisplayString(combo.Items[i]) == text)
						index = i;
			}
			combo.SelectedIndex = index;
			if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
			{
				if (firstKey.HasValue)
				{
					combo.Text = firstKey.Value.ToString();
					combo.SelectionStart = combo.Text.Length;
				}
				else if (index < 0)
				{
					combo.Text = ValueToDisplayString(value);
				}
			}
		}

		internal override bool TryGetEditedValue(out object value)
		{
			DevAgeComboBox combo = Control;
			if (combo.SelectedIndex >= 0)
			{
				value = combo.SelectedItem;
				if (value != null && !ValueType.IsInstanceOfType(value))
					return TryStringToValue(ValueToDisplayString(value), out value);
				return true;
			}
			value = null;
			if (string.IsNullOrWhiteSpace(combo.Text))
				return AllowNull;
			if (_exclusive)
				return false;
			return TryStringToValue(combo.Text, out value);
		}
	}

	/// <summary>Makes the usual editor for a value type.</summary>
	public static class Factory
	{
		public static EditorBase Create(Type type)
		{
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(int)
				|| t == typeof(long) || t == typeof(short) || t == typeof(byte) || t == typeof(uint)
				|| t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte))
				return new TextBoxNumeric(type);
			if (t.IsEnum)
				return new ComboBox(type, Enum.GetValues(t), true);
			return new TextBoxEditor(type);
		}
	}
}

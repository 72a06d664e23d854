// A small stand-in for SourceGrid.Cells, written from the project's calls: the cells a grid
// holds. A cell keeps a value, an optional editor, a view (colours and alignment), an image, a
// tag and its own controllers.
using System.Collections.Generic;
using System.Drawing;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SourceGrid.Cells
{
	/// <summary>A cell as the grid's indexer gives it.</summary>
	public interface ICell
	{
		object Value { get; set; }
		Views.Cell View { get; set; }
		object Tag { get; set; }
		Image Image { get; set; }
		void AddController(IController controller);
	}

	/// <summary>A cell with a value, edited by its editor when it has one.</summary>
	public class Cell : ICell
	{
		private object _value;
		private Views.Cell _view;
		private Image _image;
		internal readonly List<IController> Controllers = new List<IController>();

		public Cell()
		{
		}

		public Cell(object value)
		{
			_value = value;
		}

		public Cell(object value, EditorBase editor)
		{
			_value = value;
			Editor = editor;
		}

		/// <summary>The value; setting it repaints the cell but raises no controller event.</summary>
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				Grid?.Invalidate();
			}
		}

		public Views.Cell View
		{
			get { return _view; }
			set
			{
				_view = value;
				Grid?.Invalidate();
			}
		}

		public object Tag { get; set; }

		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				Grid?.Invalidate();
			}
		}

		/// <summary>The editor; null leaves the cell read-only.</summary>
		public EditorBase Editor { get; set; }

		/// <summary>The row the cell was placed in.</summary>
		public RowInfo Row { get; internal set; }

		/// <summary>The column the cell was placed in.</summary>
		public ColumnInfo Column { get; internal set; }

		internal Grid Grid { get; set; }

		public void AddController(IController controller)
		{
			if (controller != null && !Controllers.Contains(controller))
				Controllers.Add(controller);
		}

		/// <summary>The text shown in the cell.</summary>
		internal virtual string DisplayText
		{
			get
			{
				if (Editor != null)
					return Editor.ValueToDisplayString(_value);
				return _value == null ? string.Empty : System.Convert.ToString(_value, System.Globalization.CultureInfo.CurrentCulture);
			}
		}
	}

	/// <summary>A header cell: drawn like a button face and never edited.</summary>
	public class Header : Cell
	{
		public Header(object value) : base(value)
		{
		}
	}

	/// <summary>A column header; a click on it sorts the rows by its column when AutomaticSortEnabled.</summary>
	public class ColumnHeader : Header
	{
		public ColumnHeader(object value) : base(value)
		{
			AutomaticSortEnabled = true;
		}

		public bool AutomaticSortEnabled { get; set; }
	}

	/// <summary>A check box cell; its value is a bool that a click or the space key toggles.</summary>
	public class CheckBox : Cell
	{
		public CheckBox(string caption, bool checkedValue) : base(checkedValue)
		{
			Caption = caption;
		}

		internal string Caption { get; }

		internal bool Checked
		{
			get { return Value is bool && (bool)Value; }
		}

		internal override string DisplayText { get { return Caption ?? string.Empty; } }
	}

	/// <summary>A cell drawn as a push button showing its value.</summary>
	public class Button : Cell
	{
		public Button(object value) : base(value)
		{
		}
	}
}

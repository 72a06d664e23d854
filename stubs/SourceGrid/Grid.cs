// A small stand-in for SourceGrid, written from the project's calls: the Grid control. It draws
// its cells (fixed header rows and columns stay in place while the rest scrolls), moves the focus
// and selection with the mouse and keys, starts the cells' editors, sorts rows when a column
// header is clicked, and calls the cells' and the grid's controllers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;
using ContentAlignment = DevAge.Drawing.ContentAlignment;

namespace SourceGrid
{
	/// <summary>A grid of cells on Windows Forms.</summary>
	public class Grid : UserControl
	{
		private const int CellPadding = 3;

		private readonly RowInfoCollection _rows;
		private readonly ColumnInfoCollection _columns;
		private readonly FreeSelection _selection;
		private readonly ControllerContainer _controller = new ControllerContainer();
		private readonly ToolTip _toolTip = new ToolTip();
		private int _fixedRows;
		private int _fixedColumns;
		private GridSelectionMode _selectionMode = GridSelectionMode.Cell;
		private string _toolTipText = string.Empty;
		private bool _autoStretchColumnsToFitWidth;
		private int _sortColumn = -1;
		private bool _sortAscending;
		private bool _inLayout;

		// The cell being edited, if any.
		private Cell _editCell;
		private EditorBase _editEditor;

		public Grid()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			DefaultRowHeight = Font.Height + 2 * CellPadding;
			_rows = new RowInfoCollection(this);
			_columns = new ColumnInfoCollection(this);
			_selection = new FreeSelection(this);
			AutoScroll = true;
			BackColor = SystemColors.Window;
			TabStop = true;
		}

		internal int DefaultRowHeight { get; }

		#region Size, rows and columns

		/// <summary>The cell at a row and column; setting it places a new cell there.</summary>
		public ICell this[int row, int column]
		{
			get { return _rows[row].Cells[column]; }
			set
			{
				RowInfo rowInfo = _rows[row];
				Cell old = rowInfo.Cells[column] as Cell;
				if (old != null && old == _editCell)
					EndEdit(false);
				if (old != null && old.Grid == this)
				{
					old.Grid = null;
					old.Row = null;
					old.Column = null;
				}
				rowInfo.Cells[column] = value;
				Cell cell = value as Cell;
				if (cell != null)
				{
					cell.Grid = this;
					cell.Row = rowInfo;
					cell.Column = _columns[column];
				}
				Invalidate();
			}
		}

		public RowInfoCollection Rows { get { return _rows; } }

		public ColumnInfoCollection Columns { get { return _columns; } }

		public int RowsCount
		{
			get { return _rows.Count; }
			set { _rows.SetCount(value); }
		}

		public int ColumnsCount
		{
			get { return _columns.Count; }
			set { _columns.SetCount(value); }
		}

		/// <summary>Rows at the top that do not scroll (the headers).</summary>
		public int FixedRows
		{
			get { return _fixedRows; }
			set { _fixedRows = Math.Max(0, value); OnLayoutChanged(); }
		}

		/// <summary>Columns at the left that do not scroll.</summary>
		public int FixedColumns
		{
			get { return _fixedColumns; }
			set { _fixedColumns = Math.Max(0, value); OnLayoutChanged(); }
		}

		public GridSelectionMode SelectionMode
		{
			get { return _selectionMode; }
			// The mode is only stored and repaints the grid. Focus and selection still work cell
			// by cell in every mode, unlike SourceGrid, where a row or column mode makes a click
			// select whole rows or columns.
			set { _selectionMode = value; Invalidate(); }
		}

		/// <summary>Kept for the designer code; rows are always stored the same way.</summary>
		public CellOptimizeMode OptimizeMode { get; set; }

		/// <summary>Whether the columns widen to fill the grid whenever it is resized.</summary>
		public bool AutoStretchColumnsToFitWidth
		{
			get { return _autoStretchColumnsToFitWidth; }
			set { _autoStretchColumnsToFitWidth = value; OnLayoutChanged(); }
		}

		/// <summary>Kept for the callers; rows keep their own heights.</summary>
		public bool AutoStretchRowsToFitHeight { get; set; }

		/// <summary>A tool tip for the whole grid.</summary>
		public string ToolTipText
		{
			get { return _toolTipText; }
			set
			{
				_toolTipText = value ?? string.Empty;
				_toolTip.SetToolTip(this, _toolTipText.Length == 0 ? null : _toolTipText);
			}
		}

		public SelectionBase Selection { get { return _selection; } }

		/// <summary>Controllers called for every cell of the grid.</summary>
		public ControllerContainer Controller { get { return _controller; } }

		/// <summary>Fits every column and row to its cells.</summary>
		public void AutoSizeCells()
		{
			if (RowsCount == 0 || ColumnsCount == 0)
				return;
			AutoSizeCells(new Range(0, 0, RowsCount - 1, ColumnsCount - 1));
		}

		/// <summary>Fits the columns and rows of a range to the cells of that range.</summary>
		public void AutoSizeCells(Range range)
		{
			int lastRow = Math.Min(range.End.Row, RowsCount - 1);
			int lastColumn = Math.Min(range.End.Column, ColumnsCount - 1);
			// Widths are all set before the columns are stretched again.
			_inLayout = true;
			try
			{
				for (int col = Math.Max(0, range.Start.Column); col <= lastColumn; col++)
				{
					ColumnInfo column = _columns[col];
					if ((column.AutoSizeMode & SourceGrid.AutoSizeMode.EnableAutoSize) == 0)
						continue;
					int width = 20;
					for (int row = Math.Max(0, range.Start.Row); row <= lastRow; row++)
						width = Math.Max(width, MeasureCell(row, col).Width);
					column.Width = width;
				}
				for (int row = Math.Max(0, range.Start.Row); row <= lastRow; row++)
				{
					int height = DefaultRowHeight;
					for (int col = 0; col < ColumnsCount; col++)
						height = Math.Max(height, MeasureCell(row, col).Height);
					_rows[row].Height = height;
				}
			}
			finally
			{
				_inLayout = false;
			}
			OnLayoutChanged();
		}

		/// <summary>The range of cells in an area of the grid.</summary>
		public Range RangeAtArea(CellPositionType area)
		{
			// The area argument is ignored: every area gives the range of the scrollable cells, or
			// an empty range when there are no rows or columns past the fixed ones. SourceGrid
			// gives each area its own range, such as the fixed top rows or the fixed left columns.
			if (RowsCount <= FixedRows || ColumnsCount <= FixedColumns)
				return Range.EmptyRange;
			return new Range(FixedRows, FixedColumns, RowsCount - 1, ColumnsCount - 1);
		}

		internal void StretchColumns()
		{
			StretchCore();
			OnLayoutChanged();
		}

		/// <summary>Gives the spare width to the stretchable columns (to all when none is).</summary>
		private void StretchCore()
		{
			if (ColumnsCount == 0)
				return;
			bool inLayout = _inLayout;
			_inLayout = true;
			try
			{
				int spare = ClientSize.Width - _columns.Sum(c => c.Width);
				if (spare <= 0)
					return;
				List<ColumnInfo> stretchable = _columns.Where(c => (c.AutoSizeMode & SourceGrid.AutoSizeMode.EnableStretch) != 0).ToList();
				if (stretchable.Count == 0)
					stretchable = _columns.ToList();
				int each = spare / stretchable.Count;
				foreach (ColumnInfo column in stretchable)
					column.Width += each;
				stretchable[stretchable.Count - 1].Width += spare - each * stretchable.Count;
			}
			finally
			{
				_inLayout = inLayout;
			}
		}

		/// <summary>Called whenever sizes, rows or columns change: updates the scroll area and repaints.</summary>
		internal void OnLayoutChanged()
		{
			if (_inLayout)
				return;
			if (_autoStretchColumnsToFitWidth)
				StretchCore();
			_inLayout = true;
			try
			{
				AutoScrollMinSize = new Size(_columns.Sum(c => c.Width), _rows.Sum(r => r.Visible ? r.Height : 0));
			}
			finally
			{
				_inLayout = false;
			}
			Invalidate();
		}

		internal void OnRowRemoving(RowInfo row)
		{
			if (_editCell != null && _editCell.Row == row)
				EndEdit(false);
			_selection.Forget(row);
		}

		internal void OnColumnRemoving(ColumnInfo column)
		{
			if (_editCell != null && _editCell.Column == column)
				EndEdit(false);
			_selection.Forget(column);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			OnLayoutChanged();
		}

		#endregion

		#region Sorting

		/// <summary>Raised after rows were sorted.</summary>
		public event EventHandler<SortRangeRowsEventArgs> SortedRangeRows;

		/// <summary>Sorts the rows of the event's range by its key column.</summary>
		protected virtual void OnSortingRangeRows(SortRangeRowsEventArgs sortRangeRowsEventArgs)
		{
			EndEdit(true);
			Range range = sortRangeRowsEventArgs.Range;
			if (range.IsEmpty || sortRangeRowsEventArgs.KeyColumn < 0 || sortRangeRowsEventArgs.KeyColumn >= ColumnsCount)
				return;
			int first = Math.Max(0, range.Start.Row);
			int last = Math.Min(RowsCount - 1, range.End.Row);
			if (last <= first)
				return;
			int key = sortRangeRowsEventArgs.KeyColumn;
			IComparer comparer = sortRangeRowsEventArgs.CellComparer ?? ValueComparer.Instance;
			List<RowInfo> rows = new List<RowInfo>();
			for (int row = first; row <= last; row++)
				rows.Add(_rows[row]);
			Comparison<RowInfo> compare = (a, b) => comparer.Compare(a.Cells[key], b.Cells[key]);
			List<RowInfo> sorted = sortRangeRowsEventArgs.Ascending
				? rows.OrderBy(r => r, Comparer<RowInfo>.Create(compare)).ToList()
				: rows.OrderByDescending(r => r, Comparer<RowInfo>.Create(compare)).ToList();
			_rows.Reorder(first, sorted);
		}

		protected virtual void OnSortedRangeRows(SortRangeRowsEventArgs e)
		{
			SortedRangeRows?.Invoke(this, e);
		}

		private void SortByColumn(int column)
		{
			bool ascending = !(_sortColumn == column && _sortAscending);
			_sortColumn = column;
			_sortAscending = ascending;
			SortRangeRowsEventArgs e = new SortRangeRowsEventArgs(RangeAtArea(CellPositionType.Scrollable), column, ascending, null);
			OnSortingRangeRows(e);
			OnSortedRangeRows(e);
		}

		/// <summary>Orders cells by value: empty first, then numbers, then text.</summary>
		private sealed class ValueComparer : IComparer
		{
			internal static readonly ValueComparer Instance = new ValueComparer();

			public int Compare(object x, object y)
			{
				object a = (x as ICell)?.Value;
				object b = (y as ICell)?.Value;
				if (a == null || b == null)
					return a == null ? (b == null ? 0 : -1) : 1;
				if (a.GetType() == b.GetType() && a is IComparable)
					return ((IComparable)a).CompareTo(b);
				double da, db;
				if (TryNumber(a, out da) && TryNumber(b, out db))
					return da.CompareTo(db);
				return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
			}

			private static bool TryNumber(object value, out double number)
			{
				if (value is IConvertible && !(value is string) && !(value is bool))
				{
					try
					{
						number = Convert.ToDouble(value, CultureInfo.CurrentCulture);
						return true;
					}
					catch (Exception)
					{
					}
				}
				return double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out number);
			}
		}

		#endregion

		#region Geometry

		private int ColumnLeft(int column)
		{
			int x = 0;
			for (int c = 0; c < column; c++)
				x += _columns[c].Width;
			return x;
		}

		private int RowTop(int row)
		{
			int y = 0;
			for (int r = 0; r < row; r++)
				if (_rows[r].Visible)
					y += _rows[r].Height;
			return y;
		}

		private int FixedWidth { get { return ColumnLeft(Math.Min(FixedColumns, ColumnsCount)); } }

		private int FixedHeight { get { return RowTop(Math.Min(FixedRows, RowsCount)); } }

		/// <summary>The cell's rectangle in client coordinates.</summary>
		internal Rectangle CellRectangle(int row, int column)
		{
			int x = ColumnLeft(column) + (column < FixedColumns ? 0 : AutoScrollPosition.X);
			int y = RowTop(row) + (row < FixedRows ? 0 : AutoScrollPosition.Y);
			return new Rectangle(x, y, _columns[column].Width, _rows[row].Visible ? _rows[row].Height : 0);
		}

		private Position HitTest(Point point)
		{
			int fixedWidth = FixedWidth;
			int fixedHeight = FixedHeight;
			int column = -1;
			int x = 0;
			for (int c = 0; c < ColumnsCount && column < 0; c++)
			{
				int left = x + (c < FixedColumns ? 0 : AutoScrollPosition.X);
				if (c >= FixedColumns && point.X < fixedWidth)
					break;
				if (point.X >= left && point.X < left + _columns[c].Width)
					column = c;
				x += _columns[c].Width;
			}
			int row = -1;
			int y = 0;
			for (int r = 0; r < RowsCount && row < 0; r++)
			{
				if (!_rows[r].Visible)
					continue;
				int top = y + (r < FixedRows ? 0 : AutoScrollPosition.Y);
				if (r >= FixedRows && point.Y < fixedHeight)
					break;
				if (point.Y >= top && point.Y < top + _rows[r].Height)
					row = r;
				y += _rows[r].Height;
			}
			return row < 0 || column < 0 ? Position.Empty : new Position(row, column);
		}

		private Size MeasureCell(int row, int column)
		{
			Cell cell = _rows[row].Cells[column] as Cell;
			if (cell == null)
				return new Size(0, DefaultRowHeight);
			Size text = TextRenderer.MeasureText(cell.DisplayText, Font);
			int width = text.Width + 2 * CellPadding;
			int height = text.Height + 2 * CellPadding;
			if (cell is Cells.CheckBox)
				width += 16 + CellPadding;
			if (cell.Image != null)
			{
				width += cell.Image.Width + CellPadding;
				height = Math.Max(height, cell.Image.Height + 2);
			}
			if (cell is ColumnHeader)
				width += 12;
			return new Size(width, height);
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle client = ClientRectangle;
			int fixedWidth = FixedWidth;
			int fixedHeight = FixedHeight;
			// Scrolling cells first, then the fixed rows and columns over them.
			PaintArea(g, Rectangle.FromLTRB(fixedWidth, fixedHeight, client.Right, client.Bottom), FixedRows, RowsCount, FixedColumns, ColumnsCount);
			PaintArea(g, Rectangle.FromLTRB(fixedWidth, 0, client.Right, fixedHeight), 0, FixedRows, FixedColumns, ColumnsCount);
			PaintArea(g, Rectangle.FromLTRB(0, fixedHeight, fixedWidth, client.Bottom), FixedRows, RowsCount, 0, FixedColumns);
			PaintArea(g, Rectangle.FromLTRB(0, 0, fixedWidth, fixedHeight), 0, FixedRows, 0, FixedColumns);
		}

		private void PaintArea(Graphics g, Rectangle clip, int firstRow, int endRow, int firstColumn, int endColumn)
		{
			if (clip.Width <= 0 || clip.Height <= 0)
				return;
			g.SetClip(clip);
			endRow = Math.Min(endRow, RowsCount);
			endColumn = Math.Min(endColumn, ColumnsCount);
			for (int row = firstRow; row < endRow; row++)
			{
				if (!_rows[row].Visible)
					continue;
				for (int col = firstColumn; col < endColumn; col++)
				{
					Rectangle rect = CellRectangle(row, col);
					if (rect.IntersectsWith(clip))
						PaintCell(g, row, col, rect);
				}
			}
			g.ResetClip();
		}

		private void PaintCell(Graphics g, int row, int column, Rectangle rect)
		{
			Cell cell = _rows[row].Cells[column] as Cell;
			bool header = cell is Header;
			Color foreColor = Enabled ? ForeColor : SystemColors.GrayText;
			if (header)
			{
				using (Brush brush = new SolidBrush(SystemColors.Control))
					g.FillRectangle(brush, rect);
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
				foreColor = Enabled ? SystemColors.ControlText : SystemColors.GrayText;
			}
			else
			{
				Cells.Views.Cell view = cell?.View ?? Cells.Views.Cell.Default;
				if (cell != null && view.BackColor.A > 0)
					using (Brush brush = new SolidBrush(view.BackColor))
						g.FillRectangle(brush, rect);
				if (_selection.IsSelectedCell(row, column))
					using (Brush brush = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight)))
						g.FillRectangle(brush, rect);
				using (Pen pen = new Pen(Color.Gainsboro))
				{
					g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
					g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
				}
			}
			if (cell == null)
				return;

			Rectangle content = Rectangle.Inflate(rect, -CellPadding, 0);
			if (cell is Cells.Button)
			{
				ButtonRenderer.DrawButton(g, Rectangle.Inflate(rect, -1, -1), cell.DisplayText, Font, false,
					Enabled ? PushButtonState.Normal : PushButtonState.Disabled);
				return;
			}
			Cells.CheckBox checkBox = cell as Cells.CheckBox;
			if (checkBox != null)
			{
				Rectangle box = new Rectangle(content.Left, content.Top + (content.Height - 13) / 2, 13, 13);
				ControlPaint.DrawCheckBox(g, box, (checkBox.Checked ? ButtonState.Checked : ButtonState.Normal)
					| (Enabled ? ButtonState.Flat : ButtonState.Inactive));
				content = Rectangle.FromLTRB(box.Right + CellPadding, content.Top, content.Right, content.Bottom);
			}
			Cells.Views.Cell cellView = cell.View ?? Cells.Views.Cell.Default;
			if (cell.Image != null)
			{
				Image image = cell.Image;
				int x = Align(cellView.ImageAlignment, content.Left, content.Width, image.Width);
				g.DrawImage(image, x, content.Top + (content.Height - image.Height) / 2, image.Width, image.Height);
				if (cellView.ImageAlignment == ContentAlignment.MiddleLeft)
					content = Rectangle.FromLTRB(x + image.Width + CellPadding, content.Top, content.Right, content.Bottom);
			}
			string text = cell.DisplayText;
			if (text.Length > 0)
			{
				TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
				if (header)
					flags |= TextFormatFlags.HorizontalCenter;
				else if (cellView.TextAlignment == ContentAlignment.MiddleRight)
					flags |= TextFormatFlags.Right;
				else if (cellView.TextAlignment == ContentAlignment.MiddleCenter)
					flags |= TextFormatFlags.HorizontalCenter;
				TextRenderer.DrawText(g, text, Font, content, foreColor, flags);
			}
			if (cell is ColumnHeader && column == _sortColumn)
			{
				int x = rect.Right - 10;
				int y = rect.Top + rect.Height / 2;
				Point[] arrow = _sortAscending
					? new[] { new Point(x - 3, y + 2), new Point(x + 3, y + 2), new Point(x, y - 2) }
					: new[] { new Point(x - 3, y - 2), new Point(x + 3, y - 2), new Point(x, y + 2) };
				using (Brush brush = new SolidBrush(SystemColors.ControlDark))
					g.FillPolygon(brush, arrow);
			}
			Position active = _selection.ActivePosition;
			if (Focused && active.Row == row && active.Column == column && !header)
				ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rect, -1, -1));
		}

		private static int Align(ContentAlignment alignment, int left, int width, int itemWidth)
		{
			switch (alignment)
			{
				case ContentAlignment.MiddleCenter:
					return left + (width - itemWidth) / 2;
				case ContentAlignment.MiddleRight:
					return left + width - itemWidth;
				default:
					return left;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			EndEdit(true);
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			EndEdit(true);
			base.OnMouseWheel(e);
			Invalidate();
		}

		#endregion

		#region Focus and controllers

		private IEnumerable<IController> ControllersOf(Cell cell)
		{
			return cell.Controllers.Concat(_controller.Controllers).ToList();
		}

		internal bool CanReceiveFocus(Position position)
		{
			if (position.Row < 0 || position.Row >= RowsCount || position.Column < 0 || position.Column >= ColumnsCount)
				return false;
			if (!_rows[position.Row].Visible)
				return false;
			Cell cell = _rows[position.Row].Cells[position.Column] as Cell;
			if (cell == null)
				return true;
			CancelEventArgs e = new CancelEventArgs();
			CellContext context = new CellContext(this, position, cell);
			foreach (IController controller in ControllersOf(cell))
				controller.OnFocusEntering(context, e);
			return !e.Cancel;
		}

		/// <summary>Called when a cell got the focus: editors with EditableMode.Focus start at once.</summary>
		internal void OnFocusedCell(Position position)
		{
			Cell cell = _rows[position.Row].Cells[position.Column] as Cell;
			if (cell != null && cell.Editor != null && (cell.Editor.EditableMode & EditableMode.Focus) != 0)
				BeginEdit(position, null);
			EnsureVisible(position);
		}

		private void RaiseValueChanged(Cell cell)
		{
			Position position = new Position(cell.Row.Index, cell.Column.Index);
			CellContext context = new CellContext(this, position, cell);
			foreach (IController controller in ControllersOf(cell))
				controller.OnValueChanged(context, EventArgs.Empty);
		}

		private void RaiseEditEnded(Cell cell)
		{
			if (cell.Row == null || cell.Column == null)
				return;
			Position position = new Position(cell.Row.Index, cell.Column.Index);
			CellContext context = new CellContext(this, position, cell);
			foreach (IController controller in ControllersOf(cell))
				controller.OnEditEnded(context, EventArgs.Empty);
		}

		private void EnsureVisible(Position position)
		{
			if (position.Row < FixedRows && position.Column < FixedColumns)
				return;
			Rectangle rect = CellRectangle(position.Row, position.Column);
			Point scroll = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
			Point before = scroll;
			if (position.Row >= FixedRows)
			{
				if (rect.Top < FixedHeight)
					scroll.Y -= FixedHeight - rect.Top;
				else if (rect.Bottom > ClientSize.Height)
					scroll.Y += rect.Bottom - ClientSize.Height;
			}
			if (position.Column >= FixedColumns)
			{
				if (rect.Left < FixedWidth)
					scroll.X -= FixedWidth - rect.Left;
				else if (rect.Right > ClientSize.Width)
					scroll.X += rect.Right - ClientSize.Width;
			}
			if (scroll != before)
			{
				AutoScrollPosition = scroll;
				Invalidate();
			}
		}

		private void ToggleCheckBox(Cells.CheckBox checkBox)
		{
			if (!Enabled)
				return;
			checkBox.Value = !checkBox.Checked;
			RaiseValueChanged(checkBox);
			RaiseEditEnded(checkBox);
		}

		#endregion

		#region Editing

		/// <summary>Shows the cell's editor over the cell.</summary>
		private void BeginEdit(Position position, char? firstKey)
		{
			Cell cell = _rows[position.Row].Cells[position.Column] as Cell;
			if (cell == null || cell is Header || cell.Editor == null || cell.Editor.EditableMode == EditableMode.None)
				return;
			if (cell == _editCell)
				return;
			EndEdit(true);
			EnsureVisible(position);
			EditorBase editor = cell.Editor;
			System.Windows.Forms.Control control = editor.Control;
			_editCell = cell;
			_editEditor = editor;
			control.Parent = this;
			Rectangle rect = CellRectangle(position.Row, position.Column);
			control.Bounds = control is System.Windows.Forms.ComboBox ? rect : Rectangle.Inflate(rect, -1, -2);
			control.Font = Font;
			editor.BeginEditing(cell.Value, firstKey);
			control.KeyDown += EditControl_KeyDown;
			control.Leave += EditControl_Leave;
			editor.CommitRequested += Editor_CommitRequested;
			control.Visible = true;
			control.BringToFront();
			control.Focus();
		}

		/// <summary>Ends the current edit; with apply the edited value goes into the cell.</summary>
		internal void EndEdit(bool apply)
		{
			Cell cell = _editCell;
			EditorBase editor = _editEditor;
			if (cell == null)
				return;
			_editCell = null;
			_editEditor = null;
			System.Windows.Forms.Control control = editor.Control;
			control.KeyDown -= EditControl_KeyDown;
			control.Leave -= EditControl_Leave;
			editor.CommitRequested -= Editor_CommitRequested;
			bool hadFocus = control.ContainsFocus;
			object value = null;
			bool valid = apply && editor.TryGetEditedValue(out value);
			if (!valid)
				value = cell.Value;
			control.Visible = false;
			if (hadFocus)
				Focus();
			if (!apply)
				return;
			// Text that does not convert to the editor's type leaves the value as it was.
			if (!valid)
				return;
			if (!Equals(value, cell.Value))
			{
				cell.Value = value;
				RaiseValueChanged(cell);
			}
			RaiseEditEnded(cell);
			Invalidate();
		}

		private void EditControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				EndEdit(true);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				EndEdit(false);
			}
			else if (e.KeyCode == Keys.Tab)
			{
				e.Handled = true;
				EndEdit(true);
				MoveFocus(0, e.Shift ? -1 : 1);
			}
		}

		private void EditControl_Leave(object sender, EventArgs e)
		{
			EndEdit(true);
		}

		private void Editor_CommitRequested(object sender, EventArgs e)
		{
			BeginInvokeIfCreated(() => EndEdit(true));
		}

		private void BeginInvokeIfCreated(Action action)
		{
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}

		#endregion

		#region Mouse and keys

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Focused && !ContainsFocus)
				Focus();
			Position position = HitTest(e.Location);
			if (position.IsEmpty)
			{
				EndEdit(true);
				return;
			}
			Cell cell = _rows[position.Row].Cells[position.Column] as Cell;
			if (position.Row < FixedRows)
			{
				EndEdit(true);
				ColumnHeader header = cell as ColumnHeader;
				if (e.Button == MouseButtons.Left && header != null && header.AutomaticSortEnabled)
					SortByColumn(position.Column);
				return;
			}
			if (e.Button != MouseButtons.Left && _selection.IsSelectedCell(position.Row, position.Column))
				return;
			bool multi = _selection.EnableMultiSelection && e.Button == MouseButtons.Left;
			if (multi && (ModifierKeys & Keys.Control) != 0)
			{
				_selection.Toggle(position);
				return;
			}
			if (multi && (ModifierKeys & Keys.Shift) != 0)
			{
				_selection.ExtendTo(position);
				return;
			}
			Position before = _selection.ActivePosition;
			bool wasFocused = before.Row == position.Row && before.Column == position.Column;
			if (!_selection.Focus(position, true) || e.Button != MouseButtons.Left)
				return;
			Cells.CheckBox checkBox = cell as Cells.CheckBox;
			if (checkBox != null)
			{
				ToggleCheckBox(checkBox);
				return;
			}
			// A click on the cell that already had the focus starts a Focus editor again.
			if (cell != null && cell.Editor != null
				&& ((cell.Editor.EditableMode & EditableMode.SingleClick) != 0
					|| (wasFocused && (cell.Editor.EditableMode & EditableMode.Focus) != 0)))
				BeginEdit(position, null);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			Position position = HitTest(e.Location);
			if (position.IsEmpty || position.Row < FixedRows || e.Button != MouseButtons.Left)
				return;
			Cell cell = _rows[position.Row].Cells[position.Column] as Cell;
			if (cell != null && cell.Editor != null && (cell.Editor.EditableMode & EditableMode.DoubleClick) != 0)
				BeginEdit(position, null);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.F2:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || _editCell != null)
				return;
			Position active = _selection.ActivePosition;
			switch (e.KeyCode)
			{
				case Keys.Up: MoveFocus(-1, 0); e.Handled = true; break;
				case Keys.Down: MoveFocus(1, 0); e.Handled = true; break;
				case Keys.Left: MoveFocus(0, -1); e.Handled = true; break;
				case Keys.Right: MoveFocus(0, 1); e.Handled = true; break;
				case Keys.Home:
					_selection.FocusFirstCell(true);
					e.Handled = true;
					break;
				case Keys.F2:
					if (!active.IsEmpty)
					{
						Cell cell = _rows[active.Row].Cells[active.Column] as Cell;
						if (cell != null && cell.Editor != null && (cell.Editor.EditableMode & EditableMode.F2Key) != 0)
							BeginEdit(active, null);
					}
					e.Handled = true;
					break;
				case Keys.Space:
					if (!active.IsEmpty && _rows[active.Row].Cells[active.Column] is Cells.CheckBox)
					{
						ToggleCheckBox((Cells.CheckBox)_rows[active.Row].Cells[active.Column]);
						e.Handled = true;
						e.SuppressKeyPress = true;
					}
					break;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || _editCell != null || char.IsControl(e.KeyChar))
				return;
			Position active = _selection.ActivePosition;
			if (active.IsEmpty)
				return;
			Cell cell = _rows[active.Row].Cells[active.Column] as Cell;
			if (cell != null && cell.Editor != null && (cell.Editor.EditableMode & EditableMode.AnyKey) != 0)
			{
				e.Handled = true;
				BeginEdit(active, e.KeyChar);
			}
		}

		/// <summary>Moves the focus by rows and columns, skipping hidden rows and cells that refuse it.</summary>
		private void MoveFocus(int rowStep, int columnStep)
		{
			Position active = _selection.ActivePosition;
			if (active.IsEmpty)
			{
				_selection.FocusFirstCell(true);
				return;
			}
			int row = active.Row;
			int column = active.Column;
			while (true)
			{
				row += rowStep;
				column += columnStep;
				if (row < FixedRows || row >= RowsCount || column < FixedColumns || column >= ColumnsCount)
					return;
				Position next = new Position(row, column);
				if (CanReceiveFocus(next))
				{
					_selection.Focus(next, true);
					return;
				}
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}

// A small stand-in for SourceGrid.Selection, written from the project's calls: the focused cell
// and the selected rows, columns and cells of a grid, with the focus events. Selections follow
// their rows, so they stay right when rows are inserted, removed, swapped or sorted.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SourceGrid.Cells;

namespace SourceGrid.Selection
{
	/// <summary>The focus and the selection of a grid.</summary>
	public abstract class SelectionBase
	{
		private readonly HashSet<RowInfo> _rows = new HashSet<RowInfo>();
		private readonly HashSet<ColumnInfo> _columns = new HashSet<ColumnInfo>();
		private readonly HashSet<KeyValuePair<RowInfo, ColumnInfo>> _cells = new HashSet<KeyValuePair<RowInfo, ColumnInfo>>();
		private RowInfo _activeRow;
		private ColumnInfo _activeColumn;

		protected SelectionBase(Grid grid)
		{
			Grid = grid;
			EnableMultiSelection = true;
		}

		public Grid Grid { get; }

		/// <summary>Whether Ctrl and Shift clicks add to the selection.</summary>
		public bool EnableMultiSelection { get; set; }

		/// <summary>The focused cell; row and column are -1 when no cell has the focus.</summary>
		public Position ActivePosition
		{
			get
			{
				int row = _activeRow == null ? -1 : _activeRow.Index;
				int column = _activeColumn == null ? -1 : _activeColumn.Index;
				return row < 0 || column < 0 ? Position.Empty : new Position(row, column);
			}
		}

		/// <summary>Raised before focus leaves a row; Cancel keeps it there.</summary>
		public event EventHandler<RowCancelEventArgs> FocusRowLeaving;

		/// <summary>Raised after focus entered another row.</summary>
		public event EventHandler<RowEventArgs> FocusRowEntered;

		/// <summary>Raised when a cell loses the focus, before ActivePosition moves on.</summary>
		public event EventHandler<ChangeActivePositionEventArgs> CellLostFocus;

		/// <summary>
		/// Moves the focus to a cell (and selects it as the selection mode says). Returns false when
		/// the cell refuses the focus or a FocusRowLeaving handler cancels.
		/// </summary>
		public bool Focus(Position position, bool resetSelection)
		{
			Position old = ActivePosition;
			bool toEmpty = position.IsEmpty || position.Row >= Grid.RowsCount || position.Column >= Grid.ColumnsCount;
			if (toEmpty)
				position = Position.Empty;
			else if (!Grid.CanReceiveFocus(position))
				return false;

			if (old.Row == position.Row && old.Column == position.Column)
			{
				if (resetSelection)
					Clear();
				if (!toEmpty)
					AddFocusCell(position);
				Grid.Invalidate();
				return true;
			}

			Grid.EndEdit(true);
			if (!old.IsEmpty && old.Row != position.Row)
			{
				RowCancelEventArgs leaving = new RowCancelEventArgs(old.Row);
				FocusRowLeaving?.Invoke(this, leaving);
				if (leaving.Cancel)
					return false;
			}
			if (!old.IsEmpty)
				CellLostFocus?.Invoke(this, new ChangeActivePositionEventArgs(old, position));

			// The handlers above may have added or removed rows, so the target is looked up again.
			if (toEmpty || position.Row >= Grid.RowsCount || position.Column >= Grid.ColumnsCount)
			{
				_activeRow = null;
				_activeColumn = null;
				if (resetSelection)
					Clear();
				Grid.Invalidate();
				return toEmpty;
			}

			_activeRow = Grid.Rows[position.Row];
			_activeColumn = Grid.Columns[position.Column];
			if (resetSelection)
				Clear();
			AddFocusCell(position);
			if (old.Row != position.Row)
				FocusRowEntered?.Invoke(this, new RowEventArgs(position.Row));
			Grid.Invalidate();
			Grid.OnFocusedCell(ActivePosition);
			return true;
		}

		/// <summary>Focuses the first cell below the fixed rows that accepts the focus.</summary>
		public bool FocusFirstCell(bool resetSelection)
		{
			for (int row = Grid.FixedRows; row < Grid.RowsCount; row++)
			{
				if (!Grid.Rows[row].Visible)
					continue;
				for (int col = Grid.FixedColumns; col < Grid.ColumnsCount; col++)
					if (Grid.CanReceiveFocus(new Position(row, col)))
						return Focus(new Position(row, col), resetSelection);
			}
			Focus(Position.Empty, resetSelection);
			return false;
		}

		/// <summary>Whether the row is selected or holds a selected cell.</summary>
		public bool IsSelectedRow(int row)
		{
			if (row < 0 || row >= Grid.RowsCount)
				return false;
			RowInfo info = Grid.Rows[row];
			return _rows.Contains(info) || _columns.Count > 0 || _cells.Any(c => c.Key == info);
		}

		/// <summary>Clears the selection; without mantainFocus the focus is removed as well.</summary>
		public void ResetSelection(bool mantainFocus)
		{
			if (!mantainFocus)
				Focus(Position.Empty, false);
			Clear();
			Grid.Invalidate();
		}

		/// <summary>Adds the row to the selection, or takes it out.</summary>
		public void SelectRow(int row, bool select)
		{
			if (row < 0 || row >= Grid.RowsCount)
				return;
			RowInfo info = Grid.Rows[row];
			if (select)
			{
				_rows.Add(info);
			}
			else
			{
				_rows.Remove(info);
				_cells.RemoveWhere(c => c.Key == info);
			}
			Grid.Invalidate();
		}

		/// <summary>The selected rows and cells (whole selected columns are only drawn as selected).</summary>
		public RangeRegion GetSelectionRegion()
		{
			List<Range> ranges = new List<Range>();
			int lastColumn = Grid.ColumnsCount - 1;
			foreach (RowInfo row in _rows)
			{
				int index = row.Index;
				if (index >= 0)
					ranges.Add(new Range(index, 0, index, System.Math.Max(0, lastColumn)));
			}
			foreach (KeyValuePair<RowInfo, ColumnInfo> cell in _cells)
			{
				int row = cell.Key.Index;
				int column = cell.Value.Index;
				if (row >= 0 && column >= 0)
					ranges.Add(new Range(row, column, row, column));
			}
			return new RangeRegion(ranges);
		}

		internal bool IsSelectedCell(int row, int column)
		{
			RowInfo rowInfo = Grid.Rows[row];
			ColumnInfo columnInfo = Grid.Columns[column];
			return _rows.Contains(rowInfo) || _columns.Contains(columnInfo)
				|| _cells.Contains(new KeyValuePair<RowInfo, ColumnInfo>(rowInfo, columnInfo));
		}

		/// <summary>Ctrl-click: the cell (or its row or column) goes in or out of the selection.</summary>
		internal void Toggle(Position position)
		{
			RowInfo row = Grid.Rows[position.Row];
			ColumnInfo column = Grid.Columns[position.Column];
			bool selected = IsSelectedCell(position.Row, position.Column);
			switch (Grid.SelectionMode)
			{
				case GridSelectionMode.Row:
					if (selected) { _rows.Remove(row); _cells.RemoveWhere(c => c.Key == row); }
					else _rows.Add(row);
					break;
				case GridSelectionMode.Column:
					if (selected) { _columns.Remove(column); _cells.RemoveWhere(c => c.Value == column); }
					else _columns.Add(column);
					break;
				default:
					KeyValuePair<RowInfo, ColumnInfo> key = new KeyValuePair<RowInfo, ColumnInfo>(row, column);
					if (selected) _cells.Remove(key);
					else _cells.Add(key);
					break;
			}
			Grid.Invalidate();
		}

		/// <summary>Shift-click: selects from the focused cell to this one.</summary>
		internal void ExtendTo(Position position)
		{
			Position from = ActivePosition;
			if (from.IsEmpty)
			{
				Focus(position, true);
				return;
			}
			Range range = new Range(from.Row, from.Column, position.Row, position.Column);
			for (int row = range.Start.Row; row <= range.End.Row; row++)
			{
				if (Grid.SelectionMode == GridSelectionMode.Row)
				{
					_rows.Add(Grid.Rows[row]);
					continue;
				}
				for (int col = range.Start.Column; col <= range.End.Column; col++)
				{
					if (Grid.SelectionMode == GridSelectionMode.Column)
						_columns.Add(Grid.Columns[col]);
					else
						_cells.Add(new KeyValuePair<RowInfo, ColumnInfo>(Grid.Rows[row], Grid.Columns[col]));
				}
			}
			Grid.Invalidate();
		}

		internal void Forget(RowInfo row)
		{
			_rows.Remove(row);
			_cells.RemoveWhere(c => c.Key == row);
			if (_activeRow == row)
			{
				_activeRow = null;
				_activeColumn = null;
			}
		}

		internal void Forget(ColumnInfo column)
		{
			_columns.Remove(column);
			_cells.RemoveWhere(c => c.Value == column);
			if (_activeColumn == column)
			{
				_activeRow = null;
				_activeColumn = null;
			}
		}

		private void Clear()
		{
			_rows.Clear();
			_columns.Clear();
			_cells.Clear();
		}

		private void AddFocusCell(Position position)
		{
			RowInfo row = Grid.Rows[position.Row];
			ColumnInfo column = Grid.Columns[position.Column];
			_cells.Add(new KeyValuePair<RowInfo, ColumnInfo>(row, column));
			if (Grid.SelectionMode == GridSelectionMode.Row)
				_rows.Add(row);
			else if (Grid.SelectionMode == GridSelectionMode.Column)
				_columns.Add(column);
		}
	}

	/// <summary>The selection a grid uses: any rows, columns or cells.</summary>
	public class FreeSelection : SelectionBase
	{
		internal FreeSelection(Grid grid) : base(grid)
		{
		}
	}
}

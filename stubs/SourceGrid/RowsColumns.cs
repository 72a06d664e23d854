// A small stand-in for SourceGrid, written from the project's calls: the grid's rows and columns.
// Each row keeps its own cells, so inserting, removing, swapping and sorting rows moves the cells
// with them.
using System;
using System.Collections;
using System.Collections.Generic;
using SourceGrid.Cells;

namespace SourceGrid
{
	/// <summary>One row of a grid.</summary>
	public class RowInfo
	{
		private bool _visible = true;
		internal readonly List<ICell> Cells = new List<ICell>();

		internal RowInfo(Grid grid)
		{
			Grid = grid;
			Height = grid.DefaultRowHeight;
		}

		internal Grid Grid { get; }

		/// <summary>The row's place in the grid; -1 once removed.</summary>
		public int Index { get { return Grid.Rows.IndexOf(this); } }

		public object Tag { get; set; }

		/// <summary>A hidden row takes no space and cannot get the focus.</summary>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
					return;
				_visible = value;
				Grid.OnLayoutChanged();
			}
		}

		internal int Height { get; set; }
	}

	/// <summary>One column of a grid.</summary>
	public class ColumnInfo
	{
		private int _width;

		internal ColumnInfo(Grid grid)
		{
			Grid = grid;
			_width = 80;
			AutoSizeMode = SourceGrid.AutoSizeMode.Default;
		}

		internal Grid Grid { get; }

		/// <summary>The column's place in the grid; -1 once removed.</summary>
		public int Index { get { return Grid.Columns.IndexOf(this); } }

		public int Width
		{
			get { return _width; }
			set
			{
				_width = System.Math.Max(0, value);
				Grid.OnLayoutChanged();
			}
		}

		public AutoSizeMode AutoSizeMode { get; set; }
	}

	/// <summary>A column of a grid bound to data; the stand-in treats it as a plain column.</summary>
	public class DataGridColumn : ColumnInfo
	{
		public DataGridColumn(Grid grid) : base(grid)
		{
		}
	}

	/// <summary>The rows of a grid.</summary>
	public class RowInfoCollection : IEnumerable<RowInfo>
	{
		private readonly Grid _grid;
		private readonly List<RowInfo> _rows = new List<RowInfo>();

		internal RowInfoCollection(Grid grid)
		{
			_grid = grid;
		}

		public int Count { get { return _rows.Count; } }

		public RowInfo this[int index] { get { return _rows[index]; } }

		internal int IndexOf(RowInfo row)
		{
			return _rows.IndexOf(row);
		}

		/// <summary>Inserts an empty row at index; the rows from index on move down one.</summary>
		public void Insert(int index)
		{
			_grid.EndEdit(true);
			RowInfo row = new RowInfo(_grid);
			for (int col = 0; col < _grid.Columns.Count; col++)
				row.Cells.Add(null);
			_rows.Insert(index, row);
			_grid.OnLayoutChanged();
		}

		/// <summary>Removes the row at index with its cells.</summary>
		public void Remove(int index)
		{
			RowInfo row = _rows[index];
			_grid.OnRowRemoving(row);
			_rows.RemoveAt(index);
			_grid.OnLayoutChanged();
		}

		/// <summary>Adds empty rows at the end, or removes rows from the end, until there are count.</summary>
		public void SetCount(int count)
		{
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count));
			while (_rows.Count > count)
				Remove(_rows.Count - 1);
			while (_rows.Count < count)
				Insert(_rows.Count);
		}

		/// <summary>Exchanges two rows with their cells.</summary>
		public void Swap(int rowIndex1, int rowIndex2)
		{
			_grid.EndEdit(true);
			RowInfo row = _rows[rowIndex1];
			_rows[rowIndex1] = _rows[rowIndex2];
			_rows[rowIndex2] = row;
			_grid.OnLayoutChanged();
		}

		internal void Reorder(int start, IList<RowInfo> rows)
		{
			for (int i = 0; i < rows.Count; i++)
				_rows[start + i] = rows[i];
			_grid.OnLayoutChanged();
		}

		public IEnumerator<RowInfo> GetEnumerator()
		{
			return _rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>The columns of a grid.</summary>
	public class ColumnInfoCollection : IEnumerable<ColumnInfo>
	{
		private readonly Grid _grid;
		private readonly List<ColumnInfo> _columns = new List<ColumnInfo>();

		internal ColumnInfoCollection(Grid grid)
		{
			_grid = grid;
		}

		public int Count { get { return _columns.Count; } }

		public ColumnInfo this[int index] { get { return _columns[index]; } }

		internal int IndexOf(ColumnInfo column)
		{
			return _columns.IndexOf(column);
		}

		internal void SetCount(int count)
		{
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count));
			_grid.EndEdit(true);
			while (_columns.Count > count)
			{
				int last = _columns.Count - 1;
				_grid.OnColumnRemoving(_columns[last]);
				foreach (RowInfo row in _grid.Rows)
					row.Cells.RemoveAt(last);
				_columns.RemoveAt(last);
			}
			while (_columns.Count < count)
			{
				_columns.Add(new ColumnInfo(_grid));
				foreach (RowInfo row in _grid.Rows)
					row.Cells.Add(null);
			}
			_grid.OnLayoutChanged();
		}

		/// <summary>
		/// Widens the columns so together they fill the grid's width. The spare width goes to the
		/// columns that allow stretching, or to all columns when none does.
		/// </summary>
		public void StretchToFit()
		{
			_grid.StretchColumns();
		}

		public IEnumerator<ColumnInfo> GetEnumerator()
		{
			return _columns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

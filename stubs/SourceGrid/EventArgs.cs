// A small stand-in for SourceGrid, written from the project's calls: the arguments of the grid's
// events.
using System;
using System.Collections;
using SourceGrid.Cells;

namespace SourceGrid
{
	/// <summary>A cell with its grid and position; the sender of controller events.</summary>
	public struct CellContext
	{
		public CellContext(Grid grid, Position position, ICell cell)
		{
			Grid = grid;
			Position = position;
			Cell = cell;
		}

		public Grid Grid { get; }
		public Position Position { get; }
		public ICell Cell { get; }
	}

	/// <summary>A row that focus enters.</summary>
	public class RowEventArgs : EventArgs
	{
		public RowEventArgs(int row)
		{
			Row = row;
		}

		public int Row { get; }
	}

	/// <summary>A row that focus is leaving; Cancel keeps the focus there.</summary>
	public class RowCancelEventArgs : RowEventArgs
	{
		public RowCancelEventArgs(int row) : base(row)
		{
		}

		public bool Cancel { get; set; }
	}

	/// <summary>The cell that had the focus and the one that gets it.</summary>
	public class ChangeActivePositionEventArgs : EventArgs
	{
		public ChangeActivePositionEventArgs(Position oldFocusPosition, Position newFocusPosition)
		{
			OldFocusPosition = oldFocusPosition;
			NewFocusPosition = newFocusPosition;
		}

		public Position OldFocusPosition { get; }
		public Position NewFocusPosition { get; }
	}

	/// <summary>A sort of the rows of a range by the cells of one column.</summary>
	public class SortRangeRowsEventArgs : EventArgs
	{
		/// <param name="cellComparer">Compares two ICell of the key column; null compares their values.</param>
		public SortRangeRowsEventArgs(Range range, int keyColumn, bool ascending, IComparer cellComparer)
		{
			Range = range;
			KeyColumn = keyColumn;
			Ascending = ascending;
			CellComparer = cellComparer;
		}

		public Range Range { get; }
		public int KeyColumn { get; }
		public bool Ascending { get; }
		public IComparer CellComparer { get; }
	}
}

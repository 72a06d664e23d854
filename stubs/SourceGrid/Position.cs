// A small stand-in for SourceGrid, written from the project's calls: cell positions, ranges of
// cells and the region a selection covers.
using System.Collections.Generic;
using System.Linq;

namespace SourceGrid
{
	/// <summary>A row and column index.</summary>
	public struct Position
	{
		internal static readonly Position Empty = new Position(-1, -1);

		public Position(int row, int column)
		{
			Row = row;
			Column = column;
		}

		public int Row { get; }
		public int Column { get; }

		internal bool IsEmpty { get { return Row < 0 || Column < 0; } }

		public override string ToString()
		{
			return Row + ";" + Column;
		}
	}

	/// <summary>The cells from a start row and column to an end row and column, both included.</summary>
	public struct Range
	{
		public Range(int startRow, int startCol, int endRow, int endCol)
		{
			Start = new Position(System.Math.Min(startRow, endRow), System.Math.Min(startCol, endCol));
			End = new Position(System.Math.Max(startRow, endRow), System.Math.Max(startCol, endCol));
		}

		public Position Start { get; }
		public Position End { get; }

		internal bool IsEmpty { get { return Start.Row < 0 || Start.Column < 0; } }

		internal static Range EmptyRange { get { return new Range(-1, -1, -1, -1); } }
	}

	/// <summary>The selected rows and cells of a grid.</summary>
	public class RangeRegion
	{
		private readonly List<Range> _ranges;

		internal RangeRegion(IEnumerable<Range> ranges)
		{
			_ranges = ranges.Where(r => !r.IsEmpty).ToList();
		}

		/// <summary>The index of every row that holds a selected cell, in ascending order.</summary>
		public int[] GetRowsIndex()
		{
			SortedSet<int> rows = new SortedSet<int>();
			foreach (Range range in _ranges)
				for (int row = range.Start.Row; row <= range.End.Row; row++)
					rows.Add(row);
			return rows.ToArray();
		}
	}
}

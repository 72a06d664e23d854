// A small stand-in for SourceGrid, written from the project's calls: the grid's option enums.
using System;

namespace SourceGrid
{
	/// <summary>What starts editing a cell; the flags combine.</summary>
	[Flags]
	public enum EditableMode
	{
		None = 0,
		/// <summary>Editing starts as soon as the cell gets the focus.</summary>
		Focus = 1,
		SingleClick = 2,
		DoubleClick = 4,
		F2Key = 8,
		/// <summary>Typing a character starts editing with that character.</summary>
		AnyKey = 16,
		Default = DoubleClick | F2Key | AnyKey,
	}

	/// <summary>How a column's width follows its cells and the grid's width.</summary>
	[Flags]
	public enum AutoSizeMode
	{
		None = 0,
		/// <summary>AutoSizeCells fits the column to its widest cell.</summary>
		EnableAutoSize = 1,
		/// <summary>The column takes a share of the spare width when columns are stretched.</summary>
		EnableStretch = 2,
		Default = EnableAutoSize | EnableStretch,
	}

	/// <summary>What a click selects.</summary>
	public enum GridSelectionMode
	{
		Cell,
		Row,
		Column,
	}

	/// <summary>Kept for the designer code; the stand-in stores every row the same way.</summary>
	public enum CellOptimizeMode
	{
		ForRows,
	}

	/// <summary>An area of the grid.</summary>
	public enum CellPositionType
	{
		/// <summary>The cells below the fixed rows and right of the fixed columns.</summary>
		Scrollable,
	}
}

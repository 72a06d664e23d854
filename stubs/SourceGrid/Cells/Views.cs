// A small stand-in for SourceGrid.Cells.Views, written from the project's calls: how a cell is
// drawn (background colour and where its text and image sit).
using System.Drawing;
using ContentAlignment = DevAge.Drawing.ContentAlignment;

namespace SourceGrid.Cells.Views
{
	/// <summary>The look of a cell; one view may be shared by many cells.</summary>
	public class Cell
	{
		internal static readonly Cell Default = new Cell();

		public Cell()
		{
			BackColor = SystemColors.Window;
			TextAlignment = ContentAlignment.MiddleLeft;
			ImageAlignment = ContentAlignment.MiddleLeft;
		}

		/// <summary>The background; Transparent lets the grid's own background show.</summary>
		public Color BackColor { get; set; }

		public ContentAlignment TextAlignment { get; set; }

		public ContentAlignment ImageAlignment { get; set; }
	}
}

namespace FenleLio.Framework
{
	/// <summary>
	/// The ExportType enumeration is used to specify the export format of exporting commands.
	/// </summary>
	public enum ExportType
	{
		/// <summary>
		/// Export string representation of results to the clipboard.  
		/// </summary>
		Clipboard = 0,
		/// <summary>
		/// Export to a file in comma separated table (.csv) format.  
		/// </summary>
		Csv = 1,
		/// <summary>
		/// Export to a file in Tecplot format.  
		/// </summary>
		Tecplot = 2,
		/// <summary>
    /// Export to a file in tab separated table (.txt) format.  
		/// </summary>
		Tab = 3,

		/// <summary>
		/// The names the history export uses for the same choices; ToExcel writes the tab
		/// separated text to a file.
		/// </summary>
		ToClipBoard = Clipboard,

		ToCSV = Csv,

		ToTecplot = Tecplot,

		ToExcel = Tab
	}
}

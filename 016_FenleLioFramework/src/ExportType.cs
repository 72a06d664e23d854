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
		Tab = 3
	}
}

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Source of blade definition - MITGeo (File of points along each blade).
	/// </summary>
	public enum PropulsorBladeSourceType
	{
		/// <summary>
		/// Unknown=0 is the default value.
		/// </summary>
		Unknown = 0,
		MITGeo
	}
}

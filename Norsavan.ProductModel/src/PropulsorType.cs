namespace Norsavan.ProductModel
{
	/// <summary>
	/// Propulsor type: Propeller, Waterjet, SternDrive or SurfaceDrive.
	/// </summary>
	public enum PropulsorType
	{
		/// <summary>
		/// Unknown=0 is the default value.
		/// </summary>
		Unknown = 0,
		Propeller,
		Waterjet,
		SternDrive,
		SurfaceDrive
	}
}

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Planes of symmetry about which an the vessel may be symmetric.
	/// </summary>
	[System.Flags()]
	public enum PlaneOfSymmetry
	{
		/// <summary>
		/// 1|2|4 = 7, which is All.
		/// </summary>
		None = 0,
		XYPlane = 1,
		XZPlane = 2,
		YZPlane = 4,
		All = 7 //XYPlane | XZPlane | YZPlane
	}
}

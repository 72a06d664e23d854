namespace Norsavan.ProductModel
{
	/// <summary>
	/// Mooring line construction type.
	/// </summary>
	public enum MooringLineConstructionType
	{
		/// <summary>
		/// Braided, plaited or twisted construction of the line.
		/// </summary>
		Braided,
		Plaited,
		Twisted,
	};
}

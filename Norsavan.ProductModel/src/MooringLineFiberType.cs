namespace Norsavan.ProductModel
{
	/// <summary>
	/// Mooring line fiber type: natural, polyester, nylon, kevlar, wire.
	/// </summary>
	public enum MooringLineFiberType
	{
		/// <summary>
		/// Fiber used in the line.
		/// </summary>
		Natural,
		Polyester,
		Nylon,
		Kevlar,
		Wire,
	};
}

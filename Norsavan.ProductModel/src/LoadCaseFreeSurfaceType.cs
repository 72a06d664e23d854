namespace Norsavan.ProductModel
{
	/// <summary>
	/// Indicates whether the forward or reverse free surface condition or 
	/// both should be applied
	/// </summary>
	public enum LoadCaseFreeSurfaceType
	{
		/// <summary>
		/// Choose the free-surface condition to apply: none, actual, virtual, or both.
		/// </summary>
		None,
		Actual,
		Virtual,
		ActualAndVirtual
	}
}

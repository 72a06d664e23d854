namespace Norsavan.ProductModel
{
	/// <summary>
	/// Interpolation type for panel methods.
	/// </summary>
	public enum InterpolationType
	{
		/// <summary>
		/// Explicit values; they may be persisted.
		/// </summary>
		Linear = 0,
		Spline = 1,
		Cubic = 2
	}
}

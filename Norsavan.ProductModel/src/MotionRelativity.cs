namespace Norsavan.ProductModel
{
	/// <summary>
	/// Absolute or RelativeToSurface motion.
	/// </summary>
	public enum MotionRelativity
	{
		/// <summary>
		/// RelativeToSurface measures motion relative to the wave surface.
		/// </summary>
		Absolute,
		RelativeToSurface
	};
}

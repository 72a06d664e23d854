namespace FenleLio.Utilities
{
	/// <summary>
	/// How a <see cref="ColorMap"/> spreads its colours over the value range.
	/// </summary>
	public enum ColorMapType
	{
		/// <summary>
		/// Fully saturated hues from cold blue at the minimum to hot red at the maximum.
		/// </summary>
		HueSaturationTemperature
	}
}

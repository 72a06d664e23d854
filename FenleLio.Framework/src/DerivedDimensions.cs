namespace FenleLio.Framework
{
	/// <summary>
	/// Further names for <see cref="DerivedDimension"/> members, as their callers spell them; a
	/// member converts to the DerivedDimension of the same value.
	/// </summary>
	public enum DerivedDimensions
	{
		ezMassDensity = DerivedDimension.MassDensity,
	}
}

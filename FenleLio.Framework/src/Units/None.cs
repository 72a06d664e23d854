namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of no dimension (pure numbers); its name, nameof(None), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class None
	{
	}
}

namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of length; its name, nameof(Length), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class Length
	{
	}
}

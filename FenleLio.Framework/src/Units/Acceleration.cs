namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of acceleration; its name, nameof(Acceleration), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class Acceleration
	{
	}
}

namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of time; its name, nameof(Time), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class Time
	{
	}
}

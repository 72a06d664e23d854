namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of circular frequency; its name, nameof(CircularFrequency), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class CircularFrequency
	{
	}
}

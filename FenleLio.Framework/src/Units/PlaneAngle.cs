namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of plane angle; its name, nameof(PlaneAngle), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class PlaneAngle
	{
	}
}

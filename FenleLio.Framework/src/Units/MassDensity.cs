namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of mass density; its name, nameof(MassDensity), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class MassDensity
	{
	}
}

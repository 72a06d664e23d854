namespace FenleLio.Framework.Units
{
	/// <summary>
	/// The quantity of kinematic viscosity; its name, nameof(KinematicViscosity), is the name of its unit dimension in the
	/// <see cref="UnitScaleManager"/>.
	/// </summary>
	public static class KinematicViscosity
	{
	}
}

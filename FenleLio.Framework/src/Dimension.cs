namespace FenleLio.Framework
{
	/// <summary>
	/// Names of unit dimensions, for a <see cref="UnitAttribute"/> given by name.
	/// </summary>
	public static class Dimension
	{
		/// <summary>
		/// Plane angle, the dimension named by <see cref="DerivedDimension.Angle"/>.
		/// </summary>
		public const string Angle = nameof (DerivedDimension.Angle);
	}
}

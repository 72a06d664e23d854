namespace Norsavan.ProductModel
{
	/// <summary>
	/// Which convention to apply when selecting a phase relative - leading or lagging.
	/// </summary>
	/// <remarks>
	/// Wave may go from (+) a medium to a rare medium or from (-) a medium to a rare medium 
	/// depending on what sign convention was applied.  After the wave strikes a boundary, the
	/// phase convention enumerates how this affects the phase angle.
	/// </remarks>
	public enum PhaseConventionType
	{
		/// <summary>
		/// Tempest and LAMP phase sign conventions.
		/// </summary>
		Tempest,
		LAMP
	}
}

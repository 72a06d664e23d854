namespace Norsavan.ProductModel
{
	/// <summary>
	/// Weighted Delta Gs were chosen to make these tasks roughly equivalent.
	/// </summary>
	public enum MotionInducedInterruptionType
	{
		/// <summary>
		/// MeanAcrossAllTasks averages the five tasks above it.
		/// </summary>
		StandingFacingForeAft,
		WeaponLoading,
		StandingFacingAftArmsAloft,
		WalkingAthwartShips,
	    StandingFacingAthwartShips,
		MeanAcrossAllTasks,
	}
}

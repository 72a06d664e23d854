namespace Norsavan.ProductModel
{
	/// <summary>
	/// The type of criterion to determine which rms responses to use.  Ship Motions, Ship Loads, Local Motions, or Exceedance Events.
	/// </summary>
	public enum SeakeepingCriterionType
	{
		/// <summary>
		/// Choose which rms responses the criterion uses.
		/// </summary>
		ShipMotions,
		ShipLoads,
		LocalMotions,
		ExceedanceEvents,
		Custom
	}
}

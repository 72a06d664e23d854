namespace Norsavan.ProductModel
{
	/// <summary>
	/// The quantity to which the response in the variance spectra below.
	/// </summary>
	public enum LoadResponseType
	{
		/// <summary>
		/// The order fixes the numeric values, so add new entries only at the end.
		/// </summary>
		VerticalShearForce,
		VerticalBendingMoment,
		LateralShearForce,
		LateralBendingMoment,
		TorsionalMoment
	}
}

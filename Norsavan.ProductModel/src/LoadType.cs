namespace  Norsavan.ProductModel
 {
	/// <summary>
	/// Force or Moment
	/// </summary>
	public enum LoadType
	{
		/// <summary>
		/// Force=0, Moment=1.
		/// </summary>
		Force,
		Moment
	}
}

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Propeller Rotation Direction.
	/// </summary>
	public enum PropulsorRotation
	{
		/// <summary>
		/// The value gives the sign: +1 for right-handed, -1 for left-handed.
		/// </summary>
		RightHanded = 1,
		LeftHanded = -1
	}
}

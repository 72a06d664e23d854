namespace Norsavan.ProductModel
{
	/// <summary>
	/// The force and motion vector components.
	/// </summary>
	public enum MotionType
	{
		/// <summary>
		/// Values 1 to 6 follow the six degrees of freedom; subtract 1 to get a zero-based index.
		/// </summary>
		Unknown = 0,
		Surge = 1,
		Sway = 2,
		Heave = 3,
		Roll = 4,
		Pitch = 5,
		Yaw = 6
	}
}

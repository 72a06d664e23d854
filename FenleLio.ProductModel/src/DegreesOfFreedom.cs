namespace FenleLio.ProductModel
{
	/// <summary>
	/// Indices of the state variables and their rates.
	/// </summary>
	public enum StateRate
	{
		/// <summary>X position.</summary>
		X = 0,
		/// <summary>Y position.</summary>
		Y = 1,
		/// <summary>Z position.</summary>
		Z = 2,
		/// <summary>Roll angle.</summary>
		Phi = 3,
		/// <summary>Pitch angle.</summary>
		Theta = 4,
		/// <summary>Yaw angle.</summary>
		Psi = 5,
		/// <summary>Body x velocity.</summary>
		u = 6,
		/// <summary>Body y velocity.</summary>
		v = 7,
		/// <summary>Body z velocity.</summary>
		w = 8,
		/// <summary>Body roll rate.</summary>
		p = 9,
		/// <summary>Body pitch rate.</summary>
		q = 10,
		/// <summary>Body yaw rate.</summary>
		r = 11,
		/// <summary>Rate of X.</summary>
		XDot = 12,
		/// <summary>Rate of Y.</summary>
		YDot = 13,
		/// <summary>Rate of Z.</summary>
		ZDot = 14,
		/// <summary>Rate of Phi.</summary>
		PhiDot = 15,
		/// <summary>Rate of Theta.</summary>
		ThetaDot = 16,
		/// <summary>Rate of Psi.</summary>
		PsiDot = 17,
		/// <summary>Rate of u.</summary>
		uDot = 18,
		/// <summary>Rate of v.</summary>
		vDot = 19,
		/// <summary>Rate of w.</summary>
		wDot = 20,
		/// <summary>Rate of p.</summary>
		pDot = 21,
		/// <summary>Rate of q.</summary>
		qDot = 22,
		/// <summary>Rate of r.</summary>
		rDot = 23,
		/// <summary>The number of state variables and rates.</summary>
		Count = 24,
	}

	/// <summary>
	/// The degrees of freedom of a body in the world frame.
	/// </summary>
	public enum WorldDegreeOfFreedom
	{
		/// <summary>X position.</summary>
		X = 0,
		/// <summary>Y position.</summary>
		Y = 1,
		/// <summary>Z position.</summary>
		Z = 2,
		/// <summary>Roll angle.</summary>
		Phi = 3,
		/// <summary>Pitch angle.</summary>
		Theta = 4,
		/// <summary>Yaw angle.</summary>
		Psi = 5,
	}
}

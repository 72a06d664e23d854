namespace FenleLio.Framework
{
	/// <summary>
	/// This enumeration has all of the base SI units of dimension.
	/// </summary>
	public enum BaseDimension
	{
		/// <summary>
		/// Dimension of length.
		/// </summary>
		Length = 0,

		/// <summary>
		/// Dimension of mass.
		/// </summary>
		Mass = 1,

		/// <summary>
		/// Dimension of time.
		/// </summary>
		Time = 2,

		/// <summary>
		/// Time, as part 009's callers spell it.
		/// </summary>
		_time = Time,

		/// <summary>
		/// Current.
		/// </summary>
		ElectricCurrent = 3,

		/// <summary>
		/// Temperature.
		/// </summary>
		ThermodynamicTemperature = 4,

		/// <summary>
		/// Amount of substance.
		/// </summary>
		AmountOfSubstance = 5,

		/// <summary>
		/// Luminous Intensity.
		/// </summary>
		LuminousIntensity = 6,

		/// <summary>
		/// Information.
		/// </summary>
		Information = 7,

		/// <summary>
		/// Money.
		/// </summary>
		Currency = 8,

		/// <summary>
		/// Distance, named apart from Length by its callers; no basis power slot.
		/// </summary>
		Distance = 9,

		/// <summary>
		/// No dimension; no basis power slot.
		/// </summary>
		Unitless = 10,

		/// <summary>
		/// Named as the product model's callers spell them.
		/// </summary>
		Cost = 11,

		Money = 12,

		length = 13,

		name = 14,

		none = 15,

		MemorySize = 16,

		/// <summary>
		/// Named as part 003's callers spell them.
		/// </summary>
		LengthDim = 17,

		LengthDimension = 18,

		LinearDisplacement = 19,

		MassMedium = 20,

		Temperature = 21,

		TimeDim = 22,

		// Named as part 019's callers spell them.
		LENGTH = 23,

		M = 24,

		const_0 = 25,

		// Named as part 003's callers spell them.
		None = 26,

		NoDimension = 27
	}
}

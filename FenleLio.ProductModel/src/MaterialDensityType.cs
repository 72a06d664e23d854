namespace FenleLio.ProductModel
{
	/// <summary>
	/// The kind of density used to describe a material.
	/// </summary>
	public enum MaterialDensityType
	{
		/// <summary>Mass per unit volume.</summary>
		Volume = 0,

		/// <summary>Mass per unit area.</summary>
		Area = 1,

		/// <summary>Mass per unit length.</summary>
		Linear = 2,

		/// <summary>The kind of density is not known.</summary>
		Unknown = 3,
	}
}

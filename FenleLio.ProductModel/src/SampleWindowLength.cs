namespace FenleLio.ProductModel
{
	/// <summary>
	/// The number of samples in a sample window.
	/// </summary>
	public enum SampleWindowLength
	{
		/// <summary>16 samples.</summary>
		L16 = 16,

		/// <summary>32 samples.</summary>
		L32 = 32,

		/// <summary>64 samples.</summary>
		L64 = 64,

		/// <summary>128 samples.</summary>
		L128 = 128,

		/// <summary>256 samples.</summary>
		L256 = 256,

		/// <summary>512 samples.</summary>
		L512 = 512,

		/// <summary>1024 samples.</summary>
		L1024 = 1024,

		/// <summary>2048 samples.</summary>
		L2048 = 2048,
	}
}

using System;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// The quantity to which the response in the variance spectra below.
	/// </summary>
	[Obsolete("Not used by anyone", true)]
	public enum ResponseType
	{
        /// <summary>
        /// Marked obsolete as an error, so any use stops the build.
        /// </summary>
        Unknown = 0,
		Displacement,
		Velocity,
		Acceleration
	}
}

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// An estimation of the wind gust velocity .
	/// </summary>
	public interface IWindGust : IPersistable
	{
		/// <summary>
		/// Evaluate the wind gust strength at time given the wind speed at 10 meters and friction velocity uStar.
		/// </summary>
		/// <param name="time">The time.</param>
		/// <param name="z">Altitude (@10m).</param>
		/// <param name="Uz">Speed (@10m).</param>
		/// <param name="uStar">The friction velocity .</param>
		/// <returns></returns>
		double Evaluate(double time, double z, double Uz, double uStar);

		/// <summary>
		/// Identifies first random number modulation.
		/// </summary>
		int PhaseSeed
		{
			// Fixes the random phases, so the same seed reproduces the same gust record.
			get;
			set;
		}
	}
}

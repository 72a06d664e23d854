using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// An error met while a simulation ran; kept in the run's <see cref="ISimulationDisposition"/> and
	/// stored with it.
	/// </summary>
	public interface ISimulationError : IPersistable
	{
	}
}

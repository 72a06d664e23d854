using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A warning raised while a simulation ran; kept in the run's <see cref="ISimulationDisposition"/>
	/// and stored with it.
	/// </summary>
	public interface ISimulationWarning : IPersistable
	{
	}
}

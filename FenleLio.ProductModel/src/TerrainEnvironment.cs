using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A terrain that defines an environment for a virtual prototype.
	/// This environment may or may not be composed from static meshes.
	/// Generic elevation data is supported as well as parameterized
	/// surface functions that generate elevation data, such as would be the
	/// case with wave functions.
	/// </summary>
	public interface ITerrainEnvironment : IEnvironment
	{
		/// <summary>
		/// Get an object describing a fixed time snapshot of the terrain and sea state.
		/// The implementation may behave as if static if getting a runtime snapshot state.
		/// </summary>
		/// <param name="t">The time at which to retrieve the terrain system description.</param>
		/// <returns>An object describing a fixed time snapshot of the terrain and sea state.</returns>
		ITerrainSystem GetStateful(double t);

		/// <summary>
		/// Evaluate the height of the elevation of the terrain / ocean at a given position and time.
		/// </summary>
		/// <param name="x">The x coordinate of the point to evaluate.</param>
		/// <param name="y">The y coordinate of the point to evaluate.</param>
		/// <param name="t">The time at which to retrieve the elevation of the terrain.</param>
		/// <returns>The height of the terrain / ocean at the point specified.</returns>
		double EvaluateTerrainHeight(double x, double y, double t);

		/// <summary>
		/// Gets the maximum elevation over the region being analyzed.
		/// </summary>
		double MaximuimElevation { get ; }
	}

	/// <summary>
	/// Static interface to a terrain surface.
	/// </summary>
	public interface ITerrainSystem
	{
		/// <summary>
		/// Get the state / time associated with this instance.
		/// </summary>
		double Time { get ; }

		/// <summary>
		/// Evaluate the height of the elevation of the terrain / ocean at a given position at the state / time imposed when it was acquired.
		/// </summary>
		/// <param name="x">The x coordinate of the point to evaluate.</param>
		/// <param name="y">The y coordinate of the point to evaluate.</param>
		/// <returns>The height of the terrain / ocean at the point specified.</returns>
		double EvaluateTerrainElevation(double x, double y);
	}

	/// <summary>
	/// Stateful interface that allows time to be 'advanced' to allow for dynamic ocean surfaces.
	/// </summary>
	public interface ITerrainSystemExtended : ITerrainSystem, IPersistable
	{
		/// <summary>
		/// Advance the internal state of the ocean state (if any) to time t.
		/// If the system is static it remains at its current state.
		/// </summary>
		/// <param name="t">The time to set the surface to.</param>
		/// <returns>It true if the state of the surface changed, otherwise false.</returns>
		bool SetTime(double t);

		/// <summary>
		/// Get an object describing a fixed time snapshot of the terrain and sea state.
		/// </summary>
		/// <param name="t">The day / hour in which to evaluate the sea state.</param>
		/// <returns>An object describing a fixed time snapshot the seastate.</returns>
		ITerrainSystem GetStateful(double t);
	}
}

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Evaluates free surface orbital velocities for wetting detection.
	/// </summary>
	public interface IWaveOrbitalVelocityEvaluator
	{
		/// <summary>
		/// Orbital velocity of the free surface at point p and time t.
		/// </summary>
		Vector3DVal Evaluate(Point3DVal p, double t);
	}
}

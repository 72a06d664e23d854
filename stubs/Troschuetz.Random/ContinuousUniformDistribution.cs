// A small stand-in for Troschuetz.Random, written from the project's calls: the continuous
// uniform distribution on [alpha, beta).
namespace Troschuetz.Random
{
	/// <summary>
	/// Continuous uniform distribution; the default is the unit interval [0, 1).
	/// </summary>
	public class ContinuousUniformDistribution
	{
		private readonly XorShift128Generator _generator;
		private readonly double _alpha;
		private readonly double _beta;

		/// <summary>Uniform on [0, 1), drawn from a time-seeded generator.</summary>
		public ContinuousUniformDistribution()
		{
			_generator = new XorShift128Generator();
			_alpha = 0.0;
			_beta = 1.0;
		}

		/// <summary>A draw: alpha + (beta - alpha) * u, with u uniform on [0, 1).</summary>
		public double NextDouble()
		{
			return _alpha + (_beta - _alpha) * _generator.NextDouble();
		}
	}
}

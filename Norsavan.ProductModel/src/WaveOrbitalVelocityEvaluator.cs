/*
 * Computes wave orbital velocity at a point and time from a wave system. The option fixed at
 * construction decides whether the computation goes through a frequency filter or uses all
 * components. UpdateWaveSystem can swap the wave system later, while the option and filter stay
 * fixed.
 */
namespace Norsavan.ProductModel
{
	using System;
	using FenleLio.Math;
	using FenleLio.Geometry;

	public class WaveOrbitalVelocityEvaluator : IWaveOrbitalVelocityEvaluator
	{
		#region Private Data Members

		private IWaveSystem _waves;
		private IFunction<double, double> _filter;
		private WaveOrbitalVelocityOption _option;

		#endregion

		#region Constructors

		public WaveOrbitalVelocityEvaluator(IWaveSystem waves,
			WaveOrbitalVelocityOption option, IFunction<double, double> filter = null)
		{
			// A LowPassFilter option with no filter is rejected here, so Evaluate never passes a
			// null filter for that option.
			if (waves == null)
			{
				throw new InvalidOperationException("wave system cannot be null");
			}
			if (option == WaveOrbitalVelocityOption.LowPassFilter && filter == null)
			{
				throw new InvalidOperationException("Option was set to use a orbital velocity filter, however no filter object was given");
			}
			_waves = waves;
			_filter = filter;
			_option = option;
		}

		#endregion

		/// <summary>
		/// After construction the wave evaluator may need to be updated if some other 
		/// object updates the wave system
		/// </summary>
		public void UpdateWaveSystem(IWaveSystem waves)
		{
			if (waves == null)
			{
				throw new InvalidOperationException("wave environment cannot be null");
			}
			_waves = waves;
		}

		#region IWaveOrbitalVelocityEvaluator Members

		public FenleLio.Geometry.Vector3DVal Evaluate(Point3DVal p, double t)
		{
			FluidParticleState state;
			// Only orbital velocity is requested from the wave system. AllComponents passes no
			// filter, and any other option value throws.
			switch (_option)
			{
				case WaveOrbitalVelocityOption.LowPassFilter:
					state = _waves.EvaluateAll(p.X, p.Y, p.Z, t, WaveCalcOutput.OrbVelocity, _filter);
					break;
				case WaveOrbitalVelocityOption.AllComponents:
					state = _waves.EvaluateAll(p.X, p.Y, p.Z, t, WaveCalcOutput.OrbVelocity, null);
					break;
				default:
					throw new NotImplementedException();
			}
			return state.OrbitalVelocity;
		}

		#endregion
	}

}

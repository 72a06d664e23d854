using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{

	/// <summary>
	/// The unified interface that the wave solver compliments.
	/// </summary>
	public interface IWaveSystemExtended : IWaveSystem, IPersistable
    {
        /// <summary>
        /// Returns false when the time cannot be set.
        /// </summary>
        bool SetTime(double t);

		/// <summary>
		/// This method should only be used in applications which expect rapid responses through large changes in wave amplitude.  I.E. Computing a fluid particle trajectory in a simulation with very small time steps.  The wave systems which call Tapenade  generated code are much faster in stateful mode.
		/// </summary>
		IWaveSystem GetStateful(double t);

        /// <summary>
        /// Ramp time at the beginning of simulation.
        /// </summary>
        double RampTime { get; set; }

        /// <summary>
        /// Ramp amplitude.
        /// </summary>
        double RampAmplitude { get; }

        /// <summary>
        /// Identifies first random number modulation.
        /// </summary>
        int PhaseSeed { get; set; }

        /// <summary>
        /// Type of wheeler stretching to use.
        /// </summary>
        WheelerStretchingType WheelerStretch { get; set; }

        /// <summary>
        /// Include Second Order Froude-Krylov pressure
        /// </summary>
        bool IncludeSecondOrderFKPressure { get; set; }

        GravityWaveType WaveType
        {
            get;
        }

        /// <summary>
        /// Create a combined wave system from a collection of input wave systems.
        /// </summary>
        /// <param name="systems"></param>
        /// <returns></returns>
        IWaveSystemExtended CombineWaveSystems(IList<IWaveSystemExtended> systems, out string[] failures);
	}
}

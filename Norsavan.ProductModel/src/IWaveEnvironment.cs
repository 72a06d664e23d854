using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An environment, defined at a moment in time, which influences the behavior of rigid bodies in simulation.
    /// </summary>
    /// <remarks>
    /// Examples of an environment are wave, wind, current.
    /// </remarks>
    public interface IWaveEnvironment : IEnvironment
    {
        /// <summary>
        /// Fixes the wave system at time t, for fast repeated evaluation at one instant.
        /// </summary>
        IWaveSystem GetStateful(double t = 0.0);

        /// <summary>
        /// Gives depth, pressure and orbital kinematics in a single pass instead of calling each
        /// Evaluate method.
        /// </summary>
        void EvaluateAll(double x, double y, double z, double t, out double depth, out double pressure, out Vector3DVal orbitalVelocity, out Vector3DVal orbitalAcceleration);

        /// <summary>
        /// Evaluate the orbital velocity at this location
        /// </summary>
        /// <param name="x">The X coordinate of the query point.</param>
        /// <param name="y">The Y coordinate of the query point.</param>
        /// <param name="z">The Z coordinate of the query point.</param>
        /// <param name="t">The time at which the calculation is being made.</param>
        /// <param name="filter">Optionally provide a velocity filter (pseudo 3-d)</param>
        /// <returns></returns>
        Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z, double t, IFunction<double, double> filter = null);

		/// <summary>
		/// Velocity at the instantaneous surface, not at z=0.
		/// </summary>
		Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y, double t);

        double EvaluatePressure(double x, double y, double z, double t);

        /// <summary>
        /// Surface elevation at (x, y) and time t.
        /// </summary>
        double EvaluateWaveHeight(double x, double y, double t);

        /// <summary>
        /// Depth of the point below the instantaneous free surface at time t.
        /// </summary>
        double GetDepth(double x, double y, double z, double t);

        /// <summary>
        /// Ramp time at the beginning of simulation.
        /// </summary>
        double RampTime { get; set; }

        /// <summary>
        /// Ramp amplitude.
        /// </summary>
        /// <param name="t">Time along ramp.</param>
        /// <returns>Amplitude coefficient of 0.0 to 1.0 at given time.</returns>
        double RampAmplitude(double t);

        // FIELD ATTRIBUTES

        WaveDirectionType DirectionType
        {
            get;
        }

        /// <summary>
        /// Gets the direction in which the seaway is oriented.
        /// </summary>
        /// <value>The beta.</value>
        double Beta
        {
            get;
        }

        /// <summary>
        /// Gets the type of the wave.
        /// </summary>
        /// <value>The type of the wave.</value>
        GravityWaveType WaveType
        {
            get;
        }

        /// <summary>
        /// Gets the wave count.
        /// </summary>
        /// <value>The wave count.</value>
        int WaveCount
        {
            get;
        }

        /// <summary>
        /// Gets the wave components.
        /// </summary>
        /// <value>The wave components.</value>
        IList<IWaveComponent> WaveComponents
        {
            get;
        }

        /// <summary>
        /// Returns the possible frequencies in hertz .
        /// </summary>
        /// <returns></returns>
        IList<double> GetFrequencyContent();

        /// <summary>
        /// Peak or modal frequency .
        /// </summary>
        /// <value>The peak frequency.</value>
        double ModalFrequency
        {
            get;
        }

        /// <summary>
        /// "The sig wave height is the height of the largest 33% of the waves in a seaway."
        /// </summary>
        /// <remarks>two times the square root of the integral of the frequency spectra.  Useful as a real indicator of the seas severity.
        /// In mature seas this corresponds to four times the rms response of a massless wave follower in the sea</remarks>
        /// <value>The sig wave height.</value>
        double SigWaveHeight
        {
            get;
        }

        /// <summary>
        /// 1 st order frequency of encounter for a vessel traveling at a heading and speed through this sea.
        /// </summary>
        /// <param name="speed">The speed.</param>
        /// <param name="psi">The heading.</param>
        /// <returns></returns>
        double ModalEncounterFrequency(double speed, double psi);

        /// <summary>
        /// Same fluid, gravity and depth with no waves, used for calm-water runs.
        /// </summary>
        CalmWaterEnvironment GetEquivalentCalmWater();

		/// <summary>
		/// Water fluid properties.
		/// </summary>
		FluidProperties FluidProperties 
		{
			get;
            set;
		}

		/// <summary>
		/// Speed of gravity (on earth).
		/// </summary>
		Gravity Gravity 
		{	
			get;
            set;
		}

        /// <summary>
        /// Mean water depth.
        /// </summary>
        double MeanWaterDepth
        {
            // Used by finite-depth components; it has no effect in deep water.
            get;
        }

        /// <summary>
        /// Type of wheeler stretching to use.
        /// </summary>
        WheelerStretchingType WheelerStretch
        {
            // Wheeler stretching maps the kinematics from above the mean level onto the actual
            // surface; it matters when evaluating at crests.
            get;
            set;
        }

        /// <summary>
        /// Include Second Order Froude-Krylov pressure
        /// </summary>
        bool IncludeSecondOrderFKPressure
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the particular wave system that defines this environment.
        /// </summary>
        /// <value>The wave system.</value>
        IWaveSystemExtended WaveSystem
        {
            get;
        }
    }
}

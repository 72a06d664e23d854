using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A component is a single small amplitude surface gravity wave.  
	/// </summary>
	/// <remarks><para>
	/// Wave components are combined to form wave systems or seas.
    /// </para></remarks>
	public interface IWaveComponent : IPersistable
	{
		/// <summary>
		/// The linear wave amplitude or half the crest to trough wave height.
		/// </summary>
        double A
        {
            // A=1 gives a crest-to-trough wave height of 2.
            get;
        }

        /// <summary>
        /// The component wave's circular frequency or 2 * Pi /Time.
        /// </summary>
		double Omega
		{
			// Omega = 2*Pi/Period; for example a period of 10 s gives about 0.628 rad/s.
			get;
		}

        /// <summary>
        /// The component wave's period.
        /// </summary>
        double Period
        {
            get;
        }

		/// <summary>
		/// The wave number k.
		/// </summary>
		double K
		{
			// K = 2*Pi/Lambda. In deep water K = Omega*Omega/G, so Omega = 0.628 gives K of about
			// 0.0402 and Lambda of about 156 m.
			get;
		}

		/// <summary>
		/// The wavelength.
		/// </summary>
		double Lambda
		{
			get;
		}

		/// <summary>
		/// The phase Velocity.
		/// </summary>
		double Vphase
		{
			// Vphase = Omega/K; in deep water Vgroup is half of Vphase.
			get;
		}

		/// <summary>
		/// The group Velocity.
		/// </summary>
		double Vgroup
		{
			get;
		}

		/// <summary>
		/// The wave phase offset in radians / Pi applied to the wave function.
		/// </summary>
		double Phase
		{
			// Measured in units of Pi, so 1.0 means a shift of half a cycle.
			get;
		}

		/// <summary>
		/// The directional heading of this wave component, arctangent of X over Y.  This direction is the propagation direction.
		/// </summary>
		double Beta
		{
			get;
		}

		/// <summary>
		/// Precomputed.  Cosine(beta) .
		/// </summary>
		double CosBeta
		{
			get;
		}

		/// <summary>
		/// Precomputed.  Sine(beta).
		/// </summary>
		double SinBeta
		{
			get;
		}

		/// <summary>
		/// Precomputed. double_wave_number * CosBeta.
		/// </summary>
		double KcosBeta
		{
			// Cached so that the wave argument K*(x*cos+y*sin) avoids trigonometry for each point.
			get;
		}

		/// <summary>
		/// Precomputed.  double_wave_number * SinBeta
		/// </summary>
		double KsinBeta
		{
			get;
		}

		/// <summary>
		/// The type of gravity wave.  This could be deep water or finite depth.
		/// </summary>
		GravityWaveType Type
		{
			get;
		}

        /// <summary>
        /// The gravitational constant.
        /// </summary>
		double G
		{
			// Stored on every component so that its dispersion relation does not depend on the
			// environment.
			get;
		}

		/// <summary>
		/// The mean water depth.
		/// </summary>
		double Depth
		{
			// Used only when Type is finite depth.
			get;
		}

		/// <summary>
		/// Copy this wave component with a different phase.
		/// </summary>
		/// <param name="newPhase">The new phase.</param>
		/// <returns>A copy of this wave component with the new phase.</returns>
		IWaveComponent CopyWithPhaseChange(double newPhase);

		/// <summary>
		/// The wave function argument at the location and time.
		/// </summary>
		double EvaluateArg(double x, double y, double t);

		/// <summary>
		/// The wave function argument for the fluid particle.
		/// </summary>
		double EvaluateArg(ref FluidParticleState particle);

		/// <summary>
		/// The time dependent part of the wave function argument.
		/// </summary>
		double EvaluateTimeArg(double t);

		/// <summary>
		/// The space dependent part of the wave function argument.
		/// </summary>
		double EvaluateSpaceArg(double x, double y);
	}
}

using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A linear (Airy) deep water wave given by its circular frequency: k = ω²/g.
    /// </summary>
    public class AiryWaveComponent : WaveComponent
    {
        public AiryWaveComponent()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AiryWaveComponent"/> class.
        /// </summary>
        /// <param name="gravity">The gravity.</param>
        /// <param name="amplitude">The amplitude.</param>
        /// <param name="omega">The circular frequency.</param>
        /// <param name="epsilon">The phase (radians).</param>
        /// <param name="beta">The wave direction (radians).</param>
        public AiryWaveComponent(double gravity, double amplitude, double omega, double epsilon, double beta)
            : base(gravity, amplitude, omega * omega / gravity, epsilon, beta)
        {
            Omega = omega;
            AiryCalcs();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AiryWaveComponent"/> class under standard gravity.
        /// </summary>
        public AiryWaveComponent(double amplitude, double omega, double epsilon, double beta)
            : this(Gravity.StandardG, amplitude, omega, epsilon, beta)
        {
        }

        /// <summary>
        /// The Airy wave of another component's amplitude, frequency, phase, direction and gravity.
        /// </summary>
        public AiryWaveComponent(IWaveComponent otherWave)
            : this(otherWave.G, otherWave.A, otherWave.Omega, otherWave.Phase, otherWave.Beta)
        {
        }

        public override IWaveComponent CopyWithPhaseChange(double newPhase)
        {
            return new AiryWaveComponent(G, A, Omega, newPhase, Beta);
        }

        private void AiryCalcs()
        {
            // Deep water dispersion ω² = g k.
            Depth = double.PositiveInfinity;
            Type = GravityWaveType.Linear;
            K = Omega * Omega / G;
            Period = _TWOPI / Omega;
            Vphase = Omega / K;
            Vgroup = 0.5 * Vphase;
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            AiryCalcs();
        }
    }
}

using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A third-order Stokes deep water wave given by its frequency and first-order amplitude. Its
    /// wave number follows the amplitude dependent dispersion ω² = g k (1 + k²a²).
    /// </summary>
    public class StokesWaveComponent : WaveComponent
    {
        public StokesWaveComponent()
            : base()
        {
            Type = GravityWaveType.ThirdOrder;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StokesWaveComponent"/> class.
        /// </summary>
        /// <param name="gravity">The gravity.</param>
        /// <param name="amplitude">The first-order amplitude.</param>
        /// <param name="omega">The circular frequency.</param>
        /// <param name="epsilon">The phase (radians).</param>
        /// <param name="beta">The wave direction (radians).</param>
        public StokesWaveComponent(double gravity, double amplitude, double omega, double epsilon, double beta)
            : base(gravity, amplitude, omega * omega / gravity, epsilon, beta)
        {
            Omega = omega;
            StokesCalcs();
        }

        /// <summary>
        /// The Stokes wave of another component's amplitude, frequency, phase, direction and gravity.
        /// </summary>
        public StokesWaveComponent(IWaveComponent otherWave)
            : this(otherWave.G, otherWave.A, otherWave.Omega, otherWave.Phase, otherWave.Beta)
        {
        }

        public override IWaveComponent CopyWithPhaseChange(double newPhase)
        {
            return new StokesWaveComponent(G, A, Omega, newPhase, Beta);
        }

        private void StokesCalcs()
        {
            Depth = double.PositiveInfinity;
            Type = GravityWaveType.ThirdOrder;

            // Solve ω² = g k (1 + k²a²) for k by fixed point from the linear value; the wave
            // steepness ka is small, so the iteration contracts quickly.
            double k = Omega * Omega / G;
            for (int i = 0; i < 100; i++)
            {
                double next = Omega * Omega / (G * (1.0 + k * k * A * A));
                if (Math.Abs(next - k) <= 1e-14 * Math.Max(k, 1e-300))
                {
                    k = next;
                    break;
                }
                k = next;
            }

            K = k;
            Period = _TWOPI / Omega;
            Vphase = Omega / K;
            // dω/dk from ω² = g(k + a²k³): 2ω dω = g(1 + 3a²k²) dk.
            Vgroup = G * (1.0 + 3.0 * A * A * K * K) / (2.0 * Omega);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            StokesCalcs();
        }
    }
}

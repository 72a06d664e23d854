using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A Deep Water linear (Airy) wave subclass.
    /// </summary>
    public class DeepWaterWave : WaveComponent
    {
        public DeepWaterWave()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeepWaterWave"/> class.
        /// </summary>
        /// <param name="gravity">The gravity.</param>
        /// <param name="amplitude">The amplitude.</param>
        /// <param name="waveNumber">The wave number.</param>
        /// <param name="epsilon">The epsilon.</param>
        /// <param name="beta">The wave direction parameter.</param>
        public DeepWaterWave(double gravity, double amplitude, double waveNumber, double epsilon, double beta = 0)
            : base(gravity, amplitude, waveNumber, epsilon, beta)
        {
            Depth = double.PositiveInfinity;

            DeepWaterDepthCalcs();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeepWaterWave"/> class.
        /// </summary>
        /// <param name="otherWave">The other wave.</param>
        public DeepWaterWave(IWaveComponent otherWave)
            : base(otherWave)
        {
        }

        public override IWaveComponent CopyWithPhaseChange(double newPhase)
        {
            // The copy keeps this wave's wave number, so it has the same frequency.
            return new DeepWaterWave(G, A, K, newPhase, Beta);
        }

        private void DeepWaterDepthCalcs()
        {
            // Deep water dispersion, omega squared equals k times g. For k = 0.1 and g = 9.81,
            // omega is about 0.99 rad/s and the period about 6.3 s.
            Omega = System.Math.Sqrt(K * G);
            Period = _TWOPI / Omega;
            Vphase = Omega / K;
            // In deep water energy travels at half the phase speed.
            Vgroup = 0.5 * Vphase;
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Depth is reset to infinity because the deep water relation ignores depth, whatever
            // value was restored.
            Depth = double.PositiveInfinity;
            DeepWaterDepthCalcs();
        }
    }
}

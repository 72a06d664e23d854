using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Intermediate water linear wave sub class.
    /// </summary>
    public class IntermediateWaterWave : WaveComponent
    {
        public IntermediateWaterWave()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateWaterWave"/> class.
        /// </summary>
        /// <param name="gravity">The gravity.</param>
        /// <param name="depth">The depth of the fluid.</param>
        /// <param name="amplitude">The amplitude.</param>
        /// <param name="waveNumber">The wave number.</param>
        /// <param name="epsilon">The epsilon.</param>
        public IntermediateWaterWave(double gravity, double depth, double amplitude, double waveNumber, double epsilon, double beta = 0)
            : base(gravity, amplitude, waveNumber, epsilon, beta)
        {
            Depth = depth;

            IntermediateWaterDepthCalcs();
        }

        public override IWaveComponent CopyWithPhaseChange(double newPhase)
        {
            // The copy keeps this wave's wave number, so it has the same frequency.
            return new IntermediateWaterWave(G, Depth, A, K, newPhase, Beta);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateWaterWave"/> class.
        /// </summary>
        /// <param name="otherWave">Another wave.</param>
        public IntermediateWaterWave(IWaveComponent otherWave)
            : base(otherWave)
        {
        }

        private void IntermediateWaterDepthCalcs()
        {
            // General dispersion, omega squared equals g k tanh(k d). It tends to the deep water
            // form as d grows and to the shallow form as d shrinks.
            Omega = System.Math.Sqrt(K * G * System.Math.Tanh(K * Depth));
            Period = _TWOPI / Omega;
            Vphase = Omega / K;
            // The group speed factor goes from 1/2 in deep water to 1 in shallow water. An
            // infinite Depth gives infinity over infinity, which is NaN.
            Vgroup = 0.5 * Vphase * (1 + 2 * K * Depth / System.Math.Sinh(2 * K * Depth));
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            IntermediateWaterDepthCalcs();
        }
    }
}

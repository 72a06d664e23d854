using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Subclass of Wave Component denoting shallow water linear waves.
    /// </summary>
    public class ShallowWaterWave : WaveComponent
    {
        public ShallowWaterWave()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShallowWaterWave"/> class.
        /// </summary>
        /// <param name="depth">Positive value denoting the depth of the water column.</param>
        /// <param name="amplitude">Wave amplitude.</param>
        /// <param name="waveNumber">Wave number.</param>
        /// <param name="epsilon">Phase.</param>
        /// <param name="beta">Wave direction parameter.</param>
        public ShallowWaterWave(double gravity, double depth, double amplitude, double waveNumber, double epsilon, double beta = 0)
            : base(gravity, amplitude, waveNumber, epsilon, beta)
        {
            Depth = depth;

            ShallowWaterDepthCalcs();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShallowWaterWave"/> class.
        /// </summary>
        /// <param name="otherWave">The other wave.</param>
        public ShallowWaterWave(IWaveComponent otherWave)
            : base(otherWave)
        {
        }

        private void ShallowWaterDepthCalcs()
        {
            // Shallow water dispersion, omega equals k times the square root of g times depth, so
            // the waves are non-dispersive. For k = 0.1, g = 9.81 and depth 10, omega is about
            // 0.99 rad/s.
            Omega = System.Math.Sqrt(K * K * G * Depth);
            Period = _TWOPI / Omega;
            Vphase = Omega / K;
            // Non-dispersive, so group and phase speeds are equal.
            Vgroup = Vphase;
        }

        public override IWaveComponent CopyWithPhaseChange(double newPhase)
        {
            // As in the other wave types, the copy keeps this wave's wave number.
            return new ShallowWaterWave(G, Depth, A, K, newPhase, Beta);
        }

        public override void PostDeserialize()
        {
            // The derived values are recomputed from the restored Depth and K, so Depth must be
            // restored before this runs.
            base.PostDeserialize();

            ShallowWaterDepthCalcs();
        }
    }
}

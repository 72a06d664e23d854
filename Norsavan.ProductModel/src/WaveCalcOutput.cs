namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The desired output metric on the wave field evaluator.
    /// </summary>
    public enum WaveCalcOutput
    {
        /// <summary>
        ///     The height or depth of the wave surface.
        /// </summary>
        Elevation,

        /// <summary>
        ///     The wave potential.
        /// </summary>
        Potential,

        /// <summary>
        ///     The wave orbital velocity metric.
        /// </summary>
        OrbVelocity,

        /// <summary>
        ///     The wave orbital acceleration metric.
        /// </summary>
        OrbAcceleration,

        /// <summary>
        ///     The orbital velocity and acceleration for diffraction.
        /// </summary>
        OrbAccelerationForDiffraction
    }
}

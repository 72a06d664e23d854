namespace Norsavan.ProductModel
{
    /// <summary>
    /// How the free surface is handled in the interaction calculation; Linear is the default.
    /// </summary>
    public enum FreeSurfaceApproximation : int
    {
        /// <summary>
        /// A simple linear free surface under the incident wave field for calculating interaction effects.
        /// </summary>
        Linear,
        /// <summary>
        /// An identical algorithm to Linear, but it is applied with the region under the instanteous sea surface elevation.
        /// </summary>
        WaveSlope,
        /// <summary>
        /// A second-order approximation to the free surface under the right hand side of the wetted panels generated from the
        /// Wavecube database.
        /// </summary>
        /// <remarks>THIS IS CURRENTLY NOT IMPLEMENTED</remarks>
        WeakScatterer,
        /// <summary>
        /// A desingularized, fully-nonlinear free surface under the instantaneous free surface extended to a wake that fits to the
        /// far-field wave conditions.
        /// </summary>
        Nonlinear,

        /// <summary>
        /// The name the callers use for Linear.
        /// </summary>
        NA = Linear
    }
}

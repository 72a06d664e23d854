namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The type of wave cut to be used when performing the Wheeler Stretch calculations.
    /// </summary>
    /// <remarks>Transverse vs. Longitudinal has two meanings, relative to having a hydrostatic vs. time domain
    /// approach.  The reference is to the plane of the cut.  For a steady, time-invariant approach, longitudinal
    /// is a cut across the waveform and transverse is a cut down the crest of the wave.  For a time-domain approach,
    /// the opposite is true (since the wave is moving, the cut is simply created by a wave from that orientation.</remarks>
    public enum WaveCutType
    {
        /// <summary>
        /// Transverse is 0, so an unset value reads as Transverse. Its cut plane flips between
        /// steady and time-domain use.
        /// </summary>
        Transverse,
        Longitudinal
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The different sources of diffraction data (typically RAO data) an AWE can accept.
    /// </summary>
    public enum DiffractionSourceType : int
    {
        /// <summary>
        /// Native TempestPc format.
        /// </summary>
        Tempest,
        /// <summary>
        /// WAMIT format.
        /// </summary>
        Wamit,
        /// <summary>
        /// FD-WaveLoad format.
        /// </summary>
        FDwaveload,
        /// <summary>
        /// AQWA format.
        /// </summary>
        AQWA
    }
}

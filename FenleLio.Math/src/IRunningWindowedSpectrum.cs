namespace FenleLio.Math
{
    /// <summary>
    /// A wrapper for windowed spectrum.
    /// </summary>
    public interface IRunningWindowedSpectrum: IRunningSpectrum
    {
        /// <summary>
        /// The amount to pre-pad the window before data.
        /// </summary>
        int PrePad { get; set; }
        /// <summary>
        /// The amount to post-pad the window after data.
        /// </summary>
        int PostPad { get; set; }
        /// <summary>
        /// The windowing function to apply.
        /// </summary>
        WindowingType Window { get; set;}
        /// <summary>
        /// The spectrum type being wrapped.
        /// </summary>
        RunningWindowSpectrumTypes RunningSpectrumType { get; }
    }
}

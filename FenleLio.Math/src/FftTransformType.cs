namespace FenleLio.Math
{
    /// <summary>
    /// Type of FFT transform to perform - forward or backward.
    /// </summary>
    public enum FFTTransformType
    {
        /// <summary>
        /// Forward transform.
        /// </summary>
        Forward,
        /// <summary>
        /// Backword (inverse) transform.
        /// </summary>
        Backward,

        /// <summary>
        /// Names part 003's callers use for Forward and Backward.
        /// </summary>
        ForwardTransform = Forward,
        InverseTransform = Backward
    }
}

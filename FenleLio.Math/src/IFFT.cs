using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Fast Fourier Transform
    /// </summary>
    public interface IFFT
    {
        /// <summary>
        /// Compute the transform based upon fixed-point integer math.
        /// </summary>
        /// <param name="transformType">Is this forward or backwards calculation?</param>
        /// <returns>End results of the calculations.</returns>
        bool Compute(FFTTransformType transformType);
        /// <summary>
        /// The input/output data.
        /// </summary>
        IList<Complex> Data { get;}
    }
}

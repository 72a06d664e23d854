using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Convolve capability
    /// </summary>
    public static class Convolution
    {
        /// <summary>
        /// Gets the minimum length of the convolution discrete data
        /// </summary>
        /// <param name="signal1Count">input x</param>
        /// <param name="signal2Count">filter y</param>
        /// <returns>The minimum length of M of the result z</returns>
        public static int ConvM(int signal1Count, int signal2Count)
        {
            // x[n]=0 for n<0 and n>N-1      //y[n]=0 for n<0 and n>K-1
            // M=N+K-1
            int M = signal1Count + signal2Count - 1;
            // Example: 4 and 3 samples give a full linear convolution of length 6.
            return M;
        }

        /// <summary>
        /// Prepares one signal for convolving by size-padding it with 0s and converting it to the DFT domain with FFT
        /// </summary>
        /// <param name="signal">x[n]</param>
        /// <param name="M">convolution length</param>
        /// <returns>DFT of padded input data</returns>
        public static IList<Complex> ConvPrepDFT(IList<double> signal, int M)
        {
            //Copy the signal so it can be padded with 0s
            List<double> sig1 = new List<double>(signal);

            //Pad the signal with 0s to make it the size of M
            for (int x = sig1.Count - 1; x < M; x++)
            {
                // Starting at Count - 1 appends M - Count + 1 zeros, so the padded list has M + 1
                // entries.
                sig1.Add(0);
            }

            CooleyTukeyFFT f1 = new CooleyTukeyFFT(sig1, true);
            f1.Compute(FFTTransformType.Forward);
            
            return f1.Data;
        }
        
        /// <summary>
        /// Convolves two input signals where both singals have been prepared for using FFT
        /// </summary>
        /// <param name="x1">DFT of x[n]</param>
        /// <param name="x2">DFT of y[n]</param>
        /// <param name="M">convolution length</param>
        /// <returns>DFT coefficient wise multiplication, back transformed of two padded input signals</returns>
        public static IList<double> ConvDFT(IList<Complex> x1, IList<Complex> x2, int M)
        {
            List<Complex> v = new List<Complex>();
            
            //Apply the coefficient wise multiplication here
            for (int x = 0; x < x1.Count; x++)
            {
                // This multiplies a copy so x1 is not changed. x2 must have at least as many
                // entries as x1.
                v.Add(new Complex(x1[x]));
                v[x].AssignMul(x2[x]);
            }

            //Transform the product back to the time domain
            CooleyTukeyFFT f = new CooleyTukeyFFT(v);
            f.Compute(FFTTransformType.Backward);

            List<double> extractedRealInformation = new List<double>();
            // Only the first M samples are kept. Any imaginary part left by rounding is dropped.
            for (int v1 = 0; v1 < M; v1++)
            {
                extractedRealInformation.Add(f.Data[v1].Real);
            }

            return extractedRealInformation;
        }

        /// <summary>
        /// Convolves two input signals
        /// </summary>
        /// <param name="signal1">x[n]</param>
        /// <param name="signal2">y[n]</param>
        /// <returns>z[n]=x[n]*y[n]</returns>
        public static IList<double> ConvolveFast(IList<double> signal1, IList<double> signal2)
        {
            // This equals ConvM(signal1.Count, signal2.Count). Both inputs are padded to this same
            // length so the DFTs line up element by element.
            int M = signal1.Count + signal2.Count - 1;
            IList<Complex> sig1 = ConvPrepDFT(signal1, M);
            IList<Complex> sig2 = ConvPrepDFT(signal2, M);
            return ConvDFT(sig1, sig2, M);
        }
    }
}

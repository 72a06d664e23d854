namespace FenleLio.Math {
  /// <summary>
  /// Calculates envelope of input signal using the Hilbert Tranform.
  /// </summary>
  public static class HilbertTransform {
    /// <summary>
    /// Computes the envelope of supplied framed data.
    /// </summary>
    /// <param name="data">the real data</param>
    /// <returns>A list of magnitudes for the given input.</returns>
    public static System.Collections.Generic.IList<double> ComputeEnvelope(System.Collections.Generic.IList<double> data) {
      System.Collections.Generic.IList<Complex> complexData = new System.Collections.Generic.List<Complex>();
      foreach (double value in data) {
        complexData.Add(new Complex(value, 0.0));
      }
      System.Collections.Generic.IList<Complex> transformData = Compute(complexData);

      System.Collections.Generic.IList<double> envelopeData = new System.Collections.Generic.List<double>();
      foreach (Complex val in transformData) {
        envelopeData.Add(Complex.Abs(val));
      }
      return envelopeData;
    }

    /// <summary>
    /// Computes the Hilbert Transform using the supplied framed data.
    /// </summary>
    /// <param name="data">the data (real)</param>
    /// <returns>An IList of Complex results</returns>
    public static System.Collections.Generic.IList<Complex> Compute(System.Collections.Generic.IList<double> data) {
      System.Collections.Generic.IList<Complex> complexData = new System.Collections.Generic.List<Complex>();
      foreach (double value in data) {
        complexData.Add(new Complex(value , 0.0));
      }      
      return Compute(complexData);
    }

    /// <summary>
    /// Computes the Hilbert Transform using the supplied framed data.
    /// </summary>
    /// <param name="data">the data (complex)</param>
    /// <returns>An IList of Complex results</returns>
    public static System.Collections.Generic.IList<Complex> Compute(System.Collections.Generic.IList<Complex> data) {
      // Compute FFT
      IFFT fft = new MixedRadixFFT(data);
      System.Collections.Generic.IList<Complex> hilbertData = new System.Collections.Generic.List<Complex>();

      // Compute, and apply...
      if (fft.Compute(FFTTransformType.Forward)) {

        System.Collections.Generic.IList<Complex> fd = fft.Data;

        System.Collections.Generic.IList<Complex> modifiedFD = new System.Collections.Generic.List<Complex>();

        int nSamples = fd.Count;
        // Halfway index of the spectrum; it matches an integer index only when the sample count is
        // even.
        double midPoint = nSamples/2.0;

        // Keep DC and the midpoint, double the lower half and zero the rest...
        for (int i = 0; i < nSamples; i++) {
          double scale = 0;
          if (i == 0)
            scale = 1;
          else if (i == midPoint)
            scale = 1;
          else if (i < midPoint)
            scale = 2;
          modifiedFD.Add(fd[i]*scale);
        }

        // IFFT
        IFFT ifft = new MixedRadixFFT(modifiedFD);
        // If either transform fails, an empty list is returned.
        if (ifft.Compute(FFTTransformType.Backward)) {
          hilbertData = ifft.Data;
        }
        // Trim to the input length in case the transform output is longer than the input.
        while (hilbertData.Count > data.Count) {
          hilbertData.RemoveAt(hilbertData.Count - 1);
        }

      }
      return hilbertData;
    }
  }
}

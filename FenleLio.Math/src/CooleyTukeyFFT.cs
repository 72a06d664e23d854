using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    ///	A Class implementing the 
    ///	<a href="http://en.wikipedia.org/wiki/Cooley-Tukey_FFT_algorithm">Cooley-Tukey</a>
    /// algorithm for the <a href="http://en.wikipedia.org/wiki/Discrete_Fourier_transform">Fast Fourier Transform</a>.
    /// </summary>
    public class CooleyTukeyFFT : IFFT, IDominantAmplitude
    {
        /// <summary>
        /// Twiddle tables of length _dataLength, filled by Initialize.
        /// </summary>
        private IList<double> _cosines;
        private IList<double> _sines;
        /// <summary>
        /// Owned copies of the caller's values; Compute overwrites them with the transform in
        /// place.
        /// </summary>
        private List<Complex> _data;
        /// <summary>
        /// The power-of-two length used by the transform, set only by Initialize.
        /// </summary>
        private int _dataLength;
        private double _twoPi;
        /// <summary>
        /// log2 of _dataLength, which is the number of butterfly stages.
        /// </summary>
        private int _power;
        private bool _zeroPad;
        /// <summary>
        /// Flips the sign of the twiddle angle; changing it rebuilds the tables.
        /// </summary>
        private bool _reverseExponentSign;
        /// <summary>
        /// Default contructor...
        /// </summary>
        public CooleyTukeyFFT()
        {
            // 2π is stored once and used for both the twiddle angles and the angular-frequency
            // keys.
            _twoPi = 2.0 * System.Math.PI;
            // This constructor has no data, so Initialize sees an empty list.
            _data = new List<Complex>();

            this.Initialize();
        }
        /// <summary>
        /// Contstructor from the data vector.
        /// </summary>
        /// <param name="data">Complex data</param>
        public CooleyTukeyFFT(IList<Complex> data)
        {
            _twoPi = 2.0 * System.Math.PI;
            _data = new List<Complex>();

            foreach (var item in data)
            {
                // Each element is copied so the transform never changes the caller's objects.
                _data.Add(new Complex(item));
            }

            // Without padding, Initialize cuts the data down to the largest power of two that
            // fits.
            _zeroPad = false;

            this.Initialize();
        }
        /// <summary>
        /// Contstructor from the data vector.
        /// </summary>
        /// <param name="data">Complex data</param>
        /// <param name="zeroPad">If true, zero pad data to next higher power of 2.</param>
        public CooleyTukeyFFT(IList<Complex> data, bool zeroPad)
        {
            _twoPi = 2.0 * System.Math.PI;
            _data = new List<Complex>();

            foreach (var item in data)
            {
                _data.Add(new Complex(item));
            }

            // The flag must be set before Initialize, which reads it to pad or truncate.
            _zeroPad = zeroPad;

            this.Initialize();
        }
        /// <summary>
        /// Contstructor from the data vector.
        /// </summary>
        /// <param name="data">Real data</param>
        /// <param name="zeroPad">If true, zero pad data to next higher power of 2.</param>
        public CooleyTukeyFFT(IList<double> data, bool zeroPad)
        {
            _twoPi = 2.0 * System.Math.PI;
            _data = new List<Complex>();

            foreach (double item in data)
            {
                // Real samples become complex values for the transform.
                _data.Add(new Complex(item));
            }

            _zeroPad = zeroPad;

            this.Initialize();
        }
        /// <summary>
        /// Contstructor from a sequence of complex data.
        /// </summary>
        /// <param name="data">Complex data</param>
        /// <param name="zeroPad">If true, zero pad data to next higher power of 2.</param>
        public CooleyTukeyFFT(ISequence<Complex, double> data, bool zeroPad)
        {
            _twoPi = 2.0 * System.Math.PI;
            _data = new List<Complex>();

            foreach (Complex item in data)
            {
                // Copied for the same reason as in the list constructor.
                _data.Add(new Complex(item));
            }

            _zeroPad = zeroPad;

            this.Initialize();
        }
        /// <summary>
        /// Contstructor from a sequence of real data.
        /// </summary>
        /// <param name="data">Real data</param>
        /// <param name="zeroPad">If true, zero pad data to next higher power of 2.</param>
        public CooleyTukeyFFT(ISequence<double, double> data, bool zeroPad)
        {
            _twoPi = 2.0 * System.Math.PI;
            _data = new List<Complex>();

            foreach (double item in data)
            {
                // Real samples from the sequence become complex values.
                _data.Add(new Complex(item));
            }

            _zeroPad = zeroPad;

            // Initialize's bool result is ignored here, so a too-short input is only noticed when
            // Compute returns false.
            this.Initialize();
        }
        /// <summary>
		/// Intialization procedures:
		///		1. Zero pad or truncate the data to a power of two.
		///		2. Compute the cosine and sine factors.
		/// </summary>
		private bool Initialize()
        {
            // Find the power and the suze of the data that we have.
            _power = (int)System.Math.Ceiling(System.Math.Log(_data.Count, 2));

            // Pads with zeros up to 2^_power. For 5 points, _power = ceil(log2 5) = 3, so 3 zeros
            // are added to make 8.
            if (_zeroPad)
            {
                int sz = (int)System.Math.Pow(2, _power);
                int elementsToPad = sz - _data.Count;
                for (int i = 0; i < elementsToPad; ++i)
                {
                    _data.Add(new Complex(0.0));
                }

                _dataLength = sz;
            }
            else
            {
                // Without padding, _power is lowered when 2^_power is larger than the count. For 5
                // points 8 > 5, so _power becomes 2 and 4 points are kept.
                if (System.Math.Pow(2, _power) > _data.Count)
                {
                    --_power;
                }
                // Fewer than two samples gives _power of 0 or less; the method returns early,
                // leaving _dataLength unset so Compute refuses to run.
                if (_power <= 0)
                {
                    return false;
                }

                int size = (int)System.Math.Pow(2, _power);

                // Samples beyond the power-of-two length are dropped, not averaged.
                _data.RemoveRange(size, _data.Count - size);

                _dataLength = size;
            }

            // One entry per index is built even though the butterflies only read the first half.
            _cosines = new System.Collections.Generic.List<double>(_dataLength);
            _sines = new System.Collections.Generic.List<double>(_dataLength);

            // Angle step 2π/N. For N = 8 the entries are cos and sin of k·π/4.
            double constant = _twoPi / _dataLength;
            // A negated angle negates every sine and leaves the cosines unchanged.
            if (_reverseExponentSign)
            {
                constant *= -1.0;
            }

            for (int i = 0; i < _dataLength; ++i)
            {
                double val = i * constant;

                _cosines.Add(System.Math.Cos(val));
                _sines.Add(System.Math.Sin(val));
            }

            return true;
        }
        public IDictionary<double, Complex> SingleSidedSpectrum(double Fs)
        {
            // Keeps bins 0..N/2. For N = 8 that is 5 bins, the last one being Nyquist.
            IList<Complex> single = _data.GetRange(0, (int)(_dataLength * 0.5 + 1));// one-sided spectrum
            // The N/2+1 points span 0..1 and are then scaled to 0..Nyquist.
            IList<double> w = new List<double>(MathUtil.LinearSpace(0, 1, (int)(_dataLength * 0.5 + 1)));
            double Fn = Fs * 0.5; // nyquist
            for (int i = 0; i < w.Count; ++i)
            {
                w[i] *= Fn;
            }

            IDictionary<double, Complex> freqAmpMap = new Dictionary<double, Complex>();

            for (int i = 0; i < w.Count; ++i)
            {
                // Keys are angular frequencies (2π times Hz). Bins are doubled to fold in the
                // negative frequencies, except DC, which is taken once.
                freqAmpMap.Add(new KeyValuePair<double, Complex>(_twoPi * w[i], new Complex(single[i] * 2.0 * (i == 0 ? 0.5 : 1.0))));
            }

            return freqAmpMap;
        }
        /// <summary>
        /// omega is compared with the angular-frequency keys, so it must be in rad/s, not Hz.
        /// </summary>
        public double EvaluateAmplitude(double omega, double sampleFreq)
        {
            var spectrum = SingleSidedSpectrum(sampleFreq);
            // Dictionary key order is not guaranteed, yet this scan relies on keys ascending.
            var frequencies = new List<double>(spectrum.Keys);

            double amp = 0;
            // Scanning stops before the last key, so an omega at or above Nyquist never matches
            // and amplitude 0 is returned.
            for (int i = 0; i < frequencies.Count - 1; ++i)
            {
                if (frequencies[i] <= omega && omega < frequencies[i + 1])
                {
                    amp = Complex.Abs(spectrum[(frequencies[i])]);
                }
            }

            // Dividing by N turns the doubled bin magnitude into signal amplitude. For a pure
            // cosine of amplitude A on a bin, the bin is A·N/2, doubled to A·N, then divided by N
            // gives A.
            return amp / _dataLength;
        }
        /// <summary>
        /// Computes the Discrete Fourier Transform.
        /// </summary>
        /// <param name="transformType">Forward or backward transform.</param>
        /// <returns>true if calculation could be completed, false otherwise</returns>
        public bool Compute(FFTTransformType transformType)
        {
            // A length of 0 or 1, or an input that Initialize rejected, gives no transform.
            if (_dataLength <= 1)
            {
                return false;
            }

            // The inverse transform is done as conj(FFT(conj(x))), so the forward butterflies are
            // reused.
            if (transformType == FFTTransformType.Backward)
            {
                for (int i = 0; i < _data.Count; ++i)
                {
                    _data[i].Conjugate();
                }
            }

            // Decimation in frequency: each stage halves interval and doubles the number of
            // groups.
            int numBits = _dataLength, interval = _dataLength, gap = 0, numPerGrp = 0, j = 0;

            for (int i = 0; i < _power; i++)
            {
                gap = interval;
                interval /= 2;

                // Twiddle index step for this stage. For N = 8 it is 1, 2 and 4 over the three
                // stages.
                numPerGrp = numBits / gap;

                j = 0;
                for (int outerCount = 0; outerCount < interval; ++outerCount)
                {
                    for (int innerCount = outerCount; innerCount < numBits; innerCount += gap)
                    {
                        int index = innerCount + interval;

                        // The difference is taken before the in-place sum overwrites
                        // _data[innerCount].
                        double dataIndexReal = _data[innerCount].Real - _data[index].Real;
                        _data[innerCount].Real += _data[index].Real;

                        double dataIndexImag = _data[innerCount].Imaginary - _data[index].Imaginary;
                        _data[innerCount].Imaginary += _data[index].Imaginary;

                        // The difference is multiplied by the twiddle cos - i·sin (sign set by
                        // ReverseExponentSign) and stored in the upper half of the pair.
                        _data[index].Real = _cosines[j] * dataIndexReal + _sines[j] * dataIndexImag;
                        _data[index].Imaginary = _cosines[j] * dataIndexImag - _sines[j] * dataIndexReal;
                    }

                    // Groups share a twiddle at the same offset, so j advances once per outer
                    // pass.
                    j += numPerGrp;
                }
            }

            // Now ReverseSort the data
            // BEWARE: list access in this loop!!!
            int i2 = 0;
            // The butterflies leave results in bit-reversed order; this loop puts them in natural
            // order. The last index reverses to itself and is skipped.
            for (int countI = 0; countI < _dataLength - 1; ++countI)
            {
                int k = _dataLength / 2;
                // Swapping only when countI < i2 makes each pair swap exactly once.
                if (countI < i2)
                {
                    // Swap countI and i2
                    double real = _data[i2].Real;
                    _data[i2].Real = _data[countI].Real;
                    _data[countI].Real = real;

                    double imaginary = _data[i2].Imaginary;
                    _data[i2].Imaginary = _data[countI].Imaginary;
                    _data[countI].Imaginary = imaginary;
                }
                // Adds one to i2 in reversed bit order: clear high set bits, then set the next.
                while (k < i2 + 1)
                {
                    i2 -= k;
                    k /= 2;
                }

                i2 += k;
            }

            // Conjugating back and scaling finishes the inverse; the scale is _dataLength as
            // handed to Conjugate(double).
            if (transformType == FFTTransformType.Backward)
            {
                for (int i = 0; i < _dataLength; ++i)
                {
                    _data[i].Conjugate(_dataLength);
                }
            }

            return true;
        }
        /// <summary>
        /// True, if the data should be zero padded. If it is not,
        /// the first power of two elements from the beginning of the data
        /// are used if data.Count is not a power of two.
        /// </summary>
        public bool IsZeroPadded
        {
            // Fixed at construction; the default constructor leaves it false.
            get
            {
                return _zeroPad;
            }
        }
        /// <summary>
        /// Returns a copy of the data.
        /// </summary>
        public IList<Complex> Data
        {
            get
            {
                // Deep copies, so callers cannot change the internal buffer through the result.
                IList<Complex> cplxList = new List<Complex>();

                foreach (Complex f in _data)
                {
                    cplxList.Add(new Complex(f));
                }

                return cplxList;
            }
        }
        /// <summary>
        /// Finds the dominant frequency component of the transformed data
        /// and its amplitude.
        /// </summary>
        /// <param name="fs">The sampling frequency.</param>
        /// <param name="dominantAmplitude">The amplitude of the dominant component.</param>
        /// <param name="dominantFrequency">The frequency of the dominant component.</param>
        public void DominantFrequencyAmplitude(double fs, out double dominantAmplitude, out double dominantFrequency)
        {
            dominantFrequency = 0;
            dominantAmplitude = 0;

            // N/2+1 frequency points from 0 to fs/2 in Hz, not rad/s as in SingleSidedSpectrum.
            var frequencies = new List<double>(MathUtil.LinearSpace(0, fs * 0.5, (int)(_data.Count * 0.5 + 1)));
            var amplitudes = new List<double>();
            // Only bins 0..N/2-1 are examined, so the Nyquist bin is never chosen.
            for (int i = 0; i < (int)(_data.Count * 0.5); ++i)
            {
                // Scales by 2/N to an amplitude; the DC bin is taken once, as in
                // SingleSidedSpectrum.
                amplitudes.Add(Complex.Abs(_data[i]) / _data.Count * (i == 0 ? 1 : 2));
            }

            int index = -1;
            // The index of the largest amplitude picks the matching frequency point.
            dominantAmplitude = MathUtil.Max(amplitudes, out index);
            dominantFrequency = frequencies[index];
        }
        /// <summary>
        /// Finds the dominant frequency component of the transformed data
        /// and its amplitude. The given frequencies are not used.
        /// </summary>
        /// <param name="frequencies">Frequencies; not used.</param>
        /// <param name="fs">The sampling frequency.</param>
        /// <param name="dominantAmplitude">The amplitude of the dominant component.</param>
        /// <param name="dominantFrequency">The frequency of the dominant component.</param>
        public void DominantFrequencyAmplitude(IList<double> frequencies, double fs, out double dominantAmplitude, out double dominantFrequency)
        {
            // The frequencies argument is ignored; the frequencies are always recomputed from fs.
            DominantFrequencyAmplitude(fs, out dominantAmplitude, out dominantFrequency);
        }

        public bool ReverseExponentSign
        {
            get
            {
                return _reverseExponentSign;
            }
            set
            {
                _reverseExponentSign = value;
                // The twiddle tables depend on the sign, so they are rebuilt. Initialize also pads
                // or truncates _data again, which is not idempotent after a transform.
                this.Initialize();
            }
        }
    }
}

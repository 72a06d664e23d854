using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Performs Goertzel discrete fourier transforms.  More efficient than traditional DFT when only a small number of frequencies are evaluated,
    /// less efficient otherwise.
    /// </summary>
    public class GoertzelFFT : IDominantAmplitude
    {
        /// <summary>
        /// The original signal data on which the DFT operates
        /// </summary>
        private List<Complex> _data;
        /// <summary>
        /// Window weights applied to the data in the time domain
        /// </summary>
        private List<double> _window;
        /// <summary>
        /// Window shape in the time domain
        /// </summary>
        private WindowingType _windowType;

        private int _N;
        private double _sin;
        private double _cos;
        private double _coeff;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public GoertzelFFT()
        {
            _data = new List<Complex>();
            _windowType = WindowingType.None;
            // The window length follows the data count. An empty data set gives an empty window.
            InitializeWindow();
        }

        /// <summary>
        /// Constructor specifying data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        public GoertzelFFT(IList<Complex> data)
        {
            _data = new List<Complex>();
            foreach (Complex c in data)
            {
                // Each element is copied so later changes to the caller's values do not reach this
                // instance.
                _data.Add(new Complex(c));
            }
            _windowType = WindowingType.None;
            InitializeWindow();
        }

        /// <summary>
        /// Constructor specifying complex-valued data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        public GoertzelFFT(ISequence<Complex,double> data)
        {
            _data = new List<Complex>();
            foreach (Complex c in data)
            {
                _data.Add(new Complex(c));
            }
            _windowType = WindowingType.None;
            InitializeWindow();
        }

        /// <summary>
        /// Constructor specifying data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        public GoertzelFFT(ISequence<double,double> data)
        {
            _data = new List<Complex>();
            foreach (double c in data)
            {
                _data.Add(new Complex(c));
            }
            _windowType = WindowingType.None;
            InitializeWindow();
        }


        /// <summary>
        /// Constructor specifying data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        /// <param name="type">Window shape in time domain.</param>
        public GoertzelFFT(IList<Complex> data, WindowingType type)
        {
            _data = new List<Complex>();
            foreach (Complex c in data)
            {
                _data.Add(new Complex(c));
            }
            _windowType = type;
            InitializeWindow();
        }

        /// <summary>
        /// Constructor specifying complex-valued data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        /// <param name="type">Window shape in time domain.</param>
        public GoertzelFFT(ISequence<Complex,double> data, WindowingType type)
        {
            _data = new List<Complex>();
            foreach (Complex c in data)
            {
                _data.Add(new Complex(c));
            }
            _windowType = type;
            InitializeWindow();
        }

        /// <summary>
        /// Constructor specifying data over which to apply
        /// </summary>
        /// <param name="data">Data on which FFT algorithm frequency domain operations are performed.  Data is internally copied.</param>
        /// <param name="type">Window shape in time domain.</param>
        public GoertzelFFT(ISequence<double,double> data, WindowingType type)
        {
            _data = new List<Complex>();
            foreach (double c in data)
            {
                _data.Add(new Complex(c));
            }
            _windowType = type;
            InitializeWindow();
        }

        /// <summary>
        /// Initializes the internals of the Goertzel DFT to evaluate at a specified frequency and sampling rate
        /// </summary>
        private void Initialize(double targetFreq, double samplingRate)
        {
            _N = _data.Count;
            // The target is rounded to the nearest whole bin. targetFreq and samplingRate must use
            // the same units. Example: N = 32, target 1.2 and rate 10 give k = 4, so omega = pi/4.
            int k = (int)(.5 + _N * targetFreq/samplingRate);
            double omega = 2*System.Math.PI * k / (double)_N;
            _sin = System.Math.Sin(omega);
            _cos = System.Math.Cos(omega);
            _coeff = 2.0 * _cos;
        }

        /// <summary>
        /// Computes the window weights for the current window type
        /// </summary>
        private void InitializeWindow()
        {
            int N = _data.Count;
            _window = new List<double>();
            switch (_windowType)
            {
                case WindowingType.None:
                    {
                        for (int i = 0; i < N; i++)
                        {
                            _window.Add(1);
                        }
                    }
                    break;
                case WindowingType.Hamming:
                    {
                        for (int i = 0; i < N; i++)
                        {
                            // These are the Hamming weights 0.538 and 0.462. N - 1 is the divisor,
                            // so a one-sample window gives NaN; Compute returns zero before using
                            // it.
                            _window.Add(.538 - .462 * System.Math.Cos(2 * System.Math.PI * i / (double)(N - 1)));
                        }
                    }
                    break;
                case WindowingType.Hann:
                    {
                        for (int i = 0; i < _data.Count; i++)
                        {
                            _window.Add(.5 - .5 * System.Math.Cos(2 * System.Math.PI * i / (double)(N - 1)));
                        }
                    }
                    break;
            }
        }

        public Complex Compute(double targetFreq, double samplingRate)
        {
            Initialize(targetFreq, samplingRate);
            // Zero or one sample returns zero. This check relies on _N having just been refreshed
            // by Initialize.
            if (_N <= 1) {
                return Complex.Zero;
            }

            double q0=0;
            double q1=0;
            double q2=0;

            for (int i =0;i<_N;i++) {
                // This is the Goertzel recurrence on windowed real parts. Imaginary parts of the
                // data are ignored.
                q0 = _coeff * q1 - q2 + _data[i].Real * _window[i];
                q2 = q1;
                q1 = q0;
            }

            // Real and imaginary parts of the DFT bin are built from the last two states.
            return new Complex(q1-q2*_cos,q2*_sin);
        }

        /// <summary>
        /// Gets the input data that FFT operates on
        /// </summary>
        public IList<Complex> Data
        {
            get 
            {
                // This returns a deep copy, so callers cannot modify the internal data.
                IList<Complex> copy = new List<Complex>();
                foreach (Complex c in _data)
                {
                    copy.Add(new Complex(c));
                }
                return copy;
            }
        }

        /// <summary>
        /// Gets or sets the applied windowing before evaluating the discrete Fourier transforms.  Changing the window will cause the window to be recalculated.
        /// </summary>
        public WindowingType WindowType
        {
            get
            {
                return _windowType;
            }
            set
            {
                if (_windowType != value)
                {
                    _windowType = value;
                    // Weights are recomputed only on a real change, because they depend on both
                    // the type and the data count.
                    InitializeWindow();
                }
            }
        }

        /// <summary>
        /// Determines the dominant frequency and amplitude of a signal over a set of specified frequencies
        /// </summary>
        /// <param name="frequencies">Frequencies to evaluate</param>
        /// <param name="fs">frequency in Hz at which the signal was sampld</param>
        /// <param name="a">dominant magnitude in the specified range of frequencies</param>
        /// <param name="f">frequency with maximum magnitude in the specific range of frequencies</param>
        public void DominantFrequencyAmplitude(IList<double> frequencies, double fs, out double a, out double f)
        {
            // These placeholders are always overwritten below.
            f = 1;
            a = 1;

            List<double> evals = new List<double>();
            foreach (double omega in frequencies)
            {
                // The magnitude times 2/N gives a one-sided amplitude. The window weights are not
                // normalized, so Hann and Hamming read lower than None.
                evals.Add(Complex.Abs(Compute(omega, fs)) / (double)_data.Count * 2.0);
            }
            int index = -1;
            a = MathUtil.Max(evals, out index);
            // The frequency returned is the requested one, not the rounded bin that Compute
            // actually evaluated.
            f = frequencies[index];
        }

        /// <summary>
        /// Operation not supported
        /// </summary>
        public void DominantFrequencyAmplitude(double fs, out double dominantAmplitude, out double dominantFrequency)
        {
            throw new InvalidOperationException("Goertzel DFTs require a list of frequencies to evaluate over");
        }
    }
}

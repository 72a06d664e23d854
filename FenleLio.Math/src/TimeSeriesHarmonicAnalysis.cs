using System;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Math
{
    /// <summary>
    /// Class which represents a time series as a summation of cos(omega*t+phi) terms.  Provides a mean value term.
    /// </summary>
    public class TimeSeriesHarmonicAnalysis
    {
        private IList<double> _data;
        private double _delta;
        private double _omega;
        private double _error;
        //cos(omega*t+phi)
        private IDictionary<double, ComplexVal> _coeffs;
        private SampleDataStatistics _stats;

        /// <summary>
        /// Creates a harmonic analysis of a time serie sample data object by evaluating cos(omega*t+phi) terms.  A mean value term is taken into account.
        /// </summary>
        /// <param name="ts">Time series, already uniformly sampled Region to apply the Fourier DFT over</param>
        /// <param name="omega">Harmonic frequency, rad/sec</param>
        /// <param name="targetError">Target normalized RMS percentage error</param>
        public TimeSeriesHarmonicAnalysis(ISequence<double, double> ts, double omega, double targetError = .1)
            : this(ts.ToList(), ts.Delta, omega, targetError) { }

        /// <summary>
        /// Creates a harmonic analysis of a time serie sample data object by evaluating cos(omega*t+phi) terms.  A mean value term is taken into account.
        /// </summary>
        /// <param name="ts">Time series, already uniformly sampled Region to apply the Fourier DFT over</param>
        /// <param name="delta">Uniform time step</param>
        /// <param name="omega">Harmonic frequency, rad/sec</param>
        /// <param name="targetError">Target normalized RMS percentage error</param>
        public TimeSeriesHarmonicAnalysis(IList<double> ts, double delta, double omega, double targetError = .1)
        {
            // The input is copied so later changes to the caller's series do not alter the fit.
            _data = new List<double>(ts);
            _delta = delta;
            _omega = omega;
            double leftoverFraction = FrequencyDomainUtility.FractionWithinIntegerPeriod(_data.Count * delta / (2 * System.Math.PI / _omega));
            _stats = new SampleDataStatistics(_data);
            _coeffs = new Dictionary<double, ComplexVal>();
            // The mean is stored as the frequency-0 term with phase 0, so CreateTimeSeriesData
            // reproduces it as a constant.
            _coeffs.Add(0, ComplexVal.Polar(_stats.Mean, 0));

            double dataRange = _stats.Max - _stats.Min;
            // An error of 1 is kept when the early return below skips fitting.
            _error = 1;

            //If there is essentially no variation in the data set
            //Only produce the mean value since the peridoc part of the
            //data set will add negligible information.
            if (dataRange < 1.0E-9 * System.Math.Abs(_stats.Mean))
            {
                return;
            }

            //Remove the mean value and then do the DFT
            IList<double> zeroMean = new List<double>();
            for (int i = 0; i < _data.Count; i++)
            {
                zeroMean.Add(_data[i] - _stats.Mean);
            }
            // The mean is removed before the DFT so that the constant does not leak into the
            // harmonic coefficient.
            _coeffs.Add(_omega, (ComplexVal)FrequencyDomainUtility.DFT(zeroMean, _delta, _omega));

            //Create the harmonic series using cos(omega*t+phi) terms with the DFT coefficients
            IList<double> series = FrequencyDomainUtility.CreateTimeSeriesData(_coeffs, _delta, _data.Count);

            //Compute the RMS error
            _error = FrequencyDomainUtility.RMSError(_data, series) / dataRange;

            // targetError is a fraction of the data range. The default of 0.1 means an RMS error
            // of 10% of max minus min.
            if (_error < targetError)
            {
                return;
            }

            //Next attempt adds 2nd harmonic
            _coeffs.Add(2 * _omega, (ComplexVal)FrequencyDomainUtility.DFT(zeroMean, _delta, 2 * _omega));
            series = FrequencyDomainUtility.CreateTimeSeriesData(_coeffs, _delta, _data.Count);
            _error = FrequencyDomainUtility.RMSError(_data, series) / dataRange;
        }
        /// <summary>
        /// Gets a copy of the complex coefficients created by this analysis.
        /// </summary>
        public IDictionary<double, ComplexVal> Coefficients
        {
            get
            {
                // This is a new dictionary, but the ComplexVal values are the same instances held
                // here.
                return new Dictionary<double, ComplexVal>(_coeffs);
            }
        }

        /// <summary>
        /// Gets the RMS error of the time series approximation, normalized by the range of the data.
        /// </summary>
        public double NormalizedRMSError
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Gets the number of items
        /// </summary>
        public int Count { get { return _stats.Count; } }
        /// <summary>
        /// Gets the sum
        /// </summary>
        public double Sum { get { return _stats.Sum; } }
        /// <summary>
        /// Gets the min
        /// </summary>
        public double Min { get { return _stats.Min; } }
        /// <summary>
        /// Gets the max
        /// </summary>
        public double Max { get { return _stats.Max; } }
        /// <summary>
        /// Gets the mean value
        /// </summary>
        public double Mean { get { return _stats.Mean; } }
        /// <summary>
        /// Gets the variance
        /// </summary>
        public double Variance { get { return _stats.Variance; } }
    }
}

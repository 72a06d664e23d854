/*
 * Estimates the mean and variance of a set of equally sampled time series, with confidence bounds
 * that allow for correlation between samples. The constructor does all the work in one pass. It
 * builds a count-weighted average autocorrelation and an averaged spectrum from tapered
 * power-of-two FFTs, then picks a correlation time from minima of an envelope of the normalized
 * autocorrelation. It tapers the autocorrelation past that time, blends it with one rebuilt from a
 * smoothed spectrum, and rescales it to the pooled variance. That blended autocorrelation gives
 * the variance of each record's mean and variance, which are pooled with squared record weights
 * into the bounds that the properties expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// All results are fixed at construction except two: VarianceEstimates is recomputed on each
    /// read, and DegreesOfFreedom is computed on its first read.
    /// </summary>
    public class ConfidenceInterval: ISampledDataStats
    {
        /// <summary>
        /// Records built from the caller's series; every later step indexes these rather than the
        /// caller's list.
        /// </summary>
        private List<TimeSeries> _ts;
        private double _probability;

        /// <summary>
        /// Autocorrelation by lag for each record, one list per record, each as long as its record.
        /// </summary>
        private List<List<double>> _autoCorrelation;
        /// <summary>
        /// Each record's share of the total sample count; the weights sum to 1 and drive every
        /// pooled mean and variance.
        /// </summary>
        private List<double> _recordWeight;
        /// <summary>
        /// Each record's share of the total count of spectral bins, used for the averaged spectrum
        /// and the second variance estimate.
        /// </summary>
        private List<double> _spectraWeight;
        /// <summary>
        /// Record-weighted autocorrelation, as long as the longest record; lags beyond a shorter
        /// record get no contribution from it.
        /// </summary>
        private double[] _avgAutoCorrelation;
        /// <summary>
        /// Average autocorrelation kept as is below the correlation time and multiplied by fDecay
        /// after it.
        /// </summary>
        private double[] _cutAutoCorrelation;

        /// <summary>
        /// Tapered data of power-of-two length, as actually fed to each record's FFT.
        /// </summary>
        private List<List<double>> _fftInput;
        private List<IList<Complex>> _recordFFT;
        private List<List<double>> _recordSpectrum;
        /// <summary>
        /// Frequency spacing for each record, 2π/(DeltaTime·N), where N is the power-of-two length
        /// used.
        /// </summary>
        private List<double> _deltaFrequency;
        private double _minDeltaFrequency;
        /// <summary>
        /// Weighted spectra laid on the finest frequency grid; slot k holds frequency (k+1) times
        /// _minDeltaFrequency.
        /// </summary>
        private double[] _avgSpectrum;
        private List<double> _avgSpectrumUncutAC;
        private List<double> _avgSpectrumCutAC;
        /// <summary>
        /// Averaged spectrum after a low-pass step that zeroes its FFT from the first local minimum
        /// of magnitude onward.
        /// </summary>
        private List<double> _avgSpectrumFiltered;
        private double[] _avgAutoCorrelationSpectrum;
        /// <summary>
        /// Final autocorrelation used for every confidence figure: the mean of the tapered and
        /// spectrum-derived versions, scaled so lag 0 equals _varEstimate3.
        /// </summary>
        private double[] _resultantAutoCorrelation;

        /// <summary>
        /// Value fDecay must reach at the correlation time, and the shape parameter of fDecay; both
        /// are set in the constructor before solveDecaySpeed runs.
        /// </summary>
        private double _decay;
        private double _mu;

        /// <summary>
        /// Two-sided standard normal quantile for _probability, for example about 1.96 for 0.95.
        /// </summary>
        private double _ka;

        /// <summary>
        /// Pooled mean, its standard deviation, pooled variance and its standard deviation; the
        /// bound properties combine these with _ka.
        /// </summary>
        private double _mma;
        private double _sigmama;
        private double _mva;
        private double _sigmava;

        /// <summary>
        /// The constructor fills only the third estimate; VarianceEstimates fills the other two.
        /// </summary>
        private double _varEstimate1;
        private double _varEstimate2;
        private double _varEstimate3;
        /// <summary>
        /// Lists for each record, all in input order: means, variances of the means, mean bounds,
        /// variances, variances of the variances and variance bounds.
        /// </summary>
        private List<double> _mmi;
        private List<double> _vmi;
        private List<double> _mUpi;
        private List<double> _mLowi;
        private List<double> _mvi;
        private List<double> _mvUpi;
        private List<double> _mvLowi;
        private List<double> _vvi;
        private double _vva;

        /// <summary>
        /// Zero means not yet computed; DegreesOfFreedom fills it on first read.
        /// </summary>
        private int _degreesOfFreedom;
        private double _vma;


        /// <summary>
        /// Each stage below reads fields filled by earlier stages, so the order of the steps must
        /// be kept.
        /// </summary>
        public ConfidenceInterval(IList<TimeSeries> ts, double probability)
        {
            _probability = probability;
            // Probabilities of exactly 0 and 1 are accepted; only values outside the closed range
            // throw.
            if (0.0 > _probability || 1.0 < _probability)
            {
                throw new ArgumentOutOfRangeException("Confidence probability cannot be less than 0 or greater than 1.");
            }

            _ts = new List<TimeSeries>();
            _autoCorrelation = new List<List<double>>();
            int totalCount = 0;
            int longestTS = 0;
            for (int i = 0; i < ts.Count; i++)
            {
                _ts.Add(new TimeSeries(ts[i]));
                // The check uses MathUtil.IsZero, so a record whose variance is within that
                // tolerance of zero is also rejected.
                if (MathUtil.IsZero(_ts[i].Variance))
                {
                    throw new ArgumentException("One of the provided Time Series is a constant value (i.e. variance = 0.0)");
                }
                // Every record is compared with the first, because later steps use
                // _ts[0].DeltaTime as the single sampling step for all lags and frequencies.
                if (MathUtil.IsNotZero(_ts[i].DeltaTime - _ts[0].DeltaTime))
                {
                    throw new NotImplementedException("The ability to handle time series with different sampling rates has not yet been implemented.");
                }

                _autoCorrelation.Add(BelenkyAutoCorrelation(_ts[i]));

                totalCount += _ts[i].Count;
                if (longestTS < _ts[i].Count)
                {
                    longestTS = _ts[i].Count;
                }
            }


            _recordWeight = new List<double>();
            for (int i = 0; i < _ts.Count; i++)
            {
                // Example: records of 300 and 100 samples get weights 0.75 and 0.25.
                _recordWeight.Add((double)_ts[i].Count / (double)totalCount);
            }

            _avgAutoCorrelation = new double[longestTS];
            for (int i = 0; i < _ts.Count; i++)
            {
                for (int j = 0; j < _autoCorrelation[i].Count; j++)
                {
                    // Shorter records add only to their own range of lags, so long lags are
                    // carried by the longer records alone.
                    _avgAutoCorrelation[j] += _autoCorrelation[i][j] * _recordWeight[i];
                }
            }

            double[] normalizedACF = new double[_avgAutoCorrelation.Length];
            for (int i = 0; i < _avgAutoCorrelation.Length; i++)
            {
                // Divides every lag by lag 0, so the envelope search below works on a scale where
                // lag 0 is 1.
                normalizedACF[i] = _avgAutoCorrelation[i] / _avgAutoCorrelation[0];
            }

            totalCount = 0;
            longestTS = 0;
            _recordFFT = new List<IList<Complex>>();
            _deltaFrequency = new List<double>();
            _fftInput = new List<List<double>>();
            for (int i = 0; i < _ts.Count; i++)
            {
                double overlapFrac = 0.01;

                // Largest power of two not above the record length; 1000 samples give 512, and
                // samples past that point are left out of the spectral path.
                int log2N = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(_ts[i].Count, 2)));
                double[] processedData = new double[log2N];

                for (int j = 0; j < log2N; j++)
                {
                    // Raised-cosine taper: the weight rises from 0 to 1 over the first 1% of
                    // samples, falls back over the last 1%, and the middle is unchanged.
                    if (j < overlapFrac * (log2N - 1))
                    {
                        processedData[j] = _ts[i][j] * (0.5 - 0.5 * System.Math.Cos(System.Math.PI * j / overlapFrac / (log2N - 1)));
                    }
                    else if (j > (1.0 - overlapFrac) * (log2N - 1))
                    {
                        // The phase runs from -π up to 0 across the last 1%, so the weight falls
                        // from 1 to 0 at the final sample.
                        processedData[j] = _ts[i][j] * (0.5 - 0.5 * System.Math.Cos(((System.Math.PI / overlapFrac) / (log2N - 1)) * (j - (1.0 - overlapFrac) * (log2N - 1)) - System.Math.PI));
                    }
                    else
                    {
                        processedData[j] = _ts[i][j];
                    }
                }
                _fftInput.Add(new List<double>(processedData));
                // Type 1 divides the forward transform by N and keeps bins 0 through N/2.
                _recordFFT.Add(runFFT(1, processedData));
                // Angular spacing in radians per time unit; a longer power-of-two record gives a
                // finer spacing.
                _deltaFrequency.Add((2.0 * System.Math.PI) / _ts[i].DeltaTime / log2N);
            }

            _recordSpectrum = new List<List<double>>();
            for (int i = 0; i < _ts.Count; i++)
            {
                List<double> tempSpec = new List<double>();
                // Skips bin 0, which holds the mean, and doubles each remaining power to fold in
                // negative frequencies; N/2+1 bins give N/2 values, for example 257 bins give 256.
                for (int j = 0; j < _recordFFT[i].Count - 1; j++)
                {
                    tempSpec.Add(2.0 * System.Math.Pow(Complex.Abs(_recordFFT[i][j + 1]), 2));
                }
                _recordSpectrum.Add(tempSpec);
                totalCount += _recordSpectrum[i].Count;
                if (longestTS < _recordSpectrum[i].Count)
                {
                    longestTS = _recordSpectrum[i].Count;
                }
            }


            _spectraWeight = new List<double>();
            for (int m = 0; m < _recordSpectrum.Count; m++)
            {
                _spectraWeight.Add((double)_recordSpectrum[m].Count / (double)totalCount);
            }

            _avgSpectrum = new double[longestTS];
            for (int n = 0; n < _ts.Count; n++)
            {
                // Both lengths are powers of two, so the ratio is an exact integer; a record with
                // half the bins has twice the spacing and lands on every second slot.
                int avgSpecInterval = longestTS / _recordSpectrum[n].Count;
                for (int k = 0; k < _recordSpectrum[n].Count; k++)
                {
                    // Example: with interval 2, bin k=0 goes to slot 1 and k=1 to slot 3, matching
                    // frequencies 2 and 4 times the finest spacing.
                    _avgSpectrum[(k + 1) * avgSpecInterval - 1] += _recordSpectrum[n][k] * _spectraWeight[n];
                }
            }

            // Type 2 transform of the normalized autocorrelation, with reversed exponent sign and
            // 1/sqrt(N) scaling; runIFFT type 2 undoes that scaling.
            List<Complex> FFTedVarianceSpectrum = runFFT(2, normalizedACF);
            List<Complex> complexVarSpectrumFlipped = new List<Complex>();
            for (int i = 0; i < FFTedVarianceSpectrum.Count; i++)
            {
                // Maps a+bi to b−ai, which multiplies every bin by −i.
                complexVarSpectrumFlipped.Add(new Complex(FFTedVarianceSpectrum[i].Imaginary, -1.0 * FFTedVarianceSpectrum[i].Real));
            }

            List<double> reVarSpectrum = new List<double>();
            // The result has the power-of-two length of the truncated normalized autocorrelation,
            // so index i below stays inside normalizedACF.
            List<double> imVarSpectrum = runIFFT(2, complexVarSpectrumFlipped);
            for (int i = 0; i < imVarSpectrum.Count; i++)
            {
                // At each lag, the magnitude of the normalized autocorrelation paired with the
                // transformed sequence; this envelope's minima mark the correlation time.
                reVarSpectrum.Add(System.Math.Sqrt(normalizedACF[i] * normalizedACF[i] + imVarSpectrum[i] * imVarSpectrum[i]));
            }

            SampleDataStatistics stats = new SampleDataStatistics(reVarSpectrum);
            double max = stats.Max;

            List<PersistableTuple<int, double>> localMins = findLocalMin(reVarSpectrum);
            if (localMins.Count < 1)
            {
                throw new ArgumentException("ConfidenceInterval failed to find valid local min in autocorrelation envelope.");
            }

            // Runs backwards so RemoveAt does not shift entries still to be checked; minima above
            // half the envelope peak are dropped.
            for (int i = (localMins.Count - 1); i >= 0; i--)
            {
                if (localMins[i].Item2 > max / 2.0)
                {
                    localMins.RemoveAt(i);
                }
            }

            if (localMins.Count < 1)
            {
                throw new ArgumentException("ConfidenceInterval failed to find valid local min in autocorrelation envelope.");
            }

            // Starts at the earliest surviving minimum, moves to any later lower one, and stops at
            // the first minimum at least 10% above the current best. Example: values 0.30, 0.25,
            // 0.26, 0.40 select 0.25 and stop at 0.40, since 0.40 ≥ 0.275.
            int index = 0;
            double corTime = localMins[index].Item1;
            for (int i = 1; i < localMins.Count; i++)
            {
                if (1.1 * localMins[index].Item2 <= localMins[i].Item2)
                {
                    break;
                }
                else if (localMins[index].Item2 > localMins[i].Item2)
                {
                    index = i;
                    corTime = localMins[i].Item1;
                }
            }

            _decay = 0.001;
            _mu = 1.001;
            // Converts to time units; corTime itself is a lag index.
            double critTime = corTime * _ts[0].DeltaTime;
            // Starting guess is the rate at which a single exponential would reach _decay at
            // critTime, about 6.91/critTime for 0.001.
            double initDecaySpeed = -1 * System.Math.Log(_decay) / critTime;
            double solution = solveDecaySpeed(critTime, initDecaySpeed);


            _cutAutoCorrelation = new double[_avgAutoCorrelation.Length];
            for (int i = 0; i < _avgAutoCorrelation.Length; i++)
            {
                // Lags before the correlation time pass unchanged. After it, fDecay starts at 1
                // and reaches 0.001 one correlation time later; corTime 20 gives a factor of 0.001
                // at lag 40.
                if (i < corTime)
                {
                    _cutAutoCorrelation[i] = _avgAutoCorrelation[i];
                }
                else
                {
                    _cutAutoCorrelation[i] = _avgAutoCorrelation[i] * fDecay((i - corTime) * _ts[0].DeltaTime, solution);
                }
            }

            // Smallest spacing across records, which is the grid _avgSpectrum was built on.
            _minDeltaFrequency = _deltaFrequency[0];
            for (int i = 0; i < _deltaFrequency.Count; i++)
            {
                if (_deltaFrequency[i] < _minDeltaFrequency)
                {
                    _minDeltaFrequency = _deltaFrequency[i];
                }
            }

            _avgSpectrumCutAC = new List<double>();
            _avgSpectrumUncutAC = new List<double>();
            for (int i = 0; i < _avgSpectrum.Length; i++)
            {
                double sum = 0.0;
                double sum2 = 0.0;
                for (int j = 0; j < _avgSpectrum.Length; j++)
                {
                    // Cosine sum over lags at frequency (i+1) times the finest spacing, taken over
                    // as many lags as the spectrum has slots.
                    sum += _avgAutoCorrelation[j] * System.Math.Cos(_minDeltaFrequency * (i + 1) * j * _ts[0].DeltaTime);
                    sum2 += _cutAutoCorrelation[j] * System.Math.Cos(_minDeltaFrequency * (i + 1) * j * _ts[0].DeltaTime);
                }
                _avgSpectrumUncutAC.Add(2.0 * _ts[0].DeltaTime * _minDeltaFrequency / System.Math.PI * sum);
                _avgSpectrumCutAC.Add(2.0 * _ts[0].DeltaTime * _minDeltaFrequency / System.Math.PI * sum2);
            }

            // Runs backwards so entry 0 is subtracted from every other entry before it zeroes
            // itself.
            for (int i = _avgSpectrumUncutAC.Count - 1; i >= 0; i--)
            {
                _avgSpectrumUncutAC[i] -= _avgSpectrumUncutAC[0];
                _avgSpectrumCutAC[i] -= _avgSpectrumCutAC[0];
            }

            _avgAutoCorrelationSpectrum = new double[_avgAutoCorrelation.Length];
            // FFT of the averaged spectrum itself; the first local minimum of its magnitude sets
            // the cutoff.
            List<Complex> results = runFFT(1, _avgSpectrum);
            List<double> absSpectrum = new List<double>();
            for (int i = 0; i < results.Count; i++)
            {
                absSpectrum.Add(Complex.Abs(results[i]));
            }

            int pos = findLocalMin(absSpectrum)[0].Item1;
            Complex[] withZeros = new Complex[results.Count];
            for (int j = 0; j < results.Count; j++)
            {
                // Keeps bins below the cutoff and zeroes the rest, which smooths the spectrum
                // along frequency.
                if (j < pos)
                {
                    withZeros[j] = results[j];
                }
                else
                {
                    withZeros[j] = new Complex(0.0);
                }
            }
            // The back-transform has the same length as _avgSpectrum, so index j again means
            // frequency (j+1) times the finest spacing.
            _avgSpectrumFiltered = runIFFT(1, withZeros);

            for (int i = 0; i < _avgAutoCorrelation.Length; i++)
            {
                _avgAutoCorrelationSpectrum[i] = 0.0;
                for (int j = 0; j < _avgSpectrumFiltered.Count; j++)
                {
                    // Cosine sum of the smoothed spectrum turns it back into an autocorrelation at
                    // lag i.
                    _avgAutoCorrelationSpectrum[i] += _avgSpectrumFiltered[j] * System.Math.Cos(i * _ts[0].DeltaTime * _minDeltaFrequency * (j + 1));
                }
            }

            _varEstimate3 = 0.0;
            for (int i = 0; i < _ts.Count; i++)
            {
                // Pooled variance as the record-weighted mean of each record's variance.
                _varEstimate3 += _recordWeight[i] * _ts[i].Variance;
            }

            _resultantAutoCorrelation = new double[_avgAutoCorrelation.Length];
            for (int i = 0; i < _avgAutoCorrelation.Length; i++)
            {
                _resultantAutoCorrelation[i] = 0.5 * (_cutAutoCorrelation[i] + _avgAutoCorrelationSpectrum[i]);
            }
            // Runs backwards because entry 0 is the divisor and must stay unscaled until the last
            // step. Example: entry 0 of 2 and _varEstimate3 of 4 double every entry, and entry 0
            // becomes 4 last.
            for (int i = _avgAutoCorrelation.Length - 1; i >= 0; i--)
            {
                _resultantAutoCorrelation[i] = _varEstimate3 * _resultantAutoCorrelation[i] / _resultantAutoCorrelation[0];
            }



            // Two-sided quantile: probability 0.95 asks for a CDF of 0.975, giving about 1.96.
            _ka = qnorm(1.0 - 0.5 * (1.0 - _probability), 0, 1.0, MathUtil.EffZero);
            _mmi = new List<double>();
            for (int i = 0; i < _ts.Count; i++)
            {
                _mmi.Add(_ts[i].Mean);
            }
            _vmi = new List<double>();
            _mUpi = new List<double>();
            _mLowi = new List<double>();
            for (int i = 0; i < _ts.Count; i++)
            {
                double sum = 0.0;
                // Sums over lags −(N−1) to N−1 with triangular weight 1−|j|/N. This needs
                // _resultantAutoCorrelation to be at least as long as the record, which holds
                // because its length is that of the longest record.
                for (int j = -_ts[i].Count + 1; j < _ts[i].Count; j++)
                {
                    sum += (1.0 - (double)System.Math.Abs(j) / (double)_ts[i].Count) * _resultantAutoCorrelation[System.Math.Abs(j)];
                }
                // Dividing by N gives the variance of the sample mean under correlation; if only
                // lag 0 were nonzero this would be variance/N.
                _vmi.Add(sum / _ts[i].Count);
                _mUpi.Add(_mmi[i] + _ka * System.Math.Sqrt(_vmi[i]));
                _mLowi.Add(_mmi[i] - _ka * System.Math.Sqrt(_vmi[i]));
            }

            _mma = 0.0;
            _vma = 0.0;
            for (int i = 0; i < _ts.Count; i++)
            {
                _mma += _mmi[i] * _recordWeight[i];
                // Squared weights give the variance of a weighted sum of means, with the records
                // treated as independent.
                _vma += _vmi[i] * _recordWeight[i] * _recordWeight[i];
            }
            _sigmama = System.Math.Sqrt(_vma);


            _mvi = new List<double>();
            for (int i = 0; i < _ts.Count; i++)
            {
                _mvi.Add(_ts[i].Variance);
            }
            _vvi = new List<double>();
            _mvUpi = new List<double>();
            _mvLowi = new List<double>();
            for (int i = 0; i < _ts.Count; i++)
            {
                double sum = 0.0;
                for (int j = -_ts[i].Count + 1; j < _ts[i].Count; j++)
                {
                    sum += (1.0 - (double)System.Math.Abs(j) / (double)_ts[i].Count) * System.Math.Pow(_resultantAutoCorrelation[System.Math.Abs(j)], 2);
                }
                // With only lag 0 nonzero this would be 2·variance²/N.
                _vvi.Add(2.0 * sum / (double)_ts[i].Count);
                _mvUpi.Add(_mvi[i] + _ka * System.Math.Sqrt(_vvi[i]));
                _mvLowi.Add(_mvi[i] - _ka * System.Math.Sqrt(_vvi[i]));
            }

            _mva = 0.0;
            _vva = 0.0;
            for (int i = 0; i < _ts.Count; i++)
            {
                // Accumulates each record's second moment; subtracting the squared pooled mean
                // below then includes the spread between record means. Example: equal weights,
                // means 0 and 2, variances 1 and 1 give 3 − 1 = 2.
                _mva += (_mvi[i] + _mmi[i] * _mmi[i]) * _recordWeight[i];
                _vva += _vvi[i] * _recordWeight[i] * _recordWeight[i];
            }
            _mva -= _mma * _mma;
            _sigmava = System.Math.Sqrt(_vva);
        }

        /// <summary>
        /// Autocorrelation about the record's own mean for every lag 0 to N−1, each divided by its
        /// pair count N−i, so the last lag rests on a single pair. Cost grows with N squared.
        /// </summary>
        private List<double> BelenkyAutoCorrelation(TimeSeries ts)
        {
            List<double> autoCor = new List<double>();

            double sampleMean = ts.Mean;
            for (int i = 0; i < ts.Count; i++)
            {
                double sum = 0.0;
                for (int j = 0; j < ts.Count - i; j++)
                {
                    sum += (ts[j] - sampleMean) * (ts[i + j] - sampleMean);
                }
                autoCor.Add(sum / (ts.Count - i));
            }
            
            return autoCor;
        }

        /// <summary>
        /// Sum of two exponentials with rates s(−μ±√(μ²−1)). The coefficients make it 1 with zero
        /// slope at time 0, and with _mu at 1.001 both rates are negative, so it decays smoothly.
        /// </summary>
        private double fDecay(double time, double decaySpeed)
        {
            double ar = (-_mu - System.Math.Sqrt(_mu * _mu - 1)) / (-2 * System.Math.Sqrt(_mu * _mu - 1));
            double br = (-_mu + System.Math.Sqrt(_mu * _mu - 1)) / (2 * System.Math.Sqrt(_mu * _mu - 1));
            return ar * System.Math.Exp(decaySpeed * (-_mu + System.Math.Sqrt(_mu * _mu - 1)) * time) + br * System.Math.Exp(decaySpeed * (-_mu - System.Math.Sqrt(_mu * _mu - 1)) * time);
        }

        /// <summary>
        /// Step search on the decay speed: raises it while fDecay at decayTime is above _decay,
        /// lowers it while below, and halves the step each time the sign crosses. Throws after
        /// about 100 steps that fail to meet MathUtil.EffZero.
        /// </summary>
        private double solveDecaySpeed(double decayTime, double initialDecaySpeed)
        {
            double currentDecaySpeed = initialDecaySpeed;
            double drivingParam = currentDecaySpeed;
            double target = fDecay(decayTime, currentDecaySpeed) - _decay;
            int iterations = 1;

            while (System.Math.Abs(target) > MathUtil.EffZero)
            {
                if (target > 0)
                {
                    currentDecaySpeed += drivingParam;
                    target = fDecay(decayTime, currentDecaySpeed) - _decay;
                    if (target < 0)
                    {
                        drivingParam /= 2;
                    }
                }
                else
                {
                    currentDecaySpeed -= drivingParam;
                    target = fDecay(decayTime, currentDecaySpeed) - _decay;
                    if (target > 0)
                    {
                        drivingParam /= 2;
                    }
                }

                if (iterations++ > 100)
                {
                    throw new OperationCanceledException("exceeded 100 iterations without achieving desired tolerance on solution.");
                }
            }

            return currentDecaySpeed;
        }

        /// <summary>
        /// Same step search on the normal CDF, starting at mu with step max(1, sigma). Example for
        /// 0.975: 0, 1, then 2 overshoots and the step halves, giving 1.5, 1.75 and so on toward
        /// 1.96.
        /// </summary>
        private double qnorm(double probability, double mu, double sigma, double tolerance)
        {
            NormalDistribution dist = new NormalDistribution(sigma, mu);
            double drivingParam = mu;
            double drivingVariance = System.Math.Max(1, sigma);
            double result = dist.EvaluateCumulative(drivingParam);
            int iterations = 1;

            while (System.Math.Abs(result - probability) > tolerance)
            {
                if (result < probability)
                {
                    drivingParam += drivingVariance;
                    result = dist.EvaluateCumulative(drivingParam);
                    if (result > probability)
                    {
                        drivingVariance /= 2;
                    }
                }
                else
                {
                    drivingParam -= drivingVariance;
                    result = dist.EvaluateCumulative(drivingParam);
                    if (result < probability)
                    {
                        drivingVariance /= 2;
                    }
                }

                if (iterations++ > 100)
                {
                    throw new OperationCanceledException("exceeded 100 iterations without achieving desired tolerance on solution.");
                }
            }

            return drivingParam;
        }

        /// <summary>
        /// Returns (index, value) for each interior point not above either neighbour, in index
        /// order, plus the last point if it is below its predecessor. Index 0 is never reported,
        /// and a flat run reports every tied point. Needs at least two values.
        /// </summary>
        private List<PersistableTuple<int, double>> findLocalMin(IList<double> data)
        {
            List<PersistableTuple<int, double>> result = new List<PersistableTuple<int, double>>();
            for (int i = 1; i < data.Count - 1; i++)
            {
                if (data[i - 1] >= data[i] && data[i + 1] >= data[i])
                {
                    result.Add(new PersistableTuple<int, double>(i, data[i]));
                }
            }
            if (data[data.Count - 1] < data[data.Count - 2])
            {
                result.Add(new PersistableTuple<int, double>(data.Count - 1, data[data.Count - 1]));
            }

            return result;
        }

        /// <summary>
        /// Works on a copy truncated to the largest power-of-two prefix N and returns bins 0 to
        /// N/2. Type 1 divides by N; type 2 reverses the exponent sign and divides by sqrt(N). Any
        /// other type, or a failed Compute, throws.
        /// </summary>
        private List<Complex> runFFT(int type, IList<double> data)
        {
            if (type != 1 && type != 2)
            {
                throw new ArgumentOutOfRangeException("MathCAD fft type indicator must be '1' or '2'");
            }


            CooleyTukeyFFT fft;
            int log2N = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(data.Count, 2)));
            List<double> dataCopy = new List<double>(data);

            if (dataCopy.Count > log2N)
            {
                dataCopy.RemoveRange(log2N, dataCopy.Count - log2N);
            }

            List<Complex> results = new List<Complex>();
            fft = new CooleyTukeyFFT(dataCopy, false);

            if (type == 2)
            {
                fft.ReverseExponentSign = true;
            }

            if (fft.Compute(FFTTransformType.Forward))
            {
                results = new List<Complex>(fft.Data);
                if (results.Count > log2N / 2 + 1)
                {
                    results.RemoveRange(log2N / 2 + 1, results.Count - (log2N / 2 + 1));
                }

                if (type == 1)
                {
                    for (int i = 0; i < results.Count; i++)
                    {

                        results[i] /= (double)log2N;
                    }
                }
                else
                {
                    for (int i = 0; i < results.Count; i++)
                    {

                        results[i] /= System.Math.Sqrt(log2N);
                    }
                }
            }

            else
            {
                throw new InvalidOperationException("FFT operation failed.");
            }

            return results;
        }

        /// <summary>
        /// Takes 2^n+1 bins shaped like runFFT's output and appends bins 2^n−1 down to 1, each
        /// passed through Conjugate, to form a two-sided list of length 2^(n+1). It then
        /// back-transforms and returns the real parts; 257 bins give 512 values.
        /// </summary>
        private List<double> runIFFT(int type, IList<Complex> data)
        {
            if (type != 1 && type != 2)
            {
                throw new ArgumentOutOfRangeException("MathCAD fft type indicator must be '1' or '2'");
            }
            List<Complex> freqSpectrumWithNegatives;
            int log2N = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(data.Count, 2)));

            if (log2N + 1 != data.Count)
            {
                throw new ArgumentException("The supplied data array must contain 2^n + 1 values.");
            }
            List<Complex> inputComplex = new List<Complex>();

            for (int i = 0; i < data.Count; i++)
            {
                inputComplex.Add(new Complex(data[i]));
            }
            for (int i = log2N - 1; i > 0; i--)
            {
                Complex temp = new Complex(inputComplex[i].Real, inputComplex[i].Imaginary);
                temp.Conjugate();
                inputComplex.Add(temp);
            }
            // Doubled to the two-sided length, which is what the rescaling below multiplies by.
            log2N *= 2;
            freqSpectrumWithNegatives = new List<Complex>();
            CooleyTukeyFFT res;
            res = new CooleyTukeyFFT(inputComplex, false);

            if (type == 2)
            {
                res.ReverseExponentSign = true;
            }

            if (res.Compute(FFTTransformType.Backward))
            {
                for (int i = 0; i < res.Data.Count; i++)
                {
                    freqSpectrumWithNegatives.Add(new Complex(res.Data[i]));
                }

                if (type == 1)
                {
                    for (int i = 0; i < freqSpectrumWithNegatives.Count; i++)
                    {
                        freqSpectrumWithNegatives[i] *= (double)log2N;
                    }
                }
                else
                {
                    for (int i = 0; i < freqSpectrumWithNegatives.Count; i++)
                    {
                        freqSpectrumWithNegatives[i] *= System.Math.Sqrt(log2N);
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("FFT operation failed.");
            }

            List<double> realParts = new List<double>();
            for (int i = 0; i < freqSpectrumWithNegatives.Count; i++)
            {
                realParts.Add(freqSpectrumWithNegatives[i].Real);
            }

            return realParts;
        }

       

        /// <summary>
        /// Looks for the count whose chi-squared variance interval best matches the given bounds.
        /// It advances in steps of 100 while DiffFunction is still falling and below npts, then
        /// scans back through the last 100 counts. It returns the count just past where the value
        /// starts rising again, or 1 if it never does.
        /// </summary>
        private int EqDFunction(int npts, double low, double mid, double up, double probability)
        {
            double r, rt;
            int K = 0;
            do
            {
                K += 100;
                rt = DiffFunction(K, low, mid, up, probability);
                r = DiffFunction(K - 1, low, mid, up, probability);
            }
            while (rt < r && (K < npts));

            for (int i = K - 1; i >= K - 101; i--)
            {
                r = DiffFunction(i, low, mid, up, probability);
                if (r < rt)
                {
                    rt = r;
                }
                if (r > rt)
                {
                    return i + 1;
                }
            }

            return 1;
        }

        /// <summary>
        /// Builds the interval mid·(n−1)/χ² from the two tail quantiles at npts degrees of freedom.
        /// Returns the larger mismatch with the supplied bounds, relative to their width; zero
        /// means an exact match.
        /// </summary>
        private double DiffFunction(int npts, double low, double mid, double up, double probability)
        {
            double lowChi = qchisq(0.5 * (1.0 - probability), npts, 0.00000000001);
            double upChi = qchisq(1.0 - 0.5 * (1.0 - probability), npts, 0.00000000001);
            double lowQuotient = mid * (npts - 1) / upChi;
            double upQuotient = mid * (npts - 1) / lowChi;
            return (System.Math.Max(System.Math.Abs(low - lowQuotient), System.Math.Abs(up - upQuotient))) / (up - low);
        }

        /// <summary>
        /// Step search on the chi-squared CDF, starting at the distribution's mean (the degrees of
        /// freedom) with step min(100, dof/2).
        /// </summary>
        private double qchisq(double probability, int degreesOfFreedom, double tolerance)
        {
            ChiSquaredDistribution dist = new ChiSquaredDistribution(degreesOfFreedom);
            double drivingParam = degreesOfFreedom;
            double drivingVariance = System.Math.Min(100, degreesOfFreedom / 2.0);
            double result = dist.EvaluateCumulative(drivingParam);
            int iterations = 1;

            while (System.Math.Abs(result - probability) > tolerance)
            {
                if (result < probability)
                {
                    drivingParam += drivingVariance;
                    result = dist.EvaluateCumulative(drivingParam);
                    if (result > probability)
                    {
                        drivingVariance /= 2;
                    }
                }
                else
                {
                    drivingParam -= drivingVariance;
                    result = dist.EvaluateCumulative(drivingParam);
                    if (result < probability)
                    {
                        drivingVariance /= 2;
                    }
                }

                if (iterations++ > 100)
                {
                    throw new OperationCanceledException("exceeded 100 iterations without achieving desired tolerance on solution.");
                }
            }

            return drivingParam;
        }

        /// <summary>
        /// Recomputed on every read and written back to the fields: the spectrum summed and
        /// multiplied by the finest spacing, the spectra-weighted variance of the tapered FFT
        /// input, and the record-weighted variance from the constructor.
        /// </summary>
        public PersistableTuple<double, double, double> VarianceEstimates
        {
            get
            {
                _varEstimate1 = 0.0;
                for (int i = 0; i < _avgSpectrum.Length; i++)
                {
                    _varEstimate1 += _avgSpectrum[i];
                }
                _varEstimate1 *= _minDeltaFrequency;

                _varEstimate2 = 0.0;
                for (int i = 0; i < _ts.Count; i++)
                {
                    SampleDataStatistics stats = new SampleDataStatistics(_fftInput[i]);
                    _varEstimate2 += _spectraWeight[i] * stats.Variance;
                }

                return new PersistableTuple<double, double, double>(_varEstimate1, _varEstimate2, _varEstimate3);
            }
        }


        public double VarianceOfMean
        {
            get { return _vma; }
        }

        public double VarianceOfVariances
        {
            get { return _vva; }
        }

        /// <summary>
        /// Sample mean of each record, returned as the internal list itself.
        /// </summary>
        public IList<double> CIMean 
        { 
            get
            {
                return _mmi;
            }
        }

        /// <summary>
        /// Variance of each record's mean from the triangular-weighted autocorrelation sum, also
        /// returned as the internal list.
        /// </summary>
        public IList<double> CIVariance
        {
            get
            {
                return _vmi;
            }
        }

        public double Mean
        {
            get { return _mma; }
        }

        /// <summary>
        /// Pooled mean minus _ka times the standard deviation of the pooled mean.
        /// </summary>
        public double MeanLowerBound
        {
            get { return _mma - _ka * _sigmama; }
        }

        public double MeanUpperBound
        {
            get { return _mma + _ka * _sigmama; }
        }

        public double Variance
        {
            get { return _mva; }
        }

        /// <summary>
        /// Clamped at zero, since a variance cannot be negative.
        /// </summary>
        public double VarianceLowerBound
        {
            get { return System.Math.Max(0, _mva - _ka * _sigmava); }
        }

        public double VarianceUpperBound
        {
            get { return _mva + _ka * _sigmava; }
        }

        public double StandardDeviation
        {
            get { return System.Math.Sqrt(Variance); }
        }

        /// <summary>
        /// Number of records, not samples.
        /// </summary>
        public int Count
        {
            get { return _ts.Count; }
        }

        /// <summary>
        /// Uses the total sample count as the upper end of the search and the variance bounds as
        /// targets.
        /// </summary>
        private int ComputeDegreesOfFreedom()
        {
            int totalCount = 0;
            for (int i = 0; i < _ts.Count; i++)
            {
                totalCount += _ts[i].Count;
            }
            return EqDFunction(totalCount, VarianceLowerBound, Variance, VarianceUpperBound, _probability);
        }

        public int DegreesOfFreedom
        {
            get
            {
                // Zero marks a value not yet computed, so a computed result of 0 would be
                // recomputed on each read.
                if (_degreesOfFreedom == 0)
                {
                    _degreesOfFreedom = ComputeDegreesOfFreedom();
                }

                return _degreesOfFreedom;
            }
        }
    }
}

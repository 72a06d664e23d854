using System;
using System.Collections.Generic;
using System.Linq;
using Troschuetz.Random;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Static class for time series analysis.
    /// </summary>
    static public class TimeSeriesAnalysis
    {
        /// <summary>
        /// Returns the indices of the up-crossings.
        /// </summary>
        /// <param name="data">
        /// Data from which to search for up-crossings.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <returns>
        /// List of up-crossing indices.
        /// </returns>
        private static List<int> indexUpCrossing(IList<double> data, double threshold)
        {
            List<int> iCrossings = new List<int>();

            // Lists with fewer than two samples yield no crossings.
            for (int i = 1; i < data.Count; i++)
            {
                // A crossing is the first index at or above the threshold after a sample below it.
                // Index 0 can never be a crossing.
                if (data[i] >= threshold && data[i - 1] < threshold)
                {
                    iCrossings.Add(i);
                }
            }
            return iCrossings;
        }
        /// <summary>
        /// Returns the indices of the down-crossings.
        /// </summary>
        /// <param name="data">
        /// Time series data.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <returns>
        /// List of indices for the down-crossings.
        /// </returns>
        private static List<int> indexDownCrossing(IList<double> data, double threshold)
        {
            List<int> iCrossings = new List<int>();
            for (int i = 1; i < data.Count; i++)
            {
                // The mirror rule applies here: at or below after strictly above. Touching the
                // threshold and then leaving it again counts only once.
                if (data[i] <= threshold && data[i - 1] > threshold)
                {
                    iCrossings.Add(i);
                }
            }
            return iCrossings;
        }

        /// <summary>
        /// Mutator right pads a time series with the original mean.  The padded
        /// values are "mean" to ensure minimal impact on cross correlations.
        /// </summary>
        /// <param name="ts">
        /// Source to pad with its mean value.
        /// </param>
        /// <param name="count">
        /// Count of elements to add.
        /// </param>
        /// <returns>
        /// Padded time series.
        /// </returns>
        private static TimeSeries meanPad(TimeSeries ts, int count)
        {
            // A count of zero is allowed and returns an unpadded copy.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "The count must greater than or equal to zero");
            }
            // A new list is built, so the source series is left unchanged.
            IList<double> paddedList = new List<double>(ts);
            double dcBias = ts.Mean;
            // A mean within MathUtil's zero tolerance is snapped to exactly 0.0, so the padding
            // adds no tiny offset.
            if (MathUtil.IsZero(dcBias))
            {
                dcBias = 0.0;
            }
            for (int i = 0; i < count; i++)
            {
                paddedList.Add(dcBias);
            }
            // The padded copy keeps the source delta but gets a zero start time.
            return new TimeSeries(paddedList, ts.DeltaTime, ts.VariableDescriptor);
        }

        /// <summary>
        /// Raw cross correlation between two time series.  This method is
        /// slow but enables flexibility.  Primarily for batch mode computations.
        /// Arguably more useful if plotted for graphical analysis.
        /// </summary>
        /// <param name="xTS">
        /// x time series.
        /// </param>
        /// <param name="yTS">
        /// y time series.  Must have a counterpart to the x series variable
        /// descriptor.
        /// </param>
        /// <param name="tau">
        /// Internal time offset across the series.
        /// </param>
        /// <returns>
        /// Cross correlation value at tau.
        /// </returns>
        static private double correlation(TimeSeries xTS, TimeSeries yTS, int tau)
        {
            // Only x's count is used, so callers pad both series to the same length first.
            int N = xTS.Count;
            double sum = 0;
            double xMean = xTS.Mean;
            double yMean = yTS.Mean;
            // Only pairs where both indices are valid contribute. For tau > 0 the loop starts at i
            // = tau; for tau < 0 it ends at N + tau.
            int loTest = System.Math.Max(0, tau);
            int hiTest = System.Math.Min(N, N + tau);
            for (int i = loTest; i < hiTest; i++)
            {
                // Example: N = 4 and tau = 1 pair x[1..3] with y[0..2], giving three products.
                sum += (xTS[i] - xMean) * (yTS[i - tau] - yMean);
            }
            // The divisor is always N - 1, whatever the overlap, so larger lags sum fewer terms
            // over the same divisor. With N = 1 this divides by zero.
            return sum / (N - 1);
        }

        /// <summary>
        /// Returns the indices of the up-crossings.
        /// </summary>
        /// <param name="data">
        /// Data from which to search for up-crossings.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <returns>
        /// List of up-crossing indices.
        /// </returns>
        static public List<int> UpCrossingIndices(IList<double> data, double threshold)
        {
            return indexUpCrossing(data, threshold);
        }
        /// <summary>
        /// Returns the indices of the down-crossings.
        /// </summary>
        /// <param name="data">
        /// Time series data.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <returns>
        /// List of indices for the down-crossings.
        /// </returns>
        static public List<int> DownCrossingIndices(IList<double> data, double threshold)
        {
            return indexDownCrossing(data, threshold);
        }

        /// <summary>
        /// Performs discrete convolution.
        /// </summary>
        /// <param name="ls">
        /// Left signal.
        /// </param>
        /// <param name="rs">
        /// Right signal, often a filter kernel.
        /// </param>
        /// <returns>
        /// Convolved list.  The size is the same as the size of the right signal.
        /// </returns>
        static public double[] DiscreteConvolve(double[] ls, double[] rs)
        {
            // The output length follows rs alone, and ls values beyond its length count as zero.
            double[] result = new double[rs.Length];
            for (int i = 0; i < result.Length; i++)
            {
                for (int j = 0; j < result.Length; j++)
                {
                    // Only terms with j <= i are summed, and rs is indexed by |i - j|, the
                    // causal part of the convolution.
                    if (j <= i)
                    {
                        result[i] += (j < ls.Length ? ls[j] : 0.0) * rs[(i - j) > 0 ? i - j : -(i - j)];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Convolves two time series.  This is used for computing FIR filtering and
        /// in signal analysis.
        /// </summary>
        /// <param name="signal1">
        /// Primary signal, or the signal which subsamples into and is multiplied 
        /// against the second signal.  Hence the second signal is usually the 
        /// kernel, convolution window, or impulse response of the primary signal
        /// when the signal is system-modeled.
        /// </param>
        /// <param name="signal2">
        /// Secondary signal or kernel.
        /// </param>
        /// <returns>
        /// Convolved signal as a new signal.
        /// </returns>
        static public IList<double> Convolve(IList<double> signal1, IList<double> signal2)
        {
            IList<double> convolvedSignal = new List<double>();
            int signalSize1 = signal1.Count;
            int signalSize2 = signal2.Count;
            // Offsets run from -(n2 - 1) to n1 - 1, so the output has n1 + n2 - 1 entries, the
            // full linear convolution.
            int minOffset = -(signalSize2 - 1);
            int maxOffset = signalSize1;

            for (int offset = minOffset; offset < maxOffset; offset++)
            {
                double convolutionSigma = 0.0;
                int minTest = System.Math.Max(0, offset);
                // The bounds keep both k and k - offset inside their lists; at the extreme offsets
                // only one product is summed.
                int maxTest = System.Math.Min(signalSize1, signalSize2 + offset);
                for (int k = minTest; k < maxTest; k++)
                {
                    convolutionSigma += signal1[k] * signal2[signalSize2 - 1 - (k - offset)];
                }
                convolvedSignal.Add(convolutionSigma);
            }
            return convolvedSignal;
        }

        /// <summary>
        /// Returns the signed distance to zero for every sample of a metric or distance signal.
        /// </summary>
        /// <param name="ts">
        /// Source signed metric signal.
        /// </param>
        /// <returns>
        /// Absolute or unsigned metric signal.
        /// </returns>
        static public IList<double> Abs(IList<double> ts)
        {
            IList<double> absTS = new List<double>();
            foreach (double sample in ts)
            {
                absTS.Add(System.Math.Abs(sample));
            }
            return absTS;
        }

        /// <summary>
        /// Returns the list of all values greater than, but not equal to the threshold value
        /// </summary>
        /// <param name="data">
        /// Time series data.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <returns>
        /// Values greater than threshold.
        /// </returns>
        static public IList<double> ValuesOverThreshold(IList<double> data, double threshold)
        {
            IList<int> iValues;
            return ValuesOverThreshold(data, threshold, out iValues);
        }
        /// <summary>
        /// Returns the list of all values greater than, but not equal to the threshold value along
        /// with the indices of those elements.
        /// </summary>
        /// <param name="data">
        /// Time series data.
        /// </param>
        /// <param name="threshold">
        /// Threshold.
        /// </param>
        /// <param name="iValues">
        /// Indices of the values over the threshold.  The count of this list is equal to the count
        /// of the return list.
        /// </param>
        /// <returns>
        /// Peaks over threshold.
        /// </returns>
        static public IList<double> ValuesOverThreshold(IList<double> data, double threshold, out IList<int> iValues)
        {
            IList<double> overThreshold = new List<double>();
            iValues = new List<int>();

            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] > threshold)
                {
                    iValues.Add(i);
                    overThreshold.Add(data[i]);
                }
            }
            return overThreshold;
        }
        /// <summary>
        /// Returns a list of all local maxima for the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <returns>
        /// Collection of all local maxima.
        /// </returns>
        static public IList<double> LocalMaxima(IList<double> ts)
        {
            IList<int> iLocalMaxima;

            return LocalMaxima(ts, out iLocalMaxima);
        }
        /// <summary>
        /// Returns a list of all local maxima for the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="iLocalMaxima">
        /// Collection of all local maxima indices.  Same size as the return list.
        /// </param>
        /// <returns>
        /// Collection of all local maxima.
        /// </returns>
        static public IList<double> LocalMaxima(IList<double> ts, out IList<int> iLocalMaxima)
        {
            return LocalMaxima(ts, 0, out iLocalMaxima);
        }
        /// <summary>
        /// Returns a collection of local maxima, skipping over points that could result in
        /// an increase but in the presence of noise, do not.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="filter">
        /// FIR filter.  Convolves the slope of the time series before establishhing
        /// zero crossings.  This helps eliminate noise and extraneous peak points, but
        /// also reduces the margin of accuracy of the zero crossing.  The default value is
        /// 0, meaning that this is turned off.  But a value as low as 5 can reduce spurious
        /// peak values.
        /// </param>
        /// <param name="iLocalMaxima">
        /// Indices of all local peaks.
        /// </param>
        /// <returns>
        /// List of all local peaks.
        /// </returns>
        static public IList<double> LocalMaxima(IList<double> ts, int filter, out IList<int> iLocalMaxima)
        {
            List<double> slopes = new List<double>();
            List<double> maxima = new List<double>();
            iLocalMaxima = new List<int>();
            for (int i = 1; i < ts.Count; i++)
            {
                // Slope j is ts[j+1] - ts[j]. A sign change of the slope from slope j-1 to slope j
                // marks ts[j] as the turning point.
                slopes.Add(ts[i] - ts[i - 1]);
            }
            // A filter of 0 or 1 skips the moving average. For larger values the smoothed slope
            // list is trimmed to the raw length, centred on the raw slopes.
            if (filter > 1)
            {
                IList<double> firCoefficients = new List<double>();
                // These are equal weights that sum to 1, a moving average of the slopes.
                double weight = 1.0 / (double)filter;
                for (int i = 0; i < filter; i++)
                {
                    firCoefficients.Add(weight);
                }
                slopes = new List<double>(Convolve(firCoefficients, slopes).Skip((filter - 1) / 2).Take(slopes.Count));
            }
            ((List<int>)iLocalMaxima).AddRange(indexDownCrossing(slopes, 0.0));
            foreach (int i in iLocalMaxima)
            {
                maxima.Add(ts[i]);
            }
            return maxima;
        }
        /// <summary>
        /// Returns a list of all local minima for the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <returns>
        /// Collection of all local minima.
        /// </returns>
        static public IList<double> LocalMinima(IList<double> ts)
        {
            IList<int> iLocalMinima;

            return LocalMinima(ts, 0, out iLocalMinima);
        }
        /// <summary>
        /// Returns a list of all local minima for the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="iLocalMinima">
        /// Collection of all local minima indices.  Same size as the return list.
        /// </param>
        /// <returns>
        /// Collection of all local minima.
        /// </returns>
        static public IList<double> LocalMinima(IList<double> ts, out IList<int> iLocalMinima)
        {
            return LocalMinima(ts, 0, out iLocalMinima);
        }
        /// <summary>
        /// Returns a collection of local minima, skipping over points that could result in
        /// an increase but in the presence of noise, do not.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="filter">
        /// FIR filter.  Convolves the slope of the time series before establishhing
        /// zero crossings.  This helps eliminate noise and extraneous peak points, but
        /// also reduces the margin of accuracy of the zero crossing.  The default value is
        /// 0, meaning that this is turned off.  But a value as low as 5 can reduce spurious
        /// peak values.
        /// </param>
        /// <param name="iLocalMinima">
        /// Indices of all local minima.
        /// </param>
        /// <returns>
        /// List of all local minima.
        /// </returns>
        static public IList<double> LocalMinima(IList<double> ts, int filter, out IList<int> iLocalMinima)
        {
            IList<double> slopes = new List<double>();
            IList<double> minima = new List<double>();
            iLocalMinima = new List<int>();
            for (int i = 1; i < ts.Count; i++)
            {
                slopes.Add(ts[i] - ts[i - 1]);
            }
            if (filter > 1)
            {
                IList<double> firCoefficients = new List<double>();
                double weight = 1.0 / (double)filter;
                for (int i = 0; i < filter; i++)
                {
                    firCoefficients.Add(weight);
                }
                slopes = Convolve(firCoefficients, slopes).Skip((filter - 1) / 2).Take(slopes.Count).ToList();
            }
            ((List<int>)iLocalMinima).AddRange(indexUpCrossing(slopes, 0.0));
            foreach (int i in iLocalMinima)
            {
                minima.Add(ts[i]);
            }
            return minima;
        }
        /// <summary>
        /// Returns a list of all local peaks in the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <returns>
        /// List of local minima and local maxima.
        /// </returns>
        static public IList<double> LocalPeaks(IList<double> ts)
        {
            IList<int> iLocalPeaks;
            return LocalPeaks(ts, out iLocalPeaks);
        }
        /// <summary>
        /// Returns a list of all local peaks in the specified time series.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="iLocalPeaks">
        /// Indices of all local peaks.  Same size as the return vector.
        /// </param>
        /// <returns>
        /// List of local minima and local maxima.
        /// </returns>
        static public IList<double> LocalPeaks(IList<double> ts, out IList<int> iLocalPeaks)
        {
            return LocalPeaks(ts, 0, out iLocalPeaks);
        }
        /// <summary>
        /// Returns a collection of local peaks, skipping over points that could result in
        /// an increase but in the presence of noise, do not.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="filter">
        /// FIR filter.  Convolves the slope of the time series before establishhing
        /// zero crossings.  This helps eliminate noise and extraneous peak points, but
        /// also reduces the margin of accuracy of the zero crossing.  The default value is
        /// 0, meaning that this is turned off.  But a value as low as 5 can reduce spurious
        /// peak values.
        /// </param>
        /// <param name="iLocalPeaks">
        /// Indices of all local peaks.
        /// </param>
        /// <returns>
        /// List of all local peaks.
        /// </returns>
        static public IList<double> LocalPeaks(IList<double> ts, int filter, out IList<int> iLocalPeaks)
        {
            IList<int> iLocalMinima;
            LocalMinima(ts, filter, out iLocalMinima);
            IList<int> iLocalMaxima;
            LocalMaxima(ts, filter, out iLocalMaxima);
            iLocalPeaks = new List<int>();
            ((List<int>)iLocalPeaks).AddRange(iLocalMinima);
            ((List<int>)iLocalPeaks).AddRange(iLocalMaxima);
            ((List<int>)iLocalPeaks).Sort();
            IList<double> peaks = new List<double>();
            foreach (int index in iLocalPeaks)
            {
                peaks.Add(ts[index]);
            }
            return peaks;
        }

        /// <summary>
        /// Returns a sequence of peaks of the time series above the threshold.  Note, this is only a one-sided quanitity.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="threshold">
        /// Value for threshold.
        /// </param>
        /// <returns>
        /// Collection of peaks.  This can be a size-0 collection.
        /// </returns>
        static public IList<double> PeaksOverThreshold(IList<double> ts, double threshold)
        {
            IList<int> iPeaks;
            return PeaksOverThreshold(ts, threshold, out iPeaks);
        }
        /// <summary>
        /// Returns a sequence of peaks of the time series above the threshold and their
        /// corresponding indices.  Note, this is only a one-sided quanitity.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="threshold">
        /// Value for threshold.
        /// </param>
        /// <param name="iPeaks">
        /// Indices of the peaks.  Used to find the time.
        /// </param>
        /// <returns>
        /// Collection of peaks.  This can be a size-0 collection.
        /// </returns>
        static public IList<double> PeaksOverThreshold(IList<double> ts, double threshold, out IList<int> iPeaks)
        {
            List<int> indexUp = indexUpCrossing(ts, threshold);
            List<int> indexDown = indexDownCrossing(ts, threshold);
            IList<double> overThreshold = new List<double>();
            iPeaks = new List<int>();
            int i = 0;
            // With no up-crossing or no down-crossing there is no complete excursion, and both
            // outputs stay empty.
            if (indexUp.Count == 0 || indexDown.Count == 0)
            {
                return overThreshold;
            }
            // A leading down-crossing has no matching up-crossing before it, so it is dropped to
            // pair each up-crossing with the following down-crossing.
            if (indexDown[0] < indexUp[0])
            {
                indexDown.RemoveAt(0);
            }
            // Pairs are counted by down-crossings, so a final excursion still above the threshold
            // at the end of the data produces no peak.
            for (i = 0; i < indexDown.Count; i++)
            {
                int iUp = indexUp[i];
                int iDown = indexDown[i];
                // The scan starts at MinValue, so any sample in the excursion replaces it. The
                // excursion covers iUp up to but not including iDown.
                double max = double.MinValue;
                int iMax = 0;
                for (int k = iUp; k < iDown; k++)
                {
                    if (ts[k] > max)
                    {
                        max = ts[k];
                        iMax = k;
                    }
                }
                overThreshold.Add(max);
                iPeaks.Add(iMax);
            }
            return overThreshold;
        }
        /// <summary>
        /// Returns all peaks of a signal above and below a baseline.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <returns>
        /// List of peaks above and below the mean.  Contains a maximum in the pair.
        /// </returns>
        static public IList<double> MeanCrossingPeaks(IList<double> ts)
        {
            IList<int> iPeaks;
            return MeanCrossingPeaks(ts, out iPeaks);
        }
        /// <summary>
        /// Returns all peaks of a signal above and below a baseline.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="iPeaks">
        /// Indices of peaks.  Same size as the return list and ordered by time.
        /// </param>
        /// <returns>
        /// List of peaks above and below the mean.  Contains a maximum in the pair.
        /// </returns>
        static public IList<double> MeanCrossingPeaks(IList<double> ts, out IList<int> iPeaks)
        {
            double mean;
            // A series that already carries statistics supplies its mean directly, and any other
            // list is summarised first.
            if (ts is IStatistics)
            {
                mean = ((IStatistics)ts).Mean;
            }
            else
            {
                mean = new SampleDataStatistics(ts).Mean;
            }
            List<int> indexCrossings = indexUpCrossing(ts, mean);
            iPeaks = new List<int>();
            IList<double> peaks = new List<double>();
            // Each cycle runs between consecutive up-crossings of the mean, so data before the
            // first crossing and after the last one is ignored.
            for (int i = 1; i < indexCrossings.Count; i++)
            {
                // Max and min start at the extreme double values, so the first sample of the
                // cycle replaces both.
                double max = double.MinValue;
                int iPosition = 0;
                double min = double.MaxValue;
                int iNegative = 0;
                for (int k = indexCrossings[i - 1]; k < indexCrossings[i]; k++)
                {
                    if (ts[k] > max)
                    {
                        max = ts[k];
                        iPosition = k;
                    }
                    if (ts[k] < min)
                    {
                        min = ts[k];
                        iNegative = k;
                    }
                }
                // Each cycle adds a pair, maximum then minimum, so the indices are ordered by
                // cycle rather than strictly by time.
                iPeaks.Add(iPosition);
                iPeaks.Add(iNegative);
                peaks.Add(max);
                peaks.Add(min);
            }
            return peaks;
        }

        /// <summary>
        /// Cross correlation between two time series.  This method is fast, but
        /// can become memory intensive for long time series.  Primarily for batch mode 
        /// computations.  May be arguably more useful if plotted for graphical analysis.
        /// </summary>
        /// <param name="x">
        /// Time series x.  
        /// </param>
        /// <param name="y">
        /// Time series y.
        /// </param>
        /// <returns>
        /// All cross correlation components.  The cross correlation from 
        /// -(count-1) to (count).  This is 2*(count-1)+1 = 2*count-1.  The 
        /// intratime series correlation will have a sample that is the 
        /// count component.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// If the time series fail their respective null tests, these are
        /// documented in the internal code.
        /// </exception>
        static public double[] CrossCorrelation(IList<double> x, IList<double> y)
        {
            TimeSeries xTS = new TimeSeries(x, 1.0);
            TimeSeries yTS = new TimeSeries(y, 1.0);
            TimeSeries yTSPad;
            double[] res;
            int N;
            // Both sigmas are taken before padding, so the mean padding does not change the
            // normalisation.
            double sigmaX = xTS.StandardDeviation;
            double sigmaY = yTS.StandardDeviation;

            // The shorter series is padded with its own mean, so the padded values add zero to the
            // centred products.
            if (xTS.Count > yTS.Count)
            {
                yTSPad = meanPad(yTS, xTS.Count - yTS.Count);
                yTS = yTSPad;
            }
            if (yTS.Count > xTS.Count)
            {
                xTS = meanPad(xTS, yTS.Count - xTS.Count);
            }
            N = xTS.Count;
            // There are 2N - 1 lags, from -(N - 1) to N - 1. The zero lag sits at index N - 1; for
            // example, N = 3 gives 5 values with zero lag at index 2.
            res = new double[2 * N - 1];

            for (int i = -(N - 1); i < N; i++)
            {
                // Dividing by both sigmas normalises the result, and a constant series gives a
                // zero sigma and a non-finite result.
                res[i + (N - 1)] = correlation(xTS, yTS, i) / (sigmaX * sigmaY);
            }
            return res;
        }
        /// <summary>
        /// Returns a list of auto-correlations using this time series as the base 
        /// for vector cross correlation.
        /// </summary>
        /// <param name="ts">
        /// Source signal.
        /// </param>
        /// <returns>
        /// List of auto correlations.
        /// </returns>
        static public double[] AutoCorrelation(IList<double> ts)
        {
            TimeSeries tsTS = new TimeSeries(ts, 1.0);
            int N = tsTS.Count;
            double[] res = new double[2 * N - 1];
            // This is the variance, so the zero-lag value is the sum of squared deviations over N
            // - 1 divided by sigma squared.
            double sigma2 = tsTS.StandardDeviation * tsTS.StandardDeviation;

            for (int i = -(N - 1); i < N; i++)
            {
                // The same series is used as both x and y, so the result is symmetric about index
                // N - 1.
                res[i + (N - 1)] = correlation(tsTS, tsTS, i) / sigma2;
            }
            return res;
        }

        /// <summary>
        /// Returns a list of samples selected (randomly) across a time series grouped into intervals.
        /// </summary>
        /// <param name="ts">
        /// Source time series.
        /// </param>
        /// <param name="skipInterval">
        /// Interval in samples to skip at the start and at every interval after that.
        /// </param>
        ///<param name="selectionInterval">
        /// Selection interval following the skip interval.
        /// </param>
        /// <param name="samplesPerInterval">
        /// Samples per interval to select at random.
        /// </param>
        /// <returns>
        /// A list of arrays in which each element of the list contains an array of random
        /// samples selected according to the conditions above.
        /// </returns>
        static public List<double[]> RandomSample(IList<double> ts, int skipInterval, int selectionInterval, int samplesPerInterval)
        {
            // A new generator is created on every call, so each call draws an independent random
            // sequence.
            XorShift128Generator generator = new XorShift128Generator();
            List<double[]> intervalSamples = new List<double[]>();
            // Intervals begin at skipInterval - 1. Example: skip 2, selection 3 and 10 samples
            // give a first interval of indices 1 to 3, since the upper end is exclusive.
            int iLow = skipInterval - 1;
            int iHigh = iLow + selectionInterval;
            // Range check
            iHigh = (iHigh < ts.Count - 1) ? iHigh : ts.Count - 1;

            while (iHigh <= ts.Count - 1)
            {
                double[] samples = new double[samplesPerInterval];
                int intervalSampleCount = iHigh - iLow;
                for (int i = 0; i < samples.Length; i++)
                {
                    // Next(n) returns 0 to n - 1, so the sample at iHigh itself is never drawn.
                    // Draws are with replacement, so repeats can occur.
                    int iRand = generator.Next(intervalSampleCount);
                    iRand += iLow;
                    samples[i] = ts[iRand];
                }
                intervalSamples.Add(samples);
                // The next interval starts skipInterval samples after the previous upper end.
                iLow = iHigh + skipInterval;
                // Range check, if we couldn't get one last flight of samples in,
                // just ignore this segment and exit the loop.
                if (iLow > ts.Count - 1)
                {
                    break;
                }
                iHigh = iLow + selectionInterval;
                // If the next interval ends exactly on the last index, the loop stops before
                // sampling it. In the example above, the interval from 6 to 9 is not taken.
                if (iHigh == ts.Count - 1)
                {
                    break;
                }
                if (iHigh > ts.Count - 1)
                {
                    iHigh = ts.Count - 1;
                }
            }
            return intervalSamples;
        }
    }
}

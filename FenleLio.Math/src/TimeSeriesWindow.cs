using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Class for computing windowed functions of time series.
    /// </summary>
    public class TimeSeriesWindow
    {

        /// <summary>
        /// Delegate type for windowed time series evaluators.
        /// </summary>
        /// <param name="i">
        /// Window element index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Evaluation of the window.
        /// </returns>
        public delegate double TimeSeriesWindowEvaluator(int i, int count);

        /// <summary>
        /// Private shared delegate dictionary.
        /// </summary>
        private static IDictionary<WindowingType, TimeSeriesWindowEvaluator> _windowEvaluators = new Dictionary<WindowingType, TimeSeriesWindowEvaluator>();
        /// <summary>
        /// Returns a collection of windowed function.
        /// </summary>
        /// <param name="N">
        /// Count of the window.
        /// </param>
        /// <param name="windowType">
        /// Type of the window.
        /// </param>
        /// <returns>
        /// Collection of values of the windowed function.
        /// </returns>
        static public IList<double> Window(int N, WindowingType windowType)
        {
            IList<double> coefficients = new List<double>();
            // A type with no entry in the table throws KeyNotFoundException.
            TimeSeriesWindowEvaluator evaluator = WindowEvaluators[windowType];
            // N of 0 returns an empty list. For every evaluator except Rectangular, N of 1 divides
            // 0 by 0 and gives NaN.
            for (int i = 0; i < N; i++)
            {
                coefficients.Add(evaluator.Invoke(i, N));
            }
            return coefficients;
        }

        /// <summary>
        /// Static accessor for the delegate table.
        /// </summary>
        static public IDictionary<WindowingType, TimeSeriesWindowEvaluator> WindowEvaluators
        {
            get
            {
                // The table is filled lazily under a lock, so concurrent first calls fill it only
                // once. Later calls lock the read-only wrapper instead.
                lock (_windowEvaluators)
                {
                    // Once filled, Count is nonzero and the table is never rebuilt.
                    if (_windowEvaluators.Count == 0)
                    {
                        _windowEvaluators.Add(WindowingType.None, Rectangular);
                        _windowEvaluators.Add(WindowingType.Hann, Hann);
                        _windowEvaluators.Add(WindowingType.Hamming, Hamming);
                        _windowEvaluators.Add(WindowingType.BlackmanHarris, BlackmanHarris);
                        _windowEvaluators.Add(WindowingType.BlackmanNutall, BlackmanNuttall);
                        _windowEvaluators.Add(WindowingType.Cosine, Cosine);
                        _windowEvaluators.Add(WindowingType.Nutall, Nuttall);
                        // Ensure over-writes do not occur!
                        _windowEvaluators = new ReadOnlyDictionary<WindowingType, TimeSeriesWindowEvaluator>(_windowEvaluators);
                    }
                }
                return _windowEvaluators;
            }
        }

        /// <summary>
        /// Evaluates a rectangular or boxcar window, where a collection of 1.0
        /// windowing coefficients is returned for i=0 to N-1, inclusive.
        /// </summary>
        /// <param name="i">
        /// Window index. Unused.
        /// </param>
        /// <param name="count">
        /// Total count of the window.  Unused.
        /// </param>
        /// <returns>
        /// Constant 1.0
        /// </returns>
        static public double Rectangular(int i, int count)
        {
            // Both arguments are ignored, so every count, including 1, yields 1.0.
            return 1.0;
        }

        /// <summary>
        /// Evaluates a Hann window.  See https://en.wikipedia.org/wiki/Window_function
        /// for an example window and https://en.wikipedia.org/wiki/Hann_function for
        /// a discussion of the window or "hind cosine window" function.  This window
        /// function is also called the Hanning window, but technically the "Hanning" window
        /// includes some visually negligible "padding" to reduce the first overtone.  Mathematically
        /// speaking, the two windows are not exactly the same, but approximately so.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Hann function.
        /// </returns>
        static public double Hann(int i, int count)
        {
            // The window is symmetric, with 0 at both ends and 1 in the middle. Example: count 5
            // gives 0, 0.5, 1, 0.5, 0.
            return 0.5 - 0.5 * System.Math.Cos(2.0 * System.Math.PI * i / (count - 1));
        }

        /// <summary>
        /// Evaluates a Hamming window.  See
        /// https://en.wikipedia.org/wiki/Hann_function for a comparison
        /// of the Hann and Hamming windows.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Hamming function.
        /// </returns>
        static public double Hamming(int i, int count)
        {
            // The ends are 0.538 - 0.462 = 0.076, not 0, which is what separates this window from
            // Hann.
            return 0.538 - 0.462 * System.Math.Cos(2.0 * System.Math.PI * i / (count - 1));
        }

        /// <summary>
        /// Evaluates a cosine window.  Because of the side-lobe effect, this function is 
        /// more modular in many respects than the Blackman-Harris, but is also more
        /// computationally expensive.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Cosine function.
        /// </returns>
        static public double Cosine(int i, int count)
        {
            // Shifting by pi/2 makes this sin(pi*i/(count - 1)), which is 0 at both ends and 1 at
            // the middle.
            return System.Math.Cos((System.Math.PI * i / (count - 1)) - System.Math.PI/2.0);
        }

        /// <summary>
        /// Evaluates a Nuttall window. Because of the sidelobe effect, it is more
        /// modular in many respects than the Blackman-Harris, but is more computationally
        /// expensive.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Nuttall calculation.
        /// </returns>
        static public double Nuttall(int i, int count)
        {
            // The four terms give 0.355768 - 0.487396 + 0.144232 - 0.012604 = 0 at both ends.
            return 0.355768 - 0.487396 * System.Math.Cos(2.0 * System.Math.PI * i / (count - 1)) +
                0.144232 * System.Math.Cos(4.0 * System.Math.PI * i / (count - 1)) - 0.012604 *
                System.Math.Cos(6.0 * System.Math.PI * i / (count - 1));
        }

        /// <summary>
        /// Evaluates a Blackman-Harris window.  See
        /// https://en.wikipedia.org/wiki/Window_function for an example window.  Good windowing function
        /// when the side-lobe reduction in the frequency range is important.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Blackman-Harris calculation.
        /// </returns>
        static public double BlackmanHarris(int i, int count)
        {
            // At the ends this is 0.35875 - 0.48829 + 0.14128 - 0.01168 = 0.00006, close to but
            // not exactly 0.
            return 0.35875 - 0.48829 * System.Math.Cos(2.0 * System.Math.PI * i / (count - 1)) + 
                0.14128 * System.Math.Cos(4.0 * System.Math.PI * i / (count - 1)) - 0.01168 * 
                System.Math.Cos(6.0 * System.Math.PI * i / (count - 1));
        }


        /// <summary>
        /// Evaluates a Blackman-Nuttall window.  See https://en.wikipedia.org/wiki/Window_function
        /// for an example window.  Fairly good windowing function when the dynamic range of the 
        /// signal is fairly small.  This window is said to have very small side-lobes.
        /// </summary>
        /// <param name="i">
        /// Window index.
        /// </param>
        /// <param name="count">
        /// Total count of the window.
        /// </param>
        /// <returns>
        /// Result of the Blackman-Nuttall calculation.
        /// </returns>
        static public double BlackmanNuttall(int i, int count)
        {
            // At the ends this is 0.3635819 - 0.4891775 + 0.1365995 - 0.0106411 = 0.0003628, a
            // small nonzero value.
            return 0.3635819 - 0.4891775 * System.Math.Cos(2.0 * System.Math.PI * i / (count - 1)) + 
                0.1365995 * System.Math.Cos(4.0 * System.Math.PI * i / (count - 1))  - 0.0106411 * 
                System.Math.Cos(6.0 * System.Math.PI * i / (count - 1));
        }
    }
}

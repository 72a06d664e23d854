using System;
using System.Collections.Generic;

using TM = FenleLio.Math;
using Complex = FenleLio.Math.Complex;

namespace Norsavan.ProductModel
{
    public class MotionSicknessIncidence
    {
        private const double _third = 1.0 / 3.0;

        /// <summary>
        /// MSI computes the Motion Sickness Incidence using ISO2631-1997.
        /// 
        /// </summary>
        /// <param name="verticalAcceleration">Vertical acceleration on a flying bridge.</param>
        /// <param name="exposure">Total exposure time in hours.</param>
        /// <param name="msi">Total exposure time MSI.</param>
        /// <param name="msiExposure">Adjusted MSI for compensation of exposure time.</param>
        public static void Compute(TM.TimeSeries verticalAcceleration, double exposure, out double msi, out double msiExposure)
        {
            // Gives an MSI for the length of the record and a second MSI scaled to exposure, which
            // is in hours and converted to seconds.
            double rmsAw = 0.0, exposureTime = 0.0;
            CalculateMotionSicknessDosingValueStatistics(verticalAcceleration, out rmsAw, out exposureTime);

            msi = 0.0;
            msiExposure = 0.0;
            msi = CalculateMotionSicknessIndex(rmsAw, exposureTime, _third);
            msiExposure = CalculateMotionSicknessIndex(rmsAw, exposure * 3600, _third);
        }

        /// <summary>
        /// f is in the same units as the cutoffs below. The result is the product of a high-pass
        /// term (h1), a low-pass term (h2), a resonance term (h3) and a shelf term (h4).
        /// </summary>
        public static double Filter(double f)
        {
            // Current values per the package
            double f1 = 0.08, f2 = 0.63, f3 = 0.25, q3 = 0.86, f4 = 0.0625, q4 = 0.80, f5 = 0.10, q5 = 0.80;
            double h1 = Math.Sqrt(Math.Pow(f, 4) / (Math.Pow(f, 4) + Math.Pow(f1, 4)));
            double h2 = Math.Sqrt(Math.Pow(f2, 4) / (Math.Pow(f, 4) + Math.Pow(f2, 4)));
            double h3 = Math.Sqrt((Math.Pow(f3, 4) * Math.Pow(q3, 2)) / (Math.Pow(f, 4) * Math.Pow(q3, 2) + Math.Pow(f, 2) * Math.Pow(f3, 2) * (1 - 2 * Math.Pow(q3, 2)) + Math.Pow(f3, 4) * Math.Pow(q3, 2)));
            double h4 = q5 / q4 * Math.Sqrt((Math.Pow(f, 4) * Math.Pow(q4, 2) + Math.Pow(f, 2) * Math.Pow(f4, 2) * (1 - 2 * Math.Pow(q4, 2)) + Math.Pow(f4, 4) * Math.Pow(q4, 2)) / (Math.Pow(f, 4) * Math.Pow(q5, 2) + Math.Pow(f, 2) * Math.Pow(f5, 2) * (1 - 2 * Math.Pow(q5, 2)) + Math.Pow(f5, 4) * Math.Pow(q5, 2)));

            return h1 * h2 * h3 * h4;
        }

        /// <summary>
        /// Implements a*sqrt(T).
        /// </summary>
        /// <param name="rmsAw">a</param>
        /// <param name="exposureTime">T</param>
        /// <returns>Motion sickness dosing value.</returns>
        private static double CalculateMotionSicknessDosingValue(double rmsAw, double exposureTime)
        {
            // Example: rmsAw = 0.5 and T = 7200 s give sqrt(0.25 * 7200), about 42.4.
            return Math.Sqrt(Math.Abs(rmsAw * rmsAw * exposureTime));
        }

        /// <summary>
        /// Computes the exponential approximation of the motion sickness index.  This method DOES NOT
        /// multiply the index by 100.  Hint: Use percentage so decimal answer needs to be multiplied
        /// by 100.
        /// </summary>
        /// <param name="rmsAw">Root mean square weighted acceleration.</param>
        /// <param name="exposureTime">Total exposure time in seconds.</param>
        /// <returns>Probability (0-1) of motion sickness.</returns>
        public static double CalculateMotionSicknessIndex(double rmsAw, double exposureTime, double km = 1.0 / 3.0)
        {
            double A = CalculateMotionSicknessDosingValue(rmsAw, exposureTime);
            // Example: a dosing value of 42.4 with km = 1/3 gives about 0.141, a fraction rather
            // than a percent.
            return km * A / 100;
        }

        /// <summary>
        /// Calculates the moition sickness dosage statstics of the vertical acceleration.
        /// </summary>
        /// <param name="data">Vertical acceleration.</param>
        /// <param name="rmsAw">Root mean square amplitude.</param>
        /// <param name="timeSpan">Total time of the time series for calc of exposure time.</param>
        private static void CalculateMotionSicknessDosingValueStatistics(TM.TimeSeries data, out double rmsAw, out double timeSpan)
        {
            rmsAw = 0.0;
            timeSpan = 0.0;

            // N must be at least 3; with fewer samples the end-point indexing below goes out of
            // range.
            int N = data.Count;
            double dt = data.DeltaTime;

            // Compute the FFT for the data
            TM.CooleyTukeyFFT fft = new TM.CooleyTukeyFFT(new List<double>(data), true);

            if (fft.Compute(TM.FFTTransformType.ForwardTransform))
            {
                // move the complex FFT results, zero padded to M points, to a list
                IList<Complex> spectrum = fft.Data;
                int M = spectrum.Count;

                // Apply this filter
                spectrum[0] = new Complex(0.0);     // Getting rid of any DC value.
                // Each positive-frequency bin and its mirror bin, M - i, get the same gain. Bin i
                // is at i/(M dt) hertz.
                for (int i = 1; i < (M + 1) / 2; i++)
                {
                    double fltr = Filter(i / (M * dt));
                    spectrum[i] = spectrum[i] * fltr;
                    spectrum[M - i] = spectrum[M - i] * fltr;
                }
                if (M % 2 == 0)
                {
                    // For an even M the Nyquist bin has no mirror, so it is filtered once here.
                    int i = M / 2;
                    double fltr = Filter(i / (M * dt));
                    spectrum[i] = spectrum[i] * fltr;
                }

                // Compute inverse fft
                TM.CooleyTukeyFFT ifft = new TM.CooleyTukeyFFT(spectrum, true);
                if (ifft.Compute(TM.FFTTransformType.InverseTransform))
                {
                    rmsAw = 0.0;
                    double[] d = new double[N];
                    for (int j = 0; j < N; j++)
                        d[j] = ifft.Data[j].Real;

                    // The inverse transform already divides by its length. The first and last
                    // samples get half weight, as in a trapezoid rule.
                    double ssd = Math.Pow(d[0], 2) * dt / 2;

                    for (int i = 1; i < N - 1; i++)
                    {
                        ssd += Math.Pow(d[i], 2) * dt;
                    }

                    ssd += Math.Pow(d[N - 1], 2) * dt / 2;

                    // Example: N = 1001 at dt = 0.1 gives a span of 100 s, and rmsAw = sqrt(ssd /
                    // 100).
                    timeSpan = dt * (N - 1);
                    rmsAw = Math.Sqrt(ssd / timeSpan);
                }
            }
        }

        // Simplified Methods
        public static double ISO2631FromSpectrum(double m0w, double m2w, double tHours = 2.0, TM.StatisticalExceedanceType stat = TM.StatisticalExceedanceType.EncounterProbability)
        {
            // The root of m0w is used as the RMS weighted acceleration over tHours; the default of
            // 2 h becomes 7200 s.
            double z0 = CalculateMotionSicknessIndex(Math.Sqrt(m0w), tHours * 3600, _third);

            return z0 * ExceedanceFactor(m0w, m2w, stat);
        }

        public static double ExceedanceFactor(double m0, double m2, TM.StatisticalExceedanceType stat)
        {
            // When m0 or m2 is zero the period is NaN or infinite, which affects only the
            // per-cycle options.
            double omegaP = 2 * Math.PI * Math.Sqrt(m0 / m2);
            double factor = 1.0;

            // FractionOfTime keeps the fraction, and EncounterProbability multiplies it by 100 to
            // give a percent. An unlisted type returns NaN.
            if (stat == TM.StatisticalExceedanceType.FractionOfTime)
                factor = 1;
            else if (stat == TM.StatisticalExceedanceType.EncounterProbability)
                factor = 100;
            else if (stat == TM.StatisticalExceedanceType.CyclesPerSecond)
                factor = 1 / omegaP;
            else if (stat == TM.StatisticalExceedanceType.CyclesPerMinute)
                factor = 60 / omegaP;
            else if (stat == TM.StatisticalExceedanceType.CyclesPerHour)
                factor = 3600 / omegaP;
            else
                factor = double.NaN;

            return factor;
        }

        public static double McCauleyFromSpectrum(double m0, double m2, double tHours = 2.0, TM.StatisticalExceedanceType stat = TM.StatisticalExceedanceType.EncounterProbability)
        {
            double Az0 = Math.Sqrt(m0);
            // m0 must be positive; zero gives NaN or infinity, which passes on into the
            // logarithms.
            double omega0 = Math.Sqrt(m2 / m0);

            // The 0.01 turns McCauley's percent into a fraction before the exceedance factor is
            // applied.
            double z0 = McCauley(Az0, omega0, tHours) * 0.01;

            return z0 * ExceedanceFactor(m0, m2, stat);
        }

        /// <summary>
        /// Computes the McCauley motion sickness incidence in percent.
        /// </summary>
        /// <param name="az">Acceleration Amplitude (zero moment) in meters/second^2.</param>
        /// <param name="omega">Encounter freq (zero moment) in rad/sec.</param>
        /// <returns>Probability (0-100%) of motion sickness.</returns>
        public static double McCauley(double az, double omega, double tHours = 2.0)
        {
            // Works with acceleration in g, frequency in Hz and exposure in minutes. Example: 2 h
            // gives t = 120, and log10 of that is about 2.08.
            double Az0g = az / Gravity.StandardG;
            double f0 = omega / (2 * Math.PI);
            double t = tHours * 60;

            double a = 0.47;
            double b = 0.76;
            double c = 1.46;
            double d = -0.75;

            double log10F0 = Math.Log10(f0);
            double log10Az0g = Math.Log10(Az0g);
            double log10T = Math.Log10(t);

            double Az50 = 0.87 + 4.36 * log10F0 + 2.73 * log10F0 * log10F0;
            double x = (log10Az0g - Az50) / a;
            // x and y are standard normal variables joined through d, and the result is the
            // product of their normal CDFs, scaled to a percent.
            double y = (((log10T - c) / b) - (d * x)) / Math.Sqrt(1.0 - d * d);

            return 100.0 * StdPhi(x) * StdPhi(y);
        }

        public static double SimpleFromSpectrum(double m0, double m2, double tHours = 2.0, TM.StatisticalExceedanceType stat = TM.StatisticalExceedanceType.EncounterProbability)
        {
            double Az0 = Math.Sqrt(m0);
            double omega0 = Math.Sqrt(m2 / m0);

            double z0 = SimpleEmpirical(Az0, omega0, tHours) * 0.01;

            return z0 * ExceedanceFactor(m0, m2, stat);
        }

        /// <summary>
        /// Simple empirical approximation of the motion sickness incidence in percent.
        /// </summary>
        /// <param name="az">Acceleration Amplitude (zero moment) in meters/second^2.</param>
        /// <param name="omega">Encounter freq (zero moment) in rad/sec.</param>
        /// <returns>Probability (0-100%) of motion sickness.</returns>
        public static double SimpleEmpirical(double az, double omega, double tHours = 2.0)
        {
            // The absolute value keeps a negative omega from producing NaN, but omega = 0 still
            // gives negative infinity.
            double Log10_omega0 = Math.Log10(Math.Abs(omega));
            double constant = -0.819 + 2.32 * Log10_omega0 * Log10_omega0;

            double x = (Math.Log10(0.7898 * az / Gravity.StandardG * Math.Sqrt(tHours * 0.5)) - constant) / 0.4;

            // Erf is called only with a non-negative argument, and the sign is mirrored here.
            if (x >= 0)
                return 100 * (0.5 + 0.5 * TM.SpecialFunctions.Erf(x));
            else
                return 100 * (0.5 - 0.5 * TM.SpecialFunctions.Erf(-x));
        }

        public static double StdPhiApprox(double z)
        {
            // Simple approximation for standardized normal CDF.  This approximation
            // has a maximum absolute error of 7.5*10^-8.
            // A&S 26.2.17
            double absZ = Math.Abs(z);
            // This uses the Abramowitz and Stegun polynomial with absZ for t; the result is
            // mirrored for negative z.
            double t = 1.0 / (1.0 + 0.2316419 * absZ);

            double f = 1.0 - 0.3989423 * Math.Exp(-0.5 * z * z) *
                ((((1.330274 * t - 1.821256) * t + 1.781478) * t - 0.3565638) * t + 0.3193815) * t;

            if (z < 0)
                return 1 - f;
            else
                return f;
        }

        public static double StdPhi(double z)
        {
            if (z < 0)
            {
                // The argument to Erf is kept non-negative, and the result uses Phi(-z) = 1 -
                // Phi(z).
                return 0.5 - 0.5 * TM.SpecialFunctions.Erf(-z / Math.Sqrt(2));
            }
            else
            {
                return 0.5 + 0.5 * TM.SpecialFunctions.Erf(z / Math.Sqrt(2));
            }
        }
    }
}

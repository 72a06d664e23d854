using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Utility for common computations in frequency domain
    /// </summary>
    public static class FrequencyDomainUtility
    {
        /// <summary>
        /// Returns the nearest power of 2 to the number of samples implied by the timestep and time length which will span the frequency space evenly.
        /// </summary>
        /// <param name="timeStep">delta (sec), uniform spacing between time samples</param>
        /// <param name="timeLength">total time length (sec)</param>
        /// <returns>nearest power of 2 number of samples</returns>
        public static int NearestPower2(double timeStep, double timeLength)
        {
            // The sample count is truncated toward zero before rounding.
            return NearestPower2((int)(timeLength / timeStep));
        }

        /// <summary>
        /// Calculates the length of data window that will evenly span frequency space.
        /// To compute the NearestPowerOfTwo of a time series data we first calculate the
        /// power of the longest sequence of effects, for cases of 1G and 1D hydrodynamic
        /// simulations the longest series of convolutions (effects) would be:
        /// (HD Convolve (FD Convolve CD Convolve CD Convolve FD)
        /// The length of this convolved signal would be the original data + filter + filter + filter + filter + data - 4
        /// The new signal length is rounded to the nearest power of two.
        /// </summary>
        /// <remarks>Need to add more methods for constructing this and optimizing it for
        /// speed and well enough accuracy, cant just pad to the next highest power of 2 because
        /// the nature of the convolved signal requires more data padding than this</remarks>
        /// <param name="L">The original signal length</param>
        /// <returns>A data window length of the nearest powerOfTwo data window foe the given effect</returns>
        public static int NearestPower2(int L)
        {
            // The exponent is rounded to the nearest integer, so the result can be smaller than L.
            // Example: L = 40 gives log2 of about 5.32 and a result of 32, while L = 48 gives
            // about 5.58 and a result of 64.
            return (int)System.Math.Pow(2, RoundUp(System.Math.Log(L, 2)));
        }

        /// <summary>
        /// Rounds the idependent variable, returned as a DEPENDENT variable
        /// </summary>
        /// <param name="x">Variable to round (up or down)</param>
        /// <returns>Rounded value as a double</returns>
        private static double RoundUp(double x)
        {
            // Despite the name, this rounds to the nearest integer, with halves going up.
            return System.Math.Floor(x + .5);
        }

        /// <summary>
        /// Computes the free undeamped natural frequency given the mass and stiffness factors.  Goverend by the standard oscillator equation
        /// m x'' + k x = 0
        /// omega_n = sqrt(k/m)
        /// </summary>
        /// <param name="m">corresponding to the mass-like factor in the standard DE</param>
        /// <param name="k">corresponding to the stiffess factor in the standard DE</param>
        /// <returns>Free natural frequency</returns>
        public static double NaturalFrequency(double m, double k)
        {
            if (m <= 0 || k <= 0)
            {
                throw new ArgumentOutOfRangeException("NaturalFrequency requires positive m and k values.");
            }
            return System.Math.Sqrt(k / m);
        }

        /// <summary>
        /// Computes the corrected natural frequency, considering the added contribution of the fluid accelerations to the mass of the system.
        /// The correction function is iterated until the relative difference in succesive estiamtes is less than 1% or up to 100
        /// iterations.
        /// </summary>
        /// <param name="m">Mass corresponding to dry (aka not including dynamically added fluid) inertia of the system. Must be positive.</param>
        /// <param name="k">Stiffness factor.  Must be positive.</param>
        /// <param name="fluidAcceleration">Function added to m to get the dynamically added fluid inertia variation with respect to frequency</param>
        /// <returns>The natural frequency, considering fluid acceleration</returns>
        public static double WetNaturalFrequency(double m, double k, ContinuousDistribution fluidAcceleration)
        {
            double omegaN = NaturalFrequency(m, k);
            bool converged = false;
            // The tolerance is fixed at 1% of the dry frequency and is not recomputed as the
            // estimate moves.
            double convergeTest = .01 * omegaN;
            int maxIter = 100;
            for (int iter = 0; !converged && iter < maxIter; iter++)
            {
                double temp = omegaN;
                // The added mass depends on the current estimate. If m plus the added mass is not
                // positive, NaturalFrequency throws.
                omegaN = NaturalFrequency(m + fluidAcceleration.Evaluate(omegaN), k);
                if (System.Math.Abs(omegaN - temp) < convergeTest)
                {
                    converged = true;
                }
            }
            return omegaN;
        }

        /// <summary>
        /// Constructs a time series data set, given a specified set of coefficients
        /// </summary>
        /// <param name="coeffs">cos(omega*t+phi) coefficients and phase angles.  Keys are omegas, values are the magnnitudes.</param>
        /// <param name="dt">Time step</param>
        /// <param name="n">number of timesteps.</param>
        public static IList<double> CreateTimeSeriesData(IDictionary<double, ComplexVal> coeffs, double dt, int n)
        {
            IList<double> omegas = new List<double>();
            IList<double> amplitudes = new List<double>();
            IList<double> phases = new List<double>();
            foreach (double omega in coeffs.Keys)
            {
                omegas.Add(omega);
                // Each frequency key keeps its own magnitude and phase. Pairing the three lists by
                // index preserves that link.
                amplitudes.Add(ComplexVal.Modulus(coeffs[omega]));
                phases.Add(ComplexVal.Arg(coeffs[omega]));
            }

            List<double> ts = new List<double>();

            for (int i = 0; i < n; i++)
            {
                double t = i * dt;
                double sum = 0;
                for (int j = 0; j < amplitudes.Count; j++)
                {
                    // The phase is added, matching the convention used by DFT below.
                    sum += amplitudes[j] * System.Math.Cos(omegas[j] * t + phases[j]);
                }
                ts.Add(sum);
            }

            return ts;
        }

        /// <summary>
        /// Static function which determines the (double) portion of time within a single period that exceeds an integer number of periods
        /// </summary>
        /// <param name="nPeriods">To compute the fraction within an integer number of nPeriods</param>
        /// <returns>The double fraction which exceeds an integer number of periods.  e.g. For nPeriods, returns at least |x*nPeriods-1| where x is some integer.  Returns result as a nonegative value.</returns>
        public static double FractionWithinIntegerPeriod(double nPeriods)
        {
            // This returns the distance to the nearest integer. Example: 3.3 gives 0.3, and 3.8
            // gives 0.2.
            double f1 = nPeriods - System.Math.Floor(nPeriods);
            return System.Math.Min(System.Math.Ceiling(nPeriods) - nPeriods, f1);
        }

        public static Complex DFT(IList<double> ts, double dt, double omega)
        {
            int n = ts.Count;
            double period = 2 * System.Math.PI / omega;
            double leftoverFraction = FractionWithinIntegerPeriod(n * dt / period);

            Complex c = new Complex(0, 0);

            for (int i = 0; i < n; i++)
            {
                // This sums ts[i]*exp(-i*omega*dt*i). For A*cos(omega*t + phi), that yields phase
                // +phi, which CreateTimeSeriesData expects.
                c.AssignAdd(Complex.Polar(ts[i], -omega * dt * i));
            }

            // Scaling by 2/n gives a one-sided amplitude. A cosine of amplitude A sampled over
            // whole periods returns magnitude close to A. An empty series divides by zero.
            c.AssignScale(2.0 / (double)n);

            return c;
        }

        /// <summary>
        /// Computes 1-norm RMS error between two time series
        /// </summary>
        /// <param name="ts1">Time series data 1</param>
        /// <param name="ts2">Time series data 2</param>
        /// <returns>The RMS Error</returns>
        public static double RMSError(IList<double> ts1, IList<double> ts2)
        {
            if (ts1.Count != ts2.Count)
            {
                throw new ArgumentException("Must be same length");
            }

            double error = 0;
            for (int i = 0; i < ts1.Count; i++)
            {
                // Two empty series give 0/0, which is NaN.
                error += System.Math.Pow(ts1[i] - ts2[i], 2);
            }
            error = System.Math.Sqrt(error / ts1.Count);

            return error;
        }
    }

}

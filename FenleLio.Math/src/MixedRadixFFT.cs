using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Fast Fourier Transform of data of any length, without padding or truncation. The length
    /// is split into its prime factors (mixed-radix Cooley-Tukey); a large prime length is done by
    /// Bluestein's chirp transform.
    /// </summary>
    /// <remarks>
    /// Same conventions as <see cref="CooleyTukeyFFT"/>: the forward transform is
    /// X[k] = sum x[n] exp(-2 pi i k n / N) with no scaling, the backward transform uses the
    /// positive exponent and divides by N, so Backward(Forward(x)) = x.
    /// </remarks>
    public class MixedRadixFFT : IFFT
    {
        /// <summary>
        /// Prime lengths above this use Bluestein's algorithm instead of a direct sum.
        /// </summary>
        private const int DirectPrimeLimit = 64;

        /// <summary>
        /// Real and imaginary parts of the data; Compute overwrites them with the transform.
        /// </summary>
        private double[] _real;
        private double[] _imaginary;

        /// <summary>
        /// Copies the data, so the transform never changes the caller's objects.
        /// </summary>
        /// <param name="data">Complex data of any length.</param>
        public MixedRadixFFT(IList<Complex> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            _real = new double[data.Count];
            _imaginary = new double[data.Count];
            for (int i = 0; i < data.Count; ++i)
            {
                _real[i] = data[i].Real;
                _imaginary[i] = data[i].Imaginary;
            }
        }

        /// <summary>
        /// Computes the Discrete Fourier Transform in place.
        /// </summary>
        /// <param name="transformType">Forward or backward transform.</param>
        /// <returns>false for empty data, true otherwise.</returns>
        public bool Compute(FFTTransformType transformType)
        {
            int n = _real.Length;
            if (n == 0)
            {
                return false;
            }
            double sign = (transformType == FFTTransformType.Forward) ? -1.0 : 1.0;
            double[] outReal = new double[n];
            double[] outImaginary = new double[n];
            Transform(_real, _imaginary, 0, 1, n, sign, outReal, outImaginary, 0);
            if (transformType == FFTTransformType.Backward)
            {
                for (int i = 0; i < n; ++i)
                {
                    outReal[i] /= n;
                    outImaginary[i] /= n;
                }
            }
            _real = outReal;
            _imaginary = outImaginary;
            return true;
        }

        /// <summary>
        /// Returns a copy of the data.
        /// </summary>
        public IList<Complex> Data
        {
            get
            {
                IList<Complex> data = new List<Complex>(_real.Length);
                for (int i = 0; i < _real.Length; ++i)
                {
                    data.Add(new Complex(_real[i], _imaginary[i]));
                }
                return data;
            }
        }

        /// <summary>
        /// Transforms the n values x[start], x[start + stride], ... into out[outStart ..
        /// outStart + n - 1]: decimation in time by the smallest prime factor p of n.
        /// </summary>
        private static void Transform(double[] xr, double[] xi, int start, int stride, int n, double sign,
            double[] outR, double[] outI, int outStart)
        {
            if (n == 1)
            {
                outR[outStart] = xr[start];
                outI[outStart] = xi[start];
                return;
            }
            int p = SmallestFactor(n);
            if (p == n)
            {
                if (n <= DirectPrimeLimit)
                {
                    DirectTransform(xr, xi, start, stride, n, sign, outR, outI, outStart);
                }
                else
                {
                    BluesteinTransform(xr, xi, start, stride, n, sign, outR, outI, outStart);
                }
                return;
            }

            int m = n / p;
            // Sub-transform q takes the samples q, q + p, q + 2p, ... and lands in block q.
            for (int q = 0; q < p; ++q)
            {
                Transform(xr, xi, start + q * stride, stride * p, m, sign, outR, outI, outStart + q * m);
            }

            // Butterflies: X[k + m s] = sum_q W_n^(q k) W_p^(q s) Y_q[k].
            double[] tr = new double[p];
            double[] ti = new double[p];
            for (int k = 0; k < m; ++k)
            {
                for (int q = 0; q < p; ++q)
                {
                    double angle = sign * 2.0 * System.Math.PI * q * k / n;
                    double c = System.Math.Cos(angle);
                    double s = System.Math.Sin(angle);
                    double yr = outR[outStart + q * m + k];
                    double yi = outI[outStart + q * m + k];
                    tr[q] = yr * c - yi * s;
                    ti[q] = yr * s + yi * c;
                }
                for (int s = 0; s < p; ++s)
                {
                    double sumR = 0.0;
                    double sumI = 0.0;
                    for (int q = 0; q < p; ++q)
                    {
                        double angle = sign * 2.0 * System.Math.PI * ((q * s) % p) / p;
                        double c = System.Math.Cos(angle);
                        double sn = System.Math.Sin(angle);
                        sumR += tr[q] * c - ti[q] * sn;
                        sumI += tr[q] * sn + ti[q] * c;
                    }
                    outR[outStart + k + m * s] = sumR;
                    outI[outStart + k + m * s] = sumI;
                }
            }
        }

        /// <summary>
        /// Direct O(n^2) sum, used for small prime lengths.
        /// </summary>
        private static void DirectTransform(double[] xr, double[] xi, int start, int stride, int n, double sign,
            double[] outR, double[] outI, int outStart)
        {
            for (int k = 0; k < n; ++k)
            {
                double sumR = 0.0;
                double sumI = 0.0;
                for (int j = 0; j < n; ++j)
                {
                    double angle = sign * 2.0 * System.Math.PI * (((long)j * k) % n) / n;
                    double c = System.Math.Cos(angle);
                    double s = System.Math.Sin(angle);
                    double vr = xr[start + j * stride];
                    double vi = xi[start + j * stride];
                    sumR += vr * c - vi * s;
                    sumI += vr * s + vi * c;
                }
                outR[outStart + k] = sumR;
                outI[outStart + k] = sumI;
            }
        }

        /// <summary>
        /// Bluestein's algorithm: the length-n transform as a convolution with the chirp
        /// exp(sign i pi j^2 / n), done with power-of-two transforms.
        /// </summary>
        private static void BluesteinTransform(double[] xr, double[] xi, int start, int stride, int n, double sign,
            double[] outR, double[] outI, int outStart)
        {
            int size = 1;
            while (size < 2 * n - 1)
            {
                size *= 2;
            }
            double[] chirpR = new double[n];
            double[] chirpI = new double[n];
            for (int j = 0; j < n; ++j)
            {
                // j^2 mod 2n keeps the angle small and exact.
                double angle = sign * System.Math.PI * (((long)j * j) % (2L * n)) / n;
                chirpR[j] = System.Math.Cos(angle);
                chirpI[j] = System.Math.Sin(angle);
            }
            double[] ar = new double[size];
            double[] ai = new double[size];
            for (int j = 0; j < n; ++j)
            {
                double vr = xr[start + j * stride];
                double vi = xi[start + j * stride];
                ar[j] = vr * chirpR[j] - vi * chirpI[j];
                ai[j] = vr * chirpI[j] + vi * chirpR[j];
            }
            double[] br = new double[size];
            double[] bi = new double[size];
            br[0] = chirpR[0];
            bi[0] = -chirpI[0];
            for (int j = 1; j < n; ++j)
            {
                br[j] = br[size - j] = chirpR[j];
                bi[j] = bi[size - j] = -chirpI[j];
            }
            Radix2(ar, ai, -1.0);
            Radix2(br, bi, -1.0);
            for (int j = 0; j < size; ++j)
            {
                double r = ar[j] * br[j] - ai[j] * bi[j];
                double i = ar[j] * bi[j] + ai[j] * br[j];
                ar[j] = r;
                ai[j] = i;
            }
            Radix2(ar, ai, 1.0);
            for (int k = 0; k < n; ++k)
            {
                double r = ar[k] / size;
                double i = ai[k] / size;
                outR[outStart + k] = r * chirpR[k] - i * chirpI[k];
                outI[outStart + k] = r * chirpI[k] + i * chirpR[k];
            }
        }

        /// <summary>
        /// In-place iterative radix-2 transform without scaling; the length must be a power of two.
        /// </summary>
        private static void Radix2(double[] re, double[] im, double sign)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; ++i)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int length = 2; length <= n; length <<= 1)
            {
                double angle = sign * 2.0 * System.Math.PI / length;
                int half = length / 2;
                for (int i = 0; i < n; i += length)
                {
                    for (int k = 0; k < half; ++k)
                    {
                        double c = System.Math.Cos(angle * k);
                        double s = System.Math.Sin(angle * k);
                        double ur = re[i + k];
                        double ui = im[i + k];
                        double vr = re[i + k + half] * c - im[i + k + half] * s;
                        double vi = re[i + k + half] * s + im[i + k + half] * c;
                        re[i + k] = ur + vr;
                        im[i + k] = ui + vi;
                        re[i + k + half] = ur - vr;
                        im[i + k + half] = ui - vi;
                    }
                }
            }
        }

        /// <summary>
        /// The smallest prime factor of n (n itself when n is prime).
        /// </summary>
        private static int SmallestFactor(int n)
        {
            if (n % 2 == 0)
            {
                return 2;
            }
            for (int f = 3; (long)f * f <= n; f += 2)
            {
                if (n % f == 0)
                {
                    return f;
                }
            }
            return n;
        }
    }
}

/*
 * Evaluates polynomials and trigonometric series by recurrence, so there are no explicit powers
 * and no Cos or Sin call per term. Horner folds the coefficients in from the highest degree down.
 * The two Goertzel overloads evaluate a polynomial at z = r e^{iθ} with a three-term recurrence on
 * 2r cos θ and r², then finish with one complex combination. The Chebyshev overloads sum
 * aCos[i]·cos(ix) and aSin[i]·sin(ix) by stepping the multiple-angle recurrence. Each wider
 * overload shares one recurrence across 2, 3, 4 or 12 coefficient sets, and array index i always
 * means power or multiple i.
 */
using System;

namespace FenleLio.Math
{
    public static class SummationAlgorithms
    {
        //Horner's method for evaluating polynomials.
        //a[0] + a[1] x + a[2] x^2 + . . . + a[n] x^n
        public static double Horner(double [] a, double x)
        {
            // Starting at 0 means an empty array evaluates to 0. Example a = {1, 2, 3}, x = 2: ret
            // goes 3, then 3·2 + 2 = 8, then 8·2 + 1 = 17, which equals 1 + 2·2 + 3·4.
            double ret = 0;
            for (int i = a.Length - 1; i >= 0; --i)
            {
                ret = ret * x + a[i];
            }

            return ret;
        }

        //Goertzel's algorithm to evaluate a polynomial at the complex point r e^{i theta}
        public static Complex Goertzel(Complex [] a, double r, double theta)
        {
            // z and its conjugate are the roots of t² − 2r cos θ·t + r². Each step therefore
            // reduces the polynomial modulo that quadratic using only the real factors 2r cos θ
            // and r², and r cos θ is kept for the final step.
            double costheta = r * System.Math.Cos(theta);
            double twocostheta = 2 * costheta;

            double rsq = System.Math.Pow(r, 2);

            Complex k = new Complex(0,0);
            Complex k1;
            Complex k2 = new Complex(0,0);

            // Seeding with the top coefficient reads a[a.Length − 1], so an empty array throws
            // IndexOutOfRangeException.
            k1 = new Complex(a[a.Length - 1]);

            // The loop stops above 0 because a[0] is folded in after it. That final step uses r
            // cos θ rather than 2r cos θ.
            for (int i = a.Length - 2; i > 0; --i)
            {
                k.SetCanonical(a[i]);

                k.AssignAddScale(k1, twocostheta);

                k.AssignAddScale(k2, -rsq);

                k2.SetCanonical(k1);

                k1.SetCanonical(k);
            }

            // From here the steps parallel realPart and imagPart in the real-coefficient overload
            // below: a[0] is loaded into k, and k1 is turned into the imaginary contribution that
            // is added on return.
            k.SetCanonical(a[0]);

            k.AssignAddScale(k1, costheta);

            k.AssignAddScale(k2, -rsq);

            k1.AssignScale(r * System.Math.Sin(theta));

            k1.AssignMul(Complex.I);

            return k + k1;
        }

        /// <summary>
        /// Goertzel's algorithm to evaluate a real polynomial 
        /// at the complex point r e^{i theta}
        /// </summary>
        public static Complex Goertzel(double[] a, double r, double theta)
        {
            double costheta = r * System.Math.Cos(theta);
            double twocostheta = 2 * costheta;

            double rsq = System.Math.Pow(r, 2);

            double k1;
            double k2=0;

            // k1 and k2 hold the two most recent reduction values, and k2 starts at 0 so the first
            // pass adds nothing for it. For a two-element array the loop is skipped and the result
            // is a[0] + a[1]·z.
            k1 = a[a.Length - 1];

            double k = 0;
            for (int i = a.Length - 2; i > 0; --i)
            {
                // Example a = {1, 2, 3}, r = 1, θ = π/2 (z = i): costheta ≈ 0 and rsq = 1, and k1
                // starts at 3. The single pass i = 1 gives k = 2 + 0 − 0 = 2, then k2 = 3 and k1 =
                // 2.
                k = a[i] + twocostheta * k1 - rsq * k2;

                // k2 must take the old k1 before k1 is overwritten; swapping these two lines would
                // leave both holding k.
                k2 = k1;

                k1 = k;
            }

            // realPart + i·imagPart equals a[0] − r²·k2 + k1·z. In the example, realPart = 1 + 0 −
            // 3 = −2 and imagPart = 1·1·2 = 2, matching p(i) = 1 + 2i − 3 = −2 + 2i.
            double realPart = a[0] + costheta * k1 - rsq * k2;

            double imagPart = r * System.Math.Sin(theta) * k1;

            return new Complex(realPart, imagPart);
        }

        /// <summary>
        /// Cos and Sin are called once, for x itself. Both arrays need at least two elements, and
        /// aSin[0] is never read. The loop length comes from aCos, so aSin must be at least as long
        /// as aCos.
        /// </summary>
        public static void Chebyshev(double [] aSin, double [] aCos, double x, out double sin, out double cos)
        {
            double cosx = System.Math.Cos(x);
            double sinx = System.Math.Sin(x);

            double Cx = 2 * cosx;

            // k1 and k2 hold cos((i−2)x) and cos((i−1)x), and s1 and s2 hold the matching sines,
            // seeded with the values for multiples 0 and 1.
            double k1 = 1;
            double k2 = cosx;
            double s1 = 0;
            double s2 = sinx;

            cos = aCos[1] * cosx + aCos[0];
            sin = aSin[1] * sinx;//aSin[0] is 0

            for (int i = 2; i < aCos.Length; ++i)
            {
                // cos(ix) = 2cos x·cos((i−1)x) − cos((i−2)x), and the sine recurrence below has
                // the same form. Example x = π/3: Cx = 1, so i = 2 gives k = 0.5 − 1 = −0.5 =
                // cos(2π/3) and s = sin(π/3) − 0 = sin(2π/3).
                double k = Cx * k2 - k1;
                k1 = k2;
                k2 = k;

                cos += aCos[i] * k;

                double s = Cx * s2 - s1;
                s1 = s2;
                s2 = s;

                sin += aSin[i] * s;
            }
        }

        /// <summary>
        /// Same sums for two coefficient sets, sharing one cosine and one sine recurrence. Every
        /// array is read up to aCos1.Length − 1, so each must be at least that long and have at
        /// least two elements.
        /// </summary>
        public static void Chebyshev(double[] aSin1, double[] aCos1, double[] aSin2, double[] aCos2, double x, out double sin1, out double cos1, out double sin2, out double cos2)
        {
            double cosx = System.Math.Cos(x);
            double sinx = System.Math.Sin(x);

            double Cx = 2 * cosx;

            double k1 = 1;
            double k2 = cosx;
            double s1 = 0;
            double s2 = sinx;

            cos1 = aCos1[1] * cosx + aCos1[0];
            sin1 = aSin1[1] * sinx;//aSin[0] is 0
            cos2 = aCos2[1] * cosx + aCos2[0];
            sin2 = aSin2[1] * sinx;//aSin[0] is 0
            for (int i = 2; i < aCos1.Length; ++i)
            {
                double k = Cx * k2 - k1;
                k1 = k2;
                k2 = k;

                cos1 += aCos1[i] * k;
                cos2 += aCos2[i] * k;

                double s = Cx * s2 - s1;
                s1 = s2;
                s2 = s;

                sin1 += aSin1[i] * s;
                sin2 += aSin2[i] * s;
            }
        }

        /// <summary>
        /// Three-set form of the shared recurrence, with the same length rule driven by aCos1.
        /// </summary>
        public static void Chebyshev(double[] aSin1, double[] aCos1, double[] aSin2, double[] aCos2, 
            double[] aSin3, double[] aCos3, double x, 
            out double sin1, out double cos1, out double sin2, out double cos2, 
            out double sin3, out double cos3)
        {
            double cosx = System.Math.Cos(x);
            double sinx = System.Math.Sin(x);

            double Cx = 2 * cosx;

            double k1 = 1;
            double k2 = cosx;
            double s1 = 0;
            double s2 = sinx;

            cos1 = aCos1[1] * cosx + aCos1[0];
            sin1 = aSin1[1] * sinx;//aSin[0] is 0
            cos2 = aCos2[1] * cosx + aCos2[0];
            sin2 = aSin2[1] * sinx;//aSin[0] is 0
            cos3 = aCos3[1] * cosx + aCos3[0];
            sin3 = aSin3[1] * sinx;//aSin[0] is 0

            for (int i = 2; i < aCos1.Length; ++i)
            {
                double k = Cx * k2 - k1;
                k1 = k2;
                k2 = k;

                cos1 += aCos1[i] * k;
                cos2 += aCos2[i] * k;
                cos3 += aCos3[i] * k;

                double s = Cx * s2 - s1;
                s1 = s2;
                s2 = s;

                sin1 += aSin1[i] * s;
                sin2 += aSin2[i] * s;
                sin3 += aSin3[i] * s;
            }
        }
        /// <summary>
        /// Four-set form; every array is read at indices 0 and 1 and then up to aCos1.Length − 1.
        /// </summary>
        public static void Chebyshev(double[] aSin1, double[] aCos1, double[] aSin2, double[] aCos2,
            double[] aSin3, double[] aCos3, double[] aSin4, double[] aCos4,double x,
            out double sin1, out double cos1, out double sin2, out double cos2,
            out double sin3, out double cos3, out double sin4, out double cos4)
        {
            double cosx = System.Math.Cos(x);
            double sinx = System.Math.Sin(x);

            double Cx = 2 * cosx;

            double k1 = 1;
            double k2 = cosx;
            double s1 = 0;
            double s2 = sinx;

            cos1 = aCos1[1] * cosx + aCos1[0];
            sin1 = aSin1[1] * sinx;//aSin[0] is 0
            cos2 = aCos2[1] * cosx + aCos2[0];
            sin2 = aSin2[1] * sinx;//aSin[0] is 0
            cos3 = aCos3[1] * cosx + aCos3[0];
            sin3 = aSin3[1] * sinx;//aSin[0] is 0
            cos4 = aCos4[1] * cosx + aCos4[0];
            sin4 = aSin4[1] * sinx;//aSin[0] is 0

            for (int i = 2; i < aCos1.Length; ++i)
            {
                double k = Cx * k2 - k1;
                k1 = k2;
                k2 = k;

                cos1 += aCos1[i] * k;
                cos2 += aCos2[i] * k;
                cos3 += aCos3[i] * k;
                cos4 += aCos4[i] * k;

                double s = Cx * s2 - s1;
                s1 = s2;
                s2 = s;

                sin1 += aSin1[i] * s;
                sin2 += aSin2[i] * s;
                sin3 += aSin3[i] * s;
                sin4 += aSin4[i] * s;
            }
        }
        /// <summary>
        /// Twelve-set form. Here x comes first and each coefficient array sits beside its own out
        /// result, but the recurrence and the length rule on aCos1 are unchanged.
        /// </summary>
        public static void Chebyshev(
            double x,
            double[] aSin1, out double sin1,
            double[] aCos1, out double cos1,
            double[] aSin2, out double sin2,
            double[] aCos2, out double cos2,
            double[] aSin3, out double sin3,
            double[] aCos3, out double cos3,
            double[] aSin4, out double sin4,
            double[] aCos4, out double cos4,
            double[] aSin5, out double sin5,
            double[] aCos5, out double cos5,
            double[] aSin6, out double sin6,
            double[] aCos6, out double cos6,
            double[] aSin7, out double sin7,
            double[] aCos7, out double cos7,
            double[] aSin8, out double sin8,
            double[] aCos8, out double cos8,
            double[] aSin9, out double sin9,
            double[] aCos9, out double cos9,
            double[] aSin10, out double sin10,
            double[] aCos10, out double cos10,
            double[] aSin11, out double sin11,
            double[] aCos11, out double cos11,
            double[] aSin12, out double sin12,
            double[] aCos12, out double cos12)
        {
            double cosx = System.Math.Cos(x);
            double sinx = System.Math.Sin(x);

            double Cx = 2 * cosx;

            double k1 = 1;
            double k2 = cosx;
            double s1 = 0;
            double s2 = sinx;

            cos1 = aCos1[1] * cosx + aCos1[0];
            sin1 = aSin1[1] * sinx;//aSin[0] is 0
            cos2 = aCos2[1] * cosx + aCos2[0];
            sin2 = aSin2[1] * sinx;//aSin[0] is 0
            cos3 = aCos3[1] * cosx + aCos3[0];
            sin3 = aSin3[1] * sinx;//aSin[0] is 0
            cos4 = aCos4[1] * cosx + aCos4[0];
            sin4 = aSin4[1] * sinx;//aSin[0] is 0
            cos5 = aCos5[1] * cosx + aCos5[0];
            sin5 = aSin5[1] * sinx;//aSin[0] is 0
            cos6 = aCos6[1] * cosx + aCos6[0];
            sin6 = aSin6[1] * sinx;//aSin[0] is 0
            cos7 = aCos7[1] * cosx + aCos7[0];
            sin7 = aSin7[1] * sinx;//aSin[0] is 0
            cos8 = aCos8[1] * cosx + aCos8[0];
            sin8 = aSin8[1] * sinx;//aSin[0] is 0
            cos9 = aCos9[1] * cosx + aCos9[0];
            sin9 = aSin9[1] * sinx;//aSin[0] is 0
            cos10 = aCos10[1] * cosx + aCos10[0];
            sin10 = aSin10[1] * sinx;//aSin[0] is 0
            cos11 = aCos11[1] * cosx + aCos11[0];
            sin11 = aSin11[1] * sinx;//aSin[0] is 0
            cos12 = aCos12[1] * cosx + aCos12[0];
            sin12 = aSin12[1] * sinx;//aSin[0] is 0

            for (int i = 2; i < aCos1.Length; ++i)
            {
                double k = Cx * k2 - k1;
                k1 = k2;
                k2 = k;

                cos1 += aCos1[i] * k;
                cos2 += aCos2[i] * k;
                cos3 += aCos3[i] * k;
                cos4 += aCos4[i] * k;
                cos5 += aCos5[i] * k;
                cos6 += aCos6[i] * k;
                cos7 += aCos7[i] * k;
                cos8 += aCos8[i] * k;
                cos9 += aCos9[i] * k;
                cos10 += aCos10[i] * k;
                cos11 += aCos11[i] * k;
                cos12 += aCos12[i] * k;

                double s = Cx * s2 - s1;
                s1 = s2;
                s2 = s;

                sin1 += aSin1[i] * s;
                sin2 += aSin2[i] * s;
                sin3 += aSin3[i] * s;
                sin4 += aSin4[i] * s;
                sin5 += aSin5[i] * s;
                sin6 += aSin6[i] * s;
                sin7 += aSin7[i] * s;
                sin8 += aSin8[i] * s;
                sin9 += aSin9[i] * s;
                sin10 += aSin10[i] * s;
                sin11 += aSin11[i] * s;
                sin12 += aSin12[i] * s;
            }
        }
    }
}

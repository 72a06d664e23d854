using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Special functions of statistics: gamma and beta functions, the error function and its
    /// inverse, and the regularized incomplete gamma and beta functions.
    /// </summary>
    public static class SpecialFunctions
    {
        /// <summary>
        /// Relative accuracy at which the series and continued fractions stop.
        /// </summary>
        private const double Epsilon = 1.0e-15;

        /// <summary>
        /// Smallest magnitude kept in the modified Lentz continued fractions.
        /// </summary>
        private const double Tiny = 1.0e-300;

        /// <summary>
        /// Lanczos coefficients for g = 7, n = 9.
        /// </summary>
        private static readonly double[] LanczosCoefficients =
        {
            0.99999999999980993,
            676.5203681218851,
            -1259.1392167224028,
            771.32342877765313,
            -176.61502916214059,
            12.507343278686905,
            -0.13857109526572012,
            9.9843695780195716e-6,
            1.5056327351493116e-7
        };

        /// <summary>
        /// The gamma function; Gamma(n) = (n - 1)! for whole n, Gamma(0.5) = sqrt(pi).
        /// Negative arguments use the reflection formula.
        /// </summary>
        public static double Gamma(double x)
        {
            if (x < 0.5)
            {
                // Reflection: Gamma(x) Gamma(1 - x) = pi / sin(pi x).
                return System.Math.PI / (System.Math.Sin(System.Math.PI * x) * Gamma(1.0 - x));
            }
            x -= 1.0;
            double a = LanczosCoefficients[0];
            double t = x + 7.5;
            for (int i = 1; i < LanczosCoefficients.Length; i++)
            {
                a += LanczosCoefficients[i] / (x + i);
            }
            return System.Math.Sqrt(2.0 * System.Math.PI) * System.Math.Pow(t, x + 0.5) * System.Math.Exp(-t) * a;
        }

        /// <summary>
        /// The natural log of the gamma function, for x &gt; 0.
        /// </summary>
        private static double GammaLn(double x)
        {
            if (x < 0.5)
            {
                return System.Math.Log(System.Math.PI / System.Math.Abs(System.Math.Sin(System.Math.PI * x))) - GammaLn(1.0 - x);
            }
            x -= 1.0;
            double a = LanczosCoefficients[0];
            double t = x + 7.5;
            for (int i = 1; i < LanczosCoefficients.Length; i++)
            {
                a += LanczosCoefficients[i] / (x + i);
            }
            return 0.5 * System.Math.Log(2.0 * System.Math.PI) + (x + 0.5) * System.Math.Log(t) - t + System.Math.Log(a);
        }

        /// <summary>
        /// The beta function B(a, b) = Gamma(a) Gamma(b) / Gamma(a + b), for a, b &gt; 0.
        /// </summary>
        public static double Beta(double a, double b)
        {
            return System.Math.Exp(GammaLn(a) + GammaLn(b) - GammaLn(a + b));
        }

        /// <summary>
        /// The error function erf(x) = 2/sqrt(pi) * integral from 0 to x of exp(-t^2) dt,
        /// computed as P(1/2, x^2) with the sign of x.
        /// </summary>
        public static double Erf(double x)
        {
            if (double.IsNaN(x))
            {
                return double.NaN;
            }
            if (x == 0.0)
            {
                return 0.0;
            }
            double p;
            double x2 = x * x;
            if (x2 < 1.5)
            {
                p = GammaPSeries(0.5, x2, 1000);
            }
            else
            {
                p = 1.0 - GammaQContinuedFraction(0.5, x2, 1000);
            }
            return x < 0 ? -p : p;
        }

        /// <summary>
        /// The inverse error function: ErfInv(Erf(x)) = x for -1 &lt; y &lt; 1. Gives the
        /// infinities at -1 and 1 and NaN outside [-1, 1].
        /// </summary>
        public static double ErfInv(double y)
        {
            if (double.IsNaN(y) || y < -1.0 || y > 1.0)
            {
                return double.NaN;
            }
            if (y == 1.0)
            {
                return double.PositiveInfinity;
            }
            if (y == -1.0)
            {
                return double.NegativeInfinity;
            }
            if (y == 0.0)
            {
                return 0.0;
            }

            // Starting value from M. Giles' single precision approximation.
            double w = -System.Math.Log((1.0 - y) * (1.0 + y));
            double x;
            if (w < 5.0)
            {
                w -= 2.5;
                double p = 2.81022636e-08;
                p = 3.43273939e-07 + p * w;
                p = -3.5233877e-06 + p * w;
                p = -4.39150654e-06 + p * w;
                p = 0.00021858087 + p * w;
                p = -0.00125372503 + p * w;
                p = -0.00417768164 + p * w;
                p = 0.246640727 + p * w;
                p = 1.50140941 + p * w;
                x = p * y;
            }
            else
            {
                w = System.Math.Sqrt(w) - 3.0;
                double p = -0.000200214257;
                p = 0.000100950558 + p * w;
                p = 0.00134934322 + p * w;
                p = -0.00367342844 + p * w;
                p = 0.00573950773 + p * w;
                p = -0.0076224613 + p * w;
                p = 0.00943887047 + p * w;
                p = 1.00167406 + p * w;
                p = 2.83297682 + p * w;
                x = p * y;
            }

            // Newton steps on erf(x) - y, whose derivative is 2/sqrt(pi) exp(-x^2).
            double twoOverSqrtPi = 2.0 / System.Math.Sqrt(System.Math.PI);
            for (int i = 0; i < 3; i++)
            {
                double derivative = twoOverSqrtPi * System.Math.Exp(-x * x);
                if (derivative == 0.0)
                {
                    break;
                }
                x -= (Erf(x) - y) / derivative;
            }
            return x;
        }

        /// <summary>
        /// The regularized lower incomplete gamma function P(a, x) = gamma(a, x) / Gamma(a), for
        /// a &gt; 0 and x &gt;= 0; at most maxIterations terms of the series or continued fraction.
        /// </summary>
        public static double RegularizedIncompleteGammaP(double a, double x, int maxIterations)
        {
            if (x <= 0.0)
            {
                return 0.0;
            }
            if (double.IsPositiveInfinity(x))
            {
                return 1.0;
            }
            if (x < a + 1.0)
            {
                return GammaPSeries(a, x, maxIterations);
            }
            return 1.0 - GammaQContinuedFraction(a, x, maxIterations);
        }

        /// <summary>
        /// The regularized incomplete beta function I_x(a, b), from its continued fraction with at
        /// most maxIterations steps; the symmetry I_x(a, b) = 1 - I_(1-x)(b, a) keeps the fraction
        /// where it converges.
        /// </summary>
        public static double RegularizedBetaCF(double x, double a, double b, int maxIterations)
        {
            if (x <= 0.0)
            {
                return 0.0;
            }
            if (x >= 1.0)
            {
                return 1.0;
            }
            double front = System.Math.Exp(GammaLn(a + b) - GammaLn(a) - GammaLn(b)
                + a * System.Math.Log(x) + b * System.Math.Log(1.0 - x));
            if (x < (a + 1.0) / (a + b + 2.0))
            {
                return front * BetaContinuedFraction(x, a, b, maxIterations) / a;
            }
            return 1.0 - front * BetaContinuedFraction(1.0 - x, b, a, maxIterations) / b;
        }

        /// <summary>
        /// Series for P(a, x), converging for x &lt; a + 1.
        /// </summary>
        private static double GammaPSeries(double a, double x, int maxIterations)
        {
            double ap = a;
            double term = 1.0 / a;
            double sum = term;
            for (int n = 1; n <= maxIterations; n++)
            {
                ap += 1.0;
                term *= x / ap;
                sum += term;
                if (System.Math.Abs(term) < System.Math.Abs(sum) * Epsilon)
                {
                    break;
                }
            }
            return sum * System.Math.Exp(-x + a * System.Math.Log(x) - GammaLn(a));
        }

        /// <summary>
        /// Continued fraction for Q(a, x) = 1 - P(a, x), converging for x &gt; a + 1 (modified
        /// Lentz).
        /// </summary>
        private static double GammaQContinuedFraction(double a, double x, int maxIterations)
        {
            double b = x + 1.0 - a;
            double c = 1.0 / Tiny;
            double d = 1.0 / b;
            double h = d;
            for (int i = 1; i <= maxIterations; i++)
            {
                double an = -i * (i - a);
                b += 2.0;
                d = an * d + b;
                if (System.Math.Abs(d) < Tiny)
                {
                    d = Tiny;
                }
                c = b + an / c;
                if (System.Math.Abs(c) < Tiny)
                {
                    c = Tiny;
                }
                d = 1.0 / d;
                double delta = d * c;
                h *= delta;
                if (System.Math.Abs(delta - 1.0) < Epsilon)
                {
                    break;
                }
            }
            return System.Math.Exp(-x + a * System.Math.Log(x) - GammaLn(a)) * h;
        }

        /// <summary>
        /// Continued fraction of the incomplete beta function (modified Lentz).
        /// </summary>
        private static double BetaContinuedFraction(double x, double a, double b, int maxIterations)
        {
            double qab = a + b;
            double qap = a + 1.0;
            double qam = a - 1.0;
            double c = 1.0;
            double d = 1.0 - qab * x / qap;
            if (System.Math.Abs(d) < Tiny)
            {
                d = Tiny;
            }
            d = 1.0 / d;
            double h = d;
            for (int m = 1; m <= maxIterations; m++)
            {
                int m2 = 2 * m;
                // Even step.
                double aa = m * (b - m) * x / ((qam + m2) * (a + m2));
                d = 1.0 + aa * d;
                if (System.Math.Abs(d) < Tiny)
                {
                    d = Tiny;
                }
                c = 1.0 + aa / c;
                if (System.Math.Abs(c) < Tiny)
                {
                    c = Tiny;
                }
                d = 1.0 / d;
                h *= d * c;
                // Odd step.
                aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
                d = 1.0 + aa * d;
                if (System.Math.Abs(d) < Tiny)
                {
                    d = Tiny;
                }
                c = 1.0 + aa / c;
                if (System.Math.Abs(c) < Tiny)
                {
                    c = Tiny;
                }
                d = 1.0 / d;
                double delta = d * c;
                h *= delta;
                if (System.Math.Abs(delta - 1.0) < Epsilon)
                {
                    break;
                }
            }
            return h;
        }
    }
}

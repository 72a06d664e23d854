using System;

namespace FenleLio.Math
{
    public static class BesselFunction
    {
        /// <summary>
        /// Computes the true Bessel Function of the first kind
        /// </summary>
        /// <param name="order"></param>
        /// <param name="x"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static double FirstKind(int order, double x, double tolerance)
        {
            // Sums the power series term by term until two successive partial sums differ by no
            // more than the tolerance.
            double err = double.MaxValue;
            double cur = 0.0;
            double prev = 0.0;
            int m = 0;
            // First get simple error checks done.
            if (order < 0)
            {
                throw new ArgumentException("Bessel function type must be positive", "kind");
            }

            while (err > tolerance)
            {//Start of circuit loop from zero to Infinity
                //ie approximates full circuit from 0 to kZ_g and stops when the error is sufficiently small.
                prev = cur;
                long tempInt = Factorial.FactL(m);
                long tempInt2 = Factorial.GammaL(m + order + 1);
                // Gamma of m+order+1 equals (m+order)!, so the divisor is m!(m+order)!. The product
                // is taken in double arithmetic; a factorial past 20! wraps in long and is reported.
                double divisor = (double)tempInt * tempInt2;
                if (m + order > 20)
                {
                    throw new ArithmeticException(
                        "Integer overrun, either tolerance set too high, or you should use the approximation");
                }
                //Calculate the next term of the bessel series
                cur += (System.Math.Pow(-1, m) / divisor) * System.Math.Pow((x * .5), 2 * m + order);

                err = System.Math.Abs(cur - prev);
                m++;
            }

            return cur;
        }

        /// <summary>
        /// Calculates the Modified Bessel function of the first kind < Beta>
        /// </summary>
        /// <param name="order">Order of the bessel function: n (the n in I_n)</param>
        /// <param name="x">Value to evaluate the function at (since the series representation is in powers of x)</param>
        /// <returns>The modified first kind bessel function evaluated at n,x</returns>
        public static double ModifiedFirstKind(int order, double x, double tolerance)
        {
            if (order < 0)
            {
                throw new ArgumentException("Bessel function type must be positive", "kind");
            }

            double err = double.MaxValue;
            double cur = 0.0;
            double prev = 0.0;
            int m = 0;
            while (err > tolerance)
            {//Start of circuit loop from zero to Infinity
                //ie approximates full circuit from 0 to kZ_g and stops when the error is sufficiently small.
                prev = cur;
                long tempInt = Factorial.FactL(m);
                long tempInt2 = Factorial.GammaL(m + order + 1);
                // The product is taken in double arithmetic, so it does not wrap; a factorial past
                // 20! wraps in long and is reported.
                double divisor = (double)tempInt * tempInt2;
                if (m + order > 20)
                {
                    throw new ArithmeticException(
                        "Integer overrun, either tolerance set too high, or you should use the approximation");
                }

                //Calculate the next term of the bessel series
                cur += (System.Math.Pow(.25 * x * x, m) / divisor);

                err = System.Math.Abs(cur - prev);
                m++;
            }

            // The (x/2)^order factor is applied once at the end because the loop sums only in
            // powers of (x/2)^2.
            return cur * System.Math.Pow(.5 * x, order);
        }

        /// <summary>
        /// Computes the convergent approximation of the bessel function
        /// http://www.math2.org/math/integration/table5.htm
        /// </summary>
        /// <param name="order"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double ApproximateModifiedFirstKind(int order, double x)
        {
            if (order < 0)
            {
                throw new ArgumentOutOfRangeException("Order must be >= 0");
            }

            // Leading asymptotic term e^x / sqrt(2πx), corrected by 1 - n²/(2x); order*order is
            // integer-multiplied before dividing.
            return System.Math.Exp(x) / System.Math.Sqrt(2 * System.Math.PI * x) * (1 - ((order * order) / (2 * x)));
        }

        /// <summary>
        /// Discriminator function which determines when to use actual series summation and when to use an approximation.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double ModifiedFirstKind(int order, double x)
        {
            // Below 4 the series is summed with tolerance 0.001; at 4 and above the asymptotic
            // form is used.
            if (x < 4)
            {
                return ModifiedFirstKind(order, x, .001);
            }
            return ApproximateModifiedFirstKind(order, x);
        }

        /// <summary>
        /// Calculates the Modified Bessel function of the second kind <Beta>
        /// </summary>
        /// <param name="order">Order of the bessel function: n, sometimes goes as nu</param>
        /// <param name="x">Value to evaluate the function at (since the series representation is in powers of x)</param>
        /// <param name="tolerance">Allowable tolerance of error (testing shows .1 as a high limit, and .001 as a low to avoid integer overflow)</param>
        /// <returns></returns>
        public static double SecondKind(int order, double x, double tolerance)
        {
            double err = 0;

            double lnPart = 0;
            double diGammaPart = 0;
            double secondTermPart = 0;
            double temp = 0.0;
            double prev = 0.0;
            if (order < 0)
            {
                throw new ArgumentException("Bessel function of Second Kind's (integer) order must be positive", "kind");
            }

            // Logarithmic term 2 ln(x/2) J_n(x); x must be positive for the logarithm to be
            // finite.
            lnPart = 2 * System.Math.Log(x / 2) * BesselFunction.FirstKind(order, x, tolerance);

            temp = 0;
            prev = 0.0;
            // The digamma series is capped at 25 terms and allowed to stop early only after the
            // fourth term.
            for (int m = 0; m < 25; m++)
            {
                temp += System.Math.Pow(-1, m)
                        / ((double)Factorial.FactL(m) * Factorial.FactL(m + order))
                        * (Factorial.diGamma(m + 1) + Factorial.diGamma(order + m + 1))
                        * System.Math.Pow(x / 2, 2 * m + order);

                err = System.Math.Abs(temp - prev);
                if (m > 2 && err < tolerance)
                {
                    break;
                }

                prev = temp;
            }
            diGammaPart = -temp;

            //Determination of the secondTermPart based on value order
            if (order == 0)
            {
                secondTermPart = 0;
            }
            else
            {
                temp = 0;
                prev = 0.0;
                // The finite sum over i from 0 to n-1 uses negative powers of x/2, so it grows
                // without bound as x approaches zero.
                for (int i = 0; i <= order - 1; i++)
                {
                    temp = temp +
                           ((double)Factorial.FactL(order - i - 1) / Factorial.FactL(i)) * System.Math.Pow(x / 2, 2 * i - order);
                }
                secondTermPart = -temp;
            }
            // Combines the three parts and divides by π.
            return (lnPart + diGammaPart + secondTermPart) / System.Math.PI;
        }
    }
}

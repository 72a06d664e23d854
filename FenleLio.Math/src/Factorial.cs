using System;

namespace FenleLio.Math
{
    /// <summary>
    /// Static class on int32 instances.
    /// </summary>
    public static class Factorial
    {
        /// <summary>
        /// Computes the factorial of an integer
        /// </summary>
        /// <param name="m">integer for which to take factorial</param>
        /// <returns>m!</returns>
        public static int Fact(int m)
        {
            if (m < 0)
            {
                throw new ArgumentOutOfRangeException("Factorial can only be evaluated on integers >= 0");
            }
            if (m == 0)
            {
                return 1;
            }
            int fact = 1;
            // Arithmetic is unchecked int. 12! = 479001600 is the largest result that fits, and
            // from 13 on the product wraps silently.
            for (int j = 1; j <= m; j++)
            {
                fact *= j;
            }
            return fact;
        }

        /// <summary>
        /// Computes the Gamma function an integer.  Gamma(x)=(x-1)!
        /// </summary>
        /// <param name="m">integer for which to take Gamma.  Gamma(m) is extended analytically beyond the domain of defined factorials (m-1).</param>
        /// <returns>returns Gamma(m)=(m-1)!</returns>
        public static int Gamma(int m)
        {
            // Gamma(0) calls Fact(-1) and throws, so m must be at least 1.
            return Fact(m - 1);
        }
        /// <summary>
        /// Computes the factorial of an integer
        /// </summary>
        /// <param name="m">integer for which to take factorial</param>
        /// <returns>m!</returns>
        public static long FactL(int m)
        {
            if (m < 0)
            {
                throw new ArgumentOutOfRangeException("Factorial can only be evaluated on integers >= 0");
            }
            if (m == 0)
            {
                return 1;
            }
            long fact = 1;
            // The long product fits up to 20!. Larger inputs wrap silently.
            for (int j = 1; j <= m; j++)
            {
                fact *= j;
            }
            return fact;
        }

        /// <summary>
        /// Computes the Gamma function of an integer.  Gamma(x)=(x-1)!
        /// </summary>
        /// <param name="m">integer for which to take Gamma.  Gamma(m) is extended analytically beyond the domain of defined factorials (m-1).</param>
        /// <returns>returns Gamma(m)=(m-1)!</returns>
        public static long GammaL(int m)
        {
            return FactL(m - 1);
        }

        /// <summary>
        /// The Digamma functions are a family (infinite) of compound functions above and beyond the factorial, which are analogus to the Gamma function but arise in higher calculus methods.  The Harmonic series of numbers
        /// occupies an analogous position to the Factorial, but one level down.  Just as the Gamma(m)=(m-1)! be extended analytically to
        /// have a defined value at points beyond the values specified for the discrete factorials, so the diGamma function can be extended.  HOWEVER, because the value of diGamma(m) for integer m is a summation 
        /// of all its previous elements, diGamma(x) for Re(x) = 0 only defines the super set of all Euler-Mascheroni constants corresponding to the first several
        /// integers, (x-1) 
        /// </summary>
        public static double diGamma(int x)
        {
            // This is the Euler-Mascheroni constant.
            double g = .57721566490153286;

            double sum = 0;

            if (x == 1)
                return -g;

            else if (x >= 2)
            {
                // For integer x >= 2, digamma(x) = -g + H(x-1). Example: x = 3 gives -g + 1.5,
                // about 0.9228.
                for (int i = 1; i <= x - 1; i++)
                    sum += 1.0 / (double)i;

                return -g + sum;
            }

            // Inputs of zero or below fall through to Int32.MaxValue instead of an exception.
            return Int32.MaxValue;
        }
    }
}

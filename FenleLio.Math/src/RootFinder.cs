/*
 * Finds a root of a real function by bisection between two points where it takes opposite signs.
 * It stops once |f(mid)| is within the convergence tolerance or the iteration cap is reached; the
 * two shorter overloads supply defaults.
 */
using System;

namespace FenleLio.Math
{
    public static class RootFinder
    {
        public static double Bisection(
                                    RealValuedFunction              f,
                                    double                          low,
                                    double                          high
                                    )
        {
            // Defaults are a tolerance of 1e-06 on the function value and at most 1000 halvings.
            return Bisection(f, low, high, 1e-06, 1000);
        }

        public static double Bisection(
                                    RealValuedFunction              f,
                                    double                          low,
                                    double                          high,
                                    double                          convergence
                                    )
        {
            return Bisection(f, low, high, convergence, 1000);
        }

        public static double Bisection(
                                    RealValuedFunction              f,
                                    double                          a,
                                    double                          b,
                                    double                          convergence,
                                    int                             maxIterations
                                    )
        {

            double lower = 0.0;
            double upper = 0.0;
            // lower and upper name the sides where f is at most zero and where it is above zero,
            // not the smaller and larger x.
            if (f(a) <= 0)
            {
                lower = a;
                upper = b;
            }
            else
            {
                lower = b;
                upper = a;
            }
            // The midpoint formula works whichever way round the bracket lies.
            double mid = lower + (upper - lower) * 0.5;
            int nIterations = 0;
            double yMid = f(mid);
            // A NaN or infinite value aborts with ArgumentException.
            if (double.IsNaN(yMid) || double.IsInfinity(yMid))
            {
                throw new System.ArgumentException("Failed to evaluate function");
            }
            while (
                System.Math.Abs(yMid) > convergence
                )
            {
                nIterations++;
                // Example: x² - 2 on [0, 2] starts with lower = 0 and upper = 2; mid 1 gives -1,
                // so lower = 1, then mid 1.5 gives 0.25, so upper = 1.5.
                if (yMid < 0) { lower = mid; } else { upper = mid; }
                mid = lower + (upper - lower) * 0.5;
                yMid = f(mid);
                if (double.IsNaN(yMid) || double.IsInfinity(yMid))
                {
                    throw new System.ArgumentException("Failed to evaluate function");
                }
                // On hitting the cap, the latest mid is returned without any error, even if the
                // tolerance was not met.
                if (nIterations >= maxIterations) break;
            }

            return mid;
        }
    }
}

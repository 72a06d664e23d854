namespace Norsavan.ProductModel
{
    using System;
    using FenleLio.Math;

    /// <summary>
    /// Normal force coefficient of a low aspect ratio foil with shape parameter <c>k</c>.
    /// </summary>
    public class BollayLowAspectFoil {
        private double _k;
        private double _F1;
        public BollayLowAspectFoil(double k) {
           if (k <= 0) {
                // k is used as a divisor and inside the square root of k/(k+2), so it must be
                // greater than zero.
                throw new ArgumentOutOfRangeException("k must be positive");
            }

            _k = k;
            _F1 = F1(k);
        }

        /// <summary>
        /// Evaluate the normal force coefficient of the foil, using half of <paramref name="theta"/> as <c>alpha</c>.
        /// </summary>
        /// <param name="theta">Angle in radians.</param>
        /// <returns>Normal force coefficient.</returns>
        public double C_N(double theta) {
            double g0U = gamma0byU(theta, theta * 0.5);
            // This form uses alpha = theta/2. For example, a theta of 0.2 gives an alpha of 0.1.
            return Math.PI * g0U * (1 - g0U * _F1 * Math.Tan(theta * 0.5) / 2.0);
        }

        /// <summary>
        /// Evaluate the normal force coefficient of the foil for the angles <paramref name="theta"/> and <paramref name="alpha"/>.
        /// </summary>
        /// <param name="theta">Angle in radians.</param>
        /// <param name="alpha">Angle in radians.</param>
        /// <returns>Normal force coefficient.</returns>
        public double C_N(double theta, double alpha) {
            double g0U = gamma0byU(theta, alpha);
            return Math.PI * g0U * (Math.Cos(theta) + Math.Sin(theta) * Math.Tan(alpha) - _F1 * Math.Tan(alpha) / 2.0 * g0U);
        }

        // evaluation of gamma0/U
        private double gamma0byU(double theta, double alpha) {
            // The cotangent of alpha is infinite at alpha = 0, so a zero angle gives a NaN or
            // degenerate result.
            return 2 * Math.Sin(theta) / (_F1 + 1 / Math.Tan(alpha) * (A(mu(alpha, _k)) + B(nu(alpha, _k)) - alpha * C(lambda(alpha, _k))));
        }


        /// <summary>
        /// Evaluate F1(k).
        /// </summary>
        /// <param name="k">Shape parameter.  Must be positive.</param>
        /// <returns>F1 for the given shape parameter.</returns>
        private double F1(double k) {
            double sqrtkScl = Math.Sqrt(k / (k + 2));
            double besselTerm = BesselFunction.ModifiedFirstKind(1, 1.302 / k);
            return k / (k + 2) + 2.0 / (k + 2) * sqrtkScl * (sqrtkScl + 2) / Math.Pow((sqrtkScl + 1), 2)
                + Math.Log(2) * Math.Exp(-1.302 / k) * besselTerm;
        }

        private double A(double mu) {
            return Math.Atan(mu) - 2 * Math.Atan(Math.Sin(0.5 * Math.Atan(mu)) / (Math.Pow(1 + mu * mu, 0.25) + Math.Cos(0.5 * Math.Atan(mu))));
        }

        private double B(double nu) {
            return -2 / nu + 2 / nu * Math.Cos(0.5 * Math.Atan(nu)) / Math.Pow(1 + nu * nu, 0.25) + 2 * Math.Sin(0.5 * Math.Atan(nu)) / Math.Pow(1 + nu * nu, 0.25);
        }

        private double C(double lambda) {
            return Math.Exp(-lambda) * BesselFunction.ModifiedFirstKind(1, lambda);
        }

        private double lambda(double alpha, double k) {
            // The logarithm needs atan(sqrt(2)*tan(alpha))/alpha to be greater than 1, which holds
            // for small positive alpha.
            return -1.0 / k * Math.Log(Math.Atan(Math.Sqrt(2) * Math.Tan(alpha)) / alpha - 1);
        }

        private double mu(double alpha, double k) {
            return 2 * Math.Sin(alpha) / k;
        }

        private double nu(double alpha, double k) {
            return 2 * Math.Tan(alpha) / k;
        }
    }
}

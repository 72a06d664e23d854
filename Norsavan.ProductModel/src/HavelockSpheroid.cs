/*
 * Computes one resistance value for a prolate spheroid with semi-axes a and b at depth f and speed
 * u, using the g and density fixed in the constructor.
 */
using System;

namespace Norsavan.ProductModel
{
    public class HavelockSpheroid
    {
        private double _pi;
        private double _g;
        private double _rho;
        public HavelockSpheroid()
        {
            _pi  = Math.PI;
            _g   = Gravity.StandardG;
            _rho = 1026.0;
        }
        public double ProlateSpheroid(double a, double b, double f, double u)
        {
            // e is the eccentricity, so a > b keeps 0 < e < 1. With a = b, q is 0 and nuF becomes
            // infinite.
            double eSquared = 1.0 - (b * b) / (a * a);
            double e = Math.Sqrt(eSquared);
            double q = 4.0 * e / (1.0 - eSquared) - 2.0 * Math.Log((1.0 + e) / (1.0 - e));
            double nuF = 1.0 / q;
            double k0 = _g / (u * u);
            double alpha02 = 2.0 * k0 * f;
            double eps = ((128.0 * _pi * _pi * _g * _rho));
            double pre = Math.Pow(a * e, 3.0) * nuF * nuF * Math.Exp(-alpha02);

            double dx = 0.001;
            double integral = 0.0;
            // This is a midpoint sum at x = 0.0005, 0.0015, … up to 9.9995, giving 10000 samples
            // of width 0.001.
            for (double x = 0.5*dx; x < 10.0; x += dx)
            {
                double ang1 = Math.Exp(-alpha02 * x * x);
                double j32 = J32(k0 * a * e * Math.Sqrt(1 + x * x));
                double f1 = ang1 * j32 * j32;
                integral += f1 * dx;
            }
            return eps * pre * integral;
        }
        /// <summary>
        /// Closed form of the Bessel function of order 3/2; x = 0 divides by zero.
        /// </summary>
        private static double J32(double x)
        {
            double t1 = Math.Sin(x) / x / x - Math.Cos(x) / x;
            return Math.Sqrt(2 * x / Math.PI) * t1;
        }
    }
}

/*
 * Evaluates resistance terms for two bodies from closed-form expressions and numerical θ
 * quadratures, each using a = 0.5·b³·c and k0 = g/c². ConfigForeAft and ConfigGeneral call R0 and
 * two interaction helpers, then add their own θ integral. Ra subtracts the helper terms from R0
 * and Rb adds them. Every integral is a trapezoidal sum through TrapezoidalIntegrator with 1000 θ
 * samples, and the double integrals add 10000 samples in s from 0 up to just below 10.
 */
using System;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class computes the wave resistance of two submerged bodies moving at constant forward speed,
    /// placed one behind the other or in a general staggered arrangement.
    /// </summary> 
    public static class Havelock2Bodies
    {
        #region Drag Config

        /// <summary>
        /// k0 = g/c², so g = 9.81 and c = 3 give k0 ≈ 1.09; with b = 1, a = 0.5·1·3 = 1.5.
        /// </summary>
        public static void ConfigForeAft(double rho, double g, double c, double b, double f, double l, out double Ra, out double Rb)
        {
            double k0 = g / c / c;
            double r0 = R0(rho, k0, b, c, f);
            double rp_21 = Rp_21(rho, b, c, f, l);
            double rpp_22 = Rpp_22(rho, k0, b, c, f, l);
            double a = 0.5 * b * b * b * c;
            var area = new TrapezoidalIntegrator();
            int i_max = 1000;
            double th_max = 0.5 * Math.PI;
            // 1000 samples over [0, π/2] give a step of (π/2)/999. At the last sample sec becomes
            // very large, but for positive k0·f the factor exp(−2·k0·f·sec²) drives the integrand
            // to zero.
            double dth = th_max / (i_max - 1);
            double th, sec, sec2;
            for (int i = 0; i < i_max; i++)
            {
                th = i * dth;
                sec = 1 / Math.Cos(th);
                sec2 = sec * sec;
                double ys = sec2 * sec2 * sec * Math.Exp(-2 * k0 * f * sec2) * Math.Cos(k0 * l * sec);
                // The first sample seeds the integrator through Reset, and later samples add
                // panels through Step.
                if (i == 0)
                {
                    area.Reset(th, ys);
                }
                else
                {
                    area.Step(th, ys);
                }
            }
            // This extra θ term scaled by 32π·ρ·k0⁴·a² enters Rb only.
            double rpp_22a = (Math.PI * 32) * rho * Math.Pow(k0, 4) * a * a * area.Area;
            Ra = r0 - rp_21 - rpp_22;
            Rb = r0 + rp_21 + rpp_22 + rpp_22a;
        }
        public static void ConfigGeneral(double rho, double g, double c, double b, double f, double l, double k, out double Ra, out double Rb)
        {
            double a = 0.5 * b * b * b * c;
            double k0 = g / c / c;
            double r0 = R0(rho, k0, b, c, f);
            double rp_34 = Rp_34(rho, b, c, l, k, f);
            double rpp_36 = Rpp_36(rho, k0, b, c, f, l, k);
            double xs;
            var area = new TrapezoidalIntegrator();
            // The first sweep covers θ from −π/2 to −atan(l/k); with l = k that is [−π/2, −π/4].
            double th_max = -Math.Atan(l / k);
            double th_min = -Math.PI * 0.5;
            int i_max = 1000;
            double dth = (th_max - th_min) / (i_max - 1);
            double th;
            for (int i = 0; i < i_max; i++)
            {
                th = th_min + i * dth;
                double sec = 1 / Math.Cos(th);
                double sec2 = sec * sec;
                double sec4 = sec2 * sec2;
                // The phase k0·sec²θ·(l·cosθ + k·sinθ) brings the stagger offset k into the
                // cosine.
                double thk = k0 * sec2 * (l * Math.Cos(th) + k * Math.Sin(th));
                double ys = sec4 * sec * Math.Exp(-2 * k0 * f * sec2) * Math.Cos(thk);
                if (i == 0)
                {
                    area.Reset(th, ys);
                }
                else
                {
                    area.Step(th, ys);
                }
            }
            xs = (Math.PI * 16) * rho * Math.Pow(k0, 4) * a * a;
            // Ra must be formed here, because the second sweep resets and reuses the same
            // integrator.
            Ra = r0 - rp_34 - rpp_36 + xs * area.Area;
            // The second sweep covers −atan(l/k) to π/2; with l = k that is [−π/4, π/2].
            double bb = Math.Atan(l / k);
            th_max = Math.PI * 0.5;
            th_min = -bb;
            dth = (th_max - th_min) / (i_max - 1);
            for (int i = 0; i < i_max; i++)
            {
                th = th_min + i * dth;
                double sec = 1 / Math.Cos(th);
                double sec2 = sec * sec;
                double sec4 = sec2 * sec2;
                double thk = k0 * sec2 * (l * Math.Cos(th) + k * Math.Sin(th));
                double ys = sec4 * sec * Math.Exp(-2 * k0 * f * sec2) * Math.Cos(thk);
                if (i == 0)
                {
                    area.Reset(th, ys);
                }
                else
                {
                    area.Step(th, ys);
                }
            }
            Rb = r0 + rp_34 + rpp_36 + xs * area.Area;
        }
        /// <summary>
        /// Integrates sec⁵θ·exp(−2·k0·f·sec²θ) over [0, π/2] and scales it by 16π·ρ·k0⁴·a². Here
        /// every sample, including the first, goes through Step.
        /// </summary>
        public static double R0(double rho, double k0, double b, double c, double f)
        {
            double a = 0.5 * b * b * b * c;
            var area = new TrapezoidalIntegrator();
            int i_max = 1000;
            double th_max = Math.PI * 0.5;
            double dth = th_max / (i_max - 1);
            for (int i = 0; i < i_max; i++)
            {
                double th = i * dth;
                double sec = 1 / Math.Cos(th);
                double ys = Math.Pow(sec, 5) * Math.Exp(-2 * k0 * f * Math.Pow(sec, 2));
                area.Step(th, ys);
            }
            double R0 = (Math.PI * 16) * rho * Math.Pow(k0, 4) * a * a * area.Area;
            return R0;
        }
        /// <summary>
        /// Closed form with no quadrature; l = 0 divides by zero.
        /// </summary>
        public static double Rp_21(double rho, double b, double c, double f, double l)
        {
            double a = 0.5 * b * b * b * c;
            double Rp_21 = (Math.PI * 24) * rho * a * a *
                (1 / l / l / l / l - l * (l * l - 6 * f * f) / Math.Pow(l * l + 4 * f * f, 3.5));
            return Rp_21;
        }
        /// <summary>
        /// Closed form with r = l² + k² and r1 = r + 4f². The result is proportional to l, so it is
        /// zero when l = 0.
        /// </summary>
        public static double Rp_34(double rho, double b, double c, double l, double k, double f)
        {
            double a = 0.5 * b * b * b * c;
            double r = l * l + k * k;
            double r1 = l * l + k * k + 4 * f * f;
            double Rp_34 = ((2 * l * l - 3 * k * k) / Math.Pow(r, 3.5) - (2 * l * l - 3 * k * k - 12 * f * f) / Math.Pow(r1, 3.5)) * ((Math.PI * 12) * rho *
                           (a * a) * l);

            return Rp_34;
        }
        /// <summary>
        /// For each of the 1000 θ values in [0, π/2], an inner sum runs over s from 0 to 9.999 in
        /// steps of 0.001, damped by exp(−s·l·cosθ). The inner area times cosθ feeds the outer
        /// integrator, and the result is scaled by 16·ρ·k0·a².
        /// </summary>
        public static double Rpp_22(double rho, double k0, double b, double c, double f, double l)
        {
            double a = 0.5 * b * b * b * c;
            double xs;
            var area = new TrapezoidalIntegrator();
            int i_max = 1000, j_max = 10000;
            double th_max = Math.PI * 0.5;
            double dth = th_max / (i_max - 1);
            double s_max = 10.0;
            double ds = s_max / j_max;
            for (int i = 0; i < i_max; i++)
            {
                var inner = new TrapezoidalIntegrator();
                double th = i * dth;
                double cos = Math.Cos(th);
                double sec2 = 1 / cos / cos;
                double sec4 = sec2 * sec2;
                for (int j = 0; j < j_max; j++)
                {
                    // At s = 0 the numerator and the s³ factor are both zero, so the first inner
                    // sample contributes nothing.
                    double s = j * ds;
                    double ys = k0 * sec2 * Math.Sin(2 * s * f) - s * Math.Cos(2 * s * f);
                    ys /= s * s + k0 * k0 * sec4;
                    ys *= Math.Exp(-s * l * cos) * s * s * s;
                    inner.Step(s, ys);
                }
                area.Step(th, cos * inner.Area);
            }
            xs = 16.0 * rho * k0 * a * a;
            return area.Area * xs;
        }
        public static double Rpp_36(double rho, double k0, double b, double c, double f, double l, double k)
        {
            double a = 0.5 * b * b * b * c;
            var area = new TrapezoidalIntegrator();
            int i_max = 1000, j_max = 10000;
            double th_min = -Math.Atan(l / k);
            double s_max = 10.0;
            double ds = s_max / j_max;
            // th_min cancels, so the step is π/999 and θ runs from −atan(l/k) to π − atan(l/k).
            double dth = (Math.PI + th_min - th_min) / (i_max - 1);
            for (int i = 0; i < i_max; i++)
            {
                var inner = new TrapezoidalIntegrator();
                double th = th_min + i * dth;
                double cos = Math.Cos(th);
                double sec2 = 1 / (cos * cos);
                double sec4 = sec2 * sec2;
                double sin = Math.Sin(th);
                for (int j = 0; j < j_max; j++)
                {
                    double s = j * ds;
                    double ys = k0 * sec2 * Math.Sin(2 * s * f) - s * Math.Cos(2 * s * f);
                    ys /= s * s + k0 * k0 * sec4;
                    ys *= Math.Exp(-s * (l * cos + k * sin)) * s * s * s;
                    inner.Step(s, ys);
                }
                if (i == 0)
                {
                    area.Reset(th, cos * inner.Area);
                }
                else
                {
                    area.Step(th, cos * inner.Area);
                }
            }
            // The scale factor 8·ρ·k0·a² is half of the one in Rpp_22.
            double Rpp_36 = 8 * rho * k0 * a * a;
            return area.Area * Rpp_36;
        }

        #endregion
    }
}

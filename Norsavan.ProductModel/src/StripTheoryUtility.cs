using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Frequency-domain strip-theory helpers. Index 0 to 3 are the 4x4 sectional degrees of
    /// freedom; 4 and 5 carry the pitch and yaw terms formed from indices 2 and 1.
    /// </summary>
    public static class StripTheoryUtility
    {
        /// <summary>
        /// Computes a strip-theory segment's contribution to the wave forces on the body using Haskland's relationship
        /// The deep-water wave potential is integrated over the segment length to determine the corresponding exciting
        /// force. 
        /// </summary>
        /// <param name="segment">A slice of the underwater body</param>
        /// <param name="relativeHeight">Keel relative to calm water; zero is at the free surface.</param>
        /// <param name="omega">Angular frequency of the waves (rad/sec) encountered.</param>
        /// <param name="mu">Heading of the waves, 180 is towing tank waves; 0 are waves from the aft direction.</param>
        public static ComplexVal Haskind(StripTheorySegment segment, double relativeHeight, double omega, double mu)
        {
            ComplexVal file = new ComplexVal();
            double r = 0.5 * segment.Length;
            // Two-point Gauss-Legendre quadrature places its points at plus or minus r divided by
            // the square root of 3 from the segment centre, each with weight 1. The sum is then
            // scaled by r.
            double s = r * (1 / Math.Sqrt(3));
            // Gaussian Quadrature
            var p = new Vector3d(segment.CenterPoint);
            p = p + new Vector3d(0, 0, relativeHeight);
            var u = new Vector3d(segment.Tangent);
            var n = new Vector3d(segment.Normal);
            var dp = new Vector3d[2];
            dp[0] = p - s * u;
            dp[1] = p + s * u;
            // An infinite depth gives the deep-water dispersion relation, k equal to omega squared
            // over g.
            double k = GravityWaveHelper.LinearWaveNumber(omega, Gravity.StandardG, double.PositiveInfinity);
            // mu is passed to Sin and Cos directly, so it is taken in radians.
            double v = Math.Sin(mu);
            double x = Math.Cos(mu);
            for (int i = 0; i < 2; i++)
            {
                var exponential = new ComplexVal(Math.Exp(k * dp[i].Z), 0) * ComplexVal.Exp(new ComplexVal(0, -k * v * dp[i].Y));
                file += exponential;
            }
            var hydroPart = new ComplexVal(-n.Z, n.Y*v + n.X*x);
            return omega * file * hydroPart * r;
        }

        /// <summary>
        /// Returns a 6x6 matrix combining the 4x4 added mass A0 with the 6x6 a66 and a55 masses.
        /// xA is the dictionary mapping the x coordinate to the added mass matrix
        /// Numerically integrates xA to achieve A0
        /// A_0 = Integrate[xA, x from x0 to xn]
        /// a66 = - Integrate[x*xA, x from x0 to xn]
        /// a 55 = Integrate[x^2*xA, x from x0 to xn]
        /// equivalently created by
        /// a66 = Integrate[xA, {x , x0, xn}]
        /// a55 = Integrate[x xA, { x, x0, xn}]
        /// A group of 6 integrals which require stepping along the body by different amounts. They
        /// could be carried out separately. Or they could be coaleseced to a smaller number of steps, as they
        /// are now.
        /// </summary>
        public static Matrix Integrate4A0(SortedDictionary<double,Matrix> xAs)
        {
            Matrix A0 = new Matrix(4, 4);
            Matrix a66 = new Matrix(4, 4);
            Matrix a55 = new Matrix(4, 4);

            // The integration starts at the smallest x because a SortedDictionary iterates its
            // keys in ascending order. An empty dictionary makes First throw.
            double xValue = xAs.Keys.First();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    var integrator = new TrapezoidalIntegrator(2);
                    integrator.Reset(xValue, 0);
                    foreach (var item in xAs)
                    {
                        double x = item.Key;
                        double f = item.Value[i, j];
                        integrator.Step(x, f);
                    }
                    A0[i, j] = integrator.Area;
                    a66[i, j] = integrator.MomentY;
                    a55[i, j] = integrator.InertiaYY;
                }
            }
            // Remap numerically integrated values
            Matrix A = new Matrix(6, 6);
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    A[i, j] = A0[i, j];
                }
            }
            for (int i = 0; i < 4; i++)
            {
                // Pitch coupling comes from the heave column and yaw coupling from the sway
                // column, with opposite signs.
                A[i, 4] = -a66[i,2];
            }
            for (int i = 0; i < 4; i++)
            {
                A[4, i] = -a66[2,i];
            }
            for (int i = 0; i < 4; i++)
            {
                A[i, 5] = a66[i, 1];
            }
            for (int i = 0; i < 4; i++)
            {
                A[5, i] = a66[1, i];
            }
            A[4,4] = a55[2,2];
            A[5,5] = a55[1,1];
            A[4,5] = -a55[2, 1];
            A[5,4] = -a55[1, 2];
            return A;
        }
        public static Matrix ForwardSpeedCorrectionAU(double uBar, double omegaE, IMatrix A0, IMatrix B0)
        {
            Matrix forwardSpeedCorrectionUdot = new Matrix(6, 6);
            // An infinite encounter frequency sets the correction to zero. A zero frequency is not
            // guarded and gives an infinite value.
            double temp = double.IsPositiveInfinity(omegaE) ? 0 : (uBar / (omegaE * omegaE));
            double temp2 = uBar * temp;
            for (int i = 0; i < 4; i++)
            {
                // When omega goes to zero, all elements go to zero EXCEPT that the rows 5 and 6 have corrections from B
                forwardSpeedCorrectionUdot[4, i] = temp * B0[2, i];
                forwardSpeedCorrectionUdot[5, i] = -1.0 * temp * B0[1, i];
            }
            for (int i = 0; i < 4; i++)
            {
                forwardSpeedCorrectionUdot[i, 4] = -1.0 * temp * B0[i, 2];
                forwardSpeedCorrectionUdot[i, 5] = temp * B0[i, 1];
            }
            forwardSpeedCorrectionUdot[4, 4] = temp2 * A0[2, 2];
            forwardSpeedCorrectionUdot[5, 4] = -1.0 * temp2 * A0[1, 2];
            forwardSpeedCorrectionUdot[4, 5] = -1.0 * temp2 * A0[2, 1];
            forwardSpeedCorrectionUdot[5, 5] = temp2 * A0[1, 1];

            return forwardSpeedCorrectionUdot;

        }

        public static Matrix ForwardSpeedCorrectionBU(double uBar, double omegaE, IMatrix A0, IMatrix B0)
        {
            Matrix forwardSpeedCorrectionU = new Matrix(6, 6);
            double temp = double.IsPositiveInfinity(omegaE) ? 0: (uBar / ( omegaE * omegaE));
            double temp2 = uBar * temp;
            for (int i = 0; i < 4; i++)
            {
                // These terms scale with uBar alone, so unlike the ones below they stay finite at
                // any frequency.
                forwardSpeedCorrectionU[4, i] = -1.0 * uBar * A0[2, i];
                forwardSpeedCorrectionU[5, i] = uBar * A0[1, i];
            }
            for (int i = 0; i < 4; i++)
            {
                forwardSpeedCorrectionU[i, 4] = uBar * A0[i, 2];
                forwardSpeedCorrectionU[i, 5] = -1.0 * uBar * A0[i, 1];
            }
            forwardSpeedCorrectionU[4, 4] = temp2 * B0[2, 2];
            forwardSpeedCorrectionU[5, 4] = -1.0 * temp2 * B0[1, 2];
            forwardSpeedCorrectionU[4, 5] = -1.0 * temp2 * B0[2, 1];
            forwardSpeedCorrectionU[5, 5] = temp2 * B0[1, 1];
            return forwardSpeedCorrectionU;
        }


        #region Gerritsma Beukelman
        public static ComplexVector ForwardSpeedCorrectionDiffraction(double uBar, double omegaE, ComplexVector Fd0)
        {
            // At zero speed or zero frequency the input vector itself is returned, not a copy.
            if (MathUtil.IsZero(omegaE) || MathUtil.IsZero(uBar))
            {
                return Fd0;
            }
            ComplexVal lambda = new ComplexVal(0, -1.0*uBar / omegaE);
            ComplexVector forceCorrection = new ComplexVector(6);
            forceCorrection[0] = Fd0[0];
            forceCorrection[1] = Fd0[1];
            forceCorrection[2] = Fd0[2];
            forceCorrection[3] = Fd0[3];
            // lambda equals -i times uBar over omegaE; for example, uBar 5 and omegaE 2 give
            // lambda = -2.5i.
            forceCorrection[4] = Fd0[4] - lambda * Fd0[2];
            forceCorrection[5] = Fd0[5] + lambda * Fd0[1];
            return forceCorrection;
        }


        /// <summary>
        /// Gerritsma Beukelman drift force (in heave). The mean drift force is returned, positive upwards.
        /// </summary>
        public static double AddedResistanceGerritsmaBeukelman(double k, double u, double cosMu, double omegaE, 
                                                               double[] x, double[] a33, double[] b33,
                                                               ComplexVal raoHeave, ComplexVal raoPitch)
        {
            // get central difference approximations to dA33 / dx

            double[] da33dx = new double[x.Length];
            // At least two stations are needed, and x must be strictly increasing, otherwise the
            // one-sided differences divide by zero.
            int xLast = x.Length - 1;
            // Forward and aft sections are typically (zero area) points.
            da33dx[0] = (a33[1] - a33[0]) / (x[1] - x[0]);
            da33dx[xLast] = (a33[xLast] - a33[xLast-1]) / (x[xLast] - x[xLast - 1]);
            for (int i = 1; i <= xLast-1; i++)
            {
                // The interior slope is the mean of the backward and forward differences, which
                // remains valid on unevenly spaced stations.
                da33dx[i] = 0.5 * (a33[i + 1] - a33[i]) / (x[i+1] - x[i]) + 0.5 * (a33[i] - a33[i-1]) / (x[i] - x[i-1]);
            }
            var integrator = new TrapezoidalIntegrator();
            // integrate from the aft end forward.
            integrator.Reset(x[0], 0);
            for (int i = 0; i <= xLast; i++)
            {
                double xOffSet = x[i];
                double Nx = b33[i] - u * da33dx[i];
                // The ampitude of the vertical motion at the section offset from the hinge is: heave + chi * pitch
                ComplexVal husx = raoHeave - xOffSet * raoPitch;
                // The area of a longitudinal section is remapped
                // S(x)_n . where S is a longitudinal area.
                ComplexVal remap = ComplexVal.Exp(new ComplexVal(0, -k * xOffSet * cosMu));
                ComplexVal Sxn = husx - remap;
                // This is the squared modulus of the relative motion, not its magnitude.
                double absSx = Sxn.Real * Sxn.Real + Sxn.Imaginary * Sxn.Imaginary;
                integrator.Step(xOffSet, Nx * absSx);
            }
            // A final zero-valued step is taken at the last x, closing the integral back to the
            // axis.
            integrator.Step(x[xLast], 0);
            return -0.25 * k * cosMu * omegaE  * integrator.Area;
        }
        #endregion
    }
}

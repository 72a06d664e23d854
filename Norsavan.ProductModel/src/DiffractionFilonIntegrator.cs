using System;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Integrator class that computes the Filon Product Integral for numerical integration of product integrals
    /// </summary>
    public class DiffractionFilonIntegrator
    {
        /// <summary>
        /// Initializes a new instance of the Filon integration class.
        /// </summary>
        /// <param name="k">Incident wavenumber.</param>
        /// <param name="mu">Incident plane angle.</param>
        /// <remarks>
        /// Wavenumber k will always be non-negative.  For intersection angle mu \in [0,2 pi)
        /// some relationships will be negative.
        /// </remarks>
        public DiffractionFilonIntegrator(double k, double mu)
        {
            // Every step integrates h(x)·e^(-i·b·x), with b the wavenumber component along the
            // integration axis. For mu = pi/2 (or 3·pi/2) b is zero up to cos rounding, and b is
            // negative for mu between those two angles.
            _b = k * Math.Cos(mu);
            _bi = new ComplexVal(0.0, _b);

            // When b is exactly zero this is infinity, not an exception. Those inverses are then
            // never read, because Step sends every step to SingularStep, which uses only _b and
            // _bi.
            double invb = 1.0 / _b;
            _invbi = new ComplexVal(0.0, invb);
            _invb2 = Math.Pow(invb, 2.0);
            _invb3i = new ComplexVal(0.0, Math.Pow(invb, 3));

            _xLast = 0.0;
            _hLast = new CMatrix();
            _F = new ComplexVector(6);
        }

        /// <summary>
        /// Resets the integration to start at the specified point.
        /// </summary>
        /// <param name="x">Start of the integration range.</param>
        /// <param name="h">Integrand value at the start.</param>
        /// <remarks>
        /// The accumulated integrals are cleared.
        /// </remarks>
        public void Reset(double x, CMatrix h)
        {
            // The point and value stored here are the lower end of the first Step. Step reads
            // _hLast[0..3, 0], so h needs at least four rows in column 0.
            _xLast = x;
            _hLast.SetCanonical(h);
            _F = new ComplexVector(6);
        }

        /// <summary>
        /// Performs an additional integration step to the specified point.
        /// </summary>
        /// <param name="x">Upper end of the integration range.</param>
        /// <param name="h">Integrand value at destination.</param>
        /// <remarks>
        /// The <see cref="Fd"/> property gives the results including this additional step.
        /// </remarks>
        public void Step(double x, CMatrix h)
        {
            double dx = x - _xLast;
            // If the phase change over the step is below 0.05, the closed form in NonSingularStep
            // divides by powers of b while subtracting nearly equal exponentials, so the series
            // form is used instead. A zero-length step also lands here and adds nothing, because
            // dx2 is 0.
            if (Math.Abs(_b * dx) < 0.05)
                SingularStep(x, h);
            else
                NonSingularStep(x, h);

            // The previous point must be updated only after the step, since both step helpers read
            // it as the lower end.
            _xLast = x;
            _hLast.SetCanonical(h);
        }

        /// <summary>
        /// Helper method to perform a single Filon integration step when the phase change over the step is small.
        /// </summary>
        /// <param name="x">Upper end of the integration range.</param>
        /// <param name="h">Integrand value at destination.</param>
        /// <remarks>
        /// This case must be treated differently to avoid dividing by zero.
        /// </remarks>
        private void SingularStep(double x, CMatrix h)
        {
            // Expand the exponential about the step start: x = x0 + u, u in [0, dx2].
            double x0 = _xLast;
            // Local coordinate u = x - x0 keeps the series small. Because x1 is 0, every x1 term
            // vanishes and h1x reduces to dx·(h1 + 2·h3). For example, h1 = h3 = 1 and dx = 2 give
            // h1x = 6, so dx2·h1x/6 = 2 = ∫0..2 u du.
            double x1 = 0.0;
            double x3 = x - x0;
            double dx2 = x3 - x1;
            // e^(-i·b·(x0+u)) = e0·e^(-i·b·u), so the local series results are shifted back to
            // absolute x by this factor.
            ComplexVal e0 = ComplexVal.Polar(1.0, -_b * x0);

            for (int i = 0; i < 4; i++)
            {
                ComplexVal h1 = _hLast[i, 0];
                ComplexVal h3 = h[i, 0];

                ComplexVal h0 = h1 + h3;
                ComplexVal h1x = x1 * (2.0 * h1 + h3) + x3 * (2.0 * h3 + h1);
                ComplexVal h2x2 = x1 * (x1 * (3.0 * h1 + h3) + 2.0 * h1 * x3) + x3 * (x3 * (3.0 * h3 + h1) + 2.0 * h3 * x1);
                ComplexVal h3x3 = x1 * x1 * (x1 * (4.0 * h1 + h3) + x3 * (3.0 * h1 + 2.0 * h3)) + x3 * x3 * (x3 * (4.0 * h3 + h1) + x1 * (3.0 * h3 + 2.0 * h1));

                // Linear h times the expansion 1 - i·b·u - (b·u)²/2, integrated over the step. The
                // truncation error grows with (b·dx)³, which the 0.05 threshold keeps small.
                ComplexVal f0 = dx2 * (h0 / 2.0 - h1x * _bi / 6.0 - h2x2 * _b * _b / 24.0);
                _F[i, 0] = _F[i, 0] + e0 * f0;
                if (i == 2)
                {
                    // Entry 4 accumulates -∫ x·h_2·e^(-i·b·x). Since x = x0 + u, it equals the
                    // u-moment series plus x0 times the plain integral f0.
                    _F[4, 0] = _F[4, 0] + -1.0 * e0 * (dx2 * (h1x / 6.0 - h2x2 * _bi / 12.0 - h3x3 * _b * _b / 40.0) + x0 * f0);
                }
                if (i == 1)
                {
                    // Entry 5 is the same moment for h_1 with a positive sign.
                    _F[5, 0] = _F[5, 0] + 1.0 * e0 * (dx2 * (h1x / 6.0 - h2x2 * _bi / 12.0 - h3x3 * _b * _b / 40.0) + x0 * f0);
                }
            }
        }

        /// <summary>
        /// Helper method to perform a single Filon integration step in typical case.
        /// </summary>
        /// <param name="x">Upper end of the integration range.</param>
        /// <param name="h">Integrand value at destination.</param>
        /// <remarks>
        /// This method assumes none of the divisors are zero.
        /// </remarks>
        private void NonSingularStep(double x, CMatrix h)
        {
            double x1 = _xLast;
            double x2 = x;

            ComplexVal e1 = ComplexVal.Polar(1.0, -_b * x1);
            ComplexVal e2 = ComplexVal.Polar(1.0, -_b * x2);
            double dx = x2 - x1;
            ComplexVal de = e2 - e1;
            // For linear h over the step, ∫h·e^(-i·b·x) = (i/b)·[h·e] + h'·(e2 - e1)/b², with h' =
            // (h2 - h1)/dx. This is exact for any b·dx, but it divides by b.
            ComplexVal a = de * _invb2 / dx;
            ComplexVal b = x1 * e1 - x2 * e2;

            for (int i = 0; i < 4; i++)
            {
                ComplexVal h1 = _hLast[i, 0];
                ComplexVal h2 = h[i, 0];

                _F[i, 0] = _F[i, 0] + _invbi * (h2 * e2 - h1 * e1);
                _F[i, 0] = _F[i, 0] + (h2 - h1) * a;
            }
            for (int i = 4; i < 6; i++)
            {
                double s;
                ComplexVal h1;
                ComplexVal h2;
                // Rows 4 and 5 mirror SingularStep: -∫x·h_2·e for entry 4 and +∫x·h_1·e for entry
                // 5.
                if (i == 4)
                {
                    s = -1.0;
                    h1 = new ComplexVal(_hLast[2, 0]);
                    h2 = new ComplexVal(h[2, 0]);
                }
                else
                {
                    s = 1.0;
                    h1 = new ComplexVal(_hLast[1, 0]);
                    h2 = new ComplexVal(h[1, 0]);
                }

                // F_i term
                ComplexVal Fd0term = (x2 * h2 * e2 - x1 * h1 * e1) * _invbi;
                // F_i term
                ComplexVal Fd1term = (h1 * x2 - h2 * x1) * a;
                // F_i term
                ComplexVal g = -2.0 * (h2 - h1) / dx;
                // x·h(x) is quadratic, so integrating by parts three times gives terms in 1/b,
                // 1/b² and 1/b³. g is minus the second derivative of x·h, which is 2·h'.
                ComplexVal Fd2term = g * b * _invb2;
                // F_(i+3) term
                ComplexVal Fd3term = g * de * _invb3i;
                // The four terms together are the exact step integral of x·h·e^(-i·b·x) for linear
                // h. The sign s is applied only after they are summed.
                _F[i, 0] = _F[i, 0] + s * (Fd0term + Fd1term + Fd2term + Fd3term);
            }
        }


        private double _b;
        private ComplexVal _bi;
        private ComplexVal _invbi;
        private double _invb2;
        private ComplexVal _invb3i;
        private double _xLast;
        private CMatrix _hLast;
        /// <summary>
        /// _F rows 0..3 hold ∫h_i·e^(-i·b·x), and rows 4 and 5 hold the signed first moments. Only
        /// Reset clears it.
        /// </summary>
        private ComplexVector _F;

        /// <summary>
        /// Gets the total of the most recently integrated product integrals.
        /// </summary>
        public ComplexVector Fd
        {
            // A new vector is built from column 0 on every get.
            get { return new ComplexVector(_F.Column(0)); }
        }
    }
}

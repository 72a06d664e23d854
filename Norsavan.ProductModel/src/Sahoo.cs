using System;
using System.ComponentModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Resistance method for the SKLOD regression from the paper by Sahoo, Browne, Salas (2016):
    /// Sahoo, Prasanta K., Hannah Browne, and Mark Salas (2016) "Wave resistance estimation of a catamaran in calm water" Marine Systems & Ocean Technology 11.1-2: pp 21-29.
    /// and their earlier paper:
    /// Sahoo, P. K., & Salas, M. (2011) "Wave resistance estimation of round bilge catamaran hulls: Part I: development of a simple regression." Marine Systems & Ocean Technology 5.2: 5-28.
    /// </summary>
    [DisplayName("Sahoo, Browne, Salas")]
    [Description(" A round bilge systematic series that was used for this analysis is based on typical hull forms used by the high-speed ferry industry in Australia.")]
    public class Sahoo : ResistanceMethodBase, IResistanceMethod
    {
        #region Coefficients

        // The set of tabulated speeds used for the SKLOD regression
        double[] _fn = { 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0 };

        #region The coefficients

        /// <summary>
        /// Sahoo rows are natural-log constant c1, followed by exponents c2 to c8 in the order
        /// Evaluate applies them. Zero entries drop that ratio at that speed.
        /// </summary>
        double[] _c1 = { 2.571, 0.585, 3.324, 2.439, 1.809, 1.055, 0.603, -0.466, -1.221 };
        double[] _c2 = { 0.436, 0.0, 0.0, 0.379, -0.11, 0.0, 0.222, 0.049, 0.0 };
        double[] _c3 = { 0.0, 0.0, -0.471, 0.0, 0.0, 0.082, 0.266, 0.162, 0.117 };
        double[] _c4 = { 0.0, 0.945, -0.963, -0.6, 0, -0.025, 0.0, 0.0, 0.0 };
        double[] _c5 = { -4.124, -3.282, -3.523, -4.262, -3.625, -3.617, -3.869, -3.322, -3.046 };
        double[] _c6 = { -0.039, 0.246, 0.0, 0.0, -0.061, 0.0, 0.0, 0.128, 0.264 };
        double[] _c7 = { -0.199, 0.087, -0.688, -0.337, -0.095, -0.064, 0.0, 0.0, 0.0 };
        double[] _c8 = { 0.037, -0.089, -0.035, -0.368, -0.314, -0.181, -0.069, -0.006, 0.075 };

        #endregion

        #endregion

        #region Data Members

        /// <summary>
        /// Set by the constructor and read by Evaluate. IsAcceptable works from a Hydrostatics
        /// instance instead of these fields.
        /// </summary>
        double _beam;
        double _draft;
        double _lwl;
        double _displacedVolume;
        double _separation;
        double _wettedSurface;
        double _deadRise;
        double _halfAngle;

        #endregion

        #region Constructors

        /// <summary>
        /// No ops constructor
        /// </summary>
        public Sahoo()
        {
            // Every field is zero here, so Evaluate produces NaN or infinity rather than an
            // exception. Use the main constructor before evaluating.
            _lwl = 0D;
            _beam = 0D;
            _draft = 0D;
            _displacedVolume = 0D;
            _separation = 0D;
            _wettedSurface = 0D;
            _deadRise = 0D;
            _halfAngle = 0D;
        }

        /// <summary>
        /// The main constructor.
        /// </summary>
        /// <param name="lwl">Waterline length (m)</param>
        /// <param name="beam">Beam at waterline (m)</param>
        /// <param name="draft">Draft, to baseline (m)</param>
        /// <param name="displacedVolume">Volume displaced (m^3)</param>
        /// <param name="separation">Separation between staggered demihull centerlines (m)</param>
        /// <param name="wettedSurface">Wetted surface area (m^2)</param>
        /// <param name="deadRise">Deadrise angle at LOS (tangent to horizontal)</param>
        /// <param name="halfAngle">Waterplane half-angle at bow (tangent to horizontal)(degrees)</param>
        public Sahoo(double lwl, double beam, double draft, double displacedVolume, double separation, double wettedSurface, double deadRise, double halfAngle)
        {
            _lwl = lwl;
            _beam = beam;
            _draft = draft;
            _displacedVolume = displacedVolume;
            _separation = separation;
            _wettedSurface = wettedSurface;
            _deadRise = deadRise;
            _halfAngle = halfAngle;

        }
        #endregion

        /// <summary>
        /// Test to see whether specified hydrostatics are within the constructor envelope for generality.
        /// </summary>
        /// <param name="hydrostatics">The set of hydrostatic properties to test.</param>
        /// <returns>Whether the specified hydrostatic values are within the specified range of the resistance method.</returns>
        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            double loa = hydrostatics.Lwl;
            double del = hydrostatics.Volume;
            double beam = hydrostatics.Bwl;
            double draft = hydrostatics.Draft;
            double cb = hydrostatics.Cb;

            // Slenderness L/Del^(1/3). For example, 30 / 20^(1/3) = 30 / 2.714 = 11.05, inside
            // 8.04 to 11.2.
            double lDel = loa / Math.Pow(del, 1 / 3D);
            double lBm = loa / beam;
            double bmTt = beam / draft;

            // All four ratios must fall inside the closed ranges the series covered. A value
            // exactly on a limit passes.
            if (lDel < 8.04 || lDel > 11.2) return false;
            if (lBm < 10 || lBm > 15) return false;
            if (bmTt < 1.5 || bmTt > 2.5) return false;
            if (cb < 0.4 || cb > 0.5) return false;
            return true;
        }

        /// <summary>
        /// Evaluate the method for a specified speed and fluid properties.
        /// </summary>
        /// <param name="speed">Hull speed (m/s)</param>
        /// <param name="fp">The physical properties of the fluid. Uses gravity only.</param>
        /// <returns>The resistance in Newtons.</returns>
        public double Evaluate(double speed, FluidProperties fp)
        {
            // Froude number on waterline length. For example, 5 m/s on 20 m gives 5 / 14.005 =
            // 0.357.
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // The speed table spans 0.2 to 1.0. Beyond that range there is no bracketing interval
            // to interpolate, so the method throws.
            if (frNo < 0.2 || frNo > 1.0) throw new ArgumentOutOfRangeException("requested speed is out of range for the SKLOD regression.");

            double[] coeffs = EvaluateCoefficients(frNo);

            double loa = _lwl;
            // Block coefficient from the stored dimensions, for example 10 / (20 * 1 * 0.8) =
            // 0.625.
            double cb = _displacedVolume / (_lwl * _beam * _draft);
            double drt = _draft;

            double rWave = 0.0;
            // The first coefficient is taken as a natural log, so it passes through Math.Exp. For
            // example, c1 = 1.055 at Fn 0.7 gives a multiplier of 2.872. The remaining
            // coefficients are exponents on the hull ratios, so a zero deadrise or half angle
            // makes the product 0 or infinity unless that exponent is zero.
            rWave = Math.Exp(coeffs[0]) *
                           Math.Pow(loa / _beam, coeffs[1]) *
                           Math.Pow(_beam / drt, coeffs[2]) *
                           Math.Pow(cb, coeffs[3]) *
                           Math.Pow(loa / Math.Pow(_displacedVolume, 1 / 3.0), coeffs[4]) *
                           Math.Pow(_halfAngle, coeffs[5]) *
                           Math.Pow(_deadRise, coeffs[6]) *
                           Math.Pow(_separation / loa, coeffs[7]);

            // At this time, not considering viscous effects in the evaluation.

            return rWave;
        }

        /// <summary>
        /// Evaluate the polynomial coefficients for the specified speed/Froude #.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>An 8-length array containing the coefficients.</returns>
        private double[] EvaluateCoefficients(double frNo)
        {
            // Slot k holds row c(k+1) at frNo. Evaluate relies on this order, with slot 0 used as
            // a log.
            double[] coefficients = new double[8];

            int i = 0;
            for (int ix = 0; ix < _fn.Length - 1; ix++)
            {
                if (frNo >= _fn[ix] && frNo <= _fn[ix + 1])
                    i = ix;
            }

            // For example, c1 at Fn 0.35 lies halfway between 0.585 and 3.324, giving 1.9545.
            coefficients[0] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c1[i], _c1[i + 1]);
            coefficients[1] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c2[i], _c2[i + 1]);
            coefficients[2] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c3[i], _c3[i + 1]);
            coefficients[3] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c4[i], _c4[i + 1]);
            coefficients[4] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c5[i], _c5[i + 1]);
            coefficients[5] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c6[i], _c6[i + 1]);
            coefficients[6] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c7[i], _c7[i + 1]);
            coefficients[7] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c8[i], _c8[i + 1]);

            return coefficients;
        }
    }
}

using System;
using System.ComponentModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Use the SKLOD regression from "Form Factor and Wave Resistance Estimation for Catamarans: A Design Perspective"
    /// References:
    /// 
    /// http://link.springer.com/chapter/10.1007/978-4-431-56094-2_56#page-1
    /// 
    /// Schwetz and Sahoo (2016). "Form factor and wave resistance estimation for catamarans: A design perspective" 
    /// In Bubble-driven Marine Vehicles, High-Speed Vehicles and Ventilated Cavitation. Papers presented at CAV2015, pp 316-320.
    /// Tokyo: Springer pp 316-320.
    /// </summary>
    [DisplayName("Schwetz, Sahoo")]
    [Description(" A hard chine bilge systematic series")]
    public class Schwetz : ResistanceMethodBase, IResistanceMethod
    {
        #region Coefficients

        // The set of tabulated speeds used for the SKLOD regression
        double[] _fn = { 0.5, 0.6, 0.7, 0.8, 0.9, 1.0, 1.1, 1.2, 1.3, 1.4 };

        #region The coefficients

        /// <summary>
        /// Each row holds one regression coefficient per Froude number in _fn, so each row needs
        /// exactly _fn.Length entries. Schwetz rows are multipliers and exponents of a product
        /// form; see Evaluate.
        /// </summary>
        double[] _c1 = { 2.151E7, 8509, 21940, 55080, 148800, 13030, 5438, 8261000, 14400000000, 1965000000000 };
        double[] _c2 = { -12.18, -8.207, -8.84, -9.388, -9.938, -8.59, -8.002, -12.005, -16.09, -18.571 };
        double[] _c3 = { -0.195, -0.235, -0.18, -0.106, -0.046, -0.016, 0.023, 0.015, 0.004, 0.003 };
        double[] _c4 = { -0.042, 0.0, -0.073, -0.182, -0.285, -0.422, -0.403, -0.164, 0.072, 0.348 };
        double[] _c5 = { 0.018, 0.0, 0.027, 0.042, 0.05, 0.026, -0.012, 0.02, 0.102, 0.116 };
        double[] _c6 = { 2.818, 1.942, 1.992, 2.012, 2.029, 1.583, 1.303, 2.302, 3.23, 3.649 };
        double[] _c7 = { -3.398, -2.035, -2.215, -2.327, -2.399, -1.757, -1.264, -2.473, -3.69, -4.052 };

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
        double _lcf;
        double _lcb;
        double _halfAngle;

        #endregion

        #region Constructors

        /// <summary>
        /// No ops constructor
        /// </summary>
        public Schwetz()
        {
            // Every field is zero here, so Evaluate divides by zero and returns NaN or infinity
            // rather than throwing. Use the main constructor before evaluating.
            _lwl = 0D;
            _beam = 0D;
            _draft = 0D;
            _displacedVolume = 0D;
            _separation = 0D;
            _wettedSurface = 0D;
            _lcf = 0D;
            _lcb = 0D;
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
        /// <param name="lcb">Longitudinal center of buoyancy from FP (m)</param>
        /// <param name="lcf">Longitudinal center of flotation from FP (%LWL)</param>
        /// <param name="halfAngle">Half angle at bow (degrees)</param>
        public Schwetz(double lwl, double beam, double draft, double displacedVolume, double separation, double wettedSurface, double lcb, double lcf, double halfAngle)
        {
            _lwl = lwl;
            _beam = beam;
            _draft = draft;
            _displacedVolume = displacedVolume;
            _separation = separation;
            _wettedSurface = wettedSurface;
            _lcf = lcf;
            _lcb = lcb;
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
            // The local name stands as it is, but it holds the waterline length, not a volume.
            double vol = hydrostatics.Lwl;
            double lcf = hydrostatics.LCF;
            double lcb = hydrostatics.LCB;
            double del = hydrostatics.Volume;
            double beam = hydrostatics.Bwl;
            double draft = hydrostatics.Draft;
            double cb = hydrostatics.Cb;

            // Slenderness L/Del^(1/3). For example, 20 / 10^(1/3) = 20 / 2.154 = 9.28, which is
            // inside 6.3 to 9.6.
            double lDel = vol / Math.Pow(del, 1 / 3D);
            double lbCb = lcb / lcf;
            double lBT = beam / draft;

            // Each ratio must lie inside the closed range the regression was fitted over. Hitting
            // an end value exactly is still accepted.
            if (lDel < 6.3 || lDel > 9.6) return false;
            if (lbCb < 0.92 || lbCb > 1.2) return false;
            if (lBT < 1.47 || lBT > 2.3) return false;
            if (cb < 0.46 || cb > 0.68) return false;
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
            // Froude number on waterline length. For example, 10 m/s on a 20 m waterline gives 10
            // / sqrt(9.80665 * 20) = 10 / 14.005 = 0.714.
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // The speed table runs from 0.5 to 1.4. Outside it, interpolation would have no
            // bracketing pair of table entries, so the method throws instead.
            if (frNo < 0.5 || frNo > 1.4) throw new ArgumentOutOfRangeException("requested speed is out of range for the SKLOD regression.");

            double[] coeffs = EvaluateCoefficients(frNo);

            double loa = _lwl;
            // Block coefficient from the stored dimensions, for example 10 / (20 * 1 * 0.8) =
            // 0.625.
            double cb = _displacedVolume / (_lwl * _beam * _draft);
            double drt = _draft;

            double rWave = 0.0;
            // The product form is C1 times each hull ratio raised to its own coefficient C2 to C7.
            // Any zero ratio, such as a zero half angle, drives the result to 0 or infinity
            // depending on the exponent's sign.
            rWave = coeffs[0] * Math.Pow(loa / Math.Pow(_displacedVolume, 1 / 3.0), coeffs[1]) *
                               Math.Pow(_separation / _lwl, coeffs[2]) *
                               Math.Pow(_lcb / _lcf, coeffs[3]) *
                               Math.Pow(_halfAngle, coeffs[4]) *
                               Math.Pow(_beam / drt, coeffs[5]) *
                               Math.Pow(cb, coeffs[6]);

            // At this time, not considering viscous effects in the evaluation.

            return rWave;
        }

        /// <summary>
        /// Evaluate the polynomial coefficients for the specified speed/Froude #.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>A 7-length array containing the coefficients.</returns>
        private double[] EvaluateCoefficients(double frNo)
        {
            // Slot k holds row c(k+1) interpolated at frNo. Evaluate depends on this order.
            double[] coefficients = new double[7];

            int i = 0;
            for (int ix = 0; ix < _fn.Length - 1; ix++)
            {
                if (frNo >= _fn[ix] && frNo <= _fn[ix + 1])
                    i = ix;
            }

            // Linear interpolation between neighbouring table entries. For example, c2 at Fn 0.75
            // is (-8.84 + -9.388) / 2 = -9.114.
            coefficients[0] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c1[i], _c1[i + 1]);
            coefficients[1] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c2[i], _c2[i + 1]);
            coefficients[2] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c3[i], _c3[i + 1]);
            coefficients[3] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c4[i], _c4[i + 1]);
            coefficients[4] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c5[i], _c5[i + 1]);
            coefficients[5] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c6[i], _c6[i + 1]);
            coefficients[6] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _c7[i], _c7[i + 1]);

            return coefficients;
        }
    }
}

using System;
using System.ComponentModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Use the SKLOD regression from the paper by Pham, Kantimahanthi, Sahoo (2012) "A preliminary study on the prediction of wave resistance for catamarans in calm water", 
    /// J. Marine Sci. Technol. 22: 379-385.
    /// </summary>
    [DisplayName("Pham, Kantimahanthi and Sahoo")]
    [Description("A systematic series of 18 hard-chine demi-hulls were generated, and their wave resistance in calm water determined using SHIPFLOW.The recorded data were then statistically analysed to determine an accurate regression equation.The achieved regression equation has been compared with three empirical methods that have commonly been used so far.The accuracy of the established regression equation has been seen to deviate appreciably by various sources of uncertainties. Verification of theequation with experimental database is also lacking. Further research is therefore needed to refine theaccuracy as well as to complete the selection of crucial parameters employed. However, the results obtained have shown considerable promise, and a regression equation for predicting wave resistance of single chine catamaran hull forms in calm water can be seen as achievable.")]
    public class Pham : ResistanceMethodBase, IResistanceMethod
    {
        #region Coefficients

        // The set of tabulated speeds used for the SKLOD regression
        double[] _fn = { 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0, 1.1, 1.2, 1.3, 1.4, 1.5 };

        #region The coefficients

        /// <summary>
        /// Pham rows are multiplier alpha, then exponents beta1 to beta4 on L/B, B/T, Cb and S/L in
        /// that order. Each row has one entry per _fn value.
        /// </summary>
        double[] _alpha = { 2.507751, 2.448887, 2.231476, 1.898569, 1.543052, 1.20842, 0.911271, 0.63404, 0.391235, 0.162273, 0.0027, -0.028588 };
        double[] _beta1 = { -2.255878, -2.42472, -2.442478, -2.402987, -2.351095, -2.308691, -2.279982, -2.257688, -2.242743, -2.233282, -2.235047, -2.268397 };
        double[] _beta2 = { -1.819332, -1.582805, -1.528469, -1.489982, -1.442334, -1.384697, -1.317368, -1.24056, -1.155136, -1.050167, -0.908676, -0.692935 };
        double[] _beta3 = { 0.921796, 0.861936, 0.931836, 0.961013, 0.965683, 0.96665, 0.979194, 0.995197, 1.021166, 1.036256, 1.119485, 1.326583 };
        double[] _beta4 = { -0.02667, -0.278595, -0.232555, -0.129839, -0.046904, -0.004858, 0.004593, -0.004378, -0.017454, -0.027712, -0.031137, -0.035505 };
        #endregion

        #endregion

        #region Data Members

        /// <summary>
        /// Set by the constructor and read by Evaluate. IsAcceptable uses a Hydrostatics instance
        /// instead.
        /// </summary>
        double _beam;
        double _draft;
        double _lwl;
        double _displacedVolume;
        double _separation;
        double _wettedSurface;

        #endregion

        #region Constructors

        /// <summary>
        /// No ops constructor
        /// </summary>
        public Pham()
        {
            // All fields are zero here, so Evaluate returns NaN or infinity without throwing. Use
            // the main constructor before evaluating.
            _lwl = 0D;
            _beam = 0D;
            _draft = 0D;
            _displacedVolume = 0D;
            _separation = 0D;
            _wettedSurface = 0D;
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
        public Pham(double lwl, double beam, double draft, double displacedVolume, double separation, double wettedSurface)
        {
            _lwl = lwl;
            _beam = beam;
            _draft = draft;
            _displacedVolume = displacedVolume;
            _separation = separation;
            _wettedSurface = wettedSurface;

        }
        #endregion

        /// <summary>
        /// Test to see whether specified hydrostatics are within the constructor envelope for generality.
        /// </summary>
        /// <param name="hydrostatics">The set of hydrostatic properties to test.</param>
        /// <returns>Whether the specified hydrostatic values are within the specified range of the resistance method.</returns>
        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            double vol = hydrostatics.Lwl;
            double del = hydrostatics.Volume;
            double beam = hydrostatics.Bwl;
            double draft = hydrostatics.Draft;
            double cb = hydrostatics.Cb;

            // Slenderness L/Del^(1/3) on waterline length, which is the value held in the local
            // named vol.
            double lDel = vol / Math.Pow(del, 1 / 3D);
            double lBm = vol / beam;
            double bmTt = beam / draft;

            // Closed ranges of the regression's fitted envelope. Note the narrow block coefficient
            // band of 0.55 to 0.6.
            if (lDel < 6.3 || lDel > 12.58) return false;
            if (lBm < 10.4 || lBm > 20.8) return false;
            if (bmTt < 1.5 || bmTt > 2.5) return false;
            if (cb < 0.55 || cb > 0.6) return false;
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
            // Froude number on waterline length. For example, 15 m/s on 20 m gives 15 / 14.005 =
            // 1.071.
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // The table spans 0.4 to 1.5. Outside that range, interpolation has no bracketing
            // pair, so the method throws.
            if (frNo < 0.4 || frNo > 1.5) throw new ArgumentOutOfRangeException("requested speed is out of range for the SKLOD regression.");

            double[] coeffs = EvaluateCoefficients(frNo);

            double loa = _lwl;
            // Block coefficient from the stored dimensions. It is assumed, not checked, to match
            // the 0.55 to 0.6 envelope.
            double cb = _displacedVolume / (_lwl * _beam * _draft);
            double drt = _draft;

            double rWave = 0.0;
            // Alpha multiplies the product of the four ratios, each raised to its beta. A zero
            // separation gives infinity, because beta4 is mostly negative.
            rWave = coeffs[0] * Math.Pow(loa / _beam, coeffs[1]) *
                               Math.Pow(_beam / drt, coeffs[2]) *
                               Math.Pow(cb, coeffs[3]) *
                               Math.Pow(_separation / loa, coeffs[4]);

            // At this time, not considering viscous effects in the evaluation.

            return rWave;
        }

        /// <summary>
        /// Evaluate the polynomial coefficients for the specified speed/Froude #.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>A 5-length array containing the coefficients.</returns>
        private double[] EvaluateCoefficients(double frNo)
        {
            // Slot 0 holds alpha and slots 1 to 4 hold beta1 to beta4, matching the factor order
            // in Evaluate.
            double[] coefficients = new double[5];

            int i = 0;
            for (int ix = 0; ix < _fn.Length - 1; ix++)
            {
                if (frNo >= _fn[ix] && frNo <= _fn[ix + 1])
                    i = ix;
            }

            // For example, alpha at Fn 0.65 is (2.231476 + 1.898569) / 2 = 2.0650225.
            coefficients[0] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _alpha[i], _alpha[i + 1]);
            coefficients[1] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _beta1[i], _beta1[i + 1]);
            coefficients[2] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _beta2[i], _beta2[i + 1]);
            coefficients[3] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _beta3[i], _beta3[i + 1]);
            coefficients[4] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _beta4[i], _beta4[i + 1]);

            return coefficients;
        }
    }
}

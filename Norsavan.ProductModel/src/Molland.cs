/*
 * Estimates catamaran wave resistance from hull dimensions stored at construction, using
 * regression tables indexed by Froude number. Evaluate turns a speed into a Froude number and
 * rejects values outside 0.2 to 1.0. It then has EvaluateCoefficients interpolate sixteen
 * coefficients between the two tabulated speeds that bracket that number. Those coefficients
 * weight the length-beam, beam-draft, length-displacement and separation-length ratios and their
 * products. EvaluateFormFactor applies a fixed fifteen-term set to the same ratios plus a supplied
 * monohull form factor. IsAcceptable screens a Hydrostatics object against ratio ranges without
 * touching the stored dimensions.
 */
using System;
using System.ComponentModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Use the SKLOD regression by Molland, Wellicome and Couser (1994) 
    /// </summary>
    [DisplayName("Molland")]
    [Description("")]
    public class Molland: ResistanceMethodBase, IResistanceMethod
    {
        #region Coefficients

        /// <summary>
        /// Fixed regression weights for EvaluateFormFactor, indexed in the order its terms are
        /// summed; entry 0 is zero, so that sum has no constant part.
        /// </summary>
        double[] _formFactorA = new double[] { 0.0, 0.258, 2.505, -150.791, 4.932, -1.446, 68.628, 6.549, -2.506, -2.432, 100.173, -1.636, 1.417, -43.355, -2.927 };

        // The set of tabulated speeds used for the SKLOD regression
        double[] _fn = { 0.2, 0.25, 0.3, 0.35, 0.4, 0.45, 0.5, 0.55, 0.6, 0.65, 0.7, 0.75, 0.8, 0.85, 0.9, 0.95, 1.0 };

        #region The coefficients

        /// <summary>
        /// Left at its default of seventeen zeros, so coeffs[0] always interpolates to zero and the
        /// constant term of the wave sum vanishes at every speed.
        /// </summary>
        double[] _b00 = new double[17];
        /// <summary>
        /// Each _bNN table holds one coefficient at the seventeen speeds in _fn, position for
        /// position; every table must keep exactly that length, or EvaluateCoefficients reads past
        /// its end at the top interval.
        /// </summary>
        double[] _b01 = { -1.01, -0.624, -0.135, -1.87, -1.437, 2.504, 5.921, 3.149, 1.398, 0.701, 1.602, 2.173, 1.811, 1.841, 2.148, 2.448, 2.882 };
        double[] _b02 = { -3.482, -1.43, -1.171, -8.177, -2.62, 10.9, 19.565, 26.826, 29.096, 17.12, 13.789, 9.941, 9.833, 10.54, 13.265, 13.923, 14.586 };
        double[] _b03 = { 2.936, 0.911, 0.928, 5.059, 2.15, -6.979, -8.431, -2.589, 0.614, -0.514, -2.218, -2.585, -2.216, -1.971, -2.749, -3.472, -4.781 };
        double[] _b04 = { 0.434, 14.494, -21.61, 4.144, 32.489, 10.979, 39.226, 111.705, 107.296, 65.457, 59.031, 53.376, 44.561, 38.833, 33.474, 31.412, 7.184 };
        double[] _b05 = { -1.782, -0.576, -0.73, -2.346, -0.306, 4.132, 1.27, -1.619, -2.655, -0.368, 0.291, 0.192, 0.217, -0.315, 0.104, 0.402, 0.961 };
        double[] _b06 = { 0.053, 0.063, 0.012, 0.095, 0.082, -0.114, -0.324, -0.237, -0.191, -0.092, -0.122, -0.151, -0.139, -0.138, -0.168, -0.183, -0.189 };
        double[] _b07 = { 1.169, 0.573, 0.487, 2.106, 0.413, -2.901, -2.43, -2.989, -3.503, -2.409, -2.024, -1.356, -1.497, -1.409, -2.08, -2.266, -2.48 };
        double[] _b08 = { 2.437, 1.051, 3.235, 4.918, 2.854, -0.97, -11.378, -13.638, -9.326, -4.015, -5.949, -7.233, -6.278, -5.976, -5.934, -6.845, -5.623 };
        double[] _b09 = { 8.242, -3.927, 12.628, 21.604, -2.519, -7.798, -24.067, -77.986, -83.327, -38.325, -33.13, -26.712, -27.259, -28.43, -32.675, -36.448, -27.406 };
        double[] _b10 = { -6.962, -3.763, 0.754, -12.503, -11.615, 10.73, 13.5, -5.439, -13.326, -7.119, -2.283, -1.242, -1.141, -1.758, 0.171, 3.349, 9.518 };
        double[] _b11 = { 0.041, -0.004, 0.017, 0.012, -0.022, -0.1, 0.076, 0.244, 0.32, 0.12, 0.079, 0.067, 0.074, 0.106, 0.12, 0.117, 0.1 };
        double[] _b12 = { 4.23, 0.905, -0.351, 5.082, 2.83, -11.15, -6.242, 3.388, 6.584, 0.62, -0.876, 0.184, 0.618, 2.476, 1.401, -0.169, -2.972 };
        double[] _b13 = { -0.137, -0.043, -0.328, -0.27, -0.035, -0.046, 0.614, 1.254, 1.134, 0.512, 0.572, 0.637, 0.591, 0.556, 0.559, 0.599, 0.363 };
        double[] _b14 = { -2.816, 0.12, -1.728, -5.153, -0.28, 5.288, 3.816, 9.134, 10.051, 5.253, 4.822, 3.38, 3.702, 3.214, 4.515, 5.638, 5.129 };
        double[] _b15 = { -0.092, -0.021, 0.119, 0.021, -0.075, 0.444, 0.171, -0.586, -0.797, -0.199, -0.136, -0.169, -0.23, -0.33, -0.338, -0.315, -0.14 };

        #endregion

        #endregion

        #region Data Members

        /// <summary>
        /// Hull dimensions fixed at construction and read by Evaluate and EvaluateFormFactor; the
        /// parameterless constructor leaves them all zero, so those methods only give finite
        /// results after the main constructor.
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
        public Molland()
        {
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
        public Molland(double lwl, double beam, double draft, double displacedVolume, double separation, double wettedSurface)
        {
            // Values are stored unchecked; Evaluate divides by lwl, beam, draft and the cube root
            // of displacedVolume, so these must be nonzero for a finite result.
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
            // vol takes the waterline length and del the displaced volume; the three ratios below
            // are built from them.
            double vol = hydrostatics.Lwl;
            double del = hydrostatics.Volume;
            double beam = hydrostatics.Bwl;
            double draft = hydrostatics.Draft;

            // Example: Lwl 20 m, volume 15.625 m^3 (cube root 2.5), beam 2 m and draft 1 m give 8,
            // 10 and 2, all inside their ranges, so the method returns true.
            double lDel = vol / Math.Pow(del, 1 / 3D);
            double lBm = vol / beam;
            double bmTt = beam / draft;

            // Each bound is inclusive; a ratio exactly on a limit such as 6.27 passes, and the
            // first ratio out of range ends the check.
            if (lDel < 6.27 || lDel > 9.5) return false;
            if (lBm < 7.0 || lBm > 15.1) return false;
            if (bmTt < 1.5 || bmTt > 2.5) return false;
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
            // Froude number from the stored waterline length; for instance Lwl 25 m and speed 7.83
            // m/s give about 7.83 / sqrt(9.81 × 25) ≈ 0.50.
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // The guard keeps EvaluateCoefficients inside the table, whose search would otherwise
            // fall back to the first interval for speeds outside 0.2 to 1.0.
            if (frNo < 0.2 || frNo > 1.0) throw new ArgumentOutOfRangeException("requested speed is out of range for the SKLOD regression.");

            double[] coeffs = EvaluateCoefficients(frNo);

            double rWave = 0.0;
            // Terms 1 to 4 are the single ratios L/B, B/T, L/∇^(1/3) and S/L, 5 to 10 their
            // pairwise products, 11 to 14 the triple products and 15 the product of all four; the
            // unbracketed chains of multiplication and division evaluate left to right, giving the
            // same product as the bracketed form.
            rWave = coeffs[0] + coeffs[1] * _lwl / _beam + coeffs[2] * _beam / _draft + coeffs[3] * _lwl / Math.Pow(_displacedVolume, 1.0d / 3.0) +
                coeffs[4] * _separation / _lwl + coeffs[5] * (_lwl / _beam) * (_beam / _draft) + coeffs[6] * (_lwl / _beam) * (_lwl / Math.Pow(_displacedVolume, 1.0 / 3.0)) + coeffs[7] * (_beam / _draft) * (_lwl / Math.Pow(_displacedVolume, 1.0 / 3.0)) + coeffs[8] * (_lwl / _beam) * (_separation / _lwl) + coeffs[9] * (_beam / _draft) * (_separation / _lwl) + coeffs[10] * (_lwl / Math.Pow(_displacedVolume, 1.0 / 3.0)) * (_separation / _lwl) + coeffs[11] * _lwl / _beam * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) + coeffs[12] * _lwl / _beam * _beam / _draft * _separation / _lwl + coeffs[13] * _lwl / _beam * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl + coeffs[14] * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl + coeffs[15] * _lwl / _beam * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl;

            return rWave;
        }

        /// <summary>
        /// Returns a catamaran form factor from the stored dimensions and a monohull form factor
        /// ffMono; it does not depend on speed and can be called independently of Evaluate.
        /// </summary>
        public double EvaluateFormFactor(double ffMono)
        {
            double nffc = 0.0;
            // Unlike Evaluate, the first ratio here is beam over length; the other terms combine
            // B/T, L/∇^(1/3), S/L and ffMono singly, in pairs or in triples, each weighted by the
            // matching _formFactorA entry.
            nffc = _formFactorA[0] + _formFactorA[1] * _beam / _lwl + _formFactorA[2] * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) + _formFactorA[3] * _separation / _lwl + _formFactorA[4] * ffMono +
                _formFactorA[5] * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) + _formFactorA[6] * _beam / _draft * _separation / _lwl + _formFactorA[7] * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl + _formFactorA[8] * _beam / _draft * ffMono + _formFactorA[9] * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * ffMono + _formFactorA[10] * _separation / _lwl * ffMono + _formFactorA[11] * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl + _formFactorA[12] * _beam / _draft * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) *  ffMono + _formFactorA[13] * _beam / _draft * _separation / _lwl * ffMono + _formFactorA[14] * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0) * _separation / _lwl * ffMono;

            return nffc;
        }

        /// <summary>
        /// Evaluate the polynomial coefficients for the specified speed/Froude #.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>A 16-length array containing the coefficients.</returns>
        private double[] EvaluateCoefficients(double frNo)
        {
            double[] coefficients = new double[16];

            int i = 0;
            // Scans every interval and keeps the last one containing frNo, so a value on a
            // tabulated speed takes the upper interval: 0.50 matches both 0.45–0.50 and 0.50–0.55
            // and ends with i = 6. If nothing matches, i stays 0.
            for (int ix = 0; ix < _fn.Length - 1; ix++)
            {
                if (frNo >= _fn[ix] && frNo <= _fn[ix + 1])
                    i = ix;
            }

            // Each call receives the bracketing speeds _fn[i] and _fn[i + 1], the query frNo, and
            // that coefficient's table values at the two speeds; all sixteen use the same i.
            coefficients[0] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b00[i], _b00[i + 1]);
            coefficients[1] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b01[i], _b01[i + 1]);
            coefficients[2] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b02[i], _b02[i + 1]);
            coefficients[3] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b03[i], _b03[i + 1]);
            coefficients[4] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b04[i], _b04[i + 1]);
            coefficients[5] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b05[i], _b05[i + 1]);
            coefficients[6] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b06[i], _b06[i + 1]);
            coefficients[7] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b07[i], _b07[i + 1]);
            coefficients[8] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b08[i], _b08[i + 1]);
            coefficients[9] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b09[i], _b09[i + 1]);
            coefficients[10] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b10[i], _b10[i + 1]);
            coefficients[11] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b11[i], _b11[i + 1]);
            coefficients[12] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b12[i], _b12[i + 1]);
            coefficients[13] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b13[i], _b13[i + 1]);
            coefficients[14] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b14[i], _b14[i + 1]);
            coefficients[15] = FenleLio.Math.Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _b15[i], _b15[i + 1]);


            // The array is newly allocated on each call, so each caller gets its own sixteen
            // values.
            return coefficients;
        }
    }
}

/*
 * Estimates the bare-hull resistance coefficient of small fishing-type hulls from a Froude-number
 * regression, plus a regression for wetted surface area. The constructor captures the hull
 * dimensions once, and Evaluate reads them along with the LightShip flag. The flag picks one of
 * two columns of the eleven regression coefficients. Evaluate calls EvaluateWettedSurfaceArea to
 * turn the regression value into a coefficient based on dynamic pressure. IsAcceptable checks the
 * hull ratios separately, from a Hydrostatics object rather than from these stored fields, so
 * callers should check it before evaluating.
 */
using System;

namespace Norsavan.ProductModel
{
    [global::System.ComponentModel.Description("The UBC Series is based on West Coast seiners and trawlers. These vessels have low L/B and L/V^1/3 values that are outside the range of existing model series data.")]
    [global::System.ComponentModel.DisplayName("UBS Series")]
    public class UBCSeries : ResistanceMethodBase, IResistanceMethod
    {
        //Resistance coefficient regression for Prismatic Coefficient=0.615.
        private double[] _di0_cb615 = { 0.074654, 0.076958, -0.000162, -0.018642 };
        private double[] _di1_cb615 = { 0.001879, 0.000077, 0.0000742, 0.0000105 };
        private double[] _di2_cb615 = { -0.000701, 0.000018, 0.000907, 0.000119 };
        private double[] _di3_cb615 = { -0.051580, -0.005247, -0.001137, -0.001944 };
        private double[] _di4_cb615 = { 0.009871, 0.000572, -0.000661, 0.001169 };

        //Resistance coefficient regression for Prismatic Coefficient=0.531.
        private double[] _di0_cb531 = { 0.006056, 0.166001, -0.067109, -0.047944 };
        private double[] _di1_cb531 = { 0.0000014, -0.000817, 0.000425, 0.000326 };
        private double[] _di2_cb531 = { 0.000010, -0.005752, 0.002990, 0.002295 };
        private double[] _di3_cb531 = { -0.001758, -0.000680, 0.000302, 0.000147 };
        private double[] _di4_cb531 = { 0.000246, -0.002688, 0.001521, 0.001180 };

        /// <summary>
        /// Each of the eleven regression terms has two entries: index 0 is used when LightShip is
        /// false and index 1 when it is true, as EvaluateCoefficients selects.
        /// </summary>
        private double[] _a1 = { 0.01350916, 0.01850581 };
        private double[] _a2 = { 0.2399775, -0.02308092 };
        private double[] _a3 = { -0.1094626, -0.01926078 };
        private double[] _a4 = { -0.00007249616, -0.00001144379 };
        private double[] _a5 = { 0.0001413843, 0.00002111938 };
        private double[] _a6 = { 0.07075775, 0.04297524 };
        private double[] _a7 = { 0.9437698, 0.8118566 };
        private double[] _a8 = { -0.01076558, -0.0085882 };
        private double[] _a9 = { 0.1599635, 0.1251543 };
        private double[] _a10 = { 0.002006548, 0.000904941 };
        private double[] _a11 = { 0.6638434, 0.7494847 };

        private double _beam;
        private double _beamMaxArea;
        private double _draft;
        private double _lwl;
        private double _displacedVolume;
        private double _areaMax;
        private bool _lightShip;

        public UBCSeries()
        {
            _beam = 0;
            _beamMaxArea = 0;
            _draft = 0;
            _lwl = 0;
            _displacedVolume = 0;
            _areaMax = 0;
            _lightShip = false;
        }

        /// <summary>
        /// Only this constructor sets the hull dimensions, and no property exposes them. An
        /// instance made without parameters keeps zeros, which make the ratios in Evaluate and
        /// EvaluateWettedSurfaceArea divide by zero.
        /// </summary>
        public UBCSeries(double beam, double beamMaxArea, double draft, double lwl, double displacedVolume, double areaMax, bool lightShip) 
        {
            _beam = beam;
            _beamMaxArea = beamMaxArea;
            _draft = draft;
            _lwl = lwl;
            _displacedVolume = displacedVolume;
            _areaMax = areaMax;
            _lightShip = lightShip;
        }

        /// <summary>
        /// Acceptable hull forms for this resistance method are for North American small craft, typically for coastal or river conditions.  This is a mono-hull only resistance method.
        /// </summary>
        /// <param name="hydrostatics"></param>
        /// <returns></returns>
        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            // Slenderness ratio: waterline length over the cube root of displaced volume.
            double nLS = hydrostatics.Lwl / (Math.Pow(hydrostatics.Volume, (1.0 / 3)));
            double nDLBeam = hydrostatics.Lwl / hydrostatics.Bwl;
            double nBeamDraft = hydrostatics.Bwl / hydrostatics.Draft;
            double nCbLWL = hydrostatics.Cb;
            double nLCBLwl = hydrostatics.LCB_Lwl;

            // All four bounds are inclusive, and any one ratio outside its range rejects the hull.
            if (nLS < 4.3 || nLS > 4.47) return false;
            if (nDLBeam < 2.6 || nDLBeam > 4.0) return false;
            if (nBeamDraft < 2.0 || nBeamDraft > 3.0) return false;
            if (nCbLWL < 0.53 || nCbLWL > 0.61) return false;
            return true;
        }

        public double Evaluate(double speed, FluidProperties fp)
        {
            // This is the Froude number on waterline length. For example, if g·Lwl is 196, a speed
            // of 7 gives 0.5. Speed must use the same length and time units as gravity and Lwl.
            double speedLength = speed / Math.Sqrt(Gravity.StandardG * this._lwl);

            // A zero speed is rejected here, which keeps the speed-squared divisor in the return
            // expression from being zero.
            if (speedLength < 0.15 || speedLength > 0.9)
            {
                throw new System.ArgumentOutOfRangeException("requested speed is out of range for the UBS Series regression.");
            }
            // ExLB is Lwl squared over beam times draft. For example, Lwl 20, beam 6 and draft 2
            // give 400/12 ≈ 33.3.
            double ExLB = Math.Pow(this._lwl, 2) / (this._beam * this._draft);
            // This is the block coefficient, computed the same way as cB in
            // EvaluateWettedSurfaceArea.
            double dissCoeff = this._displacedVolume / (this._lwl * this._beam * this._draft);
            // The polynomial below uses a[0]..a[10] as the constant, Fn, Fn·B/T, ExLB²,
            // Fn·B/T·ExLB², Fn⁵, Fn⁵·ExLB, Fn⁵·ExLB², Fn⁸·ExLB, Fn¹⁰ and Fn¹⁰·ExLB² terms.
            double [] a = EvaluateCoefficients(this._lightShip);

            // The prefactor equals 1/(Cb * ExLB), giving resistance per unit displaced weight. It is
            // then scaled by the displaced weight over dynamic pressure times wetted surface, which
            // turns the regression value into a dimensionless coefficient.
            return (1 / (dissCoeff * Math.Pow(this._lwl, 2) / (this._beam * this._draft))
                * (a[0] + a[1] * speedLength + a[2] * speedLength * this._beam/ this._draft + a[3] * Math.Pow(ExLB, 2)
                + a[4] * speedLength * this._beam / this._draft * Math.Pow(ExLB, 2) + a[5] * Math.Pow(speedLength, 5)
                + a[6] * Math.Pow(speedLength, 5) * ExLB + a[7] * Math.Pow(speedLength, 5) * Math.Pow(ExLB, 2)
                + a[8] * Math.Pow(speedLength, 8) * ExLB + a[9] * Math.Pow(speedLength, 10) + a[10] * Math.Pow(speedLength, 10) * Math.Pow(ExLB, 2))
                * fp.MassDensity * Gravity.StandardG * this._displacedVolume / (0.5 * fp.MassDensity * Math.Pow(speed, 2) * this.EvaluateWettedSurfaceArea()));
        }

        public double EvaluateWettedSurfaceArea()
        {
            double cB = this._displacedVolume / (this._lwl * this._beam * this._draft);
            // This is the midship coefficient: maximum section area over its beam times draft.
            double cM = this._areaMax / (this._beamMaxArea * this._draft);

            // Worked example: Lwl 20, draft 2, beam 6, cM 1 and cB 0.5 give 20·10·1·(0.75 − 0.0775
            // + 0.161 − 0.003) = 200·0.8305 = 166.1.
            return this._lwl * (2 * this._draft + this._beam) * Math.Sqrt(cM) * (0.750 + -0.155 * cB + 0.161 * cM + -0.001 * this._beam / this._draft);
        }

        /// <summary>
        /// Changing this after construction switches which coefficient column the next Evaluate
        /// call uses.
        /// </summary>
        public bool LightShip
        {
            get
            {
                return _lightShip;
            }
            set
            {
                _lightShip = value;
            }
        }

        private double[] EvaluateCoefficients(bool lightShip)
        {
            // A new array is built on each call, so callers never share or modify the coefficient
            // fields.
            double[] a = new double[11];

            if (!lightShip)
            {
                a[0] = this._a1[0];
                a[1] = this._a2[0];
                a[2] = this._a3[0];
                a[3] = this._a4[0];
                a[4] = this._a5[0];
                a[5] = this._a6[0];
                a[6] = this._a7[0];
                a[7] = this._a8[0];
                a[8] = this._a9[0];
                a[9] = this._a10[0];
                a[10] = this._a11[0];
            }
            else
            {
                a[0] = this._a1[1];
                a[1] = this._a2[1];
                a[2] = this._a3[1];
                a[3] = this._a4[1];
                a[4] = this._a5[1];
                a[5] = this._a6[1];
                a[6] = this._a7[1];
                a[7] = this._a8[1];
                a[8] = this._a9[1];
                a[9] = this._a10[1];
                a[10] = this._a11[1];
            }
            return a;
        }
    }
}

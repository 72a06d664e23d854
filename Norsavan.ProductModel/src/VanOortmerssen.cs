/*
 * Estimates the resistance of a displacement hull with van Oortmerssen's regression. The
 * constructor stores hull form data, takes ld as the mean of Lwl and Lpp, derives _cwl from the
 * entrance angle, and may replace the default density and viscosity. WaveResistance combines the
 * _d coefficient rows with hull ratios and the Froude number. TotalResistance adds ITTC-1957
 * friction scaled by (1 + k) and a correlation-allowance term, and Evaluate returns wave
 * resistance alone as a coefficient on wetted area. HullPropInteraction and the static form-factor
 * helpers are separate estimates from the same inputs.
 */
using System;
using Norsavan;
using Norsavan.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// All state is set by the parameterised constructor; the parameterless one leaves every
    /// dimension at 0 and only the default fluid values.
    /// </summary>
    public class VanOortmerssen : ResistanceMethodBase, IResistanceMethod
    {
        //REFERENCES
        //Oortmerssen_1971
        //Caldwell_2009

        #region Constants

        private static double[][] _d = new double[][] { new double[] { 79.32134, -0.09287,  -0.00209,  -246.45896, 187.13664, -1.42893,    0.11898,    0.15727,   -0.00064, -2.52862,   0.50619,   1.62851 },
                                                        new double[] { 6714.88397, 19.83, 2.66997, -19662.024, 14099.904, 137.33613, -13.36938, -4.49852, 0.021, 216.44923, -35.07602, -128.72535 }, 
                                                        new double[] { -908.44371, 2.52704, -0.35794, 755.1866, -48.93952, 9.86873, -0.77652, 3.7902, -0.01879, -9.24399, 1.28571, 250.6491 }, 
                                                        new double[] { 3012.14549,  2.71437,  0.25521,  -9198.8084,  6886.60416,   -159.92694,  16.23621,  -0.82014,   0.00225,   236.3797,  -44.1782,   207.2558 } };

        /// <summary>
        /// Rows give thrust deduction, wake fraction and relative rotative efficiency; each row's
        /// eight entries multiply the eight terms HullPropInteraction builds, in the same order.
        /// </summary>
        private static double[][] _e = new double[][] { new double[] { -0.9329,   3.94349,   -2.98757,  -0.98059,   1.0486,    0.0049,   0.00228,    -0.00152 }, 
                                                        new double[] { 0.72681, -1.74379,   1.37241,   0.26229,  -0.22019,   0.01379,  -0.00786,    0.00216 },
                                                        new double[] { 0.03814,  3.69241,  -2.86213,  -0.33299,  -0.70954,  -0.00204,  -0.00336,     -0.0035 } };

        #endregion

        #region Member variables

        /// <summary>
        /// Mean of Lwl and Lpp; every Froude and Reynolds number here is based on it.
        /// </summary>
        private double _ld;				    //displacement length
        private double _b;				    //moulded beam
        private double _t;				    //moulded draft
        private double _displ;				//displacement
        private double _lcb;			        //fwd lcb in % of Lpp
        private double _cp;				    //Prismatic coefficient
        /// <summary>
        /// Waterline entrance parameter iE·ld/b, derived in the constructor rather than passed in.
        /// </summary>
        private double _cwl;
        private double _ieDeg;				//half-angle of entrance in deg
        private double _cm;				    //midship section coefficient
        /// <summary>
        /// Bare-hull wetted area; every resistance and coefficient here scales with it.
        /// </summary>
        private double _sbare;
        private double _k;					//form factor
        private double _cA;					//correlation allowance
        private double _dp;					//propeller diameter

        /// <summary>
        /// Defaults used unless the constructor receives fluid properties.
        /// </summary>
        private double _rho = 1025.9;
        private double _nu = 1.18831E-6;		//74.183 E -9 * 16.01846 = 1.18831E-6

        #endregion

        #region Constructors

        public VanOortmerssen()
        {
        }

        /// <summary>
        /// Throws on a non-positive ld or beam, and on a zero draft or propeller diameter, since
        /// the ratios b/t, ld/b and ld/dp divide by them.
        /// </summary>
        public VanOortmerssen(double lwl, double lpp, double b, double t, double lcb, double displ, double iE, double sbare, 
                              double cp, double cm, double k, double cA, double dp, ICorrectedProperties fluid = null)
        { 
            _ld = 0.5 * (lwl + lpp);
            if (_ld < MathUtil.EffZero)
                throw new Exception("Invalid value for Lwl and/or Lpp. Both values must be > 0");

            _b = b;
            if (_b < MathUtil.EffZero)
                throw new Exception("Invalid value for B. Value must be > 0");

            _t = t;
            _displ = displ;
            _lcb = lcb;
            _sbare = sbare;
            _ieDeg = iE;
            // e.g. iE = 20°, ld = 100 and b = 15 give _cwl = 133.3.
            _cwl = (iE * _ld) / _b;
            _cp = cp;
            _cm = cm;
            _k = k;
            _cA = cA;
            _dp = dp;

            // When fluid properties are given, both density and viscosity are replaced; otherwise
            // the defaults stay.
            if (fluid != null)
            {
                _rho = fluid.MassDensity;
                _nu = fluid.KinematicViscosity;
            }

            // wave resistance relies on b/t and ld, no need to check for those as zero as the form factor calculations rely on ld, b, and t.

            if ( MathUtil.IsZero(_b) || MathUtil.IsZero(_t) || MathUtil.IsZero(_dp) )
                throw new Exception("Invalid input value in van Oortmerssen analysis. Beam, draft, and propeller diameter must not be zero.");
        }

        #endregion

        #region IResistanceMethod Members

        /// <summary>
        /// Wave resistance divided by ½ρV²S, using the stored density; infinite at zero speed.
        /// </summary>
        public double Evaluate(double speed, FluidProperties fp)
        {
            return WaveResistance(speed) / (0.5 * _rho * speed * speed * _sbare);
        }

        #endregion

        /// <summary>
        /// Reynolds number on ld with the stored viscosity.
        /// </summary>
        public double ReynoldsNumber(double velocity)
        {
            return velocity * _ld / _nu;
        }

        public double FroudeNumber(double velocity)
        {
            return velocity / Math.Sqrt(Gravity.StandardG * _ld);
        }

        #region Getters

        public double DisplacementLength
        {
            get { return _ld; }
        }

        public double Beam
        {
            get { return _b; }
        }

        public double Draft
        {
            get { return _t; }
        }

        public double DisplacementKg
        {
            get { return _displ; }
        }

        public double LcbFwdMidships
        {
            get { return _lcb; }
        }

        public double Cp
        {
            get { return _cp; }
        }

        public double Cm
        {
            get { return _cm; }
        }

        public double Cwl
        {
            get { return _cwl; }
        }

        public double HalfEntranceDeg
        {
            get { return _ieDeg; }
        }

        public double WetArea
        {
            get { return _sbare; }
        }

        /// <summary>
        /// The only writable hull value, so a form factor from GranvilleFormFactor or
        /// VanOortmerssenFormFactor can be set after construction.
        /// </summary>
        public double FormFactor
        {
            get { return _k; }
            set { _k = value; }
        }

        public double CorrelationAllowance
        {
            get { return _cA; }
        }

        public double PropDiameter
        {
            get { return _dp; }
        }

        #endregion

        /// <summary>
        /// From Table 1 of Oortmerssen's paper
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public double WaveResistance(double speed)
        {
            // Froude number on ld, squared because every exponent and trig argument below uses
            // 1/Fn².
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _ld);
            double frNo_2 = frNo * frNo;

            double[] g = new double[4];

            for (int j = 0; j < g.Length; j++)
            {
                // Each g[j] is a quadratic in LCB, Cp, ld/b, Cwl and b/t plus a linear Cm term,
                // scaled by 1/1000.
                g[j] = (_d[j][0] + _d[j][1] * _lcb + _d[j][2] * _lcb * _lcb + _d[j][3] * _cp + _d[j][4] * _cp * _cp + _d[j][5] * _ld / _b
                      + _d[j][6] * _ld / _b * _ld / _b + _d[j][7] * _cwl + _d[j][8] * _cwl * _cwl + _d[j][9] * _b / _t + _d[j][10] * _b / _t
                      * _b / _t + _d[j][11] * _cm) / 1000;
            }

            // c1 sets how quickly the exponential terms rise with speed and depends only on Cp.
            double c1 = 0.14347 * Math.Pow(_cp, -2.1976);
            // The four g terms are summed and multiplied by displacement times g, so resistance
            // scales directly with _displ.
            return (g[0] * Math.Pow(Math.E, -c1 / (9 * frNo_2)) + g[1] * Math.Pow(Math.E, -c1 / frNo_2)
                   + g[2] * Math.Pow(Math.E, -c1 / frNo_2) * Math.Sin(1 / frNo_2) + g[3] * Math.Pow(Math.E, -c1 / frNo_2)
                   * Math.Cos(1 / frNo_2)) * _displ * Gravity.StandardG;

        }

        /// <summary>
        /// Frictional coefficient from the ITTC 1957 Friction Coefficient line
        /// </summary>
        public double FrictionalCoefficient(double velocity)
        {
            double reynolds = ReynoldsNumber(velocity);
            return 0.075 / Math.Pow(Math.Log10(reynolds) - 2, 2);
        }

        /// <summary>
        /// Frictional resistance with form factor adjustment
        /// </summary>
        public double FrictionalResistance(double velocity)
        {
            // The form factor enlarges flat-plate friction by (1 + k); with k = 0 it is plain ITTC
            // friction.
            return FrictionalCoefficient(velocity) * 0.5 * _rho * Math.Pow(velocity, 2) * _sbare * (1 + _k);
        }

        /// <summary>
        /// Bare-hull correlation resistance
        /// </summary>
        public double CorrelationResistance(double velocity)
        {
            // Correlation allowance times ½ρV²S, independent of the form factor.
            return _cA * 0.5 * _rho * Math.Pow(velocity, 2) * _sbare;
        }

        /// <summary>
        /// Total Resistance
        /// </summary>
        public double TotalResistance(double velocity)
        {
            // Total is wave plus form-adjusted friction plus correlation resistance, each
            // evaluated at the same speed.
            double taylorandOortmerd = WaveResistance(velocity);
            double garbage = FrictionalResistance(velocity);

             double garbage2 = CorrelationResistance(velocity);

            return garbage + taylorandOortmerd + garbage2;
        }

        /// <summary>
        /// From Table 2 of Oortmerssen's paper
        /// </summary>
        /// <param name="velocity"></param>
        /// <param name="t"></param>
        /// <param name="wt"></param>
        /// <param name="etaRR"></param>
        /// <returns></returns>
        public bool HullPropInteraction(double velocity, out double t, out double wt, out double etaRR)
        {
            double frNo = FroudeNumber(velocity);
            // The eight regression terms: a constant, Cp, Cp², Cp·Fn, Cp·Fn², Cp·LCB, ld/b and
            // ld/dp.
            double[] h = new double[] { 1, _cp, _cp * _cp, _cp * frNo, _cp * frNo * frNo, _cp * _lcb, _ld / _b, _ld / _dp }; 
            t = 0;
            wt = 0;
            etaRR = 0;
            
            // Each output is the dot product of h with its row of _e.
            for(int i = 0; i<h.Length; i++)
            {
                t = t + h[i] * _e[0][i];
                wt = wt + h[i] * _e[1][i];
                etaRR = etaRR + h[i] * _e[2][i];
            }

            // There is no failure path, so the result is always true.
            return true;
        }
        #region Form Factors

        //The form factor estimates are tied to the resistance method...

        /// <summary>
        /// Granville (1978) recommends this form factor estimate
        /// </summary>
        public static double GranvilleFormFactor(double ld, double b, double cp, double cm)
        {
            // Returns 0 instead of dividing by a zero beam or length.
            if (MathUtil.IsZero(b) || MathUtil.IsZero(ld))
                return 0;

            // 18.7·(Cm·Cp·b/ld)²; e.g. Cm 0.98, Cp 0.6, ld/b 7 give 18.7·0.084² ≈ 0.132.
            return 18.7 * Math.Pow((cm * cp) / (ld / b), 2);
        }

        /// <summary>
        /// Morro et al recommend this method.
        /// </summary>
        /// <param name="C">C is a weighting coefficient that equals 48.2 for low speed crafts, and 43.6 otherwise.</param>
        /// <param name="ld"></param>
        /// <param name="b"></param>
        /// <param name="t"></param>
        /// <param name="cp"></param>
        /// <param name="cm"></param>
        /// <returns></returns>
        public static double VanOortmerssenFormFactor(double C, double ld, double b, double t, double cp, double cm)
        {
            // Returns 0 when any divisor is zero.
            if (MathUtil.IsZero(b) || MathUtil.IsZero(t) || MathUtil.IsZero(ld))
                return 0;

            // C·(Cm·Cp)² / ((ld/b)²·((b/t)² + 1)), so longer and shallower hulls give a smaller
            // form factor.
            return C * Math.Pow(cm * cp,2) / (Math.Pow(ld / b, 2) * ( Math.Pow(b / t, 2) + 1));
            
        }

        #endregion
    }
}

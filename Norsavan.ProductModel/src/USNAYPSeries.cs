using System;
using System.ComponentModel;
using Norsavan.ProductModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Instantiation of the USNA YP Series according to Chapter 2 of ITTC Procedure 7.5-02-03-01.1
    /// </summary>
    [DisplayName("USNA YP Series")]
    [Description("")]
    public class USNAYPSeries : ResistanceMethodBase, IResistanceMethod
    {
        #region Member Variables

        private double _lpp;
        private double _lwl;
        private double _bx;
        private double _displacedVolume;
        private double _lcg;
        private BilgeType _bilgeType;

        #endregion

        #region Constants

        /// <summary>
        /// The Froude grid runs from 0 to 0.6 in steps of 0.05 after 0.1; each coefficient array is
        /// indexed in parallel with this grid.
        /// </summary>
        private double[] Fn = new double[] { 0,0.1,0.15,0.2,0.25,0.3,0.35,0.4,0.45,0.5,0.55,0.6};

        private double[] Asc = new double[] { 0, -3.1551, -2.9756, -2.5305, -2.3637, -3.2734, -3.307, -2.5114, -6.3063, -13.3525, -12.8032, -10.9613 };
        private double[] Bsc = new double[] { 0, 0.11734, 0.1367, 0.14597, 0.16082, 0.28838, 0.34376, 0.19296, 0.85295, 1.71032, 1.66136, 1.46348 };
        private double[] Csc = new double[] { 0, 0.03036, 0.02882, 0.0278, 0.03099, 0.03994, 0.0504, 0.05704, 0.07999, 0.11094, 0.106, 0.094 };
        private double[] Dsc = new double[] { 0, 0.24272, 0.2379, 0.24179, 0.27135, 0.31552, 0.31348, 0.31572, 0.35185, 0.34211, 0.27149, 0.1996 };

        private double[] Ahc = new double[] { 0, -4.0091, -3.8616, -3.4016, -3.8165, -4.9268, -5.0339, -3.3313, -7.4907, -13.4033, -13.4605, -11.7117 };
        private double[] Bhc = new double[] { 0, 0.38551, 0.36559, 0.30585, 0.32553, 0.49059, 0.45322, 0.33365, 0.97457, 1.55367, 1.73983, 1.71066 };
        private double[] Chc = new double[] { 0, 0.02891, 0.02838, 0.02864, 0.03506, 0.04371, 0.05459, 0.06064, 0.0827, 0.11335, 0.10502, 0.0877 };
        private double[] Dhc = new double[] { 0, 0.21182, 0.21086, 0.22727, 0.26631, 0.31399, 0.31524, 0.30777, 0.33763, 0.33905, 0.27315, 0.19874 };

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public USNAYPSeries()
        {
            _lpp = 0;
            _lwl = 0;
            _bx = 0;
            _lcg = 0;
            _bilgeType = BilgeType.Round;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lpp">Length between perpendiculars</param>
        /// <param name="lwl">(Waterline length</param>
        /// <param name="bx">Beam at maximum section</param>
        /// <param name="lcg">Longitudinal Center of Gravity</param>
        /// <param name="displacedVolume">displacement volume</param>
        /// <param name="bilgeType">Y or P</param>
        public USNAYPSeries(double lpp, double lwl, double bx, double lcg, double displacedVolume,
                             BilgeType bilgeType)
        {
            _lpp = lpp;
            _lwl = lwl;
            _displacedVolume = displacedVolume;
            _bx = bx;
            _lcg = lcg;
            _bilgeType = bilgeType;
        }

        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            //These checks seem out of place in this ProductModel
            double lwl = hydrostatics.Lwl;
            double bwl = hydrostatics.Bwl;
            double draft = hydrostatics.Draft;
            double cb = hydrostatics.Cb;
            // LCB_Lwl is a fraction of Lwl from the forward end, so this is the fraction forward
            // of midships that the -0.13 to -0.02 band applies to.
            double lcbFwd = 0.5 - hydrostatics.LCB_Lwl;

            // The 105–150 band applies to the displacement-length ratio, long tons over
            // (Lwl in feet / 100)³, the same ratio Evaluate uses.
            double cl = hydrostatics.DLRatio;
            double lbRatio = lwl / bwl;
            double btRatio = bwl / draft;

            if (cl < 105 || cl > 150)
                return false;

            if (lbRatio < 4 || lbRatio > 5.20)
                return false;

            if (lcbFwd < -0.13 || lcbFwd > -0.02)
                return false;

            return true;
        }

        #region IResistanceMethod Members

        public double Evaluate(double speed, FluidProperties fp)
        {
            double froudeNumber = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // The regression covers only 0 ≤ Fn ≤ 0.6.
            if( (froudeNumber < 0)  || (froudeNumber > 0.6))
                throw new ArgumentOutOfRangeException("requested speed is out of range for the USNA YP Series regression.");

            const double asiToSI = 0.3048;      // convert meters to feet
            double asi_lpp = _lpp / asiToSI;
            double asi_lwl = _lwl / asiToSI;
            double asi_lcg = _lcg / asiToSI;
            double asi_bx = _bx / asiToSI;

            // Volume in ft³ times water weight in lb/ft³ gives pounds, and dividing by 2240 gives
            // long tons. Dividing then by (L/100)³ gives the displacement-length ratio.
            double asi_rho = (_displacedVolume / (Math.Pow(asiToSI, 3))) * (fp.MassDensity * 0.062428) / (2240);
            asi_rho = asi_rho / Math.Pow((0.01 * asi_lwl), 3);

            //Interpolate the coefficients to the length to beam ratio level
            double[] c = EvaluateCoefficients(froudeNumber);
            // Ct×1000 is linear in L/B, the displacement-length ratio and LCG as a percentage of
            // Lpp.
            double ct = c[0] + c[1] * (asi_lpp / asi_bx) + c[2] * asi_rho + c[3] * (asi_lcg / asi_lpp) * 100;
            return ct / 1000;
        }

        public double EvaluateWettedSurfaceArea()
        {
            return 0;
        }

        #endregion

        #region Coefficients

        private double[] EvaluateCoefficients(double frNo)
        {
            double[] dragCoefficients = new double[4];

            //Interpolates to the proper speed based on Froude Number.
            int indexHigh = 0;
            for (int index = 0; index<Fn.Length-1; index++)
            {
                // The ends are included, so a Fn exactly on a grid point picks an interval that
                // has it as an end.
                if (frNo >= Fn[index] && frNo <= Fn[index + 1])
                    indexHigh = index;
            }

            // Round bilge takes the "sc" tables and any other bilge type takes the "hc" tables.
            if (_bilgeType == BilgeType.Round)
            {
                dragCoefficients[0] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Asc[indexHigh], Asc[indexHigh + 1]);
                dragCoefficients[1] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Bsc[indexHigh], Bsc[indexHigh + 1]);
                dragCoefficients[2] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Csc[indexHigh], Csc[indexHigh + 1]);
                dragCoefficients[3] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Dsc[indexHigh], Dsc[indexHigh + 1]);
            }
            else  // assume YP
            {
                dragCoefficients[0] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Ahc[indexHigh], Ahc[indexHigh + 1]);
                dragCoefficients[1] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Bhc[indexHigh], Bhc[indexHigh + 1]);
                dragCoefficients[2] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Chc[indexHigh], Chc[indexHigh + 1]);
                dragCoefficients[3] = Interpolators.Linear(Fn[indexHigh], Fn[indexHigh + 1], frNo, Dhc[indexHigh], Dhc[indexHigh + 1]);
            }
            return dragCoefficients;
        }

        #endregion
    }
}

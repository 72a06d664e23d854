/*
 * Checks a hull's proportions against the range covered by the Series 64 data and estimates its
 * wetted surface, working in imperial units internally. The hull dimensions are set once in the
 * constructor, and every later calculation reads them. Evaluate derives the block coefficient and
 * the displacement-length ratio and throws ArgumentOutOfRangeException when either falls outside
 * the tabulated range. The private ratio helpers convert metres, kilograms and metres per second
 * into feet, long tons and knots. The static arrays hold the speed-length grid, the beam-draft
 * ratios and one group of 3×25 tables for each block coefficient of 0.35, 0.45 and 0.55.
 */
using System;
using System.ComponentModel;

namespace Norsavan.ProductModel
{
    using FenleLio.Math;

    /// <summary>
    /// Implements the resistance method due to Allison Series 64
    /// </summary>
    /// <remarks>
    /// See Lewis, Principles of Naval Architecture, Second Revision, 
    /// Volume I, "Stability and Strength", Chapter 9, Section 1.6 (b) 
    /// Auxiliary Resistance, p. 45 formula 40.
    /// Additionally c.f.
    /// Pandulandia, VII-3b, p 351, formulas 205, 207
    /// </remarks>
    [DisplayName("Series 64")]
    [Description("")]
    public class Series64 : ResistanceMethodBase, IResistanceMethod
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Series64()
        {
            // The dimension fields are left at zero here. With all dimensions zero, Cb becomes 0/0
            // = NaN, so every range comparison in Evaluate is false and none of them throws.
            _slrsExtent = new Extent1d();
            _bdrExtent = new Extent1d();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lwl">LWL</param>
        /// <param name="beam">Beam</param>
        /// <param name="draft">draft</param>
        /// <param name="displacedVolume">displaced volume</param>
        public Series64(double lwl, double beam, double draft, double displacedVolume)
        {
            // The inputs are taken as metres and cubic metres, because the helpers divide lengths
            // by 0.3048 to get feet.
            this._lwl = lwl;
            this._beam = beam;
            this._draft = draft;
            this._displacedVolume = displacedVolume;
            // These bounds match the first and last entries of _slrs (0.2 to 5.0) and of _bdrs (2
            // to 4).
            this._slrsExtent = new Extent1d(0.2, 5.0);
            this._bdrExtent = new Extent1d(2.0, 4.0);
        }
        #endregion

        /// <summary>
        /// Test formula for displacement length ratio due to Lewis
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="fp"></param>
        /// <returns></returns>
        public double Evaluate(double speed, FluidProperties fp)
        {
            // The fluid's mass density feeds the displacement, so the same hull gives a different
            // ratio in fresh water and in salt water.
            double dlr = DisplacementLengthRatio(fp);
            double br = _beam / _draft;
            double slr = SpeedLengthRatio(speed);
            // The block coefficient is volume divided by the bounding box L·B·T. For example, 10
            // m³ in a 10 × 2 × 1 m box gives Cb = 0.5.
            double Cb = _displacedVolume / (_lwl * _beam * _draft);
            // Values outside 0.35 to 0.55 are rejected first, so the two branches below only need
            // to cover the tabulated band.
            if (Cb < 0.35 || Cb > 0.55)
            {
                throw new ArgumentOutOfRangeException(string.Format("Block Coefficent out of range 0.35 to 0.55 actual = {0}", Cb));
            }
            // This case covers 0.35 ≤ Cb < 0.45, which lies between the 0.35 and 0.45 tables. The
            // ratio must therefore fit both tables, which narrows the accepted DLR to 20 to 35.
            if (Cb >= 0.35 && Cb < 0.45)
            {
                // Each _dlrs array runs in descending order, so [0] is the maximum and [2] is the
                // minimum. For 0.35 that gives a range of 15 to 35.
                if (dlr > _dlrs_035[0] || dlr < _dlrs_035[2])
                {
                    throw new ArgumentOutOfRangeException(string.Format("Displacement Length ratio for Block Coefficient = 0.35 out of range {0} to {1} actual = {2}", _dlrs_035[0], _dlrs_035[2], dlr));
                }
                // The 0.45 table spans 20 to 45, which raises the lower bound that the 0.35 check
                // allowed.
                if (dlr > _dlrs_045[0] || dlr < _dlrs_045[2])
                {
                    throw new ArgumentOutOfRangeException(string.Format("Displacement Length ratio for Block Coefficient = 0.45 out of range {0} to {1} actual = {2}", _dlrs_045[0], _dlrs_045[2], dlr));

                }


            }
            else if (Cb >= 0.45 && Cb <= 0.55)
            {
                // When Cb is 0.45 to 0.55, the DLR must satisfy both the 0.45 range (20 to 45) and
                // the 0.55 range (25 to 55). The combined accepted range is 25 to 45.
                if (dlr > _dlrs_045[0] || dlr < _dlrs_045[2])
                {
                    throw new ArgumentOutOfRangeException(string.Format("Displacement Length ratio for Block Coefficient = 0.45 out of range {0} to {1} actual = {2}", _dlrs_045[0], _dlrs_045[2], dlr));
                }
                // The 0.55 limits come from an instance array, while the other two come from
                // static arrays. The values are read the same way in both cases.
                if (dlr > _dlrs_055[0] || dlr < _dlrs_055[2])
                {
                    throw new ArgumentOutOfRangeException(string.Format("Displacement Length ratio for Block Coefficient = 0.55 out of range {0} to {1} actual = {2}", _dlrs_055[0], _dlrs_055[2], dlr));
                }
            }
            return 0;
        }
        /// <summary>
        /// Estimate the wetted surface area getting too far afield
        /// </summary>
        /// <returns></returns>
        public double EvaluateWettedSurfaceArea()
        {
            // equation 5
            // all computations in Imperial to match the initial data
            double br = _beam / _draft;
            // The formula is the same as in Evaluate. It is recomputed here because this method
            // does not call Evaluate, so it skips the range checks.
            double Cb = _displacedVolume / (_lwl * _beam * _draft);
            // This converts volume to long tons: m³ × kg/m³ gives kg, × 2.20462 gives lb, and ÷
            // 2240 gives long tons. Here the density is fixed at 1025.9 instead of being read from
            // a FluidProperties.
            double displacementLt = _displacedVolume * 1025.9 * 2.20462 / 2240;
            // 0.3048 m per foot.
            double lwlFt = _lwl / 0.3048;
            // A polynomial in beam-draft ratio and Cb, quadratic in each, gives a dimensionless
            // coefficient. Multiplying it by √(Δ[LT]·L[ft]) gives an area in ft², and the final
            // 0.3048² converts that to m².
            return (38.76375 - 7.248125 * br + 1.2780625 * Math.Pow(br, 2) - 91.13 * Cb + 26.425 * br
                * Cb - 4.105 * Math.Pow(br, 2) * Cb + 91.1 * Math.Pow(Cb, 2) - 26.775 * br * Math.Pow(Cb, 2)
                + 3.875 * Math.Pow(br, 2) * Math.Pow(Cb, 2)) * Math.Sqrt(displacementLt * lwlFt) * Math.Pow(0.3048, 2);
        }
        private double DisplacementLengthRatio(FluidProperties fp)
        {
            // This uses the same conversion chain as the wetted-surface estimate. For example, 10
            // m³ at 1025.9 kg/m³ is 10259 kg, which is 22617 lb, or about 10.10 LT.
            double displacementLt = _displacedVolume * fp.MassDensity * 2.20462 / 2240;
            double lwlFt = _lwl / 0.3048;
            // This is Δ/(L/100)³ with L in feet. Continuing the example with L = 10 m = 32.81 ft,
            // the result is 10.10 / 0.3281³ ≈ 286.
            return displacementLt / Math.Pow(0.01 * lwlFt, 3);
        }
        private double SpeedLengthRatio(double speed)
        {
            // speed in kts
            double speedKts = speed / 0.51444;
            // 0.51444 m/s per knot. For example, 5.1444 m/s is 10 kts, and on a 30.48 m (100 ft)
            // waterline the ratio is 10/√100 = 1.0.
            double lwlFt = _lwl / 0.3048;
            return speedKts / Math.Sqrt(lwlFt);
        }
        #region Private Fields
        private double _beam;
        private double _draft;
        private double _lwl;
        private double _displacedVolume;
        /// <summary>
        /// These are the valid range for speed-length ratio. The constructor with dimensions sets
        /// them to 0.2 to 5.0.
        /// </summary>
        Extent1d _slrsExtent;
        /// <summary>
        /// There are 25 speed-length ratios, from 0.2 to 5.0 in steps of 0.2. Every row of the
        /// tables below has 25 values to match this count.
        /// </summary>
        static readonly double[] _slrs = new double[] { 0.2, 0.4, 0.6, 0.8, 1, 1.2, 1.4, 1.6, 1.8, 2.0, 2.2, 2.4,
        2.6, 2.8, 3.0, 3.2, 3.4, 3.6, 3.8, 4.0, 4.2, 4.4, 4.6, 4.8, 5.0};
        Extent1d _bdrExtent;
        /// <summary>
        /// The three beam-draft ratios bounded by _bdrExtent.
        /// </summary>
        static readonly double[] _bdrs = new double[] { 2,3,4};
        /// <summary>
        /// The displacement-length ratios for Cb = 0.55 are listed from largest to smallest.
        /// Evaluate uses index 0 as the maximum and index 2 as the minimum.
        /// </summary>
        private double[] _dlrs_055 = new double[] { 55.0, 40.0, 25.0 };
        /// <summary>
        /// Each _rrDrs table is a 3×25 array with rows of 25 values, one for each entry of _slrs.
        /// The _0, _1 and _2 tables for the same block coefficient come in threes, matching the
        /// three entries of both _bdrs and _dlrs.
        /// </summary>
        static readonly double[,] _rrDrs_055_0 = new double[,]
        {
            {0.75,2.62,5.61,10.28,14.96,24.87,37.40,48.80,57.96,65.26,69.93,73.48,75.91,78.34,80.78,
             83.95,88.82,95.17,102.84,112.19,122.29,135.37,155.38,183.62,216.90},
            {0.75,2.62,5.61,10.28,14.96,24.87,37.40,48.99,58.90,66.94,72.92,77.41,81.15,84.52,87.88,
             92.74,98.73,105.64,114.06,123.41,135.75,154.07,178.19,208.11,241.21},
            {0.75,2.62,5.61,10.28,14.96,24.87,37.40,49.18,60.02,70.31,78.53,85.26,90.87,95.36,99.85,
             106.39,114.06,122.66,132.01,143.04,153.5,174.0,198.5,228.0,260.0}
        };
        static readonly double[,] _rrDrs_055_1 = new double[,]
        {
            {0.77,1.54,3.09,6.94,14.40,25.45,36.77,45.25,52.96,58.10,61.7,64.53,67.36,
            70.44,74.04,78.67,84.33,89.99,96.93,104.64,114.15,125.72,141.41,164.03,194.88},
            {0.77,1.54,3.09,6.94,14.40,25.45,35.74,46.28,54.25,59.13,63.25,66.85,70.96,
            75.59,81.25,87.93,96.16,106.18,117.24,129.0,142.43,156.0,169.9,193.0,218.5},
            {0.77,1.28,2.31,4.37,10.54,20.31,32.92,43.19,49.36,57.08,60.93,64.79,69.16,
            74.3,78.67,85.36,92.3,100.53,109.01,119.04,130.35,144.49,160.0,180.0,203.0}
        };
        static readonly double[,] _rrDrs_055_2 = new double[,]
        {
            {0.82,2.06,4.11,7.4,13.16,21.39,27.97,34.55,41.14,46.89,51.83,56.36,60.47,65.41,
            69.93,77.34,85.56,95.84,108.6,121.76,136.57,152.2,169.66,185.11,203.21},
            {0.82,2.06,4.11,7.4,13.16,20.98,27.56,34.55,40.72,45.66,50.18,54.71,58.41,62.53,
            67.46,74.46,82.68,93.38,105.31,118.47,131.64,145.21,159.61,174.01,189.22},
            {0.82,2.06,4.11,6.99,11.52,17.69,24.27,30.85,36.61,41.95,46.07,49.36,51.42,54.3,
            58.0,64.99,74.04,83.92,94.61,106.54,124.0,139.5,154.5,171.0,188.0}
        };
        /// <summary>
        /// The DLR limits for Cb = 0.45, from 45 down to 20. Both Evaluate branches check them.
        /// </summary>
        static readonly double[] _dlrs_045 = new double[] { 45.0, 32.5, 20.0 };
        static readonly double[,] _rrDrs_045_0 = new double[,]
        {
            {0.91, 2.51, 5.26, 9.60, 14.85, 27.65, 40.22, 50.28, 59.42, 68.33, 73.59, 77.24, 79.99,
            82.27, 84.56, 90.5, 98.27, 107.41, 118.38, 129.81, 141.69, 154.26, 167.97, 181.68, 196.31},
            {0.91, 2.51, 5.48, 10.51, 17.14, 27.65, 40.22, 51.42, 60.10, 66.50, 71.53, 75.87, 79.76, 83.64,
            88.21, 93.7, 101.47, 110.38, 120.66, 131.64, 143.98, 157.46, 171.4, 186.25, 202.02},
            {0.91, 2.51, 5.26, 9.83, 13.71, 24.91, 38.16, 47.76, 54.85, 61.02, 67.42, 74.04, 80.44, 86.61,
            93.01, 99.18, 106.50, 115.18, 125.69, 137.12, 149.23, 162.94, 177.57, 192.88, 209.34}
        };
        static readonly double[,] _rrDrs_045_1 = new double[,]
        {
            { 0.95, 2.85, 5.7, 8.23, 11.08, 18.67, 27.53, 34.81, 41.14, 47.46, 52.53, 56.96, 60.75,
            64.24, 67.4, 70.25, 74.68, 82.27, 90.82, 101.26, 112.33, 124.99, 138.28, 152.20, 166.13},
            { 0.95, 2.53, 5.06, 7.91, 10.76, 18.67, 27.53, 34.81, 41.14, 47.46, 52.53, 56.64, 60.12,
            63.29, 66.77, 71.51, 78.47, 86.7, 96.51, 107.9, 120.56, 134.17, 148.41, 162.96, 178.47},
            { 0.95, 2.22, 4.11, 6.64, 11.08, 18.67, 27.53, 34.81, 41.14, 47.46, 52.53, 56.32, 60.44, 64.55,
            69.93, 75.94, 83.22, 91.45, 102.21, 113.92, 126.89, 140.5, 155.05, 170.56, 186.69}
        };
        static readonly double[,] _rrDrs_045_2 = new double[,]
        {
            {1.54, 3.08, 6.17, 8.74, 11.31, 15.43, 20.05, 24.17, 27.25, 29.82, 32.39, 34.45, 35.99,
            38.05, 40.11, 43.19, 47.82, 55.02, 63.76, 72.53, 85.36, 98.73, 113.64, 130.61, 148.09},
            {1.54, 2.57, 5.14, 7.2, 9.77, 13.37, 17.48, 21.6, 24.68, 28.8, 32.91, 35.99, 38.05, 40.11,
            42.16, 47.31, 52.96, 59.65, 68.9, 79.7, 92.04, 105.93, 121.35, 138.83, 157.34},
            {1.54, 3.08, 6.17, 9.26, 12.86, 13.37, 17.48, 22.11, 27.25, 31.88, 35.48, 38.05, 40.11, 42.68,
            46.28, 50.91, 57.08, 64.28, 75.53, 84.33, 96.67, 111.07, 128.04, 145.0, 163.52}
        };
        /// <summary>
        /// The DLR limits for Cb = 0.35, from 35 down to 15. Only the lower Cb branch of Evaluate
        /// checks them.
        /// </summary>
        static readonly double[] _dlrs_035 = new double[] { 35.0, 25.0, 15.0  };
        static readonly double[,] _rrDrs_035_0 = new double[,]
       {
           {0.59, 1.47, 4.7, 7.64, 13.22, 19.98, 27.91, 36.73, 45.84, 52.30, 58.18, 62.88, 67.29,
           71.11, 75.81, 81.1, 87.85, 95.2, 103.43, 112.83, 123.7, 135.16, 147.80, 161.31, 174.83 },
           { 0.59, 1.47, 4.4, 8.23, 14.1, 21.16, 29.38, 37.9, 45.25, 50.54, 55.23, 59.35, 63.47, 68.46,
           74.34, 81.1, 89.62, 99.31, 109.89, 121.35, 133.99, 147.8, 161.90, 176.0, 190.40 },
           {0.59, 1.47, 4.11, 7.93, 13.22, 19.39, 27.03, 34.97, 44.07, 52.89, 60.82, 68.17, 74.34, 79.92,
           85.80, 92.85, 102.55, 113.42, 125.46, 137.51, 150.44, 163.66, 177.47, 191.58, 205.97 }
       };
        static readonly double[,] _rrDrs_035_1 = new double[,]
        {
           {0.82, 1.64, 4.11, 7.4, 12.34, 18.10, 23.86, 29.62, 35.38, 41.14, 46.90, 51.01, 55.12,
           60.06, 65.82, 71.58, 79.80, 90.09, 101.61, 115.18, 128.76, 143.56, 158.37, 174.00, 189.64 },
           {0.82, 1.64, 4.52, 6.99, 11.52, 16.86, 22.62, 28.38, 33.73, 38.67, 42.78, 47.31, 52.24,
           58.0, 64.58, 73.22, 83.51, 94.61, 106.95, 120.53, 134.51, 148.91, 164.54, 180.18, 196.22 },
           {0.82, 1.64, 4.94, 8.23, 13.16, 18.92, 25.09, 31.26, 37.84, 43.19, 48.54, 54.30, 60.88,
           67.87, 76.10, 85.15, 95.85, 107.78, 120.53, 133.69, 147.27, 161.25, 175.65, 190.87, 206.09 }
        };
        static readonly double[,] _rrDrs_035_2 = new double[,]
        {
            {0.68, 2.06, 4.8, 8.23, 13.03, 17.82, 23.31, 27.42, 31.54, 36.34, 42.51, 47.99, 53.48,
            61.02, 68.56, 77.47, 88.44, 99.41, 112.44, 126.84, 141.92, 157.69, 174.14, 191.97, 209.79 },
            {0.68, 2.06, 5.48, 9.6, 13.71, 18.51, 23.31, 27.42, 31.54, 35.65, 42.51, 49.36, 57.59, 67.19,
            78.16, 88.44, 100.1, 113.81, 128.89, 143.98, 160.43, 178.26, 196.08, 214.59, 233.79 },
            {0.68, 2.06, 4.8, 8.91, 12.34, 16.45, 20.57, 26.05, 31.54, 38.39, 46.62, 54.85, 62.39,
            67.87, 74.73, 84.33, 95.98, 109.01, 122.72, 137.80, 154.94, 171.4, 189.22, 207.05, 226.25 }
        };
        #endregion
    }
}

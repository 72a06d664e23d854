/*
 * Estimates planing-hull trim, resistance ratio, wetted surface and wetted length from four hull
 * parameters and a speed by evaluating fixed regression polynomials, then turns the resistance
 * ratio into resistance and power with a skin-friction correction. The constructor fixes volume,
 * waterplane area, LCG, deadrise and fluid properties. Each query recomputes the loading
 * coefficient, LCG percentage, length-beam ratio and deadrise, checks each against its range, and
 * normalises them into x1 to x4, from which x5 to x26 are built. Speed picks one of seven
 * volumetric Froude number bands. The polynomial is evaluated with the coefficient columns at both
 * band edges, and the two results are linearly interpolated. Nothing is cached, so an out-of-range
 * input or speed throws from whichever method first touches it.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Troschuetz.Random;
using FenleLio.Framework.Business;
using Geometry = FenleLio.Geometry;
using System.Windows;

namespace Norsavan.ProductModel
{
    //Series 62 model based on http://armq.mit.edu/HmsDrg.pdf
    /// <summary>
    /// Series 62 Model
    /// </summary>
    [Description("")]
    [DisplayName("Series 62")]
    public class Series62 : ResistanceMethodBase, IResistanceMethod
    {
        /// <summary>
        /// Chine length is the only hull input with a public setter, and every ratio, Reynolds
        /// number and scale calculation divides by it or multiplies with it.
        /// </summary>
        private double _chineLength;
        /// <summary>
        /// Displaced volume; LoadingCoeff, the Froude number, SurfaceArea and, through
        /// displacement, Lambda all take a power of it.
        /// </summary>
        private double _displacedVolume;
        /// <summary>
        /// _ap holds the waterplane area; MeanBreadth and LoadingCoeff both divide it, so it drives
        /// both the length-beam ratio and the loading coefficient.
        /// </summary>
        private double _ap;
        /// <summary>
        /// LCG distance from the transom, used only as a percentage of chine length in
        /// LCGfromTransom.
        /// </summary>
        private double _longitudinalCenterGravity;
        /// <summary>
        /// Raw deadrise in degrees, range-checked only when read through EffectiveDeadriseDeg.
        /// </summary>
        private double _effectiveDeadriseDeg;
        /// <summary>
        /// Displacement is derived once in the constructor as density times volume over 1000. It
        /// stays zero after the parameterless constructor and is not recomputed when ChineLength
        /// changes.
        /// </summary>
        private double _displ_tonnes;
        /// <summary>
        /// Default fluid values, repeated in the parameterless constructor and replaced only when
        /// fluid properties are passed in.
        /// </summary>
        private double _density = 1025.9;
        private double _kinematicViscosity = 1.18831e-06;

        #region Construction

        /// <summary>
        /// Leaves all hull inputs at zero, so LoadingCoeff computes 0/0 = NaN and every regression
        /// query throws until a hull is supplied through the other constructor.
        /// </summary>
        public Series62()
        {
            _chineLength = 0.0;
            _displacedVolume = 0.0;
            _ap = 0.0;
            _longitudinalCenterGravity = 0.0;
            _effectiveDeadriseDeg = 0.0;
            _displ_tonnes = 0.0;
            _density = 1025.9;
            _kinematicViscosity = 1.18831e-06;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so density and viscosity keep their
        /// defaults whenever fluidProperties is null.
        /// </summary>
        public Series62(double chineLength, double displacedVolume, double waterplaneArea,
            double longitudinalCenterGravity, double beta, ICorrectedProperties fluidProperties = null) : this()
        {
            _chineLength      = chineLength;
            _displacedVolume  = displacedVolume;
            _ap               = waterplaneArea;
            _longitudinalCenterGravity = longitudinalCenterGravity;
            _effectiveDeadriseDeg = beta;
            // When fluid properties are given, both values come from them: density feeds
            // displacement and the skin-friction correction, and viscosity feeds both Reynolds
            // numbers.
            if(fluidProperties != null)
            {
                _density = fluidProperties.MassDensity;
                _kinematicViscosity = fluidProperties.KinematicViscosity;
            }
            // Must run after the fluid branch so that displacement uses the density actually
            // chosen; for example, volume 216 with density 1025.9 gives 221.5944.
            _displ_tonnes = _density * _displacedVolume / 1000.0;
        }
        #endregion

        #region Properties

        /// <summary>
        /// CHINE LENGTH( FT )
        /// Aft end is taken at the point where bottom and chine lines
        /// meet and the extremity is taken where the chine terminates
        /// at the bow or if the chine continues to the transom, where
        /// the vertical plane containing the load waterline intersects
        /// the centerline.
        /// </summary>
        public double ChineLength
        {
            get { return _chineLength; }
            // Changing chine length alters MeanBreadth, LengthBeamRatio, LCGfromTransom and the
            // Reynolds numbers, but not DisplacementTonnes or Lambda, which depend only on volume
            // and density.
            set { _chineLength = value; }
        }
        /// <summary>
        /// DISPLACED VOLUME< EXCLUDING APPENDAGES (FT^3)
        /// </summary>
        public double DisplacedVolume
        {
            get { return _displacedVolume; }
        }
        /// <summary>
        /// WATERPLANE AREA ( FT^2 )
        /// </summary>
        public double WaterplaneArea 
        { 
            get { return _ap; } 
        }
        /// <summary>
        /// FORWARD (+) OR AFT (-) OF THE TRANSOM (FT) AT LOAD 
        /// </summary>
        public double LongitudinalCenterGravity 
        {
            get { return _longitudinalCenterGravity; }
        }
        /// <summary>
        /// DEADRISE AT LCG (DEGREES) AT LOAD
        /// </summary>
        public double EffectiveDeadriseDeg()
        {
            // Validated on every read, with bounds inclusive: values outside 13 to 37.4 degrees,
            // or NaN, throw. Because x4 calls this, every polynomial that uses deadrise throws
            // too.
            double b = _effectiveDeadriseDeg;
            if (b < 13 || b > 37.4 || double.IsNaN(b))
            {
                throw new ArgumentOutOfRangeException("Effective deadrise angle out of range");
            }
            return b;
        }
        /// <summary>
        /// BOAT DISPLACEMENT (LONG TONS)
        /// </summary>
        public double DisplacementTonnes
        {
            get
            {
                return _displ_tonnes;
            }
        }
        /// <summary>
        /// WATER DENSITY ( LB-SEC^2/FT4)
        /// </summary>
        public double Density { get { return _density; } }
        /// <summary>
        /// WATER KINEMATIC VISCOUSITY ( NU; FT2/SEC)
        /// </summary>
        public double KinematicViscosity { get { return _kinematicViscosity; } }
         
        #endregion

        /// <summary>
        /// Waterplane area over chine length; for example, 200 over 30 gives about 6.667. There is
        /// no range check here: a zero chine length yields infinity or NaN, which LengthBeamRatio
        /// then rejects.
        /// </summary>
        public double MeanBreadth()
        {
            //Corrected from BoatDesigner.mws, where chine length is (previously) used to calculate mean breadth
            double b = _ap/ChineLength;
            return b;
        }

        /// <summary>
        /// Waterplane area over volume to the two-thirds power; area 200 and volume 216 give 200/36
        /// ≈ 5.56, inside the accepted 4.25 to 9.5 band. A zero volume gives infinity or NaN and is
        /// rejected.
        /// </summary>
        public double LoadingCoeff()
        {
            double c_lc = _ap / Math.Pow(_displacedVolume,2.0/3.0);
            if(c_lc < 4.25 || c_lc > 9.5 || double.IsNaN(c_lc))
            {
                throw new Exception("Loading coefficient out of range");
            }
            return c_lc;
        }

        /// <summary>
        /// Because mean breadth is area over length, this equals chine length squared over
        /// waterplane area; 30 squared over 200 gives 4.5, within 2.36 to 6.73.
        /// </summary>
        public double LengthBeamRatio()
        {
            //Corrected from BoatDesigner.mws, where chine length is (previously) used to calculate length/beam ratio
            double rlb = ChineLength/MeanBreadth();
            if(rlb < 2.36 || rlb > 6.73 || double.IsNaN(rlb))
            {
                throw new Exception("Length to beam ratio out of range");
            }
            return rlb;
        }

        /// <summary>
        /// LCG as a percentage of chine length; an LCG of 11.4 with chine length 30 gives 38,
        /// inside 30 to 44.8.
        /// </summary>
        public double LCGfromTransom()
        {
            double lcg = 100 * LongitudinalCenterGravity / ChineLength;
            if (lcg < 30 || lcg > 44.8 || double.IsNaN(lcg))
            {
                throw new Exception("Longitudinal center of gravity out of range");
            }
            return lcg;
        }

        /// <summary>
        /// x1 to x4 each map a validated parameter so that its allowed range becomes -1 to 1, since
        /// each centre and half-width matches the range check above. A loading coefficient of 4.25
        /// gives -1, 9.5 gives 1, and 5.56 gives about -0.50.
        /// </summary>
        private double x1() { return (LoadingCoeff() - 6.875) / 2.625; }
        /// <summary>
        /// An LCG percentage of 38 gives (38 - 37.4)/7.4 ≈ 0.081.
        /// </summary>
        private double x2() { return (LCGfromTransom() - 37.4) / 7.4; }
        /// <summary>
        /// A length-beam ratio of 4.5 gives (4.5 - 4.545)/2.185 ≈ -0.021.
        /// </summary>
        private double x3() { return (LengthBeamRatio() - 4.545) / 2.185; }
        /// <summary>
        /// A deadrise of 25.2 degrees maps to 0, 13 to -1 and 37.4 to 1.
        /// </summary>
        private double x4() { return (EffectiveDeadriseDeg() - 25.2) / 12.2; }
        /// <summary>
        /// x5 to x10 are the six pairwise products; row i of each coefficient table multiplies x_i
        /// in the sums below.
        /// </summary>
        private double x5() { return x1() * x2(); }
        private double x6() { return x1() * x3(); }
        private double x7() { return x1() * x4(); }
        private double x8() { return x2() * x3(); }
        private double x9() { return x2() * x4(); }
        private double x10() { return x3() * x4(); }
        /// <summary>
        /// x11 to x14 are the squares of x1 to x4.
        /// </summary>
        private double x11() { return Math.Pow(x1(), 2.0); }
        private double x12() { return Math.Pow(x2(), 2.0); }
        private double x13() { return Math.Pow(x3(), 2.0); }
        private double x14() { return Math.Pow(x4(), 2.0); }
        /// <summary>
        /// x15 to x26 multiply each normalised parameter by the square of another, grouped by the
        /// unsquared factor. Every call recomputes and revalidates its inputs.
        /// </summary>
        private double x15() { return x1() * Math.Pow(x2(), 2.0); }
        private double x16() { return x1() * Math.Pow(x3(), 2.0); }
        private double x17() { return x1() * Math.Pow(x4(), 2.0); }
        private double x18() { return x2() * Math.Pow(x1(), 2.0); }
        private double x19() { return x2() * Math.Pow(x3(), 2.0); }
        private double x20() { return x2() * Math.Pow(x4(), 2.0); }
        private double x21() { return x3() * Math.Pow(x1(), 2.0); }
        private double x22() { return x3() * Math.Pow(x2(), 2.0); }
        private double x23() { return x3() * Math.Pow(x4(), 2.0); }
        private double x24() { return x4() * Math.Pow(x1(), 2.0); }
        private double x25() { return x4() * Math.Pow(x2(), 2.0); }
        private double x26() { return x4() * Math.Pow(x3(), 2.0); }

        #region Froude numbers, velocity coefficient

        /// <summary>
        /// VOLUMETRIC FROUDE NUMBER
        /// </summary>
        /// <param name="velocity">velocity (ft/sec)</param>
        public double VolumetricFroudeNumber(double velocity)
        {
            //The body of text uses "volumetric Froude number", which is (from other sources) defined as fn = v / sqrt(g V^1/3)
            //The spreadsheet only defines Froude number
            double vfn = velocity / Math.Sqrt(Gravity.StandardG * Math.Pow(DisplacedVolume, 1/3.0));
            // Speed is accepted only if the volumetric Froude number lies in 1.0 to 3.5 inclusive,
            // and every band lookup starts here. A volume of 216 has a cube root of 6, so accepted
            // speeds run from sqrt(6 times StandardG) to 3.5 times that.
            if (vfn < 1.0 || vfn > 3.5 || double.IsNaN(vfn))
            {
                throw new Exception("Froude Number out of range");
            }
            return vfn;
        }

        /// <summary>
        /// Maps the Froude number to a band index from 0 to 6 with edges 1.0, 1.25, 1.5, 1.75, 2.0,
        /// 2.5, 3.0 and 3.5. Each band is closed below and open above, except the last, which
        /// includes 3.5, so 2.2 falls in band 4. An out-of-range speed already throws from the
        /// first VolumetricFroudeNumber call.
        /// </summary>
        private int CoeffNumber(double velocity)
        {
            int coeffNo;
            //Velocity coefficient
            if (VolumetricFroudeNumber(velocity) >= 1.0 && VolumetricFroudeNumber(velocity) < 1.25) coeffNo = 0;
            else if (VolumetricFroudeNumber(velocity) >= 1.25 && VolumetricFroudeNumber(velocity) < 1.5) coeffNo = 1;
            else if (VolumetricFroudeNumber(velocity) >= 1.5 && VolumetricFroudeNumber(velocity) < 1.75) coeffNo = 2;
            else if (VolumetricFroudeNumber(velocity) >= 1.75 && VolumetricFroudeNumber(velocity) < 2.0) coeffNo = 3;
            else if (VolumetricFroudeNumber(velocity) >= 2.0 && VolumetricFroudeNumber(velocity) < 2.5) coeffNo = 4;
            else if (VolumetricFroudeNumber(velocity) >= 2.5 && VolumetricFroudeNumber(velocity) < 3.0) coeffNo = 5;
            else if (VolumetricFroudeNumber(velocity) >= 3.0 && VolumetricFroudeNumber(velocity) <= 3.5) coeffNo = 6;
            else throw new InvalidOperationException("Froude number out of range");
            return coeffNo;
        }

        /// <summary>
        /// Takes the speed in feet-per-second and returns the lower coefficient number
        /// corresponding to the spreadsheet columns
        /// </summary>
        /// <param name="velocity">speed in ft/s</param>
        public double FroudeNumberLow(double velocity)
        {
            // Returns the lower edge of the band, which is also the Froude number of table column
            // coeffNo; band 4 gives 2.0.
            double fnLow;
            int coeffNo = CoeffNumber(velocity);
            switch(coeffNo)
            {
                case 0: fnLow = 1.0; break;
                case 1: fnLow = 1.25; break;
                case 2: fnLow = 1.5; break;
                case 3: fnLow = 1.75; break;
                case 4: fnLow = 2.0; break;
                case 5: fnLow = 2.5; break;
                case 6: fnLow = 3.0; break;
                default: throw new InvalidOperationException("Froude number out of range");
            }
            return fnLow;
        }

        /// <summary>
        /// Takes the speed in feet-per-second and returns the upper coefficient number
        /// corresponding to the spreadsheet columns
        /// </summary>
        /// <param name="velocity">speed in ft/s</param>
        public double FroudeNumberHigh(double velocity)
        {
            // Returns the upper edge, the Froude number of column coeffNo + 1; band 4 gives 2.5.
            // Bands are 0.25 wide up to 2.0 and 0.5 wide beyond, so the interpolation denominator
            // is never zero.
            double fnHigh;
            int coeffNo = CoeffNumber(velocity);
            switch (coeffNo)
            {
                case 0: fnHigh = 1.25; break;
                case 1: fnHigh = 1.5; break;
                case 2: fnHigh = 1.75; break;
                case 3: fnHigh = 2.0; break;
                case 4: fnHigh = 2.5; break;
                case 5: fnHigh = 3.0; break;
                case 6: fnHigh = 3.5; break;
                default: throw new InvalidOperationException("Froude number out of range");
            }
            return fnHigh;
        }
        #endregion

        /// <summary>
        /// DisplacementTonnes is Density times volume over 1000, so Density cancels and the result
        /// is the cube root of volume times 1025.9/45300. It therefore depends on displaced volume
        /// alone and equals 1 at a volume of about 44.16. A negative volume makes Math.Pow return
        /// NaN, which the check rejects.
        /// </summary>
        public double Lambda()
        {
            double l = Math.Pow((DisplacementTonnes * 1025.9) / (45.3 * Density), 1.0/3.0);
            if(l < 0.0 || double.IsNaN(l))
            {
                throw new Exception("Scale ratio out of range");
            }
            return l;
        }

        #region Trim calculation
        /// <summary>
        /// Trim coefficients in 27 rows by 8 columns: row 0 is the constant term and row i
        /// multiplies x_i. Each column belongs to one Froude number node: 1.0, 1.25, 1.5, 1.75,
        /// 2.0, 2.5, 3.0, 3.5. All-zero rows and zero entries drop that term at those nodes.
        /// </summary>
        private static double[][] _a = new double[][]{
            new []{1.33336,2.75105,3.20994,3.463689,3.933821,4.339123,3.840853,4.02473},
            new []{-1.03703,-1.86276,-1.79649,-2.26844,-2.7588,-2.48144,-1.9728, -1.38826},
            new []{-1.83433,-1.53407,-1.55056,-1.72094,-1.84238,-1.53977,-0.9005,-0.83942},
            new []{-1.15781,-2.57566,-2.73104,-2.87897,-2.67157,-1.63892,-0.75973,1.021179},
            new []{-0.44248,-0.36603,-0.38527, -0.48195, -0.42807, -0.73198, -0.74778,0},
            new double[8],
            new[]{0.48222,1.149628,1.323168,1.300026,1.135659,0.30212,-0.45416,-0.41309},
            new double[8],
            new[]{1.560221,0.783089,0.771597,0.744954,0.606753,0,-0.48899,0},
            new[]{0,0,0,0,0,-0.53871,-0.65202,-1.02696},
            new double[8],
            new[]{0.231295,0.72789,0.781132,1.087874,1.485322,0.835769,0.815711,0.570996},
            new[]{0.817052,0.990262,0.933988,0.891951,0.820895,0.673848,0.508176,-0.53188},
            new[]{0.777217,1.637322,1.661001,1.45161,0.619359,-0.73224,-0.6305,-0.24371},
            new[]{0.420958,0.480769,0.611616,0.722073,0.773467,0.329024,0,0},
            new double[8],
            new[]{0,-0.76619,-1.02118,-0.45775,0,0.460668,0,0},
            new double[8],
            new[]{0,0,0,0,0,0,0,-1.01829},
            new[]{-1.31998,-1.06647,-0.75931,-0.46489,0,0.748834,0.686297,0},
            new double[8],
            new double[8],
            new double[8],
            new[]{0,0,0,0,0,0.242369,0.778294,-1.01221},
            new double[8],
            new[]{1.776541,0.985106,0.827274,0.700908,0.315896,1.059782,0.898469,0},
            new double[8]
        };

        /// <summary>
        /// Trim, interpolated between the coefficient sets bracketing the volumetric Froude number
        /// </summary>
        public double Trim(double velocity)
        {
            // Evaluates the same 27-term polynomial with the columns at both band edges, then
            // interpolates linearly by Froude number.
            int coeffNo = CoeffNumber(velocity);
            // CoeffNumber returns only 0 to 6, which keeps coeffNo + 1 within the 8 columns; this
            // check restates that bound.
            if(coeffNo < 0 || coeffNo >= 7) throw new Exception("Could not compute trim because velocity is outside of valid speed range");
            double angLow = _a[0][coeffNo] + (_a[1][coeffNo] * x1()) + (_a[2][coeffNo] * x2()) + (_a[3][coeffNo] * x3()) + (_a[4][coeffNo] * x4()) + (_a[5][coeffNo] * x5()) + (_a[6][coeffNo] * x6()) +
                            (_a[7][coeffNo] * x7()) + (_a[8][coeffNo] * x8()) + (_a[9][coeffNo] * x9()) + _a[10][coeffNo] * x10() + _a[11][coeffNo] * x11() + _a[12][coeffNo] * x12() + _a[13][coeffNo] * x13() +
                            (_a[14][coeffNo] * x14()) + (_a[15][coeffNo] * x15()) + (_a[16][coeffNo] * x16()) + (_a[17][coeffNo] * x17()) + (_a[18][coeffNo] * x18()) + (_a[19][coeffNo] * x19()) + (_a[20][coeffNo] * x20()) +
                            (_a[21][coeffNo] * x21()) + (_a[22][coeffNo] * x22()) + (_a[23][coeffNo] * x23()) + (_a[24][coeffNo] * x24()) + (_a[25][coeffNo] * x25()) + (_a[26][coeffNo] * x26());
            double angHigh = _a[0][coeffNo+1] + (_a[1][coeffNo+1] * x1()) + (_a[2][coeffNo+1] * x2()) + (_a[3][coeffNo+1] * x3()) + (_a[4][coeffNo+1] * x4()) + (_a[5][coeffNo+1] * x5()) + (_a[6][coeffNo+1] * x6()) +
                            (_a[7][coeffNo+1] * x7()) + (_a[8][coeffNo+1] * x8()) + (_a[9][coeffNo+1] * x9()) + _a[10][coeffNo+1] * x10() + _a[11][coeffNo+1] * x11() + _a[12][coeffNo+1] * x12() + _a[13][coeffNo+1] * x13() +
                            (_a[14][coeffNo+1] * x14()) + (_a[15][coeffNo+1] * x15()) + (_a[16][coeffNo+1] * x16()) + (_a[17][coeffNo+1] * x17()) + (_a[18][coeffNo+1] * x18()) + (_a[19][coeffNo+1] * x19()) + (_a[20][coeffNo+1] * x20()) +
                            (_a[21][coeffNo+1] * x21()) + (_a[22][coeffNo+1] * x22()) + (_a[23][coeffNo+1] * x23()) + (_a[24][coeffNo+1] * x24()) + (_a[25][coeffNo+1] * x25()) + (_a[26][coeffNo+1] * x26());
            // For Froude number 2.2 in band 4, the weight is (2.2 - 2.0)/(2.5 - 2.0) = 0.4, so the
            // result is angLow plus 0.4 of the gap to angHigh.
            return angLow + ((VolumetricFroudeNumber(velocity) - FroudeNumberLow(velocity)) * ((angHigh - angLow) / (FroudeNumberHigh(velocity) - FroudeNumberLow(velocity))));
        }
        #endregion

        #region Resistance calculation
        /// <summary>
        /// Resistance-ratio coefficients in the same 27 by 8 layout as the trim table: row i
        /// multiplies x_i, and column k is Froude node k.
        /// </summary>
        private static double[][] _b = new[]{
            new[]{0.061666,0.092185,0.102614,0.109973,0.123424,0.133448,0.13738,0.1271},
            new[]{-0.02069,-0.04135,-0.03582, -0.03369, -0.0304, -0.02033, -0.00487,0},
            new[]{-0.01159,-0.01133,-0.00928, -0.00722, -0.00997, 0,0.015175,0.013447},
            new[]{-0.03102,-0.05631,-0.04982, -0.04533, -0.04212, -0.02675, -0.01721,0.025926},
            new[]{0,0,0,0,0,0,0.014291,0.029002},
            new[]{0,0,0,0,0,0.010282,0.018113,0.040553},
            new[]{0.00286,0.012382,0.009146,0.009664,0.011089,0,0,0},
            new double[8],
            new double[8],
            new double[8],
            new[]{0,0,0,0,0,-0.00839,-0.01831,-0.01585},
            new[]{0.009057,0.014487,0.012373,0.018814,0.021142,0.016951,0.014405,0.037687},
            new[]{0.0063, 0.016982, 0.016704, 0.016669, 0.014986, 0.014537, 0.009484, 0},
            new[]{0.021537,0.035708,0.024975,0.016109,0.004506,-0.00454,0,0.016351},
            new[]{0,0,0,0,0,0,0.007653,0.024701},
            new double[8],
            new double[8],
            new[]{0,0,0,-0.00585,-0.01213,-0.01539,-0.02448,-0.03109},
            new[]{0,0,0,0,0.010251,0.011794,0,-0.03996},
            new[]{-0.01066,-0.01427,-0.0097, -0.00777,0,0,-0.00778,-0.02575},
            new[]{0,0,0,0,-0.00928,-0.02265,-0.0239,0},
            new double[8],
            new double[8],
            new[]{0,0.004174,0.00535,0.007986,0.011154,0.011167,0,-0.04083},
            new double[8],
            new double[8],
            new double[8]
        };

        /// <summary>
        /// Returns the interpolated resistance ratio that UncorrectedResistance multiplies by
        /// displacement and gravity; band handling matches Trim.
        /// </summary>
        public double ResistanceRatio(double velocity)
        {
            int coeffNo = CoeffNumber(velocity);
            if (coeffNo < 0 || coeffNo >= 7) throw new Exception("Could not compute resistance because velocity is outside of valid speed range");
            double rRatioLow = _b[0][coeffNo] + (_b[1][coeffNo] * x1()) + (_b[2][coeffNo] * x2()) + (_b[3][coeffNo] * x3()) + (_b[4][coeffNo] * x4()) + (_b[5][coeffNo] * x5()) + (_b[6][coeffNo] * x6()) +
                            (_b[7][coeffNo] * x7()) + (_b[8][coeffNo] * x8()) + (_b[9][coeffNo] * x9()) + _b[10][coeffNo] * x10() + _b[11][coeffNo] * x11() + _b[12][coeffNo] * x12() + _b[13][coeffNo] * x13() +
                            (_b[14][coeffNo] * x14()) + (_b[15][coeffNo] * x15()) + (_b[16][coeffNo] * x16()) + (_b[17][coeffNo] * x17()) + (_b[18][coeffNo] * x18()) + (_b[19][coeffNo] * x19()) + (_b[20][coeffNo] * x20()) +
                            (_b[21][coeffNo] * x21()) + (_b[22][coeffNo] * x22()) + (_b[23][coeffNo] * x23()) + (_b[24][coeffNo] * x24()) + (_b[25][coeffNo] * x25()) + (_b[26][coeffNo] * x26());
            double rRatioHigh = _b[0][coeffNo+1] + (_b[1][coeffNo+1] * x1()) + (_b[2][coeffNo+1] * x2()) + (_b[3][coeffNo+1] * x3()) + (_b[4][coeffNo+1] * x4()) + (_b[5][coeffNo+1] * x5()) + (_b[6][coeffNo+1] * x6()) +
                            (_b[7][coeffNo+1] * x7()) + (_b[8][coeffNo+1] * x8()) + (_b[9][coeffNo+1] * x9()) + _b[10][coeffNo+1] * x10() + _b[11][coeffNo+1] * x11() + _b[12][coeffNo+1] * x12() + _b[13][coeffNo+1] * x13() +
                            (_b[14][coeffNo+1] * x14()) + (_b[15][coeffNo+1] * x15()) + (_b[16][coeffNo+1] * x16()) + (_b[17][coeffNo+1] * x17()) + (_b[18][coeffNo+1] * x18()) + (_b[19][coeffNo+1] * x19()) + (_b[20][coeffNo+1] * x20()) +
                            (_b[21][coeffNo+1] * x21()) + (_b[22][coeffNo+1] * x22()) + (_b[23][coeffNo+1] * x23()) + (_b[24][coeffNo+1] * x24()) + (_b[25][coeffNo+1] * x25()) + (_b[26][coeffNo+1] * x26());
            // At a Froude number exactly on a band's lower edge the weight is zero, and the
            // low-node value is returned unchanged.
            return rRatioLow + ((VolumetricFroudeNumber(velocity) - FroudeNumberLow(velocity)) * ((rRatioHigh - rRatioLow) / (FroudeNumberHigh(velocity) - FroudeNumberLow(velocity))));
        }
        #endregion

        #region Wetted surface
        /// <summary>
        /// Wetted-surface coefficients in the same layout. Only rows 0 to 4, 12, 13 and 19 are
        /// non-zero, so only the constant, x1 to x4, x12, x13 and x19 contribute.
        /// </summary>
        private static double[][] _c = new[]{
            new[]{7.359729,7.282876,7.208292,7.15098,7.018296,5.95292,5.432009,5.362447},
            new[]{1.67294,1.903142,1.88377,1.971286,2.035661,2.115156,2.009723,2.02278},
            new[]{-0.07193,-0.17774,-0.17757,0.014623,0.160293,0.628621,0.83802,1.347096},
            new[]{0.428002,0.725644,0.994301,1.292172,1.47999,1.477329,1.269205,0.722797},
            new[]{-0.06056,-0.11251,-0.02734,0.130288,0.298054,0.728084,0.858963,1.619465},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new[]{0.274736,-0.03968,-0.22836,-0.58284,-0.81368,-0.63394,-0.53871,-0.16625},
            new[]{-0.38915,-0.49279,-0.60403,-0.63793,-0.71262,0.098037,-0.00353,-0.46934},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new[]{0.449769,0.584691,0.545012,0.286942,0.247044,-0.26484,-0.38301,0.295878},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8]
        };

        /// <summary>
        /// Wetted surface coefficient, which is first coefficient for solution to wetted area length ratio (as opposed to wetted surface area)
        /// </summary>
        /// <param name="velocity">Velocity in ft/s</param>
        public double WettedSurfaceCoeff(double velocity)
        {
            // SurfaceArea multiplies this interpolated coefficient by volume to the two-thirds
            // power to give wetted area.
            int coeffNo = CoeffNumber(velocity);
            if (coeffNo < 0 || coeffNo >= 7) throw new Exception("Could not compute wetted surface because velocity is outside of valid speed range");
            double cC_low = _c[0][coeffNo] + (_c[1][coeffNo] * x1()) + (_c[2][coeffNo] * x2()) + (_c[3][coeffNo] * x3()) + (_c[4][coeffNo] * x4()) + (_c[5][coeffNo] * x5()) + (_c[6][coeffNo] * x6()) +
                            (_c[7][coeffNo] * x7()) + (_c[8][coeffNo] * x8()) + (_c[9][coeffNo] * x9()) + _c[10][coeffNo] * x10() + _c[11][coeffNo] * x11() + _c[12][coeffNo] * x12() + _c[13][coeffNo] * x13() +
                            (_c[14][coeffNo] * x14()) + (_c[15][coeffNo] * x15()) + (_c[16][coeffNo] * x16()) + (_c[17][coeffNo] * x17()) + (_c[18][coeffNo] * x18()) + (_c[19][coeffNo] * x19()) + (_c[20][coeffNo] * x20()) +
                            (_c[21][coeffNo] * x21()) + (_c[22][coeffNo] * x22()) + (_c[23][coeffNo] * x23()) + (_c[24][coeffNo] * x24()) + (_c[25][coeffNo] * x25()) + (_c[26][coeffNo] * x26());
            double cC_high = _c[0][coeffNo + 1] + (_c[1][coeffNo + 1] * x1()) + (_c[2][coeffNo + 1] * x2()) + (_c[3][coeffNo + 1] * x3()) + (_c[4][coeffNo + 1] * x4()) + (_c[5][coeffNo + 1] * x5()) + (_c[6][coeffNo + 1] * x6()) +
                            (_c[7][coeffNo + 1] * x7()) + (_c[8][coeffNo + 1] * x8()) + (_c[9][coeffNo + 1] * x9()) + _c[10][coeffNo + 1] * x10() + _c[11][coeffNo + 1] * x11() + _c[12][coeffNo + 1] * x12() + _c[13][coeffNo + 1] * x13() +
                            (_c[14][coeffNo + 1] * x14()) + (_c[15][coeffNo + 1] * x15()) + (_c[16][coeffNo + 1] * x16()) + (_c[17][coeffNo + 1] * x17()) + (_c[18][coeffNo + 1] * x18()) + (_c[19][coeffNo + 1] * x19()) + (_c[20][coeffNo + 1] * x20()) +
                            (_c[21][coeffNo + 1] * x21()) + (_c[22][coeffNo + 1] * x22()) + (_c[23][coeffNo + 1] * x23()) + (_c[24][coeffNo + 1] * x24()) + (_c[25][coeffNo + 1] * x25()) + (_c[26][coeffNo + 1] * x26());
            return cC_low + ((VolumetricFroudeNumber(velocity) - FroudeNumberLow(velocity)) * ((cC_high - cC_low) / (FroudeNumberHigh(velocity) - FroudeNumberLow(velocity))));
        }

        /// <summary>
        /// Wetted-length coefficients in the same layout; the non-zero rows are 0 to 4, 7, 13 and
        /// 20.
        /// </summary>
        private static double[][] _d = new[]{
            new[]{0.77418,0.765015,0.752199, 0.736158, 0.701285, 0.612134, 0.562071, 0.535208},
            new[]{-0.12184,-0.10418,-0.09482, -0.07337, -0.05133, -0.01425, 0,0},
            new[]{0.184347,0.131686,0.103753, 0.109122, 0.117522, 0.146182, 0.154206, 0.158171},
            new[]{0.023393,0.047758,0.072623, 0.097962, 0.116865, 0.116218, 0.092023, 0.0546},
            new[]{-0.2557,-0.1944,-0.14539, -0.10503, -0.05034, 0,0.023845,0.034613},
            new double[8],
            new double[8],
            new[]{-0.01291,-0.09672,-0.11006, -0.11534, -0.11284, -0.07581, -0.03929, -0.03873},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new[]{0,-0.02083,-0.04265,-0.0649,-0.05404,0,0,0},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new[]{-0.36473,-0.239,-0.15159, -0.12144, -0.06682, -0.04427, -0.01844, -0.02929},
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8],
            new double[8]
        };

        /// <summary>
        /// Wetted area length ratio (solution)
        /// </summary>
        /// <param name="velocity">Velocity in ft/s</param>
        public double WettedAreaLengthRatio(double velocity)
        {
            // The result scales chine length in both Reynolds numbers, so an out-of-range speed
            // here also stops the skin-friction correction.
            int coeffNo = CoeffNumber(velocity);
            if (coeffNo < 0 || coeffNo >= 7) throw new Exception("Could not compute wetted length because velocity is outside of valid speed range");
            double cwl_low = _d[0][coeffNo] + (_d[1][coeffNo] * x1()) + (_d[2][coeffNo] * x2()) + (_d[3][coeffNo] * x3()) + (_d[4][coeffNo] * x4()) + (_d[5][coeffNo] * x5()) + (_d[6][coeffNo] * x6()) +
                            (_d[7][coeffNo] * x7()) + (_d[8][coeffNo] * x8()) + (_d[9][coeffNo] * x9()) + _d[10][coeffNo] * x10() + _d[11][coeffNo] * x11() + _d[12][coeffNo] * x12() + _d[13][coeffNo] * x13() +
                            (_d[14][coeffNo] * x14()) + (_d[15][coeffNo] * x15()) + (_d[16][coeffNo] * x16()) + (_d[17][coeffNo] * x17()) + (_d[18][coeffNo] * x18()) + (_d[19][coeffNo] * x19()) + (_d[20][coeffNo] * x20()) +
                            (_d[21][coeffNo] * x21()) + (_d[22][coeffNo] * x22()) + (_d[23][coeffNo] * x23()) + (_d[24][coeffNo] * x24()) + (_d[25][coeffNo] * x25()) + (_d[26][coeffNo] * x26());
            double cwl_high = _d[0][coeffNo + 1] + (_d[1][coeffNo + 1] * x1()) + (_d[2][coeffNo + 1] * x2()) + (_d[3][coeffNo + 1] * x3()) + (_d[4][coeffNo + 1] * x4()) + (_d[5][coeffNo + 1] * x5()) + (_d[6][coeffNo + 1] * x6()) +
                            (_d[7][coeffNo + 1] * x7()) + (_d[8][coeffNo + 1] * x8()) + (_d[9][coeffNo + 1] * x9()) + _d[10][coeffNo + 1] * x10() + _d[11][coeffNo + 1] * x11() + _d[12][coeffNo + 1] * x12() + _d[13][coeffNo + 1] * x13() +
                            (_d[14][coeffNo + 1] * x14()) + (_d[15][coeffNo + 1] * x15()) + (_d[16][coeffNo + 1] * x16()) + (_d[17][coeffNo + 1] * x17()) + (_d[18][coeffNo + 1] * x18()) + (_d[19][coeffNo + 1] * x19()) + (_d[20][coeffNo + 1] * x20()) +
                            (_d[21][coeffNo + 1] * x21()) + (_d[22][coeffNo + 1] * x22()) + (_d[23][coeffNo + 1] * x23()) + (_d[24][coeffNo + 1] * x24()) + (_d[25][coeffNo + 1] * x25()) + (_d[26][coeffNo + 1] * x26());
            return cwl_low + ((VolumetricFroudeNumber(velocity) - FroudeNumberLow(velocity)) * ((cwl_high - cwl_low) / (FroudeNumberHigh(velocity) - FroudeNumberLow(velocity))));
        }
        #endregion

        #region Skin friction correction
        /// <summary>
        /// Skin friction correction needs the length before scaling
        /// </summary>
        public double ChineLengthBasis()
        {
            // Chine length divided by Lambda. With volume 216, Lambda is the cube root of about
            // 4.89, roughly 1.70, so a chine length of 30 becomes about 17.7.
            return _chineLength / Lambda();
        }
        /// <summary>
        /// Based on length before scaling, not chine length
        /// </summary>
        public double ReynoldsNumberBasis(double velocity)
        {
            // Reynolds number on the unscaled length: speed times ChineLengthBasis times the
            // wetted length ratio, over kinematic viscosity.
            return (velocity * ChineLengthBasis() * WettedAreaLengthRatio(velocity)) / KinematicViscosity;
        }

        /// <summary>
        /// Used to calculate the denominator for rn1
        /// </summary>
        public double ReynoldsNumberNew(double velocity)
        {
            // Same as ReynoldsNumberBasis but on the full chine length, so the two differ by
            // exactly the factor Lambda.
            return (velocity * ChineLength * WettedAreaLengthRatio(velocity)) / KinematicViscosity;
        }
             
        /// <summary>
        /// Frictional coefficient based on unscaled basis
        /// </summary>
        public double FrictionalCoefficientBasis(double velocity)
        {
            // ITTC-1957 friction line, 0.075/(log10 Re - 2)^2. An Re of exactly 100 gives
            // infinity, an Re of zero gives zero, and a negative Re gives NaN.
            return 0.075 / Math.Pow(Math.Log10(ReynoldsNumberBasis(velocity)) - 2.0, 2.0);
        }

        /// <summary>
        /// Frictional coefficient based on velocity and downscaled chine length
        /// </summary>
        public double FrictionalCoefficientNew(double velocity)
        {
            // ReynoldsNumberNew is Lambda times the basis value, so this coefficient is the
            // smaller of the two whenever Lambda exceeds 1 and both Reynolds numbers are above
            // 100.
            return 0.075 / Math.Pow(Math.Log10(ReynoldsNumberNew(velocity)) - 2.0, 2.0);
        }

        public double SurfaceArea(double velocity)
        {
            // Wetted area from the interpolated coefficient; volume 216 contributes a factor of
            // 36.
            return WettedSurfaceCoeff(velocity) * Math.Pow(DisplacedVolume, 2.0 / 3);
        }

        /// <summary>
        /// Correction based on frictional coefficients and surface (wetted) area
        /// </summary>
        public double SkinFrictionCorrection(double velocity)
        {
            // Coefficient difference times half density times area times speed squared, divided by
            // 1000. The correction is positive when Lambda exceeds 1 and negative when it is
            // below. It is zero at Lambda 1, where both Reynolds numbers coincide.
            return ((FrictionalCoefficientBasis(velocity) - FrictionalCoefficientNew(velocity)) * 0.5 * Density * SurfaceArea(velocity) * Math.Pow(velocity, 2.0)) / 1000.0;
        }
        #endregion

        /// <summary>
        /// Resistance ratio times displacement
        /// </summary>
        public double UncorrectedResistance(double velocity)
        {
            // Regression ratio times displacement and Gravity.StandardG; displacement was fixed at
            // construction.
            return ResistanceRatio(velocity) * DisplacementTonnes * Gravity.StandardG;
        }

        public double Resistance(double velocity)
        {
            // Subtracts the skin-friction correction, so when that correction is positive the
            // result falls below the uncorrected value.
            return UncorrectedResistance(velocity) - SkinFrictionCorrection(velocity);
        }
        /// <summary>
        /// Power for component of hull being evaluated
        /// </summary>
        public double Power(double velocity)
        {
            // Resistance times the same speed; any range failure in the chain propagates as an
            // exception.
            return Resistance(velocity) * velocity;
        }
    }
}

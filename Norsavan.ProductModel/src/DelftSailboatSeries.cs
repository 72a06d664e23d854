using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.HPC;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The Delft series of high speed yachts using 2020 IMS systematic hulls. Contains coefficients for height wind 
    /// resistance as well as boat speed effects on wavemaking and wetted area.
    /// </summary>
    [Description("Delft Systemmatic Yacht Hull Series consisting of 50 yacht models tested at the Delft Shiphydrodynamic Laboratory over" +
        " a 25 year period. Published xxx")]
    [DisplayName("Delft Sailboat Series")]
    public class DelftSailboatSeries : ResistanceMethodBase, IResistanceMethod
    {

        /// <summary>
        /// Main particulars are captured once at construction. Every Evaluate method reads these
        /// fields and never changes them.
        /// </summary>
        private double _lpp;
        private double _lcb;
        private double _lcf;
        private double _lwl;
        private double _beam;
        private double _draft;
        private double _displacedVolume;
        private double _waterplaneArea;
        private double _wettedSurface;
        private double _wettedSurfaceApp;
        private double _maxArea;
        private double _midshipCoefficent;
        private double _displacedVolumeApp;
        private double _draftHullKeel;
        private double _vcbKeel;

        // Default lists of regression coefficients
        double[] _fn = {0.10, 0.15, 0.20, 0.25, 0.30, 0.35, 0.40, 0.45, 0.50, 0.55, 0.60};
        /// <summary>
        /// Each upright coefficient list lines up by index with _fn, and all lists must have the
        /// same length. Index k holds the value at Froude number _fn[k].
        /// </summary>
        double[] _a0 = {-0.0011, 0.00080, 0.00190, 0.00340, 0.00670, 0.00470, -0.0026, -0.0143, -0.01720, 0.05240, 0.08530};
        double[] _a1 = {0.01340, -0.30420, -0.25310, -0.21380, -1.23450, -0.23800, 2.04020, 2.74600, 6.19130, -0.74340, -6.40300};
        double[] _a2 = {0.05460, 0.27080, 0.17380, 0.08100, 0.84510, -0.00340, -1.49610, -1.55090, -5.59730, -4.05910, -0.33550};
        double[] _a3 = {-0.02260, -0.00520, -0.00210, -0.00240, -0.00230, -0.07450, 0.05630, 0.30240, 0.51200, 0.76130, 0.8627};
        double[] _a4 = {-0.01010, 0.01080, 0.01530, 0.02630, 0.04910, 0.03270, -0.0691, -0.1403, 0.15980, 1.14790, 1.60840};
        double[] _a5 = {0.01620, 0.03560, 0.03890, 0.02480, 0.05600, -0.0293, -0.37570, -0.66650, -0.17300, 2.03720, 3.08990};
        double[] _a6 = {-0.00830, -0.00470, 0.00150, 0.01220, 0.03100, 0.07170, 0.1865, 0.30660, 0.51650, 0.94830, 0.83880};
        double[] _a7 = {-0.00370, 0.28820, 0.23990, 0.18410, 1.13590, 0.16270, -2.203, -2.90320, -6.25970, -0.01030, 5.73290};
        double[] _a8 = {-0.06050, -0.25200, -0.16, -0.05880, -0.67310, 0.09780, 1.18610, 0.98530, 4.61260, 3.65220, 0.40620};

        // Heeled 20 degree coefficients
        double[] _fnHeel = {0.25, 0.30, 0.35, 0.40, 0.45, 0.50, 0.55};
        /// <summary>
        /// Heeled lists line up by index with _fnHeel, 0.25 to 0.55.
        /// </summary>
        double[] _u0 = {-0.0000268, 0.0006628, 0.0016433, -0.0008659, -0.0032715, -0.0001976, 0.0015873};
        double[] _u1 = {-0.0000014, -0.0000632, -0.0002144, -0.0000354, 0.0001372, -0.000148, -0.0003749};
        double[] _u2 = {-0.0000057, -0.0000699, -0.000164, 0.0002226, 0.0005547, -0.0006593, -0.0007105};
        double[] _u3 = {0.0000016, 0.0000069, 0.0000199, 0.0000188, 0.0000268, 0.0001862, 0.0002146};
        double[] _u4 = {-0.0000070, 0.0000459, -0.0000540, -0.0005800, -0.0010064, -0.0007489, -0.0004818};
        double[] _u5 = {-0.0000017, -0.0000004, -0.0000268, -0.0001133, -0.0002026, -0.0001648, -0.0001174};

        // Default lists of appendage coefficients
        double[] _fnApp = { 0.20, 0.25, 0.30, 0.35, 0.40, 0.45, 0.50, 0.55, 0.60 };
        /// <summary>
        /// Appendage lists line up by index with _fnApp, 0.20 to 0.60.
        /// </summary>
        double[] _a0App = { -0.00104, -0.00550, -0.01110, -0.00713, -0.03581, -0.00470, 0.00553, 0.04822, 0.01021 };
        double[] _a1App = { 0.00172, 0.00597, 0.01421, 0.02632, 0.08649, 0.11592, 0.07371, 0.00660, 0.14173 };
        double[] _a2App = { 0.00117, 0.00390, 0.00069, -0.00232, 0.00999, -0.00064, 0.05991, 0.07048, 0.06409 };
        double[] _a3App = { -0.00008, -0.00009, 0.00021, 0.00039, 0.00017, 0.00035, -0.00114, -0.00035, -0.00192 };

        // Default lists of heeled appendage coefficients
        double[] _fnAppHeel = { 0.200, 0.25, 0.30, 0.35, 0.40, 0.45, 0.50, 0.55,  0.60 };
        double[] _a0AppHeel = { 0.00185, 0.00385, 0.00663, 0.01160, 0.02510, 0.04880, 0.78800, 0.10400, 0.12500 };
        double[] _a1AppHeel = { -0.00556, -0.00025, -0.00192, 0.01030, 0.02820, 0.01740, -0.44100, -0.09150, -0.13900 };
        double[] _a2AppHeel = { 0.00026, 0.00032, 0.00050, 0.00080, 0.00137, 0.00237, 0.00358, 0.00434, 0.00485 };

        // Wetted surface area
        double[] _phi = { 0.08727, 0.17453, 0.2618, 0.34907, 0.43633, 0.5236, 0.61087 };
        /// <summary>
        /// Wetted surface lists line up by index with the heel angles in _phi.
        /// </summary>
        double[] _s0 = { -4.112, -4.552, -3.291, 1.850, 6.510, 12.334, 14.648 };
        double[] _s1 = { -0.027, -0.077, -0.118, -0.109, -0.066, 0.024, -0.102 };
        double[] _s2 = { 0.054, -0.132, -0.389, -1.200, -2.305, -3.911, -5.182 };
        double[] _s3 = { 6.329, 8.738, 8.949, 5.364, 3.443, 1.767, 3.497 };

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public DelftSailboatSeries() { }

        /// <summary>
        /// Construct a new instance of this class with the ship's main characteristics and those of the 
        /// wetted surface, if desired 
        /// </summary>
        /// <param name="lpp">The overall length</param>
        /// <param name="lcb">The longitudinal center of buoyancy</param>
        /// <param name="lcf">The longitudinal center of flotation</param> 
        /// <param name="lwl">The length of the waterline</param>
        /// <param name="beam">The beam of the boat-- width at the design waterline</param>
        /// <param name="draft">The draft of the boat</param>
        /// <param name="displacedVolume">The displaced volume in cubic meters</param>
        /// <param name="waterplaneArea">The waterplane area</param>
        /// <param name="wettedSurface">The total wetted surface of the vessel in square meters</param>
        /// <param name="wettedSurfaceApp">The portion of the wetted surface due to appendages in 
        /// square meters</param>
        /// <param name="maxArea">The area of the maximum cross-section</param>
        /// <param name="midshipCoefficent">The midship coefficient</param>
        /// <param name="displacedVolumeApp">The displaced volume per appendages</param>
        /// <param name="draftHullKeel">The draft of the hull's keel</param>
        /// <param name="vcbKeel">The KC of the center of buoyancy on the keel</param>
        public DelftSailboatSeries(double lpp, double lcb, double lcf, double lwl, double beam, double draft,
            double displacedVolume, double waterplaneArea, double maxArea, double midshipCoefficent, double displacedVolumeApp,
            double draftHullKeel, double vcbKeel, double wettedSurface = 0.0, double wettedSurfaceApp = 0.0)
        {
            _lpp = lpp;
            _lcb = lcb;
            _lcf = lcf;
            _lwl = lwl;
            _beam = beam;
            _draft = draft;
            _displacedVolume = displacedVolume;
            _waterplaneArea = waterplaneArea;
            _wettedSurface = wettedSurface;
            _wettedSurfaceApp = wettedSurfaceApp;
            _maxArea = maxArea;
            _midshipCoefficent = midshipCoefficent;
            _displacedVolumeApp = displacedVolumeApp;
            _draftHullKeel = draftHullKeel;
            _vcbKeel = vcbKeel;
        }


        /// <summary>
        /// Test the hydrostatics to see if they fall in the range specified in the source document: 
        /// <see href="Yacht Hull Series for Wind and Wave Resistance Prediction">URL</see>
        /// </summary>
        /// <param name="hydrostatics">The input data for the test.</param>
        /// <returns>True if the hydrostatics are in range for the regression.</returns>
        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            // This is the test we use
            var l = hydrostatics.Lwl;
            var disp = hydrostatics.Volume;
            var b = hydrostatics.Bwl;
            var d = hydrostatics.Draft;
            var cb = hydrostatics.Cb;
            var lcb = hydrostatics.LCB_Lwl;
            var lcf = hydrostatics.LCF_Lwl;
            var awl = hydrostatics.WaterplaneArea;
            var cp = hydrostatics.Cp;
            var cx = hydrostatics.Cx;

            // Each ratio below is made dimensionless with powers of the same displaced volume, so
            // hulls of any size compare against one set of bounds. Example: Lwl 10 and
            // displaced volume 8 give 10 / 2 = 5.0, inside 4.30 to 8.50.
            var xprime = l / Math.Pow(disp, 1.0 / 3.0);
            var lOverB = l / b;
            var bOverT = b / d;
            var awlt = awl / Math.Pow(disp, 2.0 / 3.0);

            // Bounds are inclusive. The first ratio out of range rejects the hull, and the
            // remaining checks are skipped.
            if (xprime < 4.30 || xprime > 8.50) return false;
            if (lOverB < 2.73 || lOverB > 5.00) return false;
            if (bOverT < 2.46 || bOverT > 19.38) return false;
            if (cp < 0.52 || cp > 0.60) return false;
            if (cx < 0.65 || cx > 0.78) return false;
            if (awlt < 3.78 || awlt > 12.67) return false;

            return true;

        }




        /// <summary>
        /// Evaluate the coefficient of resistance by extracting the values from
        /// the Delft series data points and performing a multidimensional regression.
        /// </summary>
        /// <param name="speed">The boat speed in m/s.</param>
        /// <param name="fp">The fluid properties.</param>
        /// <returns>The coefficient of resistance in the fluid properties.</returns>
        public double Evaluate(double speed, FluidProperties fp)
        {
            // Every table is keyed on the length Froude number V / sqrt(g * Lwl). Example: 5 m/s
            // on a 10 m waterline gives 5 / 9.903 = 0.505.
            var frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // 0.6 is the last entry in the upright and appendage Froude tables. Faster speeds
            // would need extrapolation past the data, so they throw instead. Negative speeds are
            // rejected too.
            if (frNo < 0 || frNo > 0.6) throw new ArgumentOutOfRangeException("requested speed is out of range for the USNA YP Series regression.");


            var TsCub = _displacedVolume / (_maxArea * _lpp);
            var ii = EvaluateCoefficients(frNo);

            var x1 = _lcb / _lwl;
            var x2 = TsCub;
            var x3 = Math.Pow(_displacedVolume, 2.0 / 3.0) / _waterplaneArea;
            var x4 = _beam / _lwl;
            var x5 = Math.Pow(_displacedVolume, 1.0 / 3.0) / _lwl;
            // A supplied wetted surface takes precedence. The estimate is used only when the field
            // is zero or negative, which is the constructor default.
            var x6 = Math.Pow(_displacedVolume, 2.0 / 3.0) / (_wettedSurface > 0.0 ? _wettedSurface : EvaluateWettedSurfaceArea());
            var x7 = _lcb / _lcf;
            var x8 = Math.Pow(_lcb / _lwl, 2.0);
            var x9 = Math.Pow(TsCub, 2.0);

            // The bracket is a resistance per unit displaced weight. Multiplying by volume * rho *
            // g turns it into a force in newtons.
            var W = (ii[0] + (ii[1] * x1 + ii[2] * x2 + ii[3] * x3 + ii[4] * x4) * x5
                        + (ii[5] * x6 + ii[6] * x7 + ii[7] * x8 + ii[8] * x9) * x5)
                        * _displacedVolume * fp.MassDensity * Gravity.StandardG;

            var s = _wettedSurface > 0.0 ? _wettedSurface : EvaluateWettedSurfaceArea();
            // Converts the force to a coefficient by dividing by 0.5 * rho * V^2 * S. Zero speed
            // divides by zero here, even though Fn = 0 passes the range check.
            return W / ((0.5) * fp.MassDensity * Math.Pow(speed, 2.0) * s);

        }

        /// <summary>
        /// Evaluate the wetted surface for an unheeled vessel.
        /// </summary>
        /// <returns>The vessel's wetted surface.</returns>
        public double EvaluateWettedSurfaceArea()
        {
            // Example: beam / draft = 4, volume 8 m^3 and Lwl 10 m give (1.97 + 0.684) * sqrt(80)
            // = 23.74.
            return (1.9700 + 0.1710 * _beam / _draft) * Math.Pow(0.65 / _midshipCoefficent, 0.0) *
                Math.Pow(_displacedVolume * _lwl, 0.50);
        }

        /// <summary>
        /// Evaluate the wetted surface for a heeled vessel.
        /// </summary>
        /// <param name="phi">The heel angle in radians.</param>
        /// <returns>The wetted surface in the heeled condition.</returns>
        public double EvaluateWettedSurfaceArea(double phi)
        {
            var s = EvaluateWettedSurfaceArea();

            // A zero or negative heel returns the upright surface unchanged, so the heel table is
            // consulted only for positive angles.
            if (phi > 0.0)
            {
                var ww = EvaluateHeeledWettedSurfaceCoefficients(phi);

                // Section area relative to the enclosing beam * draft rectangle. This is
                // dimensionless and feeds the last heel term.
                var xa = _maxArea / (_beam * _draft);

                // The bracket is a percentage change. A sum of 5 makes the heeled surface 5 %
                // larger than the upright one.
                s *= (1.0 + 0.01 * (ww[0] + 
                    ww[1] * Math.Pow(_beam / _draft, 2.0) + 
                    ww[2] * _beam / _draft + 
                    ww[3] * xa));
            }

            return s;
        }


        /// <summary>
        /// Evaluate the drag contribution from the appendages like rudder, keel etc.
        /// </summary>
        /// <param name="speed">The speed for evaluation in m/s.</param>
        /// <param name="fp">The fluid properties for the evaluation.</param>
        /// <returns>The coefficient of resistance.</returns>
        public double EvaluateAppendage(double speed, FluidProperties fp)
        {
            var frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            if (frNo < 0 || frNo > 0.6) throw new ArgumentOutOfRangeException("requested speed is out of range for the USNA YP Series regression.");

            var ii = EvaluateAppendageCoefficients(frNo);

            // Equation 6.13 X6
            var prop = (ii[0] + ii[1] * (_draftHullKeel / _beam) + ii[2] * Math.Pow(_draftHullKeel + _vcbKeel, 3.0) / _displacedVolumeApp +
                ii[3] * _displacedVolume / _displacedVolumeApp) * _displacedVolumeApp * fp.MassDensity * Gravity.StandardG;

            // The same surface rule as the upright evaluation, so both coefficients share one
            // source for S.
            var s = _wettedSurface > 0.0 ? _wettedSurface : EvaluateWettedSurfaceArea();
            // The denominator below is that surface less the appendages' part of it.
            s = s - _wettedSurfaceApp;

            return prop / ((0.5) * fp.MassDensity * Math.Pow(speed, 2.0) * s);

        }


        /// <summary>
        /// Evaluate the drag contribution from the appendages like rudder, keel etc. for
        /// the deltas between upright and heeled conditions.
        /// </summary>
        /// <param name="speed">The speed for evaluation in m/s.</param>
        /// <param name="phi">The heel angle in radians.</param>
        /// <param name="fp">The fluid properties for the evaluation.</param>
        /// <returns>The coefficient of resistance.</returns>
        public double EvaluateAppendageHeeledDelta(double speed, double phi, FluidProperties fp)
        {
            var frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            if (frNo < 0 || frNo > 0.6) throw new ArgumentOutOfRangeException("requested speed is out of range for the USNA YP Series regression.");

            // Ch depends only on fixed hull dimensions, so it does not vary with speed.
            var ch = EvaluateCh();

            // Equation 6.13 X6
            var prop = ch * Math.Pow(frNo, 2.0) * phi *
                _displacedVolumeApp * fp.MassDensity * Gravity.StandardG;

            var s = _wettedSurface > 0.0 ? _wettedSurface : EvaluateWettedSurfaceArea();
            s = s - _wettedSurfaceApp;

            return prop / ((0.5) * fp.MassDensity * Math.Pow(speed, 2.0) * s);

        }


        /// <summary>
        /// Evaluate the heeled, 20 degree drag for the heeled deltas.
        /// </summary>
        /// <param name="speed">The speed for evaluation in m/s.</param>
        /// <param name="phi">The heel angle in radians.</param>
        /// <param name="fp">The fluid properties for the evaluation.</param>
        /// <returns>The coefficient of resistance.</returns>
        public double EvaluateHeeledDelta(double speed, double phi, FluidProperties fp)
        {
            var frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            if (frNo < 0 || frNo > 0.6) throw new ArgumentOutOfRangeException("requested speed is out of range for the USNA YP Series regression.");

            // The heeled table starts at Fn 0.25. Below that the heel effect is taken as zero
            // rather than extrapolated.
            if (frNo < 0.25) return 0.0;

            var ii = EvaluateHeeled20Coefficients(frNo);

            // The bracket is again per unit displaced weight. The factor 6 * phi^1.7 scales it
            // from the tabulated condition to the requested heel.
            var prop = (ii[0] + ii[1] * _lwl / _beam + ii[2] * _beam / _draft +
                ii[3] * Math.Pow(_beam / _draft, 2.0) + ii[4] * _lcb + ii[5] * Math.Pow(_lcb, 2.0)) *
                _displacedVolume * fp.MassDensity * Gravity.StandardG * 6.0 * Math.Pow(phi, 1.7);

            // Normalised by the heeled wetted surface, not the upright one, so phi also enters
            // through S.
            var s = EvaluateWettedSurfaceArea(phi);

            return prop / ((0.5) * fp.MassDensity * Math.Pow(speed, 2.0) * s);

        }



        /// <summary>
        /// Get the coefficients given a Froude number.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>The coefficients.</returns>
        double[] EvaluateCoefficients(double frNo)
        {
            double[] value = new double[9];

            int fn = 0;
            // The segment index stays at 0 unless frNo lies between two grid values, ends included.
            // A Froude number below the first one keeps index 0.
            for(int i = 0; i < _fn.Length - 1; i++)
            {
                if(frNo >= _fn[i] && frNo <= _fn[i + 1]) fn = i;
            }


            // Each coefficient is interpolated linearly between the two tabulated Froude numbers
            // that bracket frNo. All nine coefficients use the same segment.
            value[0] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a0[fn], _a0[fn + 1]);
            value[1] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a1[fn], _a1[fn + 1]);
            value[2] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a2[fn], _a2[fn + 1]);
            value[3] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a3[fn], _a3[fn + 1]);
            value[4] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a4[fn], _a4[fn + 1]);
            value[5] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a5[fn], _a5[fn + 1]);
            value[6] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a6[fn], _a6[fn + 1]);
            value[7] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a7[fn], _a7[fn + 1]);
            value[8] = FenleLio.Math.Interpolators.Linear(_fn[fn], _fn[fn + 1], frNo, _a8[fn], _a8[fn + 1]);

            return value;
        }

        /// <summary>
        /// Get the heeled 20 degree coefficients given a Froude number.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>The coefficients.</returns>
        double[] EvaluateHeeled20Coefficients(double frNo)
        {
            // Only the first six slots are filled, one per heeled coefficient list. Callers read
            // indices 0 to 5.
            double[] value = new double[9];

            int fn = 0;
            // Same segment search as the upright table, over 0.25 to 0.55. Between 0.55 and 0.6
            // the index stays at 0.
            for (int i = 0; i < _fnHeel.Length - 1; i++)
            {
                if (frNo >= _fnHeel[i] && frNo <= _fnHeel[i + 1]) fn = i;
            }


            value[0] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u0[fn], _u0[fn + 1]);
            value[1] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u1[fn], _u1[fn + 1]);
            value[2] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u2[fn], _u2[fn + 1]);
            value[3] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u3[fn], _u3[fn + 1]);
            value[4] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u4[fn], _u4[fn + 1]);
            value[5] = FenleLio.Math.Interpolators.Linear(_fnHeel[fn], _fnHeel[fn + 1], frNo, _u5[fn], _u5[fn + 1]);

            return value;
        }


        /// <summary>
        /// Given a Froude number, evaluate the coefficients for the appendage equation.
        /// </summary>
        /// <param name="frNo">The Froude number.</param>
        /// <returns>The coefficients.</returns>
        double[] EvaluateAppendageCoefficients(double frNo)
        {
            // One slot per appendage coefficient list. The appendage Froude table starts at 0.20.
            double[] value = new double[4];

            // Speeds below 0.20 keep index 0. The value then comes from the line through the first
            // two points.
            int fn = 0;
            for (int i = 0; i < _fnApp.Length - 1; i++)
            {
                if (frNo >= _fnApp[i] && frNo <= _fnApp[i + 1]) fn = i;
            }

            value[0] = FenleLio.Math.Interpolators.Linear(_fnApp[fn], _fnApp[fn + 1], frNo, _a0App[fn], _a0App[fn + 1]);
            value[1] = FenleLio.Math.Interpolators.Linear(_fnApp[fn], _fnApp[fn + 1], frNo, _a1App[fn], _a1App[fn + 1]);
            value[2] = FenleLio.Math.Interpolators.Linear(_fnApp[fn], _fnApp[fn + 1], frNo, _a2App[fn], _a2App[fn + 1]);
            value[3] = FenleLio.Math.Interpolators.Linear(_fnApp[fn], _fnApp[fn + 1], frNo, _a3App[fn], _a3App[fn + 1]);

            return value;

        }


        /// <summary>
        ///  Get the coefficients given a heel angle in radians.
        /// </summary>
        /// <param name="phi">The heel angle in radians.</param>
        /// <returns>The coefficients.</returns>
        double[] EvaluateHeeledWettedSurfaceCoefficients(double phi)
        {
            // Four coefficients feed the heeled surface correction: a constant, (B/T)^2, B/T and
            // the section-area ratio.
            double[] value = new double[4];

            // The heel table runs from 0.08727 to 0.61087 rad, which is 5 to 35 degrees in 5
            // degree steps.
            int phidx = 0;
            for (int i = 0; i < _phi.Length - 1; i++)
            {
                // An angle within 1e-6 of a tabulated value picks the segment starting at i. An
                // exact grid angle therefore reproduces the table value without falling back to
                // index 0. When an angle matches the end of one segment and the start of the next,
                // the later segment wins, because the loop keeps overwriting the index.
                if (Math.Abs(phi - _phi[i]) < 0.000001)
                    phidx = i;
                else if (Math.Abs(phi - _phi[i+1]) < 0.000001)
                    phidx = i;
                else if (phi > _phi[i] && phi < _phi[i + 1]) phidx = i; 
            }

            // Angles beyond 35 degrees or below 5 degrees are not clamped. They use segment 0 and
            // extrapolate along its line.
            value[0] = FenleLio.Math.Interpolators.Linear(_phi[phidx], _phi[phidx + 1], phi, _s0[phidx], _s0[phidx + 1]);
            value[1] = FenleLio.Math.Interpolators.Linear(_phi[phidx], _phi[phidx + 1], phi, _s1[phidx], _s1[phidx + 1]);
            value[2] = FenleLio.Math.Interpolators.Linear(_phi[phidx], _phi[phidx + 1], phi, _s2[phidx], _s2[phidx + 1]);
            value[3] = FenleLio.Math.Interpolators.Linear(_phi[phidx], _phi[phidx + 1], phi, _s3[phidx], _s3[phidx + 1]);

            return value;

        }

        /// <summary>
        /// Evaluate the heeled appendage coefficient Ch.
        /// </summary>
        /// <returns>The coefficient Ch.</returns>
        double EvaluateCh()
        {
            // Fixed regression constants for Ch. They do not depend on speed, so they are not
            // tabulated by Froude number.
            var a1 = 0.1162;
            var a2 = 0.0436;
            var a3 = -0.1165;
            var a4 = -0.0059;

            // Ch combines draft and beam ratios of the canoe body and keel. A zero hull-keel draft
            // or zero draft divides by zero.
            var ch = a1 * _draft / _draftHullKeel + a2 * _beam / _draft + a3 *
                _beam / _draftHullKeel + a4 * _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0);

            return ch;

        }
    }
}

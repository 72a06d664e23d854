/*
 * Estimates a resistance coefficient for a fast hull from a regression that is a sixth-degree
 * polynomial in the slenderness ratio L/V^(1/3). The polynomial's coefficients are tabulated at
 * Froude numbers from 0.8 to 2.7. The four-argument constructor stores length, displaced volume,
 * weight and an optional wetted surface. Evaluate turns a speed into a Froude number and gets the
 * seven coefficients for it from EvaluateCoefficients, which interpolates between neighbouring
 * table columns. It then evaluates the polynomial, scales it by the weight and divides by
 * 0.5·ρ·V²·S. IsAcceptable is a separate check of a hull's hydrostatics against the slenderness
 * range of the series.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using Norsavan.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// deGroot Series based upon regression.
    /// </summary>
    [Description("Resistance regression of 31 high speed full form ships tested at Marin and Delft University of Technology in 1955.")]
    [System.ComponentModel.DisplayName("deGroot Series")]
    public class DeGrootSeries : ResistanceMethodBase, IResistanceMethod
    {
        /// <summary>
        /// Waterline length, used both for the Froude number and for the slenderness ratio.
        /// </summary>
        double _lwl;
        double _displacedVolume;
        /// <summary>
        /// Multiplies the polynomial value, so its unit sets the unit of the numerator in Evaluate.
        /// </summary>
        double _weight;
        /// <summary>
        /// A value of zero or less makes Evaluate fall back to EvaluateWettedSurfaceArea.
        /// </summary>
        double _wettedSurface;
        /// <summary>
        /// Froude numbers of the table columns, 0.8 to 2.7 in steps of 0.1; entry k lines up with
        /// entry k of every _a table, so all eight arrays must keep 20 entries in the same order.
        /// </summary>
        double[] _fn = new double[] { 0.8, 0.9, 1.0, 1.1, 1.2, 1.3, 1.4, 1.5, 1.6, 1.7, 1.8, 1.9, 2.0, 2.1, 2.2, 2.3, 2.4, 2.5, 2.6, 2.7 };
        /// <summary>
        /// _a0 to _a6 hold the coefficient of slenderness to the power 0 to 6 for each Froude
        /// number in _fn; _a0 is the constant term.
        /// </summary>
        double[] _a0 = new double[] 
        {
            0.39020948, 0.28191349, 0.91125259, 4.85961132, 14.54401426, 11.69150527, 15.36070483, 1.82222623, -5.55375333, 
            -7.29336417,-8.03423273, -18.21000906, -17.93770949, -18.70013718, 16.95805004, 51.9177, 113.22819465, 
            132.18874905,126.04539365, 181.69656889
        };
        double[] _a1 = new double[] 
        {
            -0.36309072, -0.13295541, -0.63744752, -3.4748199, -11.85747132, -9.51436135, -12.61109968, -0.62429236, 6.1398755, 
            7.53639718, 8.21092363, 16.88478695, 16.6798163, 17.42366766, -11.8773946, -40.01162096, -89.67535921, 
            -104.68938907, -99.23247803, -143.42973245
        };
        double[] _a2 = new double[]
        {
            0.15005864, 0.038343, 0.22130867, 1.05468314, 4.07002979, 3.28769539, 4.37563011, 0.00045302,
            -2.54564465, -2.99576338, -3.24747519, -6.29160946, -6.2105666, -6.48757933, 3.51858519, 12.92084355,
            29.62762205, 34.56951955, 32.58619757, 47.15926632
        };
        double[] _a3 = new double[] 
        {
            -0.03323819, -0.00868439, -0.04479529, -0.17101049, -0.74636801, -0.61001529, -0.81327549, 0.02992322,
            0.53414409, 0.60826398, 0.6577959, 1.22138801, 1.20190837, 1.25392808, -0.56312182, -2.23274431,
            -5.21971829, -6.08475672, -5.70590434, -8.25940107
        };
        double[] _a4 = new double[]
        {
            0.0040724, 0.00126034, 0.00523992, 0.01547362, 0.07684325, 0.06375479, 0.08503595, -0.00550309,
            -0.06097234, -0.06747981, -0.07291949, -0.13103066, -0.12832885, -0.13361142, 0.05139173, 0.21750847,
            0.51683215, 0.60174189, 0.56155136, 0.81233657
        };
        double[] _a5 = new double[]
        {
            -0.00026013, -9.59E-05, -0.00032596, -0.00073641, -0.00420481, -0.00354856, -0.00473127, 0.00040686,
            0.00362411, 0.00390739, 0.00422445, 0.00739148, 0.00719656, 0.00747474, -0.00253604, -0.0113144,
            -0.02725388, -0.03168484, -0.02943682, -0.04252753
        };
        double[] _a6 = new double[]
        {
            6.77E-06, 2.89E-06, 8.33E-06, 1.434E-05, 9.547E-05, 8.203E-05, 0.00010926, -1.119E-05, -8.812E-05,
            -9.27E-05, -0.00010037, -0.00017171, -0.00016607, -0.00017205, 5.282E-05, 0.0002453, 0.00059768,
            0.00069373, 0.00064189, 0.00092566
        };

        /// <summary>
        /// Leaves length, volume, weight and wetted surface at zero; only the four-argument
        /// constructor sets them, and the class has no setters for them.
        /// </summary>
        public DeGrootSeries()
            : base()
        { }

        /// <summary>
        /// wettedSurface may be zero, in which case Evaluate uses the estimate from length and
        /// volume.
        /// </summary>
        public DeGrootSeries(double lwl, double displacedVolume, double weight, double wettedSurface)
            : this()
        {
            _lwl = lwl;
            _displacedVolume = displacedVolume;
            _weight = weight;
            _wettedSurface = wettedSurface;
        }

        public override bool IsAcceptable(Hydrostatics hydrostatics)
        {
            var L = hydrostatics.Lwl;
            var V = hydrostatics.Volume;
            var B = hydrostatics.Bwl;
            var T = hydrostatics.Draft;
            var CB = hydrostatics.Cb;
            var LCB = hydrostatics.LCB_Lwl;

            // Example: L = 30 and V = 100 give 100^(1/3) = 4.642 and 30/4.642 = 6.46, which is
            // inside the accepted band; the two bounds themselves are also accepted.
            var Lambda = L / Math.Pow(V, 1.0 / 3.0);
            // RANGE OF L/V**(1/3)
            if (Lambda < 5.23 || Lambda > 7.75)
                return false;

            return true;
        }

        #region IResistanceMethod Members

        /// <summary>
        /// A regression method for resistance calculation. Uses the De Groot series which was based upon 31 Marin / DUT Models
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="fp">The fluid properties</param>
        /// <returns></returns>
        public double Evaluate(double speed, FluidProperties fp)
        {
            // FrNo is the Froude Number
            double frNo = speed / Math.Sqrt(Gravity.StandardG * _lwl);
            // Both bounds are allowed, and a zero speed gives Fn = 0 and throws. Example: taking g
            // ≈ 9.81, Lwl = 25 gives √(g·25) ≈ 15.66, so 20 m/s is Fn ≈ 1.28.
            if (frNo < 0.8 || frNo > 2.7)
            {
                throw new ArgumentOutOfRangeException("requested speed is out of range for the de Groot Series regression.");
            }

            // f[k] is the coefficient of slenderness^k at this Froude number.
            var f = EvaluateCoefficients(frNo);

            // Built from the constructor's length and volume; this is the same ratio that
            // IsAcceptable checks against 5.23 to 7.75.
            double slenderness = _lwl / Math.Pow(_displacedVolume, 1.0 / 3.0);

            double term1 = f[0] + f[1] * slenderness + f[2] * Math.Pow(slenderness, 2.0) + f[3] * Math.Pow(slenderness, 3.0) + f[4] * Math.Pow(slenderness, 4.0)
                + f[5] * Math.Pow(slenderness, 5.0) + f[6] * Math.Pow(slenderness, 6.0);
            term1 *= _weight; // W is the weight

            // Any value of zero or below, including the default, switches to the estimate.
            var wettedSurface = _wettedSurface > 0 ? _wettedSurface : EvaluateWettedSurfaceArea();

            // fp.MassDensity supplies ρ, so the weight-scaled polynomial is divided by dynamic
            // pressure times wetted area.
            var result = term1 / (0.5 * fp.MassDensity * Math.Pow(speed, 2.0) * wettedSurface);
            return result;
        }

        public double EvaluateWettedSurfaceArea()
        {
            // Example: V = 100 and L = 20 give √2000 = 44.72, and 2.75 × 44.72 = 123.0.
            return 2.75 * Math.Sqrt(_displacedVolume * _lwl);
        }

        #endregion

        /// <summary>
        /// Returns seven coefficients, each read from the same pair of neighbouring table columns i
        /// and i+1 and passed with frNo to Interpolators.Linear.
        /// </summary>
        private double[] EvaluateCoefficients(double frNo)
        {
            double[] f = new double[7];
            // i stays 0 if no interval matches, but Evaluate only calls this with 0.8 ≤ frNo ≤
            // 2.7, so a match exists. Later matches overwrite earlier ones, so a value on an inner
            // entry such as 1.0 ends in the interval above it (1.0–1.1), and 2.7 ends in the last
            // interval (2.6–2.7).
            int i = 0;
            // The comparisons include the ends, so an Fn equal to a table entry picks an interval
            // that has it as an end.
            for (int k = 0; k < _fn.Length - 1; k++)
                if (frNo >= _fn[k] && frNo <= _fn[k + 1])
                    i = k;

            // Example: frNo = 1.25 selects i = 4, the 1.2–1.3 interval, so f[0] comes from _a0[4]
            // = 14.544 and _a0[5] = 11.692.
            f[0] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a0[i], _a0[i + 1]);
            f[1] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a1[i], _a1[i + 1]);
            f[2] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a2[i], _a2[i + 1]);
            f[3] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a3[i], _a3[i + 1]);
            f[4] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a4[i], _a4[i + 1]);
            f[5] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a5[i], _a5[i + 1]);
            f[6] = Interpolators.Linear(_fn[i], _fn[i + 1], frNo, _a6[i], _a6[i + 1]);
            return f;
        }
    }
}

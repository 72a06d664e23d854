/*
 * Computes cross-flow drag attenuation from the drift angle, the wetted length and two
 * longitudinal positions read from the maneuvering state, and keeps no data of its own.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowHooftAttenuationConverter))]
    public class CrossFlowHooftAttenuation :
        CrossFlowAttenuationBase, ICrossFlowDragAttenuation
    {
        public CrossFlowHooftAttenuation() { }

        public double Evaluate(double x, ManeuveringState state)
        {
            return Evaluate(x, state.X_ag, state.X_wetMin, state.WetLength, state.DriftAngle);
        }

        double Evaluate(double x,
                       double x_ag,
                       double x_wetMin,
                       double Lw,
                       double beta)
        {
            // Beta arrives in radians, and only its magnitude in degrees matters, so port and
            // starboard drift give the same result.
            double deg_beta = System.Math.Abs(MathUtil.RadiansToDegrees(beta));

            double c_x = x_ag / Lw;
            double x_red = (x - x_wetMin) / Lw;

            double factor = c_x - 0.3 + 0.01 * deg_beta + 0.2;

            // Example: with x_ag 50, Lw 100, x_wetMin 0 and 10 degrees, factor is 0.5, so x 40
            // gives 5*(0.5-0.4)=0.5 and x 60 clamps to 0. Above 100 degrees the position and the
            // angle are mirrored, and 80 to 100 degrees inclusive returns 1.
            if (deg_beta < 80)
                return System.Math.Min(1.0, System.Math.Max(0.0, 5.0 * (factor - x_red)));
            if (deg_beta > 100)
            {
                x_red = 1.0 - x_red;
                factor = c_x - 0.3 + 0.01 * (180.0 - deg_beta) + 0.2;
                return System.Math.Min(1.0, System.Math.Max(0.0, 5.0 * (factor - x_red)));
            }
            return 1.0;
        }
    }
}

/*
 * Derives fluid density and kinematic viscosity from a temperature in kelvin. Compute checks the
 * temperature range, builds a new FluidProperties and fills it from per-fluid tables through
 * linear interpolation: fresh and salt water at 1 K steps, dry air at 5 K steps, all spanning
 * 273.15 to 303.15. Two closed-form viscosity formulas are offered alongside the tables. The
 * Temperature setter of FluidProperties relies on Compute for built-in fluids.
 */
using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Encapsulates logic to compute temperature corrected fluid properties.
    /// </summary>
    public class TemperatureCorrectedProperties
    {
        /// <summary>
        /// Computes the correct fluid settings for the given fluid type and temperature.
        /// </summary>
        public static FluidProperties Compute( FluidType fluidType, Double temperature )
        {
            // Both bounds are inclusive and equal the first and last rows of each table; 303.15,
            // for example, returns the last row exactly.
            if(temperature < 273.15 || temperature > 303.15)
            {
                throw new ArgumentOutOfRangeException("temperature","Temperature must be in the range of 273.15-303.15 degrees Kelvin");
            }

            // The fluid is still user-defined while Temperature is set, so the setter does not
            // call back here. Setting MassDensity and KinematicViscosity below does not affect
            // Temperature. A UserDefined type matches no case, so it returns with both values NaN.
            FluidProperties newValues = new FluidProperties(double.NaN, double.NaN) { Temperature = temperature, FluidType = fluidType };

            // Each case sets density, then viscosity, from that fluid's pair of tables; SaltWater
            // at 274.65 gives density (1027.9 + 1027.8) / 2 = 1027.85.
            switch(fluidType)
            {
                case FluidType.FreshWater:

                     newValues.MassDensity = InterpolateFreshWaterDensity(temperature);
                     newValues.KinematicViscosity = InterpolateFreshWaterKinematicViscosity(temperature);
                     break;

                case FluidType.SaltWater:

                     newValues.MassDensity = InterpolateSaltWaterDensity(temperature);
                     newValues.KinematicViscosity = InterpolateSaltWaterKinematicViscosity(temperature);
                     break;

                case FluidType.DryAir:

                     newValues.MassDensity = InterpolateAirDensity(temperature);
                     newValues.KinematicViscosity = InterpolateAirKinematicViscosity(temperature);
                     break;
            }

            return newValues;
        }

        #region InterpolatedTables

        #region InterpolatingSupportingMethods
        /// <summary>
        /// Fresh-water viscosity table with one row per kelvin; both arrays must stay the same
        /// length and in ascending temperature order for Interpolate.
        /// </summary>
        internal static Double InterpolateFreshWaterKinematicViscosity(Double temperature)
        {
            Double[] temperatures = { 273.15, 274.15, 275.15, 276.15, 277.15, 278.15, 279.15, 280.15,
                                      281.15, 282.15, 283.15, 284.15, 285.15, 286.15, 287.15, 288.15,
                                      289.15, 290.15, 291.15, 292.15, 293.15, 294.15, 295.15, 296.15,
                                      297.15, 298.15, 299.15, 300.15, 301.15, 302.15, 303.15 };

            Double[] kinematicViscosities = { 1.78667E-06, 1.72701E-06, 1.6704E-06, 1.61665E-06,
                                              1.56557E-06, 1.51698E-06, 1.4707E-06, 1.42667E-06,
                                              1.38471E-06, 1.34463E-06, 1.30641E-06, 1.26988E-06,
                                              1.23495E-06, 1.20159E-06, 1.16964E-06, 1.13902E-06,
                                              1.10966E-06, 1.08155E-06, 1.05456E-06, 1.02865E-06,
                                              1.00374E-06, 9.7984E-07, 9.5682E-07, 9.3471E-07,
                                              9.134E-07, 8.9292E-07, 8.7313E-07, 8.5409E-07,
                                              8.3572E-07, 8.1789E-07, 8.00091E-07 };

            return Interpolate(temperature, temperatures, kinematicViscosities);
        }

        /// <summary>
        /// Salt-water counterpart on the same 31 temperatures, so its rows must stay aligned with
        /// them.
        /// </summary>
        internal static Double InterpolateSaltWaterKinematicViscosity(Double temperature)
        {
            Double[] temperatures = { 273.15, 274.15, 275.15, 276.15, 277.15, 278.15, 279.15, 280.15,
                                      281.15, 282.15, 283.15, 284.15, 285.15, 286.15, 287.15, 288.15,
                                      289.15, 290.15, 291.15, 292.15, 293.15, 294.15, 295.15, 296.15,
                                      297.15, 298.15, 299.15, 300.15, 301.15, 302.15, 303.15 };

            Double[] kinematicViscosities = { 1.82844E-06, 1.76915E-06, 1.71306E-06, 1.65988E-06,
                                              1.6094E-06, 1.56142E-06, 1.51584E-06, 1.47242E-06,
                                              1.43102E-06, 1.39152E-06, 1.35383E-06, 1.31773E-06,
                                              1.28324E-06, 1.25028E-06, 1.21862E-06, 1.18831E-06,
                                              1.15916E-06, 1.13125E-06, 1.10438E-06, 1.07854E-06,
                                              1.05372E-06, 1.02981E-06, 1.00678E-06, 9.8457E-07,
                                              9.6315E-07, 9.4252E-07, 9.2255E-07, 9.0331E-07,
                                              8.847E-07, 8.6671E-07, 8.4931E-07 };

            return Interpolate(temperature, temperatures, kinematicViscosities);
        }

        /// <summary>
        /// Computes the viscosities at those tempreature for which data is not available.
        /// Formulas taken from "Physical Properties of Seawater and Rocks".
        /// </summary>
        public static Double ComputeFreshWaterKinematicViscosity(Double temperature)
        {
            // Quadratic in the Celsius offset from 12: at 285.15 K the bracketed terms vanish and
            // the result is 1.235E-06, close to the table's 1.23495E-06.
            Double tempC = temperature - 273.15;
            Double vis = ((0.000585 * ((tempC - 12.0)) - 0.03361) * (tempC - 12.0) + 1.235) * 1.0E-06;
            return vis;
        }

        /// <summary>
        /// Computes the viscosities at those tempreature for which data is not available.
        /// Formulas taken from "Physical Properties of Seawater and Rocks".
        /// </summary>
        public static Double ComputeSaltWaterKinematicViscosity(Double temperature)
        {
            // Same form centered at 1 degree Celsius: at 274.15 K the result is 1.7688E-06,
            // against 1.76915E-06 in the salt-water table.
            Double tempC = temperature - 273.15;
            Double vis = ((0.000659 * ((tempC - 1.0)) - 0.05076) * (tempC - 1.0) + 1.7688) * 1.0E-06;
            return vis;
        }

        static internal Double InterpolateAirKinematicViscosity( Double temperature )
        {
            // The air tables are coarser, every 5 K, so 275.65 lies halfway between 273.15 and
            // 278.15 and interpolates to 0.0000132.
            Double[] temperatures = { 273.15, 278.15, 283.15, 288.15, 293.15, 298.15, 303.15 };
            Double[] viscosity = { 0.000013, 0.0000134, 0.0000139, 0.0000144, 0.0000149, 0.0000154, 0.0000159 };

            return Interpolate( temperature, temperatures, viscosity );
        }

        static internal Double InterpolateAirDensity( Double temperature )
        {
            // Same seven temperatures as the air viscosity table; 280.65 lies halfway between
            // 1.270 and 1.247 and gives 1.2585.
            Double[] temperatures = { 273.15, 278.15, 283.15, 288.15, 293.15, 298.15, 303.15 };
            Double[] density = { 1.293, 1.270, 1.247, 1.226, 1.205, 1.184, 1.165 };

            return Interpolate( temperature, temperatures, density );
        }

        /// <summary>
        /// Fresh-water density per kelvin; the values rise slightly before falling, so neighbouring
        /// rows can be equal and interpolate to a constant, as between 273.15 and 274.15.
        /// </summary>
        static internal Double InterpolateFreshWaterDensity( Double temperature )
        {
            Double[] temperatures = { 273.15, 274.15, 275.15, 276.15, 277.15, 278.15, 279.15, 280.15,
                                      281.15, 282.15, 283.15, 284.15, 285.15, 286.15, 287.15, 288.15,
                                      289.15, 290.15, 291.15, 292.15, 293.15, 294.15, 295.15, 296.15,
                                      297.15, 298.15, 299.15, 300.15, 301.15, 302.15, 303.15 };

            Double[] density = { 999.8, 999.8, 999.9, 999.9, 999.9, 999.9, 999.9, 999.8, 
                                 999.8, 999.7, 999.6, 999.5, 999.4, 999.3, 999.1, 999.0, 
                                 998.9, 998.7, 998.5, 998.3, 998.1, 997.9, 997.7, 997.4, 
                                 997.2, 996.9, 996.7, 996.4, 996.2, 995.9, 995.6 };

            return Interpolate(temperature, temperatures, density);
        }

        /// <summary>
        /// Salt-water density per kelvin, non-increasing across the range; 275.15 and 276.15 share
        /// 1027.8.
        /// </summary>
        static internal Double InterpolateSaltWaterDensity( Double temperature )
        {
            Double[] temperatures = { 273.15, 274.15, 275.15, 276.15, 277.15, 278.15, 279.15, 280.15,
                                      281.15, 282.15, 283.15, 284.15, 285.15, 286.15, 287.15, 288.15,
                                      289.15, 290.15, 291.15, 292.15, 293.15, 294.15, 295.15, 296.15,
                                      297.15, 298.15, 299.15, 300.15, 301.15, 302.15, 303.15 };

            Double[] density = { 1028.0, 1027.9, 1027.8, 1027.8, 1027.7, 1027.5, 1027.4, 1027.3, 
                                 1027.1, 1027.0, 1026.9, 1026.7, 1026.6, 1026.3, 1026.1, 1025.9, 
                                 1025.7, 1025.4, 1025.2, 1025.0, 1024.7, 1024.4, 1024.1, 1023.8, 
                                 1023.5, 1023.2, 1022.9, 1022.6, 1022.3, 1022.0, 1021.7 };

            return Interpolate(temperature, temperatures, density);
        }

        /// <summary>
        /// Interpolates between xi values 
        /// </summary>
        /// <param name="knownX">Value, which is between xi values, for which you need to find a y value</param>
        /// <param name="x">Double array containg xi values</param>
        /// <param name="y">Double array containing yi values</param>
        internal static Double Interpolate(Double knownX, Double[] x, Double[] y)
        {
            // index defaults to 0, so a value below the first entry or above the last is
            // extrapolated linearly from the first two rows.
            Int32 index = 0;
            // Scans adjacent pairs in order, assuming x ascending and y at least as long as x; the
            // first pair that strictly brackets knownX is used.
            for(Int32 i = 0; i < x.Length - 1; i++)
            {
                if(knownX > x[i] && knownX < x[i + 1])
                {
                    index = i;
                    break;
                }
                else if(knownX == x[i])
                {
                    return y[i];
                }
                else if(knownX == x[i + 1])
                {
                    return y[i + 1];
                }
            }
            // Linear interpolation y0 + (y1 - y0) * (t - x0) / (x1 - x0). Example: fresh-water
            // density at 282.65 uses rows 282.15 (999.7) and 283.15 (999.6) and gives 999.7 +
            // (-0.1) * 0.5 = 999.65.
            return y[index] + (y[index + 1] - y[index]) * ((knownX - x[index]) / (x[index + 1] - x[index]));
        }

        #endregion InterpolatingSupportingMethods
        #endregion InterpolatedTables
    }
}

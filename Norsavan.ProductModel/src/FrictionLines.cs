using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Coefficient-only friction lines. Rn = |V|*L/nu, so V, L and nu must share a consistent
    /// length unit.
    /// </summary>
    public class FrictionLines
    {
        /// <summary>
        /// Computes the 1957 Frictional Resistance Line from Hughes - Adapted for the 1957 Towing Tank Performance
        /// Committee Specialists Meeting.  
        /// </summary>
        /// <remarks>
        /// Required velocity (V) to be in full scale Feet per Second.  Allows for computation with Lwl in Meters.
        /// Note: This results in applying English units to the expression provided in Hughes Chapter 2.4 with SI Units. As 
        /// such, this assumes a fresh (not salt) water density of 62.4 pound mass per cubic foot - pg 240 Hughes
        /// You'll need to compute force in English units, then convert back to SI.
        /// </remarks>
        /// <param name="velocity">velocity in feet per second</param>
        /// <param name="lwl">lwl of hull in same units as cstar</param>
        /// <returns>value of frictional resistance at a particular velocity</returns>
        public static double ITTC1957(double velocity, double lwl)
        {
            // The two-argument form uses salt water at 288.15 K.
            FluidProperties sw = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            return ITTC1957(velocity, lwl, sw.KinematicViscosity);

        }
        /// <summary>
        /// Computes the 1957 Frictional Resistance Line from Hughes - Adapted for the 1957 Towing Tank Performance
        /// Committee Specialists Meeting.  
        /// </summary>
        /// <remarks>
        /// Required velocity (V) to be in full scale Feet per Second.  Allows for computation with Lwl in Meters.
        /// Note: This results in applying English units to the expression provided in Hughes Chapter 2.4 with SI Units. As 
        /// such, this assumes a fresh (not salt) water density of 62.4 pound mass per cubic foot - pg 240 Hughes
        /// You'll need to compute force in English units, then convert back to SI.
        /// </remarks>
        /// <param name="velocity">velocity in feet per second</param>
        /// <param name="lwl">lwl of hull in same units as cstar</param>
        /// <param name="kinematicViscosity">kinematic viscosity in square feet per second</param>
        /// <returns>value of frictional resistance at a particular velocity</returns>
        public static double ITTC1957(double velocity, double lwl, double kinematicViscosity)
        {
            // Rn at or below 100 makes log10(Rn) - 2 zero or negative. Rn = 100 divides by zero,
            // and zero velocity gives log10(0) = -infinity, so the result is 0.
            double Rn = (Math.Abs(velocity) * lwl) / kinematicViscosity;

            // No 0.0008 additional, must be applied within pole resistance model.
            // The log term is squared, not raised to the 10th power.

            return 0.075 / Math.Pow(Math.Log10(Rn) - 2, 2);
        }
        /// <summary>
        /// Computes the Hughes Enhanced Frictional Resistance Line from ITTC 1957 Progressive Quasi-Squares Method 
        /// which combines the classical ITTC ‘Line where line ordinates given in Table 1, equation (17) and 
        /// Hughes Mean Line (http://shipflowmotionshelp.shiphydro.com/Equations/Hughes_line.htm). 
        /// (Hughes, G., 1954, Friction and Form Resistance in Turbulent Flow, and a Proposed Formulation for Use in Model and ShipCorrelation, 
        /// SNAME Transactions, Vol. 62.) New Ship to Model Extrapolation Method, 
        /// R. Haimov and A. Brown, SNAME Trans. http://www.globalhydro.nl/files/NEME_SNAME_M_1.pdf
        /// </summary>
        /// <remarks>
        /// Required velocity (V) to be in full scale Feet per Second.  Allows for computation with Lwl in Meters.
        /// Note: This results in applying English units to the expression provided in with SI Units. As 
        /// such, this assumes a fresh (not salt) water density of 62.4 pound mass per cubic foot - pg 240 Hughes
        /// You'll need to compute force in English units, then convert back to SI.
        /// </remarks>
        /// <param name="velocity">calculation velocity in feet per second</param>
        /// <param name="lwl">cstar like an LWL</param>
        /// <returns>value of frictional resistance at a particular velocity</returns>
        public static double Hughes(double velocity, double lwl)
        {
            FluidProperties sw = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            double Rn = (Math.Abs(velocity) * lwl) / sw.KinematicViscosity;
            // Similar form to ITTC1957 with 0.066 in place of 0.075 and an offset of 2.03 in place
            // of 2.
            return 0.066 / Math.Pow(Math.Log10(Rn) - 2.03, 2);
        }
        /// <summary>
        /// Computes the Schoenherr skin friction coefficient as defined in Circular 24
        /// http://www.fgmtech.net/Resistance%20-%20Course%20Notes/Circular24_1924_final.pdf
        /// </summary>
        /// <remarks>
        /// Required velocity (V) to be in full scale Feet per Second.  Allows for computation with Lwl in Meters.
        /// Note: This results in applying English units to the expression provided in Hughes Chapter 2.4 with SI Units. As 
        /// such, this assumes a fresh (not salt) water density of 62.4 pound mass per cubic foot - pg 240 Hughes
        /// You'll need to compute force in English units, then convert back to SI.
        /// </remarks>
        /// <param name="velocity">calculation velocity in feet per second</param>
        /// <param name="lwl">cstar which is a length like lwl</param>
        /// <returns>value of frictional resistance at a particular velocity</returns>
        public static double Schoenherr(double velocity, double lwl)
        {
            FluidProperties sw = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            double Rn = (Math.Abs(velocity) * lwl) / sw.KinematicViscosity;
            double sfc = 0.0;
            double sfcnew = 0.001;
            // Fixed-point iteration of sqrt(Cf) = 0.242/log10(Rn*Cf), starting from 0.001 and
            // stopping when the change is at most 1e-6. There is no iteration cap, so input where
            // the iteration fails to converge loops without end.
            while (Math.Abs(sfc - sfcnew) > 0.000001)
            {
                sfc = sfcnew;
                sfcnew = Math.Pow(0.242 / Math.Log10(Rn*sfc), 2);
            }
            return sfcnew;
        }
    }
}

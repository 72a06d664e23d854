using System;
using System.Linq;
using FenleLio.Framework;
using System.Linq.Expressions;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Encapsulation of the standard atmosphere parameters.  Largely taken from Subroutine ATMOSPHERE, 'SNAME Technical & Research Bulletin 4-5', H.V. Claughton, 1973
	/// </summary>
	public static class StandardAtmosphere
	{
		public static void ComputeFluidPropertiesAtAltitude(double altitude, out double densityRatio, out double pressureRatio, out double temperatureRatio)
		{
			//The argument 'altitude' is in meters.

			//1. Convert geometric altitude to geopotential altitude.
			double H = 0.001 * altitude * Gravity.EarthRadius / (Gravity.EarthRadius + altitude);

			//2. Search for the bounding pair of geopotential elevations in lookup table.

			int l = 0, j = HTAB.Length - 1;
			// The loop keeps HTAB[l] <= H < HTAB[j]; below 0 it settles on the first layer and
			// above the top height on the last, so those values are extrapolated.
			do
			{
				//Bisection search (H is always the pair HTAB[l], HTAB[j])
				int k = (j + l) / 2;
				if (H < HTAB[k])
				{
					j = k;
				}
				else
				{
					l = k;
				}
			} while (j > l + 1);

			double G = GTAB[l]; //Lapse rate
			double TM = TTAB[l]; //Temperature at lower of bounding pair
			double dH = H - HTAB[l];  //Delta altitude
			// The linear temperature profile within a layer is T = TM + G dH, with G in K/km.
			double T = TM + G * dH; //T, temp.  Note if lapse rate is zero, this will be the same as TM (by design).
			temperatureRatio = T / TTAB[0]; //Ratio of actual temperature to sea level temperature

			//3. Determine pressure ratio by integrating barometric equation.
			if (0 == G)
			{
				//No lapse rate, so integration is trivial!
				pressureRatio = PTAB[l] * Math.Exp(-GMR * dH / TM);
			}
			else
			{
				//Apply the gravitating gas formula, actually Hydrostatic equation plus gas law results in:
				//(Adiabatic! p = p0*(T/T0)^(GMR/G))
				pressureRatio = PTAB[l] * Math.Pow(TM / T, GMR / G);
			}

			// From the ideal gas law, the density ratio equals the pressure ratio divided by the
			// temperature ratio.
			densityRatio = pressureRatio / temperatureRatio;
		}

		private static double GMR = 34.163195;  //Specific gravity, times molecular weight, divided by the (standard) gas constant.
		/// <summary>
		/// HTAB, TTAB, GTAB and PTAB are parallel arrays; each index i describes the layer that
		/// starts at HTAB[i].
		/// </summary>
		private static double[] HTAB = { 0, 11, 20, 32, 47, 51, 71, 84.852 }; //Different heights in km
		private static double[] TTAB = { 288.15, 216.65, 216.65, 228.65, 270.65, 270.65, 214.65, 186.946 };  //Temperatures (in Kelvin) for the points in heights from the table above.
		private static double[] GTAB = { -6.5, 0, 1, 2.8, 0, -2.8, -2, 0 }; //The lapse rates in K/Km
		private static double[] PTAB = { 1.0, 0.2233611, 0.05403295, 0.0085666784, 0.0010945601, 0.00066063531, 0.000039046834, 0.00000368501 };  //Pressure ratios  At Hydrostatic equilibrium!!

	}
}

/*
 * Loads experimental seakeeping results for four Wigley hull variants from column files into a
 * SeakeepingExperimentalData set. WigleyParticulars supplies fixed hull dimensions and
 * coefficients for the chosen model, and JourneeWigley derives scale factors from them and reads
 * numbered .exp files for each depth. Repack then filters and scales each column triple before it
 * is added as radiation, exciting-force, motion or drift data. Files tabulated against
 * wavelength-to-length ratio have their first column converted to circular frequency by
 * WLratioToOmega first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.HPC;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public static class ImportSeakeepingExperimentalData
    {
        /// <summary>
        /// Wigleys the particulars.
        /// </summary>
        /// <param name="wigleyModel">The wigley model.</param>
        /// <param name="awp">The awp.</param>
        /// <param name="kg">The kg.</param>
        /// <param name="gmt">The GMT.</param>
        /// <param name="gml">The GML.</param>
        /// <returns>Wigley particulars.</returns>
        public static NondimParameters WigleyParticulars(PrimitiveGeometryFactory.JourneeWigleyModel wigleyModel, out double awp, out double kg, out double gmt, out double gml)
        {
            // Length, draught and density are shared by all four models; beam, the value g, and
            // the outputs awp, gml, gmt and kg are set per model in the switch.
            double l = 3.0;
            double b = 0.0;
            double d = 0.1875; // 0.1875 value is what is in table I, but 0.20 is supposed to be the default for all cases...
            double g = 0.0;
            awp = 0.0;
            kg = d;
            // A model value outside the four cases leaves gmt and gml at -1, awp at 0, beam and g
            // at 0, and kg equal to the draught; models II and IV also keep kg at the draught.
            gmt = -1;
            gml = -1;

            double rho = 1000;
            double grav = Gravity.StandardG;
            double rg = rho * grav;

            switch (wigleyModel)
            {
                case PrimitiveGeometryFactory.JourneeWigleyModel.I:
                    b = 0.30;
                    g = 0.0946;
                    // Worked example for model I: rg = 1000 × 9.80665 ≈ 9806.65, so awp ≈ 6119 /
                    // 9806.65 ≈ 0.624 and gml ≈ 2874 / (9806.65 × 0.0946) ≈ 3.098.
                    awp = 6119 / rg;
                    gml = 2874 / (rg * g);
                    gmt = 0.022;
                    kg = 0.12;
                    break;

                case PrimitiveGeometryFactory.JourneeWigleyModel.II:
                    b = 0.60;
                    g = 0.1892;
                    awp = 12238 / rg;
                    gml = 5748 / (rg * g);
                    gmt = 0.06;
                    kg = d;
                    break;

                case PrimitiveGeometryFactory.JourneeWigleyModel.III:
                    b = 0.30;
                    g = 0.0780;
                    awp = 6119 / rg;
                    gml = 2874 / (rg * g);
                    gmt = 0.020;
                    kg = 0.14;
                    break;

                case PrimitiveGeometryFactory.JourneeWigleyModel.IV:
                    b = 0.60;
                    g = 0.156;
                    awp = 12238 / rg;
                    gml = 5748 / (rg * g);
                    gmt = 0.099;
                    kg = d;
                    break;
            }

            // The fourth argument is rho times g, not g itself; JourneeWigley later reads Mass,
            // Beam, Length, Rho and G back from this object to build its scale factors.
            NondimParameters np = new(l, b, d, rho * g, rho, grav);

            return np;
        }

        /// <summary>
        /// Convert wavelength/Length -> circular frequency radian/s, given the hull length and gravity.
        /// </summary>
        /// <param name="lambdaOverL">The lambda over l.</param>
        /// <param name="length">The length.</param>
        /// <param name="g">The gravity.</param>
        /// <returns></returns>
        private static double[] WLratioToOmega(double[] lambdaOverL, double length, double g)
        {
            double[] rval = new double[lambdaOverL.Length];

            for (int ix = 0; ix < rval.Length; ix++)
            {
                // lambdaOverL * length = wavelength
                // wavelength = 2 * PI / wavenumber
                // wavenumber = omega^2 / g
                double wavenumber = 2 * Math.PI / (lambdaOverL[ix] * length);
                // Example: ratio 1, length 3 and g 9.80665 give a wavelength of 3, a wavenumber of
                // about 2.094 and omega of about 4.532 rad/s; a zero ratio gives an infinite
                // omega.
                rval[ix] = Math.Sqrt(wavenumber * g);
            }

            return rval;
        }

        /// <summary>
        /// Repacks the specified w arr.
        /// </summary>
        /// <param name="wArr">The w arr.</param>
        /// <param name="aArr">A arr.</param>
        /// <param name="bArr">The b arr.</param>
        /// <param name="wScale">The w scale.</param>
        /// <param name="aScale">A scale.</param>
        /// <param name="bScale">The b scale.</param>
        /// <param name="omitVal">The omit value.</param>
        /// <param name="aDenomK">if set to <c>true</c> [a denominator k].</param>
        /// <returns></returns>
        private static double[][] Repack(double[] wArr, double[] aArr, double[] bArr, double wScale = 1.0, double aScale = 1.0, double bScale = 1.0, double omitVal = double.NaN, bool aDenomK = false)
        {
            int len = wArr.Length;
            // An empty first array or a null second array returns null instead of three arrays,
            // and JourneeWigley passes that result straight to the Add methods.
            if (0 == len || aArr == null)
            {
                return null;
            }

            if (wArr.Length != len || aArr.Length != len || bArr.Length != len)
            {
                throw new ArgumentException("Arrays must have same length");
            }

            IList<double> w = new System.Collections.Generic.List<double>();
            IList<double> a = new System.Collections.Generic.List<double>();
            IList<double> b = new System.Collections.Generic.List<double>();

            for (int ix = 0; ix < len; ix++)
            {
                double tw = wArr[ix];
                double ta = aArr[ix];
                double tb = bArr[ix];

                // A row is dropped from all three lists together when any of its values equals
                // omitVal, which keeps the outputs aligned; with the default NaN nothing is
                // dropped, because NaN never compares equal, so JourneeWigley passes -1111
                // instead.
                if (tw == omitVal || ta == omitVal || tb == omitVal)
                {
                    continue;
                }

                // With aDenomK, the second value is also multiplied by omega²/g computed from the
                // unscaled first value; for example, tw 4.532 gives f ≈ 20.54 / 9.807 ≈ 2.094.
                double f = aDenomK ? tw * tw / Gravity.StandardG : 1.0;
                w.Add(tw * wScale);
                a.Add(ta * aScale * f);
                b.Add(tb * bScale);
            }

            // Returns the filtered first, second and third columns in that order.
            return new double[][] { w.ToArray(), a.ToArray(), b.ToArray() };
        }

        /// <summary>
        /// Imports the journee Wigley.
        /// </summary>
        /// <param name="dataPath">The data path.</param>
        /// <param name="wigleyModel">The wigley model.</param>
        /// <param name="smallAmp">if set to <c>true</c> [small amp].</param>
        /// <returns>Seakeeping Experimental Data.</returns>
        /// <exception cref="System.IO.FileNotFoundException">Could not locate Journee Experminet data files in {dataPath}</exception>
        public static SeakeepingExperimentalData JourneeWigley(string dataPath, PrimitiveGeometryFactory.JourneeWigleyModel wigleyModel, bool smallAmp = true)
        {
            // The presence of this one file is the test for a valid data folder; paths are built
            // by plain concatenation, so dataPath must end with a directory separator.
            if (!File.Exists(dataPath + "03-III-30.exp"))
            {
                throw new FileNotFoundException($"Could not locate Journee Experminet data files in {dataPath}");
            }

            NondimParameters np = WigleyParticulars(wigleyModel, out double awp, out double kg, out double gmt, out double gml);
            np.VesselName = $"Wigley{wigleyModel}";
            np.CodeName = $"Journee Exp. {(smallAmp ? "Small" : "Large")}";
            np.Date = "1992";

            // Ce = sqrt(g/L) scales the first column of the forced-oscillation files, and the A
            // scales multiply the second column by mass, mass·L or mass·L². The damping scale for
            // the third column is the matching A scale times Ce; with L = 3, Ce ≈ 1.808. Bm and Be
            // scale the exciting forces, and the negative C53 scales drift.
            double radHydroScaleBm = np.Rho * np.G * awp;
            double radHydroScaleBe = np.Mass * np.G * gml;
            double radHydroScaleCe = Math.Sqrt(np.G / np.Length);
            double radHydroScaleAm = np.Mass;
            double radHydroScaleAe = np.Mass * np.Length;
            double radHydroScaleAj = np.Mass * np.Length * np.Length;
            double radHydroScaleC53 = -np.Rho * np.G * np.Beam * np.Beam / np.Length;

            // Cells holding -1111 are treated as missing and are dropped by Repack.
            double omitVal = -1111d;
            SeakeepingExperimentalData sed = new(np);
            string modelStr = wigleyModel.ToString();

            // Every entry read here is stored under heading 180.
            int dirIndex = 180;

            // Keys are the depth stored with each entry and values are the file-name suffix; each
            // depth loads up to five files (02, 03, 05, 06, 08), and a missing file is skipped
            // without error.
            System.Collections.Generic.Dictionary<double, string> filenameForDepth = new()
            {
                { .2, "-20.exp" },
                { .3, "-30.exp" },
                { .4, "-40.exp" }
            };

            //
            // Forced oscillation
            //

            // Radiation
            foreach (System.Collections.Generic.KeyValuePair<double, string> kv in filenameForDepth)
            {
                double depth = kv.Key;
                // Small-amplitude results start at column 0 and large-amplitude results at column
                // 5; the Count check makes sure the five columns from dex exist.
                int dex = smallAmp ? 0 : 5;
                string afilename = dataPath + "02-" + modelStr + kv.Value;
                if (File.Exists(afilename))
                {
                    System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(afilename);
                    // All three columns from dex form the (3,3) entry, while the frequency column
                    // dex with dex+3 and dex+4 forms the (5,3) entry.
                    if (parsed.Count > dex + 4)
                    {
                        // A.2.1
                        sed.AddRadiation(depth, 3, 3, Repack(parsed[dex], parsed[dex + 1], parsed[dex + 2],
                            radHydroScaleCe, radHydroScaleAm, radHydroScaleAm * radHydroScaleCe, omitVal, false));

                        // A.2.2
                        sed.AddRadiation(depth, 5, 3, Repack(parsed[dex], parsed[dex + 3], parsed[dex + 4],
                            radHydroScaleCe, radHydroScaleAe, radHydroScaleAe * radHydroScaleCe, omitVal));
                    }
                }

                // The 03 files hold the (5,5) pair first and the (3,5) pair second, the opposite
                // of the mode order used for the 02 files.
                afilename = dataPath + "03-" + modelStr + kv.Value;
                if (File.Exists(afilename))
                {
                    System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(afilename);
                    if (parsed.Count > dex + 4)
                    {
                        // A.3.2
                        sed.AddRadiation(depth, 5, 5, Repack(parsed[dex], parsed[dex + 1], parsed[dex + 2],
                            radHydroScaleCe, radHydroScaleAj, radHydroScaleAj * radHydroScaleCe, omitVal));

                        // A.3.1
                        sed.AddRadiation(depth, 3, 5, Repack(parsed[dex], parsed[dex + 3], parsed[dex + 4],
                            radHydroScaleCe, radHydroScaleAe, radHydroScaleAe * radHydroScaleCe, omitVal));
                    }
                }

                // C.5.3 is in 3-unit equivalents, other quantities are only dimensionless
                // Note the C scale must be omega**2 / g, because in C.5.3 omega^2 is again explicitly included
                dex = smallAmp ? 2 : 5;
                afilename = dataPath + "05-" + modelStr + kv.Value;
                if (File.Exists(afilename))
                {
                    System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(afilename);
                    double[] lambdaL = parsed[0];
                    // Frequency here always comes from column 0 after conversion from wavelength
                    // ratio, while the value columns start at 2 or 5; the second value is scaled
                    // by g·mass and by omega²/g.
                    double[] omegas = WLratioToOmega(lambdaL, np.Length, np.G);
                    if (parsed.Count > dex + 1)
                    {
                        sed.AddExciting(depth, dirIndex, 1, Repack(omegas, parsed[dex], parsed[dex + 1], 1.0, np.G * np.Mass, 1.0, omitVal, true));
                    }
                }

                // Exiting forces
                dex = smallAmp ? 2 : 7;
                afilename = dataPath + "06-" + modelStr + kv.Value;
                if (File.Exists(afilename))
                {
                    System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(afilename);
                    double[] lambdaL = parsed[0];
                    double[] omegas = WLratioToOmega(lambdaL, np.Length, np.G);
                    if (parsed.Count > dex + 3)
                    {
                        // Columns dex and dex+1 use the Bm scale for mode 3; dex+2 and dex+3 use
                        // the Be scale plus the omega²/g factor for mode 5.
                        sed.AddExciting(depth, dirIndex, 3, Repack(omegas, parsed[dex], parsed[dex + 1], 1.0, radHydroScaleBm, 1.0, omitVal));

                        sed.AddExciting(depth, dirIndex, 5, Repack(omegas, parsed[dex + 2], parsed[dex + 3], 1.0, radHydroScaleBe, 1.0, omitVal, true));
                    }
                }

                dex = smallAmp ? 2 : 8;
                afilename = dataPath + "08-" + modelStr + kv.Value;
                if (File.Exists(afilename))
                {
                    System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(afilename);
                    double[] lambdaL = parsed[0];
                    double[] omegas = WLratioToOmega(lambdaL, np.Length, np.G);

                    // This zero array is the third input for the drift entry, so the drift's third
                    // output is zeros; zeros differ from omitVal and are kept.
                    double[] sec = new double[omegas.Length];
                    if (parsed.Count > dex + 4)
                    {
                        sed.AddMotion(depth, dirIndex, 3, Repack(omegas, parsed[dex], parsed[dex + 1], 1.0, 1.0, 1.0, omitVal));
                        // A.5 is real s, and imag c  A.6 is real c, and imag -s
                        sed.AddMotion(depth, dirIndex, 5, Repack(omegas, parsed[dex + 2], parsed[dex + 3], 1.0, 1.0, 1.0, omitVal, true));
                        // Drift values in column dex+4 are multiplied by C53 = -rho·g·B²/L, which
                        // is negative.
                        sed.AddDrift(depth, dirIndex, 1, Repack(omegas, parsed[dex + 4], sec, 1.0, radHydroScaleC53, 1.0, omitVal));
                    }
                }
            }

            //
            // Force prediction
            //

            // Exiting
            string rfilename = dataPath + "10-" + modelStr + "-00.exp";
            // The zero-depth prediction file is used only for large-amplitude imports, is read at
            // fixed columns 2 to 8, and is stored under depth 0.
            if (File.Exists(rfilename))
            {
                System.Collections.Generic.IList<double[]> parsed = ColumnDataImport.Import(rfilename);
                double[] wts = WLratioToOmega(parsed[0], np.Length, np.G);
                double[] sec = new double[wts.Length];

                if (!smallAmp)
                {
                    sed.AddExciting(0d, dirIndex, 1, Repack(wts, parsed[2], parsed[3], 1.0, 1.0, 1.0, omitVal, true));
                    sed.AddMotion(0d, dirIndex, 3, Repack(wts, parsed[4], parsed[5], 1.0, 1.0, 1.0, omitVal));
                    // A.6 is real cos, and imag sin. Scale by k to get wavenumber
                    sed.AddMotion(0d, dirIndex, 5, Repack(wts, parsed[6], parsed[7], 1.0, 1.0, 1.0, omitVal, true));
                    // C.3 is in 3 units, but sec is dimensionless. No omega^2/g funny business
                    sed.AddDrift(0d, dirIndex, 1, Repack(wts, parsed[8], sec, 1.0, radHydroScaleC53, 1.0, omitVal));
                }
            }

            // Returns the data that was found; files that are absent leave their entries out.
            return sed;
        }
    }
}

/*
 * Converts seakeeping response data between an in-memory RAODatabase and text files: it writes and
 * reads an INI-style RAOdb layout, and reads VERES, MaestroWave and SMP result files. Export
 * builds three buffers (general sections, per-signal headers and the [RAOs] value block) and
 * writes them in that order so signal numbers, headers and value blocks stay aligned. The
 * importers parse their file, collect the distinct speeds, headings and frequencies, and sort them
 * with Sort or SortHeadings, which can add mirrored headings. Each importer calls
 * SetEvaluationRanges before adding RAO containers and filling them by sorted index, using
 * VerifyRao to flip the sign of modes 2, 4 and 6 for mirrored headings. The private helpers share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Static conversion routines. The key-string helpers define the symbols that ExportRaodbIni
    /// writes and ImportRaodbIni matches, so the two sides must stay in step.
    /// </summary>
    public static class RaodbConvert
    {
        /// <summary>
        /// Builds the short verb symbol for mode i of a first- or second-order RAO type. For
        /// example, Motion with 4 gives "x_ship_m4" and SecondOrder with 2 gives "F_drift(2)".
        /// ImportRaodbIni compares each signal's verbSymbol against these strings, so changing a
        /// format here breaks reading of files written earlier.
        /// </summary>
        private static string keyVerbString(SeakeepingRAOType raoType, int i)
        {
            // Modes are 1-based (1 to 6); callers pass their 0-based loop index plus one.
            if (i < 1 || i > 6)
            {
                throw new ArgumentException("Mode must be between 1 and 6.");
            }

            var iStr = i.ToString();
            if (raoType == SeakeepingRAOType.Motion)
            {
                return "x_ship_m" + iStr;
            }
            else if (raoType == SeakeepingRAOType.Exciting)
            {
                return "F_exc_m" + iStr;
            }
            else if (raoType == SeakeepingRAOType.FroudeKrylov)
            {
                return "F_inc_m" + iStr;
            }
            else if (raoType == SeakeepingRAOType.Diffraction)
            {
                return "F_dif_m" + iStr;
            }
            else if (raoType == SeakeepingRAOType.SecondOrder)
            {
                return "F_drift(" + iStr + ")";
            }
            else
            {
                // Only the five listed types have symbols; Radiation is handled by
                // keyVerbRadiationString, and any other type throws.
                throw new System.ArgumentException("Unexpected RAO type.");
            }
        }

        /// <summary>
        /// Symbol for the radiation coefficient coupling modes i and j: "A_m" for added mass and
        /// "B_m" for damping, e.g. (2, 3, false) gives "B_m2m3". No range check is made here;
        /// callers pass 1 to 6.
        /// </summary>
        private static string keyVerbRadiationString(int i, int j, bool addedMass = true)
        {
            var iStr = i.ToString();
            var jStr = j.ToString();
            if (addedMass)
            {
                return "A_m" + iStr + "m" + jStr;
            }
            else
            {
                return "B_m" + iStr + "m" + jStr;
            }
        }

        /// <summary>
        /// Readable signal name written into the name and description fields of each exported
        /// signal header. Motion uses degree-of-freedom names; the force types repeat the verb
        /// prefix and add a description.
        /// </summary>
        private static string keyNameString(SeakeepingRAOType raoType, int i)
        {
            if (i < 1 || i > 6)
            {
                throw new ArgumentException("Mode must be between 1 and 6.");
            }

            var iStr = i.ToString();
            if (raoType == SeakeepingRAOType.Motion)
            {

                // The range check above makes the default branch unreachable for Motion; it only
                // returns an empty string to satisfy the switch.
                switch (i)
                {
                    case 1:
                        return "surge";
                    case 2:
                        return "sway";
                    case 3:
                        return "heave";
                    case 4:
                        return "roll";
                    case 5:
                        return "pitch";
                    case 6:
                        return "yaw";
                    default:
                        return string.Empty;
                }
            }
            else if (raoType == SeakeepingRAOType.Exciting)
            {
                return "F_exc_m" + iStr + " - wave excitation force mode " + iStr;
            }
            else if (raoType == SeakeepingRAOType.FroudeKrylov)
            {
                return "F_inc_m" + iStr + " - incoming wave force mode " + iStr;
            }
            else if (raoType == SeakeepingRAOType.Diffraction)
            {
                return "F_dif_m" + iStr + " - diffraction wave force mode " + iStr;
            }
            else if (raoType == SeakeepingRAOType.SecondOrder)
            {
                return "F_drift_m" + iStr + " - wave drift force mode " + iStr;
            }
            else
            {
                throw new ArgumentException("Unexpected RAO type.");
            }

        }

        /// <summary>
        /// Readable counterpart of keyVerbRadiationString, used as the name and description of each
        /// radiation signal.
        /// </summary>
        private static string keyRadiationString(int i, int j, bool addedMass = true)
        {
            var iStr = i.ToString();
            var jStr = j.ToString();
            if (addedMass)
            {
                return "A_m" + iStr + "m" + jStr + " - added mass coefficient mode " + iStr + "," + jStr;
            }
            else
            {
                return "B_m" + iStr + "m" + jStr + " - damping coefficient mode " + iStr + "," + jStr;
            }
        }

        /// <summary>
        /// Export an RAODatabase object to the RAOdb ini format.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="raodbIniFile"></param>
        public static void ExportRaodbIni(RAODatabase db, string raodbIniFile)
        {
            // Collects every section before the signal headers. nrSignal is appended to it last,
            // after all signals are counted, so that entry lands at the end of the [Dimensions]
            // section.
            StringBuilder overallString = new StringBuilder();
            // (date & time &) format = yyyy-mm-dd hh:mm:ss
            var d = DateTime.Parse(db.Parameters.Date);
            // Date and time are written as separate ISO-style fields. ImportRaodbIni joins them
            // with "T" so the stored Date string can be parsed back by DateTime.Parse here.
            var dateString = d.ToString("yyyy-MM-dd");
            var timeString = d.ToString("HH:mm:ss");

            // The center of mass text is reused as the COG entry and as the position of every
            // signal; SignalHeader turns any braces in it into parentheses for the comment lines.
            string cg = db.State.CenterOfMass.ToString("F3");
            overallString.Append("[General]\n");
            overallString.Append("userName    = NOT SPECIFIED ; \n");
            overallString.Append("projectName = ExportRaodbIni ; \n");
            overallString.Append("caseName    = " + db.Parameters.Name + " ; \n");
            overallString.Append("date        = " + dateString + " ; (date) (format = yyyy-mm-dd)\n");
            overallString.Append("time        = " + timeString + " ; (time) (format = hh:mm:ss)\n");
            overallString.Append("sourceName  = " + db.Parameters.CodeName + " ; \n\n");

            overallString.Append("[Constants]\n");
            overallString.Append("g        = " + db.Parameters.G.ToString("G6") + " ; m/s2 \n");
            overallString.Append("rho      = " + db.Parameters.Rho.ToString("G6") + " ; kg/m3 \n");
            overallString.Append("nu       = 0.115E-05 ; m2/s \n\n");

            overallString.Append("[simulation]\n");
            overallString.Append("N_ship = 1 ; (number of ships)\n\n"); // only one ship in each database, this is the ship's RAO

            overallString.Append("[Particulars-ship]\n");
            // Particulars are written under "Particulars-ship", one of the three section names
            // ImportRaodbIni accepts.
            overallString.Append("L_pp     = " + db.Parameters.Length.ToString("G6")+ " ; \n");
            overallString.Append("T_mean   = " + db.Parameters.Draft.ToString("G6")+" ;\n");
            overallString.Append("V        = " + db.Parameters.Vol.ToString("G6")+";\n");
            overallString.Append("COG      = " + cg + ";\n\n");

            // Masses and restoring
            overallString.Append("[mass_matrix]\n");
            // Each matrix is written as 36 comma-separated values between braces, the form
            // ReadMatrix expects back.
            overallString.Append(WriteMatrix(db.MassMatrix, "total_mass_matrix"));
            
            overallString.Append("[restoring_matrix]\n");
            overallString.Append(WriteMatrix(db.RestoringMatrix, "total_restoring_matrix"));
        
            overallString.Append("[Dimensions]\n");
            overallString.Append("dbType         = RAOdb\n");
            overallString.Append("versionNumber  = 1.0.1 \n");
            overallString.Append("waveAmp        = 1.0000\n");
            // Exactly one water depth and one roll amplitude (zero) are declared. The importer
            // needs the token count to match these counts, and it searches for the zero roll
            // amplitude.
            overallString.Append("nrWaterDepth   = 1\n");
            overallString.Append("waterDepth     = {10000.000}\n");
            overallString.Append("unitWaterDepth = m\n");
            overallString.Append("nrRollAmp      = 1\n");
            overallString.Append("rollAmp        = {0.000}\n");
            overallString.Append("unitRollAmp    = deg\n");
            // Speeds, headings and frequencies are written in the units named on the following
            // unit lines (knots, degrees, rad/s), taken from the database's converted variable
            // arrays.
            overallString.Append("nrShipSpeed    = " + db.Speeds.Count + "\n");
            overallString.Append("shipSpeed      = " + WriteDoubleArray(db.SpeedVars.Knots.Data, "F3"));
            overallString.Append("unitShipSpeed  = kn\n");
            overallString.Append("nrWaveDir      = " + db.Headings.Count + "\n");
            overallString.Append("waveDir        = " + WriteDoubleArray(db.HeadingVars.DegreeHeadings.Data, "F3"));
            overallString.Append("unitWaveDir    = deg\n");
            overallString.Append("nrWaveFreq     = " + db.Frequencies.Count + "\n");
            overallString.Append("waveFreq       = " + WriteDoubleArray(db.FrequencyAbsVars.Frequencies.Data, "F3"));
            overallString.Append("unitWaveFreq   = rad/s\n");
            overallString.Append("nrEncFreq      = 0\n");
            overallString.Append("encFreq        = {}\n");
            overallString.Append("unitEncFreq    = rad/s\n");

            // number of entries
            var signalCounter = 0;
            // Holds the [signalN] header sections; written to the file before the value block.
            StringBuilder rao = new StringBuilder();
            // Holds the [RAOs] value block, filled in the same signal order as the headers so the
            // N-th group of values belongs to header N.
            StringBuilder signals = new StringBuilder();
            signals.Append("\n[RAOs]\n");

            // RAO SIGNALS: Motion, Exciting, FroudeKrylov, Diffraction, SecondOrder
            for (int i = 0; i < 6; i++)
            {
                // Motion RAOs are exported first, giving signals 1 to 6 in mode order.
                var raodata = db.Motions;
                var ampUnits = "m/m";
                var ampFactor = 1.0;
                string phaseUnits = "deg";
                // Modes 4 to 6 are rotations; multiplying by 360/(2π) ≈ 57.2958 turns rad/m into
                // deg/m, so 0.01 rad/m is written as about 0.573 deg/m. The importer scales deg/m
                // back by π/180.
                if (i > 2)
                {
                    ampUnits = "deg/m";
                    ampFactor = (360.0 / (2.0 * System.Math.PI));
                }

                var sigName1 = keyNameString(SeakeepingRAOType.Motion, i + 1);
                var verb1 = keyVerbString(SeakeepingRAOType.Motion, i + 1);
                string sigStr, sub1, sub3;
                // The pre-increment gives 1-based signal numbers, which ImportRaodbIni reads back
                // as "signal" + (index + 1).
                SignalHeader(
                    (++signalCounter).ToString(), 
                    sigName1, sigName1 + " motion",
                    verb1, cg, "rao1", ampUnits, phaseUnits,
                    out sigStr, out sub1, out sub3);
                rao.Append(sigStr);
                // Loop order is speed, then heading, then frequency (innermost), the same order
                // ImportRaodbIni uses to unpack tokens; with one depth and one roll amplitude,
                // each signal contributes Speeds × Headings × Frequencies values.
                for (int j = 0; j < db.Speeds.Count; j++)
                {
                    for (int k = 0; k < db.Headings.Count; k++)
                    {
                        // The subtitle is only part of a comment line that labels the following
                        // block of values.
                        var subTitle = "U=" + db.SpeedVars.Knots.Data[j].ToString("F3") + "kn" + ", " +
                            "mu=" + db.HeadingVars.DegreeHeadings.Data[k].ToString("F3") + "deg";
                        signals.Append(sub1 + subTitle + sub3 + "\n");
                        for (int l = 0; l < db.Frequencies.Count; l++)
                       {
                            // Only amplitude index 0 is exported. WriteComplex writes the modulus
                            // and the phase in whole degrees.
                            signals.Append(WriteComplex(raodata[j, k, l, 0][i].ScalarMultiply(ampFactor)));
                        }
                    }
                }
            }

            // Save other first-order RAOs
            var m1RAOs = new List<SeakeepingRAOType>();
            m1RAOs.Add(SeakeepingRAOType.Exciting);
            m1RAOs.Add(SeakeepingRAOType.FroudeKrylov);
            m1RAOs.Add(SeakeepingRAOType.Diffraction);
            foreach (SeakeepingRAOType raoType in m1RAOs)
            {
                // Each of these three types is optional; a missing or differently typed container
                // is skipped and uses no signal numbers.
                var raodata = db.GetRao(raoType) as RAOData;
                if (raodata != null)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        var sigName1 = keyNameString(raoType, i + 1);
                        var verb1 = keyVerbString(raoType, i + 1);
                        // Forces (modes 1 to 3) are per metre of wave amplitude in N/m, moments
                        // (modes 4 to 6) in Nm/m. No scaling is applied.
                        var ampUnits = i < 3 ? "N/m" : "Nm/m";
                        var ampFactor = 1.0;
                        string phaseUnits = "deg";
                        string sigStr, sub1, sub3;
                        SignalHeader(
                            (++signalCounter).ToString(),
                            sigName1, sigName1,
                            verb1, cg, "rao1", ampUnits, phaseUnits,
                            out sigStr, out sub1, out sub3);
                        rao.Append(sigStr);
                        for (int j = 0; j < db.Speeds.Count; j++)
                        {
                            for (int k = 0; k < db.Headings.Count; k++)
                            {
                                var subTitle = "U=" + db.SpeedVars.Knots.Data[j].ToString("F3") + "kn" + ", " +
                                    "mu=" + db.HeadingVars.DegreeHeadings.Data[k].ToString("F3") + "deg";
                                signals.Append(sub1 + subTitle + sub3 + "\n");
                                for (int l = 0; l < db.Frequencies.Count; l++)
                                {
                                    signals.Append(WriteComplex(raodata[j, k, l, 0][i].ScalarMultiply(ampFactor)));
                                }
                            }
                        }
                    }
                }
            }

            // SECOND ORDER WAVE FORCE (and moment!)
            var smd = db.GetRao(SeakeepingRAOType.SecondOrder) as MeanDriftData;
            // Mean drift data is real-valued, so each frequency writes a single number through
            // WriteDouble rather than an amplitude and phase.
            if (smd != null)
            {
                for (int i = 0; i < 6; i++)
                {
                    var sigName1 = keyNameString(SeakeepingRAOType.SecondOrder, i + 1);
                    var verb1 = keyVerbString(SeakeepingRAOType.SecondOrder, i + 1);
                    // Drift loads scale with wave amplitude squared, hence the per-square-metre
                    // units that the importer's SecondOrder branch checks for.
                    var ampUnits = i < 3 ? "N/m2" : "Nm/m2";
                    var ampFactor = 1.0;
                    string phaseUnits = "deg";
                    string sigStr, sub1, sub3;
                    SignalHeader(
                        (++signalCounter).ToString(),
                        sigName1, sigName1,
                        verb1, cg, "rao2", ampUnits, phaseUnits,
                        out sigStr, out sub1, out sub3);
                    rao.Append(sigStr);
                    for (int j = 0; j < db.Speeds.Count; j++)
                    {
                        for (int k = 0; k < db.Headings.Count; k++)
                        {
                            var subTitle = "U=" + db.SpeedVars.Knots.Data[j].ToString("F3") + "kn" + ", " +
                                "mu=" + db.HeadingVars.DegreeHeadings.Data[k].ToString("F3") + "deg";
                            signals.Append(sub1 + subTitle + sub3 + "\n");
                            for (int l = 0; l < db.Frequencies.Count; l++)
                            {
                                // The mode is the last index of the drift data, unlike the
                                // first-order RAOs, where the six modes sit in an array per grid
                                // point.
                                signals.Append(WriteDouble(smd[j, k, l, i] * ampFactor));
                            }
                        }
                    }
                }
            }


            // RADIATION SIGNALS
            var radnd = db.GetRao(SeakeepingRAOType.Radiation) as RadiationData;
            // Writes 72 signals: for each mode pair (i, j), added mass is followed directly by
            // damping. ImportRaodbIni depends on this adjacency, since it reads damping from the
            // signal after each matched added-mass signal.
            if (radnd != null)
            {
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        // The first pass uses added-mass names and units, the second damping names
                        // and units.
                        foreach (bool addedMass in new bool[] { true, false })
                        {
                            var sigName1 = keyRadiationString(i + 1, j + 1, addedMass);
                            var verb1 = keyVerbRadiationString(i + 1, j + 1, addedMass);

                            var ampUnits = i < 3 ? "N" : "Nm";
                            // The unit is force or moment per acceleration for added mass and per
                            // velocity for damping; the derivative part follows whether mode j is
                            // translational or rotational.
                            var ampUnitsDrv = j < 3 ? "/(m/s2)" : "/(rad/s2)";
                            if (!addedMass)
                                ampUnitsDrv = j < 3 ? "/(m/s)" : "/(rad/s)";
                            // Coefficients are real, so no phase unit applies. The importer maps
                            // "N.A." to a NaN phase factor and reads these values with ReadDouble.
                            var phaseUnits = "N.A.";
                            string sigStr, sub1, sub3;
                            SignalHeader(
                                (++signalCounter).ToString(),
                                sigName1, sigName1,
                                verb1, cg, "rao10", ampUnits + ampUnitsDrv, phaseUnits,
                                out sigStr, out sub1, out sub3);
                            rao.Append(sigStr);
                            for (int k = 0; k < db.Speeds.Count; k++)
                            {
                                // The speed and heading in their internal units feed the
                                // encounter-frequency calculation, while the subtitle uses the
                                // knot and degree arrays.
                                var speed = db.SpeedVars.Speeds[k];
                                for (int l = 0; l < db.Headings.Count; l++)
                                {
                                    var heading = db.HeadingVars.Headings[l];
                                    var subTitle = "U=" + db.SpeedVars.Knots.Data[k].ToString("F3") + "kn" + ", " +
                                        "mu=" + db.HeadingVars.DegreeHeadings.Data[l].ToString("F3") + "deg";
                                    signals.Append(sub1 + subTitle + sub3 + "\n");

                                    for (int m = 0; m < db.Frequencies.Count; m++)
                                    {
                                        // The coefficients are written on the wave-frequency grid
                                        // for each speed and heading, sampled at the encounter
                                        // frequency that wave frequency gives. On import this grid
                                        // is collapsed back to distinct encounter frequencies.
                                        var freqAbs = GravityWaveHelper.EncounterFrequencyAbs(
                                                db.FrequencyAbsVars.Frequencies[m], speed, heading);
                                        var matrix = (addedMass)? radnd.InterpolateAddedMass(speed, freqAbs) :
                                            radnd.InterpolateDamping(speed, freqAbs);
                                        signals.Append(WriteDouble(matrix[i, j] * 1.0));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Total number of signals: 6 motion, 6 per present first-order force type, 6 drift and
            // 72 radiation, up to 102 in all.
            var entryCount = signalCounter;
            overallString.Append("nrSignal       = " + entryCount + "\n");

            // The file is overwritten, not appended to. The write order (general sections,
            // headers, then values) matches the signal numbering.
            StreamWriter sw = new StreamWriter(raodbIniFile, false);
            sw.Write(overallString);
            sw.Write(rao);
            sw.Write(signals);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Builds the header section for one signal and, through sub1 and sub3, the prefix and
        /// suffix of the comment line written before each speed/heading block of values.
        /// </summary>
        private static void SignalHeader(string sigNum, string name, string desc,
            string verb, string cg, string order, string amp, string phase,
            out string sigStr, out string sub1, out string sub3)
        {
            sigStr = string.Empty;
            sigStr += "\n[signal" + sigNum + "]\n";
            sigStr += "name \t = " + name + "\n";
            sigStr += "description \t = " + desc + "\n";
            sigStr += "verbSymbol \t = " + verb + "\n";
            sigStr += "position \t = " + cg + "\n";
            sigStr += "order \t = " + order + "\n";
            sigStr += "unit_ampl \t = " + amp + "\n";
            sigStr += "unit_phase \t = " + phase + "\n";

            var posUnits = cg.Replace("{", "(").Replace("}", ")");
            // The depth and roll amplitude in this comment text repeat the fixed values declared
            // in [Dimensions].
            sub1 = " ; Signal "+sigNum+": " + name + " at " + posUnits + ", h=10000.000m, phi_a=0.000deg, ";
            sub3 = " (amplitude unit = " + amp + ", phase unit = " + phase + ")";
        }

        /// <summary>
        /// Reads an RAOdb INI file into a new RAODatabase. The beam is not in the file, so it comes
        /// from the argument, which defaults to 1.0. The file must describe one ship, and each
        /// signal's verbSymbol must match a symbol from the key helpers; unrecognised symbols are
        /// ignored, and unexpected units throw.
        /// </summary>
        public static RAODatabase ImportRaodbIni(string raodbIniFile, double beam = 1.0)
        {
            // Degree-to-radian factor, reused for headings, phases and rotational motion
            // amplitudes.
            var back = Math.PI / 180.0;
            IniParser ini = new IniParser();
            ini.ReadFile(raodbIniFile);

            var numShip = ini.GetInt("simulation", "N_ship");
            if (numShip != 1)
            {
                throw new Exception("ImportRaodbIni expects exactly one ship.");
            }
            var name = ini.GetString("General", "caseName");
            // Date and time are joined with "T" into an ISO-style string that ExportRaodbIni can
            // parse back.
            var date = ini.GetString("General", "date") + "T" + ini.GetString("General", "time");
            var source = ini.GetString("General", "sourceName");

            var rho = ini.GetDouble("Constants", "rho");
            var g = ini.GetDouble("Constants", "g");

            string shipKey = string.Empty;
            // Three section names are accepted for the particulars, checked in this order; the
            // first present one is used.
            if(ini.ContainsKey("ship1_particulars"))
                shipKey = "ship1_particulars";
            else if(ini.ContainsKey("ship_particulars"))
                shipKey = "ship_particulars";
            else if(ini.ContainsKey("Particulars-ship"))
                shipKey = "Particulars-ship";
            else
                throw new Exception("ImportRaodbIni couldn't find ship particulars section.");

            var xLpp = ini.GetDouble(shipKey, "L_pp");
            // The draft is taken from T_m when that key exists, otherwise from T_mean.
            var draft = ini[shipKey].ContainsKey("T_m") ? 
                ini.GetDouble(shipKey, "T_m") : ini.GetDouble(shipKey, "T_mean");
            // The displacement mass is volume times density, e.g. 10000 m3 at 1025 kg/m3 gives
            // 10,250,000 kg.
            var disp = ini.GetDouble(shipKey, "V") * rho;

            var osCog = ini.GetPoint3DVal(shipKey, "COG");
            var gmT = ini.GetDouble(shipKey, "GM_t_eff");
            var gmL = ini.GetDouble(shipKey, "GM_l");
            var kxx = ini.GetDouble(shipKey, "k_xx");
            var kyy = ini.GetDouble(shipKey, "k_yy");
            var kzz = ini.GetDouble(shipKey, "k_zz");

            // Both matrices must parse to exactly 36 numbers or ReadMatrix throws.
            var massMat = ReadMatrix(ini.GetString("mass_matrix", "total_mass_matrix"));
            var restMat = ReadMatrix(ini.GetString("restoring_matrix", "total_restoring_matrix"));

            // Any wave amplitude other than 1.0 is appended to the case name, e.g. 2 gives
            // caseName + "amp2".
            var rollAmp = ini.GetDouble("Dimensions", "waveAmp");
            if (rollAmp != 1.0)
            {
                name = name + "amp" + rollAmp.ToString();
            }

            var nrWaterDepth = ini.GetInt("Dimensions", "nrWaterDepth");
            var unitWaterDepth = ini.GetString("Dimensions", "unitWaterDepth");
            // Only a single depth is supported; all later lookups use depth index 0.
            var waterDepth = ReadDoubleArray(ini.GetString("Dimensions", "waterDepth"));
            if (waterDepth.Length > 1)
            {
                throw new Exception("ImportRaodbIni can only handle one depth.");
            }

            var nrRollAmp = ini.GetInt("Dimensions", "nrRollAmp");
            var unitRollAmp = ini.GetString("Dimensions", "unitRollAmp");
            var rollAmps = ReadDoubleArray(ini.GetString("Dimensions", "rollAmp"));
            // look for zero roll amplitude
            var rollIndex = -1;
            // If several entries are within 1e-6 of zero, the last one wins. Only data at this
            // roll amplitude index is imported.
            for (int i = 0; i < rollAmps.Length; i++)
            {
                if (Math.Abs(rollAmps[i]) < 1e-6)
                {
                    rollIndex = i;
                }
            }
            if (rollIndex == -1)
            {
                throw new Exception("ImportRaodbIni could not find zero roll angle.");
            }

            var nrSpeeds = ini.GetInt("Dimensions", "nrShipSpeed");
            var unitSpeeds = ini.GetString("Dimensions", "unitShipSpeed");
            var speedFactor = 1.0;
            // Speeds are converted to m/s: knots are multiplied by the value KnotsToMPS returns
            // for 1 knot, and m/s values stay as they are.
            if (unitSpeeds == "kn")
            {
                speedFactor = MathUtil.KnotsToMPS(1.0);
            }
            else if (unitSpeeds == "m/s")
            {
                speedFactor = 1.0;
            }
            else
            {
                throw new Exception("ImportRaodbIni found unexpected units of speed: " + unitSpeeds);
            }

            // The declared count must match the parsed list, which guards the later unpacking of
            // the value block.
            var speeds = ReadDoubleArray(ini.GetString("Dimensions", "shipSpeed"), speedFactor);
            if (speeds.Length != nrSpeeds)
            {
                throw new Exception("ImportRaodbIni found unexpected speed array length.");
            }

            var nrHeadings = ini.GetInt("Dimensions", "nrWaveDir");
            var unitHeadings = ini.GetString("Dimensions", "unitWaveDir");
            // convert to radians
            if (unitHeadings == "deg")
            {
                // The speedFactor variable is reused here as the scale from the file's heading
                // unit to radians.
                speedFactor = back;
            }
            else if (unitHeadings == "rad")
            {
                speedFactor = 1.0;
            }
            else
            {
                throw new Exception("ImportRaodbIni found unexpected units of heading: " + unitHeadings);
            }
            // Headings stay in file order and are not mirrored or sorted here.
            var headings = ReadDoubleArray(ini.GetString("Dimensions", "waveDir"), speedFactor);
            if (headings.Length != nrHeadings)
            {
                throw new Exception("ImportRaodbIni found unexpected heading array length.");
            }

            var nrFrequencies = ini.GetInt("Dimensions", "nrWaveFreq");
            var unitFrequencies = ini.GetString("Dimensions", "unitWaveFreq");
            if (unitFrequencies == "rad/s")
            {
                speedFactor = 1.0;
            }
            else if (unitFrequencies == "Hz")
            {
                // Frequencies given in Hz are converted to rad/s, e.g. 0.5 Hz gives π rad/s.
                speedFactor = 2.0 * Math.PI; // convert Hz to rad/s
            }
            else
            {
                throw new Exception("ImportRaodbIni found unexpected units of absolute frequency: " + unitFrequencies);
            }
            var frequencies = ReadDoubleArray(ini.GetString("Dimensions", "waveFreq"), speedFactor);

            // Number of signal sections to read; it also sizes the check on the value block.
            var nrSignals = ini.GetInt("Dimensions", "nrSignal");

            // The file name without extension becomes Name, and the case name (possibly with its
            // amplitude suffix) becomes VesselName.
            NondimParameters parameters =
                new NondimParameters(xLpp, beam, draft, disp, rho, g)
                {
                    VesselName = name,
                    Date = date,
                    CodeName = source,
                    Name = Path.GetFileNameWithoutExtension(raodbIniFile)
                };

            // The evaluation ranges must be set before the containers are added and filled below,
            // since they are indexed by speed, heading and frequency position.
            var db = new RAODatabase(parameters, massMat, restMat);
            db.SetEvaluationRanges(speeds, headings, frequencies);
            db.SetAmplitudeRange(new double[] { rollAmp });
            var erInfo = new EulerStaticState();

            erInfo.CenterOfMass = new Vector3DVal(osCog);
            // The only non-zero entry is the third, COG Z minus draft; the roll entry evaluates to
            // zero.
            erInfo.Update(new List<double> { 0, 0, osCog.Z - draft, 0, 0 * Math.PI / 180.0, 0 });
            db.State = erInfo;

            var ship = db.Concept as ShipConcept;
            // this is assuming all have a globalized COG
            ship.XAftPerpendicular = 0.0; // actual value is xLpp/2
            ship.ZBaseline = 0.0; // actual value is cg.Z - draft
            ship.Mass = disp;
            // Inertias come from radii of gyration as k² × mass, e.g. k_xx = 10 m with 10,000,000
            // kg gives 1e9 kg·m².
            ship.Ixx = kxx * kxx * disp;
            ship.Iyy = kyy * kyy * disp;
            ship.Izz = kzz * kzz * disp;

            // For each first-order or drift type, this lists (mode index, signal index, amplitude
            // factor, phase factor) for the signals that matched that type's symbols. It is filled
            // while scanning the signals and used afterwards to build the containers.
            var accumulator = new Dictionary<SeakeepingRAOType, IList<Tuple<int, int, double, double>>>();
            accumulator.Add(SeakeepingRAOType.Motion, new List<Tuple<int, int, double, double>>());
            accumulator.Add(SeakeepingRAOType.Exciting, new List<Tuple<int, int, double, double>>());
            accumulator.Add(SeakeepingRAOType.FroudeKrylov, new List<Tuple<int, int, double, double>>());
            accumulator.Add(SeakeepingRAOType.Diffraction, new List<Tuple<int, int, double, double>>());
            accumulator.Add(SeakeepingRAOType.SecondOrder, new List<Tuple<int, int, double, double>>());

            // Radiation entries: (i, j, signal index of the added-mass signal, scale for added
            // mass, scale for damping).
            var matAccumulator = new List<Tuple<int, int, int, double, double>>();

            // The correspondence between the signal number and the indices i, j, w, A, h and phi is given by the index-rule is the following:
            // signal number = sum{k=1}^{i-1} Nj*Nk*Nw*NA*Nh*Nphi + (j-1)*Nk*Nw*NA*Nh*Nphi+(k-1)*Nw*NA*Nh*Nphi+(w-1)*NA*Nh*Nphi+(A-1)*Nh*Nphi+(h-1)*Nphi+phi
            // N_* denotes the number of interpolation values belonging to the variable
            var raoSignals = SplitString(ini["RAOs"]["undefined"]);
            // The value block must hold exactly one token per combination. With 102 signals, 1
            // depth, 2 speeds, 3 headings, 1 roll amplitude and 20 frequencies, that is 102 × 2 ×
            // 3 × 20 = 12,240 tokens.
            if (raoSignals.Length != nrSignals * nrWaterDepth * nrSpeeds * nrHeadings * nrRollAmp * nrFrequencies)
            {
                throw new Exception("ImportRaodbIni found unexpected RAO string count: " + raoSignals.Length);
            }
            // One five-dimensional array of raw tokens per signal, indexed [depth, speed, heading,
            // roll amplitude, frequency]. The tokens are parsed later, once the signal's units are
            // known.
            var sketch = new string[nrSignals][, , , , ];
            int index = 0;
            for (int signal = 0; signal < nrSignals; signal++)
            {
                // Tokens are unpacked with frequency varying fastest. For example, with 2 speeds,
                // 3 headings and 4 frequencies, token 30 is signal 1 (0-based), and its remainder
                // 6 gives heading 1 and frequency 2.
                var temp = new string[nrWaterDepth, nrSpeeds, nrHeadings, nrRollAmp, nrFrequencies];
                for (int d = 0; d < nrWaterDepth; d++)
                {
                    for (int s = 0; s < nrSpeeds; s++)
                    {
                        for (int h = 0; h < nrHeadings; h++)
                        {
                            for (int a = 0; a < nrRollAmp; a++)
                            {
                                for (int f = 0; f < nrFrequencies; f++)
                                {
                                    temp[d, s, h, a, f] = raoSignals[index++];
                                }
                            }
                        }
                    }
                }
                sketch[signal] = temp;

                // Signal sections are numbered from 1, matching the export's counter.
                var signame = "signal" + (signal + 1);
                var signalName = ini.GetString(signame, "name");
                var desc = ini.GetString(signame, "description");
                var symbol = ini.GetString(signame, "verbSymbol");
                var position = ini.GetString(signame, "position");
                var order = ini.GetString(signame, "order");
                // Periods are removed so a unit written with a dot separator, such as "N.s2/m",
                // compares equal to "Ns2/m".
                var ampu = ini.GetString(signame, "unit_ampl").Replace(".", ""); // THIS IS A BIT OF A HACK

                var phaseu = ini.GetString(signame, "unit_phase");

                var ampFactor = double.NaN;
                var phaseFactor = double.NaN;

                // A phase in degrees is scaled to radians; "N.A." leaves NaN, which is only
                // harmless because radiation values are read with ReadDouble, which has no phase.
                if (phaseu == "deg")
                    phaseFactor = back;
                else if (phaseu == "rad")
                    phaseFactor = 1.0;
                else if (phaseu == "N.A.")
                    phaseFactor = double.NaN;
                else
                    throw new Exception("ImportRaodbIni found unexpected phase unit: " + phaseu);


                // Each signal's verbSymbol is tested against every symbol of the five types; a
                // symbol matches at most one (type, mode) pair.
                foreach (SeakeepingRAOType raoType in accumulator.Keys)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        var verbStr = keyVerbString(raoType, i + 1);
                        // The amplitude scale depends on the type: Motion accepts m/m, or deg/m
                        // converted to rad/m; drift and force types accept N, kN or MN units and
                        // scale them to newtons.
                        if (symbol == verbStr)
                        {
                            // This is a RAO signal.
                            if (raoType == SeakeepingRAOType.Motion)
                            {
                                if (ampu == "m/m")
                                    ampFactor = 1.0;
                                else if (ampu == "deg/m")
                                    ampFactor = back;
                                else
                                    throw new Exception("ImportRaodbIni found unexpected amplitude unit: " + ampu);
                            }
                            else if (raoType == SeakeepingRAOType.SecondOrder)
                            {
                                // Second order forces are amplitude squared so phase is zero
                                // N/m2 or Nm/m2
                                if (ampu == "N/m2" || ampu == "Nm/m2")
                                    ampFactor = 1.0;
                                else if (ampu == "kN/m2" || ampu == "kNm/m2")
                                    ampFactor = 1000.0;
                                else if (ampu == "MN/m2" || ampu == "MNm/m2")
                                    ampFactor = 1000000.0;
                                else
                                    throw new Exception("ImportRaodbIni found unexpected amplitude unit: " + ampu);
                            }
                            else
                            {
                                // N/m or Nm/m
                                if (ampu == "N/m" || ampu == "Nm/m")
                                    ampFactor = 1.0;
                                else if (ampu == "kN/m" || ampu == "kNm/m")
                                    ampFactor = 1000.0;
                                else if (ampu == "MN/m" || ampu == "MNm/m")
                                    ampFactor = 1000000.0;
                                else
                                    throw new Exception("ImportRaodbIni found unexpected amplitude unit: " + ampu);
                            }

                            // ampFactor is reset to NaN after being recorded so a value from one
                            // match cannot carry over to a later one.
                            accumulator[raoType].Add(new Tuple<int, int, double, double>(i, signal, ampFactor, phaseFactor));
                            ampFactor = double.NaN;
                        }
                    }
                }

                // Radiation signals are recognised only by their added-mass symbol; the damping
                // data is taken from the following signal when the containers are filled.
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        var matStr = keyVerbRadiationString(i + 1, j + 1, true);
                        if (symbol == matStr)
                        {
                            // This is a radiation signal.
                            var ampUnits = i < 3 ? "N" : "Nm";
                            var drvUnits = j < 3 ? "/(m/s2)" : "/(rad/s2)";
                            var totalUnits = ampUnits + drvUnits;
                            // Besides the full "force per acceleration" form, an abbreviated unit
                            // is accepted: Ns2/m for two translational modes, Nms2 for two
                            // rotational ones, and Ns2 for mixed pairs. For example, i = 0, j = 0
                            // accepts "N/(m/s2)" or "Ns2/m", and the "k" forms scale by 1000.
                            var abbrvUnits = "Ns2";
                            if (i < 3 && j < 3)
                                abbrvUnits = "Ns2/m";
                            else if (i > 2 && j > 2)
                                abbrvUnits = "Nms2";

                            if (ampu == totalUnits || ampu == abbrvUnits)
                                ampFactor = 1.0;
                            else if (ampu == "k" + totalUnits || ampu == "k" + abbrvUnits)
                                ampFactor = 1000.0;
                            else if (ampu == "M" + totalUnits || ampu == "M" + abbrvUnits)
                                ampFactor = 1000000.0;
                            else
                                throw new Exception("ImportRaodbIni found unexpected amplitude unit: " + ampu);

                            // The same scale is stored twice; the second copy is applied to the
                            // damping signal.
                            matAccumulator.Add(new Tuple<int, int,int, double, double>(
                                i, j, signal, ampFactor, ampFactor)); // assume damping has same units as added mass
                        }
                    }
                }
            }

            // Accumulate all data from the file into appropriate object
            foreach (SeakeepingRAOType raoType in accumulator.Keys)
            {
                // Only containers returned as RAOData are filled here; the SecondOrder entry is
                // handled separately below as MeanDriftData.
                var raodata = db.Add(raoType) as RAOData;
                if (raodata != null)
                {
                    for (int s = 0; s < nrSpeeds; s++)
                    {
                        for (int h = 0; h < nrHeadings; h++)
                        {
                            for (int f = 0; f < nrFrequencies; f++)
                            {
                                ComplexVal[] vals = new ComplexVal[6];
                                foreach (Tuple<int, int, double, double> iss in accumulator[raoType])
                                {
                                    // Values come from depth 0 and the zero-roll-amplitude index.
                                    // Modes with no matching signal stay as the array's default
                                    // values.
                                    var p = sketch[iss.Item2][0, s, h, rollIndex, f];
                                    vals[iss.Item1] = ReadComplex(p, iss.Item3, iss.Item4);
                                }
                                raodata[s, h, f, 0] = vals;
                            }
                        }
                    }
                }
            }

            var smd = db.Add(SeakeepingRAOType.SecondOrder) as MeanDriftData;
            for (int s = 0; s < nrSpeeds; s++)
            {
                for (int h = 0; h < nrHeadings; h++)
                {
                    for (int f = 0; f < nrFrequencies; f++)
                    {
                        foreach (Tuple<int, int, double, double> iss in accumulator[SeakeepingRAOType.SecondOrder])
                        {
                            var p = sketch[iss.Item2][0, s, h, rollIndex, f];
                            // Drift values are real, so ReadDouble applies only the amplitude
                            // scale; the mode is the last index of the container.
                            smd[s, h, f, iss.Item1] = ReadDouble(p, iss.Item3);
                        }
                        
                    }
                }
            }

            // The file holds radiation coefficients on the wave-frequency grid per heading. For
            // each speed they are regrouped by encounter frequency and then interpolated onto the
            // container's own frequency grid.
            var radnd = db.Add(SeakeepingRAOType.Radiation) as RadiationData;
            for (int s = 0; s < nrSpeeds; s++)
            {
                // Keyed by encounter frequency and kept sorted; ampDict holds added-mass matrices
                // and phsDict holds damping matrices.
                var ampDict = new SortedDictionary<double, Matrix>();
                var phsDict = new SortedDictionary<double, Matrix>();
                for (int h = 0; h < nrHeadings; h++)
                {
                    for (int f = 0; f < nrFrequencies; f++)
                    {
                        // Several heading and frequency pairs can give the same encounter
                        // frequency; only the first one met is kept.
                        var absFreq = GravityWaveHelper.EncounterFrequencyAbs(frequencies[f], speeds[s], headings[h]);
                        Matrix ampMat = new Matrix(6, 6);
                        Matrix phsMat = new Matrix(6, 6);
                        foreach (var iss in matAccumulator)
                        {
                            var p = sketch[iss.Item3][0, s, h, rollIndex, f];
                            ampMat[iss.Item1, iss.Item2] = ReadDouble(p, iss.Item4);

                            // The damping entry comes from the signal right after the added-mass
                            // signal, following the export's order.
                            p = sketch[iss.Item3+1][0, s, h, rollIndex, f];
                            phsMat[iss.Item1, iss.Item2] = ReadDouble(p, iss.Item5);
                        }

                        if (!ampDict.ContainsKey(absFreq))
                        {
                            ampDict.Add(absFreq, ampMat);
                            phsDict.Add(absFreq, phsMat);
                        }
                    }
                }

                // The sorted matrices are copied into one-dimensional tensors in ascending key
                // order, so position n holds the n-th smallest encounter frequency, as the
                // interpolator needs.
                var ampTens = new TensorCollection<Matrix>(new List<int> { ampDict.Keys.Count }, new Matrix());
                var phsTens = new TensorCollection<Matrix>(new List<int> { phsDict.Keys.Count }, new Matrix());
                var keyIndex = 0;
                foreach (double key in ampDict.Keys)
                {
                    ampTens[keyIndex] = ampDict[key];
                    phsTens[keyIndex] = phsDict[key];
                    keyIndex++;
                }

                // The axis values for interpolation are the sorted encounter frequencies; min and
                // max are their first and last entries.
                var arrays = new List<IList<double>>();
                arrays.Add(ampDict.Keys.ToList());
                var min = arrays[0][0];
                var max = arrays[0][ampDict.Keys.Count - 1];
                keyIndex = 0;
                for (; keyIndex < radnd.Frequencies.Count; keyIndex++)
                {
                    var freq = radnd.Frequencies.Frequencies[keyIndex];
                    // Container frequencies outside the sampled encounter range get zero matrices
                    // instead of extrapolated values.
                    if (freq < min || freq > max)
                    {
                        radnd.SetValue(s, keyIndex, new Matrix(6, 6), new Matrix(6, 6));
                    }
                    else
                    {
                        // Added mass and damping are interpolated separately at the same frequency
                        // and stored together.
                        Matrix ampVal = TensorCollectionInterpolator.InterpolateValues(ampTens, arrays, new double[] { freq });
                        Matrix phsVal = TensorCollectionInterpolator.InterpolateValues(phsTens, arrays, new double[] { freq });
                        radnd.SetValue(s, keyIndex, ampVal, phsVal);
                    }
                }

                // The per-speed collections are released before the next speed builds new ones.
                ampTens = null;
                phsTens = null;
                ampDict.Clear();
                phsDict.Clear();
            }

            // release
            ini.Clear();
            // The parser and raw token arrays are dropped before returning; only the database is
            // kept.
            ini = null;
            raoSignals = null;
            sketch = null;

            return db;
        }

        /// <summary>
        /// Import a VERES result set (motions, and where present the excitation
        /// forces and global loads) into an RAODatabase.
        /// </summary>
        /// <param name="veresFile">Filename and extension of the motion transfer function file</param>
        /// <returns>RAODatabase with whatever was successfully read from the files</returns>
        public static RAODatabase ImportVeres(string veresFile, double mass = 1.0)
        {
            // Reads the VERES motion file, whose extension is expected to be ".re1"; the sibling
            // ".out", ".re8" and ".re3" files are found by replacing that extension.
            VeresWorldTransferFunctions veres = new VeresWorldTransferFunctions();
            veres.Read(veresFile, 1);

            var g = Gravity.StandardG;
            IMatrix m, c;
            // When the .out file is missing, ReadVeresOutFile returns zero 6×6 matrices.
            ReadVeresOutFile(veresFile.Replace(".re1", ".out"),
                out m, out c);
            // A mass of exactly 1.0, the default, means no mass was given. The mass then comes
            // from the heave diagonal of the mass matrix if it is positive, otherwise from a
            // tonnage in the loading condition text.
            if (mass == 1.0)
            {
                var massMatDisp = m[2, 2];
                var loadCond = double.NaN;
                foreach (var part in veres.LoadingCondition.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    double tonnes;
                    // A token counts only if it ends in 't' and parses once its t's are removed,
                    // e.g. "12000t" gives 12,000,000 kg. If several tokens qualify, the last one
                    // is used.
                    if (part[part.Length - 1].Equals('t') && double.TryParse(part.Replace("t", ""), out tonnes))
                    {
                        loadCond = tonnes * 1000;
                    }
                }
                if (massMatDisp > 0)
                {
                    mass = massMatDisp;
                }
                else if (!double.IsNaN(loadCond))
                {
                    mass = loadCond;
                }
            }

            // The file's last write time stands in for the run date.
            var date = File.GetLastWriteTime(veresFile);
            NondimParameters parameters = new NondimParameters(veres.Length, veres.Beam, veres.Draft,
                mass, veres.Rho, veres.Gravity);
            parameters.Name = Path.GetFileNameWithoutExtension(veresFile);
            parameters.VesselName = veres.ShipName + " " + veres.RunName;
            parameters.LoadingCondition = veres.LoadingCondition;
            parameters.Date = date.ToString();
            parameters.CodeName = veres.ProgramVersion;
            // Headings are sorted and mirrored: each key is a heading in radians, and its value
            // gives the index in the file's heading list and whether the data must be mirrored.
            var sorted = SortHeadings(veres.WaveHeadings, true);
            var raodb = new RAODatabase(parameters, m, c);
            // The sorted headings, including mirrored ones, set the heading grid, while speeds and
            // frequencies keep the file's order.
            raodb.SetEvaluationRanges(veres.Speeds, sorted.Keys.ToList(), veres.WaveFrequencies);

            var eulerState = new EulerStaticState();
            var roll = 0.0 * (2.0 * Math.PI / 360.0);
            eulerState.CenterOfMass = new Vector3DVal(veres.Lcg, 0.0, veres.Vcg);
            // Only the third entry is non-zero: Vcg minus draft.
            eulerState.Update(new List<double> { 0, 0, veres.Vcg - veres.Draft, 0, roll * Math.PI / 180.0, 0 });
            raodb.State = eulerState;
            var ship = raodb.Concept as ShipConcept;
            ship.XAftPerpendicular = 0.0; // actual value is xLpp/2
            ship.ZBaseline = 0.0; // actual value is cg.Z - draft
            ship.Mass = mass;

            // Grid index i is the sorted-heading position. heading.Item1 picks the file heading to
            // read, and heading.Item2 tells VerifyRao to flip the sign of the antisymmetric modes.
            var rao = raodb.Add(SeakeepingRAOType.Motion) as RAOData;
            for (int i = 0; i < raodb.Headings.Count; i++)
            {
                var heading = sorted.Values.ElementAt(i);
                for (int j = 0; j < raodb.Speeds.Count; j++)
                {
                    for (int k = 0; k < raodb.Frequencies.Count; k++)
                    {
                        rao[j, i, k, 0] = VerifyRao(veres.GetRAOStandardVector(j, heading.Item1, k),
                            heading.Item2);
                    }
                }
            }

            var excitingFile = veresFile.Replace(".re1", ".re8");
            if (File.Exists(excitingFile))
            {
                VeresWorldTransferFunctions exciting = new VeresWorldTransferFunctions();
                // The motion file is read first, then the exciting-force file, into the same
                // reader.
                exciting.Read(veresFile, 1);
                exciting.Read(excitingFile, 8);
                // The exciting forces are added only when ship name, loading condition and all
                // three grids match the motion data within AreEqual's tolerance; otherwise the
                // database holds motions only.
                var sameCase = true;
                if (veres.ShipName != exciting.ShipName)
                    sameCase = false;
                if (veres.LoadingCondition != exciting.LoadingCondition)
                    sameCase = false;
                if (!AreEqual(veres.Speeds, exciting.Speeds))
                    sameCase = false;
                if (!AreEqual(veres.WaveHeadings, exciting.WaveHeadings))
                    sameCase = false;
                if (!AreEqual(veres.WaveFrequencies, exciting.WaveFrequencies))
                    sameCase = false;

                if (sameCase)
                {
                    rao = raodb.Add(SeakeepingRAOType.Exciting) as RAOData;
                    for (int i = 0; i < raodb.Headings.Count; i++)
                    {
                        var heading = sorted.Values.ElementAt(i);
                        for (int j = 0; j < raodb.Speeds.Count; j++)
                        {
                            for (int k = 0; k < raodb.Frequencies.Count; k++)
                            {
                                rao[j, i, k, 0] = VerifyRao(exciting.GetRAOStandardVector(j, heading.Item1, k),
                                    heading.Item2);
                            }
                        }
                    }
                }
            }

            // Global loads come from the ".re3" file and are kept only when its speed, heading and
            // frequency grids match the motion file.
            var loadsFile = veresFile.Replace(".re1", ".re3");
            if (File.Exists(loadsFile))
            {
                VeresGlobalLoads loads = new VeresGlobalLoads();
                loads.Read(loadsFile);
                var sameGrid = true;
                if (!AreEqual(veres.Speeds, loads.Speeds))
                    sameGrid = false;
                if (!AreEqual(veres.WaveHeadings, loads.Headings))
                    sameGrid = false;
                if (!AreEqual(veres.WaveFrequencies, loads.WaveFrequencies))
                    sameGrid = false;

                // One transverse cut is chosen by FindMidSection. Its position is appended to the
                // loading condition text so the stored loads say where they apply.
                var midSection = loads.FindMidSection();
                if (sameGrid)
                {
                    raodb.Parameters.LoadingCondition = raodb.Parameters.LoadingCondition + ", xLoad" +
                        loads.PositionOfTransverseCuts[midSection].ToString("G6");
                    rao = raodb.Add(SeakeepingRAOType.GlobalLoads) as RAOData;
                    for (int i = 0; i < raodb.Headings.Count; i++)
                    {
                        var heading = sorted.Values.ElementAt(i);
                        for (int j = 0; j < raodb.Speeds.Count; j++)
                        {
                            for (int k = 0; k < raodb.Frequencies.Count; k++)
                            {
                                rao[j, i, k, 0] = VerifyRao(loads.GetRAOStandardVector(j, heading.Item1, k, midSection),
                                    heading.Item2);
                            }
                        }
                    }
                }
            }

            // Returns whatever was read: motions always, and exciting forces and global loads only
            // when their files exist and match.
            return raodb;
        }

        /// <summary>
        /// Compares two lists element by element within a relative tolerance.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        private static bool AreEqual(IList<double> a, IList<double> b, double tol = 1e-6)
        {
            var checkSame = true;
            // Lists of different length are never equal.
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                // The tolerance is relative to a[i]. When a[i] is 0 the allowed difference is 0,
                // so b[i] must also be exactly 0; for a[i] = 100 with the default tolerance,
                // differences up to 1e-4 pass.
                if (Math.Abs(a[i] - b[i]) > Math.Abs(a[i] * tol))
                {
                    checkSame = false;
                }
            }
            return checkSame;
        }

        private static void ReadVeresOutFile(string file, out IMatrix m, out IMatrix c)
        {
            // Both matrices start as zero 6×6 matrices and stay that way if the file or the matrix
            // blocks are missing.
            m = new Matrix(6,6);
            c = new Matrix(6, 6);
            if (!File.Exists(file))
            {
                return;
            }
            using (StreamReader sr = File.OpenText(file))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Matrices are only searched for after the "DATA-CHECK PROPERTIES" marker. The
                    // inner loop stops once two matrices have been read or the file ends.
                    if (line.Contains("DATA-CHECK PROPERTIES"))
                    {
                        int c3 = 0;
                        while ((line = sr.ReadLine()) != null && c3 < 2)
                        {
                            if (line.Contains("Mass matrix"))
                            {
                                // Read inertia matrix
                                var one = sr.ReadLine().Replace("  ", ",");
                                // A matrix is the six lines after its title. Double spaces become
                                // commas so ReadMatrix can split the 36 values; a different count
                                // throws.
                                for (int i = 0; i < 5; i++)
                                    one = one + "," + sr.ReadLine().Replace("  ", ",");
                                m = ReadMatrix(one);
                                c3++;
                            }

                            if (line.Contains("Restoring matrix"))
                            {
                                // Read restoring matrix
                                var one = sr.ReadLine().Replace("  ", ",");
                                for (int i = 0; i < 5; i++)
                                    one = one + "," + sr.ReadLine().Replace("  ", ",");
                                c = ReadMatrix(one);
                                c3++;
                            }
                        }
                    }
                }
            }
        }

        public static RAODatabase ImportMaestroWave(string mwFile, NondimParameters ndParams, double xRef = 0)
        {
            // Reads a MaestroWave text file line by line. Marker lines set the current speed,
            // heading and frequency, a motion block and a section-force block follow, and any
            // other line stores the set once all five parts are present. xRef shifts the phase
            // reference along x.
            RAODatabase db = null;

            using (StreamReader sr = File.OpenText(mwFile))
            {
                // Extract header lines
                sr.ReadLine();
                // The first two lines are header lines and are skipped.
                sr.ReadLine();

                IList<double> speeds = new List<double>();
                IList<double> headings = new List<double>();
                IList<double> frequencies = new List<double>();
                // Both dictionaries are keyed by (speed, heading, frequency) exactly as parsed;
                // they are later looked up with the sorted grid values.
                IDictionary<Tuple<double, double, double>, ComplexVal[]> rawMotDict = 
                    new Dictionary<Tuple<double, double, double>, ComplexVal[]>();
                IDictionary<Tuple<double, double, double>, ComplexVal[]> rawLoadDict =
                    new Dictionary<Tuple<double, double, double>, ComplexVal[]>();

                string input;
                // NaN and null mark parts of the current set that have not been read yet; they are
                // reset after each stored set.
                double speedValue = double.NaN;
                double headingValue = double.NaN;
                double frequencyValue = double.NaN;
                ComplexVal[] motionValue = null;
                ComplexVal[] loadingValue = null;
                double sectionForceValue = double.NaN;
                while ((input = sr.ReadLine()) != null)
                {
                    // Find speed
                    if (input.Contains("$ speed(m/s)"))
                    {
                        // The value is the second whitespace-separated column of the line after
                        // the marker.
                        input = sr.ReadLine();
                        string[] columns = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        speedValue = double.Parse(columns[1]);
                    }

                    // Find headings
                    else if (input.Contains("$ heading(rad)"))
                    {
                        input = sr.ReadLine();
                        string[] columns = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        headingValue = double.Parse(columns[1]);
                    }

                    // Find wave frequency
                    else if (input.Contains("$ wave-frequency(rad)"))
                    {
                        input = sr.ReadLine();
                        string[] columns = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        frequencyValue = double.Parse(columns[1]);
                    }

                    // Find motion results for combination
                    else if (input.Contains("$ surge(x) heave(y) sway(z) roll(rx) yaw(ry) pitch(rz)"))
                    {
                        // The motion block is two lines, real parts then imaginary parts, each a
                        // label followed by six values in the header's component order.
                        var displacement = sr.ReadLine();
                        var displacementImag = sr.ReadLine();
                        var displaceLine = displacement.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        var imagDispLine = displacementImag.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        // A block is accepted only when both labels match and the real line has
                        // exactly seven columns; otherwise motionValue keeps its previous value.
                        if (displaceLine[0].Contains("displacement") && 
                            imagDispLine[0].Contains("displacementimag") && displaceLine.Length == 7)
                        {
                            motionValue = new ComplexVal[6];
                            for (int i = 0; i < 6; i++)
                            {
                                motionValue[i] = new ComplexVal(
                                    double.Parse(displaceLine[i+1]), double.Parse(imagDispLine[i+1]));
                            }
                        }
                    }

                    // Find force/moment for combination (note different fortran implementations vary)
                    else if(input.Contains("$Longitudinal Section Force and Moment") ||
                        input.Contains("$Section Force and Moment"))
                    {
                        // Section rows are read until a row no longer has the "sectionforce" label
                        // and 14 columns: x, then six real/imaginary pairs. A repeated x makes
                        // Dictionary.Add throw.
                        var sectionToForces = new Dictionary<double, ComplexVal[]>();
                        var zeroForce = sr.ReadLine();
                        var zeroInput = zeroForce.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                        while (zeroInput[0].Contains("sectionforce") && zeroInput.Length == 14)
                        {
                            var x = double.Parse(zeroInput[1]);
                            var fm = new ComplexVal[6];
                            for (int i = 0; i < 6; i++)
                            {
                                // The pair for component i is in columns 2i+2 and 2i+3, so
                                // component 0 uses columns 2 and 3.
                                fm[i] = new ComplexVal(double.Parse(zeroInput[2 * (i + 1)]), double.Parse(zeroInput[2 * (i + 1) + 1]));
                            }

                            sectionToForces.Add(x, fm);
                            zeroForce = sr.ReadLine();
                            zeroInput = zeroForce.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        }

                        // The cut closest to the middle of the x range is used. For cuts at 10, 30
                        // and 60 the middle is 35, so x = 30 is chosen.
                        var average = 0.5 * (sectionToForces.Keys.Min() + sectionToForces.Keys.Max());
                        var minDistance = double.PositiveInfinity;
                        foreach (var xSection in sectionToForces.Keys)
                        {
                            var distance = Math.Abs(xSection - average);
                            if (distance < minDistance)
                            {
                                sectionForceValue = xSection;
                                minDistance = distance;
                            }
                        }
                        // sectionForceValue keeps the last chosen cut and is later written into
                        // the loading condition.
                        loadingValue = sectionToForces[sectionForceValue];
                    }

                    else
                    {
                        // we have attempted to read all the data
                        var oneInfo = true;
                        // A set is stored only when speed, heading, frequency, motions and loads
                        // have all been read since the last stored set.
                        if (double.IsNaN(speedValue) || 
                            double.IsNaN(headingValue) || 
                            double.IsNaN(frequencyValue))
                        {
                            oneInfo = false;
                        }
                        if (motionValue == null || loadingValue == null)
                        {
                            oneInfo = false;
                        }

                        // load one entry
                        if (oneInfo)
                        {
                            // ω²/g is the deep-water wave number, e.g. ω = 1 rad/s with g = 9.81
                            // gives about 0.102 1/m.
                            var phaseFactor = Math.Pow(frequencyValue, 2) / ndParams.G;
                            // Dividing by this unit phasor rotates each value by
                            // +k·xRef·cos(heading). With xRef = 10 m, heading 0 and k = 0.102, the
                            // rotation is about 1.02 rad, which moves the phase reference by xRef
                            // along x.
                            var phaseTerm = ComplexVal.Polar(1.0, -phaseFactor * xRef * Math.Cos(headingValue));
                            var motionDiff = new ComplexVal[6];
                            // The file's surge, heave, sway, roll, yaw, pitch order is rearranged
                            // into surge, sway, heave, roll, pitch, yaw, with sway and pitch
                            // sign-flipped.
                            motionDiff[0] = motionValue[0] / phaseTerm;
                            motionDiff[1] = -1.0 * motionValue[2] / phaseTerm;
                            motionDiff[2] = motionValue[1] / phaseTerm;
                            motionDiff[3] = motionValue[3] / phaseTerm;
                            motionDiff[4] = -1.0 * motionValue[5] / phaseTerm;
                            motionDiff[5] = motionValue[4] / phaseTerm;

                            var forceDiff = new ComplexVal[6];
                            // Load components are reordered as 0, −1, 2, 5, 4, 3 of the
                            // section-force columns.
                            forceDiff[0] = loadingValue[0] / phaseTerm;
                            forceDiff[1] = -1.0 * loadingValue[1] / phaseTerm;
                            forceDiff[2] = loadingValue[2] / phaseTerm;
                            forceDiff[3] = loadingValue[5] / phaseTerm;
                            forceDiff[4] = loadingValue[4] / phaseTerm;
                            forceDiff[5] = loadingValue[3] / phaseTerm;

                            // Distinct grid values are collected in order of first appearance;
                            // Sort later needs them to be unique.
                            if (!speeds.Contains(speedValue))
                                speeds.Add(speedValue);
                            if (!headings.Contains(headingValue))
                                headings.Add(headingValue);
                            if (!frequencies.Contains(frequencyValue))
                                frequencies.Add(frequencyValue);
                            var basekey = new Tuple<double, double, double>(speedValue, headingValue, frequencyValue);
                            // A repeated (speed, heading, frequency) combination makes Add throw.
                            rawMotDict.Add(basekey, motionDiff);
                            rawLoadDict.Add(basekey, forceDiff);

                            // reset
                            speedValue = double.NaN;
                            headingValue = double.NaN;
                            frequencyValue = double.NaN;
                            motionValue = null;
                            loadingValue = null;
                        }
                    }
                }

                // Mass and restoring matrices are not available; use zeros
                var impactMat = new Matrix(6, 6);
                var dampingMat = new Matrix(6, 6);

                var date = File.GetLastWriteTime(mwFile);
                ndParams.Date = date.ToString();
                ndParams.CodeName = "MaestroWave";
                // When no section block was seen, the loading condition is left unchanged.
                if (!double.IsNaN(sectionForceValue))
                {
                    ndParams.LoadingCondition = "xLoad=" + sectionForceValue.ToString("G6");
                }

                // The sorted maps give grid values in ascending order, each with its index in the
                // collected list.
                var sortedSpeeds = Sort(speeds);
                var sortedHeadings = SortHeadings(headings, true);
                var sortedFrequencies = Sort(frequencies);
                db = new RAODatabase(ndParams, impactMat, dampingMat);
                db.SetEvaluationRanges(
                    sortedSpeeds.Keys.ToArray(),
                    sortedHeadings.Keys.ToArray(),
                    sortedFrequencies.Keys.ToArray());

                var rao = db.Add(SeakeepingRAOType.Motion) as RAOData;
                var loa = db.Add(SeakeepingRAOType.GlobalLoads) as RAOData;
                for (int i = 0; i < db.Speeds.Count; i++)
                {
                    // The original value is recovered through the stored index so it matches the
                    // dictionary key exactly.
                    var speed = speeds[sortedSpeeds.Values.ElementAt(i)];
                    for (int j = 0; j < db.Headings.Count; j++)
                    {
                        var heading = sortedHeadings.Values.ElementAt(j);
                        for (int k = 0; k < db.Frequencies.Count; k++)
                        {
                            var frequency = frequencies[sortedFrequencies.Values.ElementAt(k)];
                            // Mirrored headings look up the data of their source heading through
                            // Item1. A combination missing from the file makes the lookup throw.
                            var basekey = new Tuple<double, double, double>(speed, headings[heading.Item1], frequency);
                            rao[i, j, k, 0] = VerifyRao(rawMotDict[basekey], heading.Item2);
                            loa[i, j, k, 0] = VerifyRao(rawLoadDict[basekey], heading.Item2);
                        }
                    }
                }
            }
            return db;
        }

        /// <summary>
        /// Import motion RAOs from an SMP file.
        /// </summary>
        /// <param name="smpFile"></param>
        /// <param name="ndp"></param>
        /// <returns></returns>
        public static RAODatabase ImportSMP(string smpFile, NondimParameters ndp)
        {
            // Reads an SMP file, reporting its first line for the unit check. Any grid point
            // missing from the file is left unset in the database and noted in Parameters.Notes.
            RAODatabase db = null;
            string notes = string.Empty;
            using (StreamReader sr = File.OpenText(smpFile))
            {
                IList<double> speeds = new List<double>();
                IList<double> headings = new List<double>();
                IList<double> frequencies = new List<double>();
                IList<double> amplitudes = new List<double>();

                IDictionary<Tuple<double, double, double, double>, ComplexVal[]> db5Values =
                    new Dictionary<Tuple<double, double, double, double>, ComplexVal[]>();

                var line = sr.ReadLine();
                // Only files whose first line contains "METER" are read; otherwise null is
                // returned.
                if (!line.Contains("METER"))
                    return null; // do not know how to convert anything else

                // Four counts follow. Their product nIs·nJs·nKs is the number of condition blocks,
                // and nLs is the maximum number of frequency rows per block.
                var nIs = int.Parse(sr.ReadLine());
                var nJs = int.Parse(sr.ReadLine());
                var nKs = int.Parse(sr.ReadLine());
                var nLs = int.Parse(sr.ReadLine());

                for (int n = 0; n < nIs * nJs * nKs; n++)
                {
                    // speed
                    var speed = MathUtil.KnotsToMPS(double.Parse(sr.ReadLine()));
                    // amplitude?
                    var lbc = double.Parse(sr.ReadLine());
                    // The file heading is converted as 180 minus the value, in degrees, e.g. 30
                    // gives 150°, about 2.618 rad; FitToCircularRange is then called with bounds 0
                    // and 2π.
                    var wheading = 180.0 - double.Parse(sr.ReadLine());
                    var dheading = MathUtil.FitToCircularRange(wheading * Math.PI / 180.0, 0, 2.0 * Math.PI);
                    // phase
                    var dummy = double.Parse(sr.ReadLine());

                    // Distinct speeds, headings and amplitude values are collected for the grid;
                    // exact equality decides duplicates.
                    if (!speeds.Contains(speed))
                    {
                        speeds.Add(speed);
                    }
                    if (!headings.Contains(dheading))
                    {
                        headings.Add(dheading);
                    }
                    if (!amplitudes.Contains(lbc))
                    {
                        amplitudes.Add(lbc);
                    }

                    // A row without exactly 14 columns ends the block early; that row is consumed
                    // and dropped.
                    for (int l = 0; l < nLs; l++)
                    {
                        var putin = sr.ReadLine().Split(new char[] { ' ' }, 
                            StringSplitOptions.RemoveEmptyEntries);
                        if (putin.Length != 14)
                            break;
                        var lomega = double.Parse(putin[0]);
                        var cVal = new ComplexVal[6];
                        for (int i = 0; i < 6; i++)
                        {
                            // Each amplitude column is square-rooted, so a value of 4 gives an
                            // amplitude of 2. Rotational modes are then converted from degrees to
                            // radians.
                            var ampTmp = Math.Sqrt(double.Parse(putin[2 * i + 2]));
                            if (i > 2)
                                ampTmp *= (Math.PI / 180.0);
                            // Phases are read in degrees and converted to radians before building
                            // the complex value.
                            var phsTmp = double.Parse(putin[2 * i + 3]) * (Math.PI / 180.0);
                            cVal[i] = ComplexVal.Polar(ampTmp, phsTmp);
                        }
                        if (!frequencies.Contains(lomega))
                        {
                            frequencies.Add(lomega);
                        }

                        // The key is (amplitude value, speed, heading, frequency); a repeated key
                        // makes Add throw.
                        db5Values.Add(new Tuple<double, double, double, double>(lbc, speed, dheading, lomega), cVal);
                        cVal = null;
                        lomega = double.NaN;
                    }
                    // Reaching the end of the stream stops reading even if fewer blocks than
                    // declared were read.
                    if (sr.EndOfStream)
                    {
                        break;
                    }
                }

                var sortedSpeeds = Sort(speeds);
                var sortedHeadings = SortHeadings(headings, true);
                var sortedFrequencies = Sort(frequencies);
                var sortedAmplitudes = Sort(amplitudes);

                var impactMat = new Matrix(6, 6);
                var dampingMat = new Matrix(6, 6);

                var date = File.GetLastWriteTime(smpFile);

                // Only the vessel dimensions, mass, density and gravity are copied from ndp; the
                // descriptive fields are set to fixed values. The mass and restoring matrices are
                // zero.
                db = new RAODatabase(
                    new NondimParameters(ndp.Length, ndp.Beam, ndp.Draft, ndp.Mass, ndp.Rho, ndp.G)
                    {
                        VesselName = "TESTING",
                        Date = date.ToString(),
                        CodeName = "SMP",
                        LoadingCondition = "UNKNOWN"
                    }, 
                    impactMat, dampingMat);
                db.SetEvaluationRanges(
                    sortedSpeeds.Keys.ToArray(),
                    sortedHeadings.Keys.ToArray(),
                    sortedFrequencies.Keys.ToArray());
                // The amplitude values form a fourth grid axis and are used as the last RAO index.
                db.SetAmplitudeRange(sortedAmplitudes.Keys.ToArray());
                RAOData rao = db.Add(SeakeepingRAOType.Motion) as RAOData;
                for (int n = 0; n < db.WaveAmplitudes.Count; n++)
                {
                    var amp = amplitudes[sortedAmplitudes.Values.ElementAt(n)];
                    for (int i = 0; i < db.Speeds.Count; i++)
                    {
                        var speed = speeds[sortedSpeeds.Values.ElementAt(i)];
                        for (int j = 0; j < db.Headings.Count; j++)
                        {
                            var heading = db.Headings[j];
                            // Mirrored headings read the data of their source heading (Item1) and
                            // are sign-flipped by VerifyRao.
                            var headingInfo = sortedHeadings[heading];
                            var t1 = headings[headingInfo.Item1];
                            var neg = headingInfo.Item2;

                            for (int k = 0; k < db.Frequencies.Count; k++)
                            {
                                var freq = frequencies[sortedFrequencies.Values.ElementAt(k)];
                                var key = new Tuple<double, double, double, double>(amp, speed, t1, freq);
                                if (db5Values.ContainsKey(key))
                                {
                                    rao[i, j, k, n] = VerifyRao(db5Values[key], neg);
                                }
                                else
                                {
                                    // Missing combinations are recorded instead of throwing, and
                                    // stored in Parameters.Notes after reading.
                                    notes = notes + "\n  SMP key(a,u,b,w) not found " + key.ToString();
                                }
                            }
                        }
                    }
                }
            }

            db.Parameters.Notes = notes;

            return db;
        }

        private static SortedDictionary<double, int> Sort(IList<double> a)
        {
            // Maps each value to its position in the input list, with keys in ascending order.
            // Repeated values make Add throw, so callers de-duplicate first.
            var first = new SortedDictionary<double, int>();
            for (int i = 0; i < a.Count; i++)
            {
                first.Add(a[i], i);
            }
            return first;
        }
        
        private static SortedDictionary<double, Tuple<int, bool>> SortHeadings(IList<double> a, bool mirror)
        {
            // Returns every input heading with (index, false), plus for each heading its
            // reflection 2π − θ with (index, true) when no input heading has the same rounded
            // whole-degree value.
            var second = new SortedDictionary<double, Tuple<int, bool>>();
            var sorted = Sort(a);
            // The comparison is done in whole degrees, so headings within rounding of each other
            // count as the same.
            var degArray = sorted.Keys.Select(x => Convert.ToInt32(x * 180.0 / Math.PI)).ToArray();
            var upper = 2.0 * Math.PI;
            foreach (var pair in sorted)
            {
                var heading = pair.Key;
                var index = pair.Value;
                second.Add(heading, new Tuple<int, bool>(index, false));

                // For example, 45° reflects to 315°. If 315° is not among the inputs it is added
                // and points back to the 45° data; 180° reflects onto itself and is skipped.
                var mirrored = MathUtil.FitToCircularRange(upper - pair.Key, 0, upper);
                var mirroredDeg = Convert.ToInt32(mirrored * 180.0 / Math.PI);
                // When mirror is false, only the input headings are returned.
                if (mirror && !degArray.Contains(mirroredDeg))
                {
                    second.Add(mirrored, new Tuple<int, bool>(index, true));
                }
            }
            return second;
        }
        
        private static ComplexVal[] VerifyRao(ComplexVal[] cVal, bool mirror = false)
        {
            // An array that is not six long is replaced by six default values rather than
            // throwing.
            if (cVal.Length != 6)
            {
                return new ComplexVal[6]; // something went terribly wrong
            }
            // For a mirrored heading, modes 2, 4 and 6 (sway, roll, yaw) change sign in the given
            // array, which is then returned.
            if(mirror)
            {
                cVal[1] = -1.0 * cVal[1];
                cVal[3] = -1.0 * cVal[3];
                cVal[5] = -1.0 * cVal[5];
            }

            return cVal;
        }

        private static double ReadDouble(string inputString, double scale)
        {
            var sep = new char[] { ',', ' ', '\t' };
            var split = inputString.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            // The token must hold exactly one number after splitting on commas, spaces and tabs;
            // otherwise InvalidDataException is thrown.
            if (split.Length != 1)
            {
                throw new InvalidDataException("RaodbConvert.ReadDouble found more than one entry.");
            }
            return double.Parse(split[0]) * scale;
        }

        private static string WriteDouble(double dVal)
        {
            // Writes one scientific-notation value per line, e.g. 1234.5 becomes "1.23450000E+003"
            // after a tab.
            return "\t" + dVal.ToString("E08") + "\n";
        }

        private static ComplexVal ReadComplex(string inputString, double scaleAmp, double scalePhase)
        {
            var sep = new char[] { ',', ' ', '\t' };
            var split = inputString.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            // Exactly an amplitude and a phase must be present; the result is built in polar form
            // after each is scaled.
            if (split.Length != 2)
            {
                throw new InvalidDataException("RaodbConvert.ReadComplex found more than two entries.");
            }
            var amp = double.Parse(split[0]) * scaleAmp;
            var phase = double.Parse(split[1]) * scalePhase;
            return ComplexVal.Polar(amp, phase);
        }

        private static string WriteComplex(ComplexVal cVal)
        {
            var amp = ComplexVal.Modulus(cVal);
            // The phase is written in whole degrees, rounded by Convert.ToInt16, e.g. 1.0 rad
            // gives 57. Precision finer than a degree is lost on export.
            var phase = Convert.ToInt16(ComplexVal.Arg(cVal)*180.0/Math.PI);
            return "\t" + amp.ToString("E08") + "\t" + phase.ToString() + "\n";
        }

        private static string[] SplitString(string inputString)
        {
            // , { } ;
            char[] separators = { ';', ',', '{', '}' };
            // Splitting is only on semicolons, commas and braces; spaces and tabs inside a token
            // are kept, which lets an amplitude/phase pair stay in one token for ReadComplex.
            return Array.ConvertAll(inputString.Split(separators, StringSplitOptions.RemoveEmptyEntries),
                p => p.Trim());
        }

        private static double[] ReadDoubleArray(string inputString, double scaleFactor = 1.0)
        {
            // Each token is parsed and multiplied by scaleFactor, so "{1,2}" with π/180 gives
            // radians for 1° and 2°.
            var tokens = SplitString(inputString);
            var result = new double[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                result[i] = double.Parse(tokens[i]) * scaleFactor;
            }
            return result;
        }

        private static string WriteDoubleArray(double[] data, string format = "G6")
        {
            // The result is the form "{a,b,c}" plus a newline, each value formatted with the given
            // format string.
            var retVal = string.Empty;
            var sep = "{";
            foreach(var val in data)
            {
                retVal = retVal + sep + val.ToString(format);
                sep = ",";
            }
            retVal += "}\n";
            return retVal;
        }

        private static IMatrix ReadMatrix(string inputString)
        {
            var tokens = SplitString(inputString);
            // Exactly 36 tokens are required, read row by row, so token i·6 + j fills row i,
            // column j.
            if (tokens.Length != 36)
            {
                throw new Exception("ImportRaodbIni couldn't parse string to matrix.");
            }
            IMatrix retVal = new Matrix(6, 6);
            for (int i = 0; i < retVal.Rows; i++)
            {
                for (int j = 0; j < retVal.Columns; j++)
                {
                    retVal[i, j] += double.Parse(tokens[i * 6 + j]);
                }
            }
            return retVal;
        }

        private static string WriteMatrix(IMatrix m, string name)
        {
            // Writes "name = {" followed by each row on its own line, with values comma-separated
            // across rows and a closing brace on the last line.
            var fmt = "E04";
            var sep = "\n";
            var retVal = name + " = {";
            for (int i = 0; i < m.Rows; i++)
            {
                for (int j = 0; j < m.Columns; j++)
                {
                    retVal = retVal + sep + m[i, j].ToString(fmt);
                    sep = ",";
                }
                // Resetting the separator starts each new row on a new line instead of after a
                // comma.
                sep = "\n";
            }
            retVal += "\n}\n";
            return retVal;
        }
    }
}

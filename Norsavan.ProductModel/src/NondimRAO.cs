/*
 * Holds the per-mode names, plot variables and scale factors used to present six-mode wave
 * response and load RAOs. The constructor sets generic labels with scale 1 and no wave-number
 * factor. Each Set method overwrites the names, variables and scaling for one kind of result, so
 * the most recent call decides how Scale behaves. Scale turns a complex RAO value into an
 * amplitude and a phase in degrees. The amplitude is the modulus divided by the mode's scale,
 * multiplied by the wave number when that mode is flagged. The phase is shifted into the range 0
 * to 360.
 */
using System;

using FenleLio.Framework;
using FenleLio.Geometry.Plot;
using FenleLio.Math;
using FenleLio.ProductModel;



namespace Norsavan.ProductModel
{
    /// <summary>
    /// Nondimensional Wave load RAO
    /// </summary>
    public class NondimRAO
    {
        string[] _name;
        /// <summary>
        /// Indexed [mode, part], where part 0 is the amplitude variable and part 1 is the phase
        /// variable.
        /// </summary>
        PlotVariable[,] _vars;
        /// <summary>
        /// The divisor applied to the modulus in Scale for each mode.
        /// </summary>
        double[]  _scale;
        /// <summary>
        /// When true, Scale also multiplies that mode's divisor by the wave number.
        /// </summary>
        bool[] _hasKdenom;


        /// <summary>
        /// Unicode subscript digits, indexed by mode, for the labels using subscripts.
        /// </summary>
        string[] _iSub = { "₁", "₂", "₃", "₄", "₅", "₆" };

        public NondimRAO()
        {
            _name = new string[6];
            _vars = new PlotVariable[6, 2];
            _scale = new double[6];
            _hasKdenom = new bool[6];

            // Scale 1 with no wave-number factor makes Scale return the raw modulus.
            for (int i = 0; i < 6; i++)
            {
                _scale[i] = 1.0;
                _hasKdenom[i] = false;
            }
            for (int i = 0; i < 6; i++)
            {
                // Mode numbers are 1-based, so mode index 0 is labelled 1.
                string modeNumber = (i + 1).ToString("0");

                string shortLabel = "x" + modeNumber;
                string displayLabel = "x_" + modeNumber;
                string subLabel = "x" + _iSub[i];

                string magShortLabel = "e" + modeNumber;
                // The display labels use {/Symbol ...} markup for Greek letters, while the sub
                // labels use Unicode characters directly.
                string magDisplayLabel = "{/Symbol e}_" + modeNumber;
                string magSubLabel = "ε" + _iSub[i];

                _name[i] = shortLabel + " RAO";

                _vars[i, 0] = new PlotVariable(shortLabel + " Amplitude", "", shortLabel, subLabel, displayLabel, "G6");
                _vars[i, 1] = new PlotVariable(shortLabel + " Phase", "", magShortLabel, magSubLabel, magDisplayLabel, "G6");
            }
        }

        public void SetMotionRAO(NondimParameters ndParams, bool useK = false)
        {
            for (int i = 0; i < 6; i++)
            {
                // The reset clears scaling left over from an earlier Set call, such as force
                // scales from ForceRAO.
                _hasKdenom[i] = false;
                _scale[i] = 1.0;
            }
            _name[0] = "Surge Motion RAO";
            _name[1] = "Sway Motion RAO";
            _name[2] = "Heave Motion RAO";
            _name[3] = "Roll Motion RAO";
            _name[4] = "Pitch Motion RAO";
            _name[5] = "Yaw Motion RAO";
            _vars[0, 0] = new PlotVariable("Surge Motion Amplitude", "m/m", "eta1", "|η₁|/ζ", "|{/Symbol h}_1|/{/Symbol z}", "G6");
            _vars[1, 0] = new PlotVariable("Sway Motion Amplitude", "m/m", "eta2", "|η₂|/ζ", "|{/Symbol h}_2|/{/Symbol z}", "G6");
            _vars[2, 0] = new PlotVariable("Heave Motion Amplitude", "m/m", "eta3", "|η₃|/ζ", "|{/Symbol h}_3|/{/Symbol z}", "G6");
            _vars[3, 0] = new PlotVariable("Roll Motion Amplitude", "rad/m", "eta4", "|η₄|/ζ", "|{/Symbol h}_4|/{/Symbol z}", "G6");
            _vars[4, 0] = new PlotVariable("Pitch Motion Amplitude", "rad/m", "eta5", "|η₅|/ζ", "|{/Symbol h}_5|/{/Symbol z}", "G6");
            _vars[5, 0] = new PlotVariable("Yaw Motion Amplitude", "rad/m", "eta6", "|η₆|/ζ", "|{/Symbol h}_6|/{/Symbol z}", "G6");
            _vars[0, 1] = new PlotVariable("Surge Motion Phase", "deg", "eta1e", "ε(η₁)", "{/Symbol e}({/Symbol h}_1)", "G6");
            _vars[1, 1] = new PlotVariable("Sway Motion Phase", "deg", "eta2e", "ε(η₂)", "{/Symbol e}({/Symbol h}_2)", "G6");
            _vars[2, 1] = new PlotVariable("Heave Motion Phase", "deg", "eta3e", "ε(η₃)", "{/Symbol e}({/Symbol h}_3)", "G6");
            _vars[3, 1] = new PlotVariable("Roll Motion Phase", "deg", "eta4e", "ε(η₄)", "{/Symbol e}({/Symbol h}_4)", "G6");
            _vars[4, 1] = new PlotVariable("Pitch Motion Phase", "deg", "eta5e", "ε(η₅)", "{/Symbol e}({/Symbol h}_5)", "G6");
            _vars[5, 1] = new PlotVariable("Yaw Motion Phase", "deg", "eta6e", "ε(η₆)", "{/Symbol e}({/Symbol h}_6)", "G6");

            // With useK, the rotational modes 3 to 5 are divided by the wave number with scale 1,
            // so they become dimensionless. For example, a roll modulus of 0.05 at k = 0.1 gives
            // 0.5.
            if (useK)
            {
                _hasKdenom[3] = true;
                _hasKdenom[4] = true;
                _hasKdenom[5] = true;

                // One can either show angular response with wave slope (k=1) and nondimensionalized with
                // 1/(k ζ) or with the degree of rotation per degree of wave slope (k=2*PI/180) and divide by 
                // 1/(2/pi * k*ζ) = 180/(pi*k*ζ) = (180/pi)/(k*ζ)

                _vars[3, 0] = new PlotVariable("Roll Motion Amplitude", "", "eta4", "|η₄|/(kζ)", "|{/Symbol h}_4|/(k{/Symbol z}", "G6");
                _vars[4, 0] = new PlotVariable("Pitch Motion Amplitude", "", "eta5", "|η₅|/(kζ)", "|{/Symbol h}_5|/(k{/Symbol z}", "G6");
                _vars[5, 0] = new PlotVariable("Yaw Motion Amplitude", "", "eta6", "|η₆|/(kζ)", "|{/Symbol h}_6|/(k{/Symbol z}", "G6");
            }
            else
            {            // One can either show angular response with wave slope (k=1) and nondimensionalized with
                // 1/(k ζ) or with the degree of rotation per degree of wave slope (k=2*PI/180) and divide by 
                // 1/(2/pi * k*ζ) = 180/(pi*k*ζ) = (180/pi)/(k*ζ)
                _hasKdenom[3] = false;
                _hasKdenom[4] = false;
                _hasKdenom[5] = false;

                // Dividing by π/180 converts radians to degrees; for example, 0.01 rad/m becomes
                // about 0.573 deg/m, which matches the deg/m units below.
                _scale[3] = _scale[4] = _scale[5] = Math.PI/180.0;

                _vars[3, 0] = new PlotVariable("Roll Motion Amplitude", "deg/m", "eta4", "|η₄|/ζ", "|{/Symbol h}_4|/{/Symbol z}", "G6");
                _vars[4, 0] = new PlotVariable("Pitch Motion Amplitude", "deg/m", "eta5", "|η₅|/ζ", "|{/Symbol h}_5|/{/Symbol z}", "G6");
                _vars[5, 0] = new PlotVariable("Yaw Motion Amplitude", "deg/m", "eta6", "|η₆|/ζ", "|{/Symbol h}_6|/{/Symbol z}", "G6");
            }
        }

        public void SetFroudeKrylovRAO(NondimParameters ndParams)
        {
            ForceRAO("Froude-Krylov", "FInc", ndParams);
        }

        public void SetDiffractionRAO(NondimParameters ndParams)
        {
            ForceRAO("Diffraction", "FDiff", ndParams);
        }

        public void SetExcitingRAO(NondimParameters ndParams)
        {
            ForceRAO("Exciting", "FExc", ndParams);
        }

        public void SetLoadRAO(NondimParameters ndParams)
        {
            for (int i = 0; i < 6; i++)
            {
                _hasKdenom[i] = false;
                // Dividing by 1e6 shows newtons as meganewtons; for example, 2.5e6 becomes 2.5.
                _scale[i] = 1e6; // MN, MN/m
            }
            _name[0] = "Longitudinal Shear Force RAO";
            _name[1] = "Horizontal Shear Force RAO";
            _name[2] = "Vertical Shear Force RAO";
            _name[3] = "Torsional Bending Moment RAO";
            _name[4] = "Vertical Bending Moment  RAO";
            _name[5] = "Horizontal Bending Moment RAO";

            // These variables use the three-argument PlotVariable form, with units but without
            // separate sub or display labels.
            _vars[0, 0] = new PlotVariable("Longitudinal Shear Amplitude", "MN/m", "SFL");
            _vars[1, 0] = new PlotVariable("Horizontal Shear Amplitude", "MN/m", "SFH");
            _vars[2, 0] = new PlotVariable("Vertical Shear Amplitude", "MN/m", "SFV");
            _vars[3, 0] = new PlotVariable("Torsional Bending Amplitude", "MNm/m", "TBM");
            _vars[4, 0] = new PlotVariable("Vertical Bending Amplitude", "MNm/m", "VBM");
            _vars[5, 0] = new PlotVariable("Horizontal Bending Amplitude", "MNm/m", "HBM");

            _vars[0, 1] = new PlotVariable("Longitudinal Shear Phase", "deg", "SFLe");
            _vars[1, 1] = new PlotVariable("Horizontal Shear Phase", "deg", "SFHe");
            _vars[2, 1] = new PlotVariable("Vertical Shear Phase", "deg", "SFVe");
            _vars[3, 1] = new PlotVariable("Torsional Bending Phase", "deg", "TBMe");
            _vars[4, 1] = new PlotVariable("Vertical Bending Phase", "deg", "VBMe");
            _vars[5, 1] = new PlotVariable("Horizontal Bending Phase", "deg", "HBMe");
        }



        /// <summary>
        /// Sets every mode to divide by M·g·k, with an extra factor L for moments. For example,
        /// mass 1e6 kg, g 9.81 and L 100 give 9.81e6 for forces and 9.81e8 for moments. At k =
        /// 0.05, the force divisor becomes 4.905e5.
        /// </summary>
        private void ForceRAO(string name, string f, NondimParameters ndParams)
        {
            for (int i = 0; i < 6; i++)
            {
                _hasKdenom[i] = true;
                _scale[i] = ndParams.Mass * ndParams.G;
                if (i > 2) _scale[i] *= ndParams.Length;
            }

            string phiSubscript = "₁";
            string phimSubscript = "_1";

            _name[0] = "Surge " + name + " Force";
            _name[1] = "Sway " + name + " Force";
            _name[2] = "Heave " + name + " Force";
            _name[3] = "Roll " + name + " Moment";
            _name[4] = "Pitch " + name + " Moment";
            _name[5] = "Yaw " + name + " Moment";

            for (int i = 0; i < 6; i++)
            {
                string modeNumber = (i + 1).ToString("0");
                string nm = _name[i];
                string phiPrefix = f + modeNumber;
                string phi = f + phiSubscript;
                string phim = f + phimSubscript;
                string bigL;
                // The L in the label denominator for moments matches the extra Length factor
                // applied to the scale.
                if (i < 3)
                    bigL = "";
                else
                    bigL = "L";

                _vars[i, 0] = new PlotVariable(nm + " Amplitude", "", phiPrefix, "|" + phi + "|/(gkζΔ" + bigL+ ")",
                                "|" + phim + "|/(gk{/Symbol z}{/Symbol D}" + bigL + ")", "G6");

                _vars[i, 1] = new PlotVariable(nm + " Phase", "deg", phiPrefix + "e", "ε(" + phi + ")", "{/Symbol e}(" + phim + ")", "G6");
            }
        }

        public string GetName(int iMode)
        {
            // iMode must be 0 to 5; no range check is made.
            return _name[iMode];
        }

        /// <summary>
        /// iPart 0 returns the amplitude variable and iPart 1 the phase variable.
        /// </summary>
        public PlotVariable GetVariable(int iMode, int iPart = 0)
        {
            return _vars[iMode, iPart];
        }

        public double[] Scale(ComplexVal c, int jMode, double waveNum)
        {
            double mod = ComplexVal.Modulus(c);
            // The argument is converted from radians to degrees before the sign adjustment.
            double theta = ComplexVal.Arg(c) * 180.0 / Math.PI;

            // The divisor comes from the most recent Set call; for example, a force mode after
            // ForceRAO with k = 0.05 uses Mg·0.05.
            double denom = _scale[jMode];
            if (_hasKdenom[jMode])
                denom *= waveNum; // One can either show angular response with wave slope (k=1) and nondimensionalized with
            // 1/(k ζ) or with the degree of rotation per degree of wave slope (k=2*PI/180) and divide by 
            // 1/(2/pi * k*ζ) = 180/(pi*k*ζ) = (180/pi)/(k*ζ)

            if (theta < 0.0)
                theta += 360.0;

            // Returns {amplitude, phase in degrees}; a phase of −90 comes out as 270.
            return new double[] { mod / denom, theta };
        }
    }
}

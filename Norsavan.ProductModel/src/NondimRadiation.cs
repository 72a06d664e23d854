/*
 * Builds the 6×6 titles, plot variables and scale factors for added mass A and damping B. Element
 * [i, j] is the response in mode i due to motion in mode j. The parameterless constructor produces
 * dimensional labels with unit scales. The parametric constructors first run it through this() and
 * then replace each entry with a nondimensional label and a reciprocal scale factor. Those factors
 * are 1/(M·Lⁿ) for A and 1/(M·Lⁿ·√(g/L)) for B, where n is 0, 1 or 2 depending on whether the two
 * modes are translational or rotational.
 */
using System;

using FenleLio.Framework;
using FenleLio.Geometry.Plot;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Nondimensional radiation coefficients A[i][j], B[i][j]
    /// </summary>
    public class NondimRadiation
    {
        private string[,] _title;
        private PlotVariable[,] _varA;
        private PlotVariable[,] _varB;

        /// <summary>
        /// These hold multipliers that are already inverted, unlike NondimRAO, whose scales are
        /// divisors.
        /// </summary>
        private LightMatrix _scaleA;
        private LightMatrix _scaleB;

        public NondimRadiation()
        {
            _title = new string[6,6];
            _varA = new PlotVariable[6,6];
            _varB = new PlotVariable[6,6];
            _scaleA = new LightMatrix(6, 6);
            _scaleB = new LightMatrix(6, 6);

            string[] sqName = { "Surge", "Sway", "Heave", "Roll", "Pitch", "Yaw" };
            string[] sqNum = { "1", "2", "3", "4", "5", "6" };
            string[] sqSub = { "₁", "₂", "₃", "₄", "₅", "₆" };

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    _scaleA[i, j] = 1.0;
                    _scaleB[i, j] = 1.0;

                    // For example, i = 2 and j = 4 give "Heave due to Pitch" and the short form
                    // "35".
                    string fullText = sqName[i]+" due to "+ sqName[j];
                    string shortForm = sqNum[i] + sqNum[j];
                    string displayForm = "_" + sqNum[i] + "_" + sqNum[j];
                    string subForm = sqSub[i] + sqSub[j];
                    string latexForm = "";

                    _title[i, j] = "Added Mass and Damping in " + fullText;

                    _varA[i, j] = new PlotVariable("Added Mass in "+fullText, latexForm, "A"+shortForm,
                        "A"+subForm,"A"+displayForm, "G6"); 
                    _varB[i, j] = new PlotVariable("Damping in "+fullText, latexForm, "B"+shortForm,
                        "B"+subForm,"B"+displayForm, "G6"); 
                }
            }
        }

        public NondimRadiation(NondimParameters ndParams) : this(ndParams.Mass, ndParams.Length, ndParams.G) { }

        public NondimRadiation(double mass, double length, double gravity) 
            : this()
        {
            // Each argument must be at least MathUtil.EffZero, which also rejects zero and
            // negative values.
            if (mass < MathUtil.EffZero || length < MathUtil.EffZero || gravity < MathUtil.EffZero)
                throw new ArgumentException("mass, length, and gravity must be greater than zero.");

            // Despite the variable's name, this value is √(g/L); for example, g 9.81 and L 100
            // give about 0.3132.
            double sqrtL = System.Math.Sqrt(gravity/length);

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    double radiateScale = 0.0; string lHat = "";
                    // Two translational modes scale with M, two rotational modes with M·L², and a
                    // mixed pair with M·L.
                    if (i < 3 && j < 3)
                    {
                        radiateScale = mass;
                    }
                    else if (i >= 3 && j >= 3)
                    {
                        radiateScale = mass*length*length;
                        lHat = "L^2";
                    }
                    else
                    {
                        radiateScale = mass*length;
                        lHat = "L";
                    }
                    // For example, M 1e6 and L 100 at i = j = 3 give 1e-10 for A and about
                    // 3.19e-10 for B.
                    _scaleA[i, j] = 1.0 / radiateScale;
                    _scaleB[i, j] = 1.0 / (radiateScale*sqrtL);

                    // This prefixes the title already set by the parameterless constructor, which
                    // ran first through this().
                    _title[i, j] = "Non-dimensional " + _title[i, j];
                    PlotVariable pvA = _varA[i, j];
                    PlotVariable pvB = _varB[i, j];

                    // The new label is built from the dimensional variable's labels, with the
                    // divisor appended in text to match the scale factor.
                    _varA[i, j] = new PlotVariable("Non-dimensional " + pvA.Name, "",
                                    pvA.ShortLabel+"/(M"+lHat+")",
                                    pvA.DisplayLabel+"/(∆"+lHat+")",
                                    pvA.LatexLabel+"/({/Symbol D }"+lHat +")","G6");

                    _varB[i, j] = new PlotVariable("Non-dimensional " + pvB.Name, "",
                                    pvB.ShortLabel+"/(M"+lHat+"sqrt(g/L))",
                                    pvB.DisplayLabel+"/(∆"+lHat+"√(g/L))",
                                    pvB.LatexLabel+"/({/Symbol D }"+lHat +"sqrt(g/L))","G6");
                }
            }
        }

        public string GetName(int i, int j)
        {
            return _title[i, j];
        }

        public PlotVariable GetVariableA(int i, int j)
        {
            return _varA[i, j];
        }

        public PlotVariable GetVariableB(int i, int j)
        {
            return _varB[i, j];
        }

        public LightMatrix ScaleMatrixA { get { return _scaleA; } }
        public LightMatrix ScaleMatrixB { get { return _scaleB; } }
    }
}

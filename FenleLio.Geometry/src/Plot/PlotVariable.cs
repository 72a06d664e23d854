/*
 * Describes one plotted quantity by its name, units, three label forms and a numeric format
 * string, and supplies ready-made descriptions for common axes. PlotVariableRange inherits these
 * properties and uses StringFormat and ShortLabel when printing values.
 */
namespace FenleLio.Geometry.Plot
{
    public class PlotVariable
    {
        /// <summary>
        /// A call to new PlotVariable() binds to this constructor rather than the one with the
        /// optional name, so every property is left null.
        /// </summary>
        public PlotVariable() { }
        /// <summary>
        /// Uses the name for every label, with empty units and "G6" formatting.
        /// </summary>
        public PlotVariable(string name = "x")
        { // symmetric
            Name = name;
            Units = "";
            ShortLabel = name;
            DisplayLabel = name;
            LatexLabel = name;
            StringFormat = "G6";
        }
        /// <summary>
        /// One label string fills all three label forms.
        /// </summary>
        public PlotVariable(string name, string units, string label)
        { // asymmetric but text only
            Name = name;
            Units = units;
            ShortLabel = label;
            DisplayLabel = label;
            LatexLabel = label;
            StringFormat = "G6";
        }
        public PlotVariable(string name, string units, string shortLabel, string displayLabel, string latexLabel, string format = "G6")
        {
            Name = name;
            Units = units;
            ShortLabel = shortLabel;
            DisplayLabel = displayLabel;
            LatexLabel = latexLabel;
            StringFormat = format;
        }
        /// <summary>
        /// The copy constructor, which PlotVariableRange uses to take on another variable's labels
        /// and format.
        /// </summary>
        public PlotVariable(PlotVariable pv)
        {
            Name = pv.Name;
            Units = pv.Units;
            ShortLabel = pv.ShortLabel;
            DisplayLabel = pv.DisplayLabel;
            LatexLabel = pv.LatexLabel;
            StringFormat = pv.StringFormat;
        }

        /// <summary>
        /// Only Name can change after construction; the other properties are fixed by the
        /// constructor.
        /// </summary>
        public string Name { get; set; }
        public string Units { get; private set; }
        public string ShortLabel { get; private set; }
        public string DisplayLabel { get; private set; }
        public string LatexLabel { get; private set; }
        public string StringFormat { get; private set; }

        public override string ToString()
        {
            return Name + ": " + ShortLabel + " [" + Units + "]";
        }

        /// <summary>
        /// Compares all six properties by string value. It overloads object.Equals rather than
        /// overriding it, so code relying on default equality does not reach it.
        /// </summary>
        public bool Equals(PlotVariable other)
        {
            return Name== other.Name && Units == other.Units
                && ShortLabel == other.ShortLabel && DisplayLabel == other.DisplayLabel && LatexLabel == other.LatexLabel
                && StringFormat == other.StringFormat;
        }

        // standard plot variables
        public static PlotVariable X
        {
            // Each standard variable is built afresh on every read, so changing Name on one
            // instance does not affect later reads.
            get { return new PlotVariable("xVar", "m", "x"); }
        }
        public static PlotVariable Y
        {
            get { return new PlotVariable("yVar", "m", "y"); }
        }
        public static PlotVariable Z
        {
            get { return new PlotVariable("zVar", "m", "z"); }
        }
        public static PlotVariable R
        {
            get { return new PlotVariable("rVar", "m", "r"); }
        }
        public static PlotVariable ThetaRad
        {
            get { return new PlotVariable("thetaRad", "rad", "theta"); }
        }
        public static PlotVariable ThetaDeg
        {
            get { return new PlotVariable("thetaDeg", "deg", "theta"); }
        }
        public static PlotVariable WaveAmplitude
        {
            // Custom formats pad digits: "00.00" prints 3.14159 as "03.14", and "000" prints 5 as
            // "005".
            get { return new PlotVariable("WaveAmplitude", "m", "zeta", "ζ", "{/Symbol z}", "00.00"); }
        }
        public static PlotVariable WaveAmplitudeND
        {
            get { return new PlotVariable("NDWaveAmplitude", "", "zeta/h", "ζ/h", "{/Symbol z}/h", "0.000"); }
        }
        public static PlotVariable SpeedMetersPerSecond
        {
            get { return new PlotVariable("Speed", "m/s", "U0", "Uₒ", "U_0", "00.00"); }
        }
        public static PlotVariable SpeedFroudeNumber
        {
            get { return new PlotVariable("Froude Number", "", "Fn", "Fn", "Fn", "00.00"); }
        }
        public static PlotVariable SpeedKnots
        {
            get { return new PlotVariable("Knots", "kts", "U", "Uₒ", "U_0", "00.00"); }
        }
        public static PlotVariable BetaRad
        {
            get { return new PlotVariable("Radian Heading", "rad", "betaRad", "β", "{/Symbol b}", "F3"); }
        }
        public static PlotVariable BetaDeg
        {
            get { return new PlotVariable("Degree Heading", "deg", "betaDeg", "β", "{/Symbol b}", "000"); }
        }
        public static PlotVariable Frequency
        {
            get { return new PlotVariable("Frequency", "rad/s", "omega", "ω", "{/Symbol w}", "F3"); }
        }
        public static PlotVariable Period
        {
            get { return new PlotVariable("Period", "s", "period", "T", "T", "F2"); }
        }
        public static PlotVariable Wavelength
        {
            get { return new PlotVariable("Wavelength", "m", "lambda", "λ", "{/Symbol l}", "G4"); }
        }
        public static PlotVariable WaveNumber
        {
            get { return new PlotVariable("WaveNumber", "1/m", "k", "k", "k", "G4"); }
        }
        public static PlotVariable FrequencyND
        {
            get { return new PlotVariable("NDFrequency", "", "omegaND", "ω√(L/g)", "{/Symbol w} sqrt(L/g)", "F2"); }
        }
        public static PlotVariable WavelengthND
        {
            get { return new PlotVariable("NDWavelength", "", "lambda/L", "λ/L", "{/Symbol l}/L", "G4"); }
        }
        public static PlotVariable WaveNumberND
        {
            get { return new PlotVariable("NDWaveNumber", "", "sqrt(L/lambda)", "√(L/λ)", "sqrt(L/{/Symbol l})", "G4"); }
        }
    }
}

/*
 * Builds sets of parallel plot axes from one array of nondimensional inputs. Each constructor
 * converts every input element into several physical or nondimensional variants and stores each
 * variant array in a numbered slot of the PlotAxes base, so index i means the same sample in every
 * slot. The named properties read those slots back by fixed index, so the slot order in each
 * constructor must match the getters. The frequency and speed sets need a length and gravity in
 * consistent units, while the heading set needs only angles in radians.
 */
using System;
using FenleLio.Geometry.Plot;
using FenleLio.Framework;
using Cudafy.Host;

namespace Norsavan.ProductModel
{
    public class FrequencyRangeVariants : PlotAxes
    {
        protected FrequencyRangeVariants() { }

        /// <summary>
        /// Scales nondimensional frequencies by sqrt(g/length), then derives period, wave number
        /// and wavelength from the deep-water relation k = omega²/g. With length 100 and g 9.81,
        /// omegaND 1 gives omega ≈ 0.313 rad/s, period ≈ 20.1 s, k = 0.01 (exactly 1/length),
        /// wavelength ≈ 628 m, lambda/L ≈ 6.28 and sqrt(L/lambda) ≈ 0.40. An input of 0 yields an
        /// infinite period and wavelength and a wave number of 0.
        /// </summary>
        public FrequencyRangeVariants(double[] omegasND, double length, double g)
            : base ("Frequency", omegasND.Length, 7)
        {
            //
            // Get dimensionalized frequency and period ranges
            //
            double u = Math.Sqrt(g / length);
            int nOmega = omegasND.Length;
            double[] omegas = new double[nOmega];
            double[] periods = new double[nOmega];
            double[] waveNum = new double[nOmega];
            double[] waveLen = new double[nOmega];
            double[] waveLenND = new double[nOmega];
            double[] waveNumND = new double[nOmega];

            for (int i = 0; i < nOmega; i++)
            {
                double omega = omegasND[i] * u;
                double period = 2.0 * Math.PI / omega;
                double k = omega * omega / g;
                double lambda = 2.0 * Math.PI / k;

                omegas[i] = omega;
                periods[i] = period;
                waveNum[i] = k;
                waveLen[i] = lambda;
                waveLenND[i] = lambda / length;
                waveNumND[i] = Math.Sqrt(length / lambda);
            }

            // The seven slots filled here match the 7 passed to the base. Slots 3 (wavelength) and
            // 6 (sqrt(L/lambda)) have no named property below and are reached only through the
            // indexer.
            this[0] = new PlotVariableRange(omegas, PlotVariable.Frequency);
            this[1] = new PlotVariableRange(periods, PlotVariable.Period);
            this[2] = new PlotVariableRange(waveNum, PlotVariable.WaveNumber);
            this[3] = new PlotVariableRange(waveLen, PlotVariable.Wavelength);
            this[4] = new PlotVariableRange(omegasND, PlotVariable.FrequencyND);
            this[5] = new PlotVariableRange(waveLenND, PlotVariable.WavelengthND);
            this[6] = new PlotVariableRange(waveNumND, PlotVariable.WaveNumberND);
        }

        public PlotVariableRange Frequencies { get { return this[0]; } }
        public PlotVariableRange Periods { get { return this[1]; } }
        public PlotVariableRange WaveNumbers { get { return this[2]; } }
        public PlotVariableRange NDFrequencies { get { return this[4]; } }
        public PlotVariableRange LambdaByL { get { return this[5];} }

    }

    public class SpeedRangeVariants : PlotAxes
    {

        private double _grav;
        private double _length;

        protected SpeedRangeVariants() { }

        /// <summary>
        /// Creates a new speed range, assuming FroudeNumbers have been calculated based on the appropriate base length.
        /// Speed ranges are calculated using the length as the characteristic length scale.
        /// Please be sure to specify the correct length and gravitational acceleration in SI units.
        /// </summary>
        /// <param name="froudeNumbers"></param>
        /// <param name="length"></param>
        /// <param name="g"></param>
        public SpeedRangeVariants(double[] froudeNumbers, double length, double g) : 
            base("Speed", froudeNumbers.Length, 3)
        {
            _length = length;
            _grav = g;

            // Speed = Froude number × sqrt(g·length). With length 100 and g 9.81 the scale is
            // about 31.3 m/s, so Froude 0.3 gives about 9.40 m/s.
            double u = Math.Sqrt(g * length);
            int nSpeeds = froudeNumbers.Length;

            // Conversions
            double metersPerSecond2Knots = MathUtil.MPStoKnots(1.0);

            double[] speeds = new double[nSpeeds];
            double[] knots = new double[nSpeeds];

            for (int i = 0; i < nSpeeds; i++)
            {
                double speed = froudeNumbers[i] * u;

                speeds[i] = speed;
                // The knot factor comes once from converting 1 m/s and is then multiplied into
                // each speed.
                knots[i] = speed * metersPerSecond2Knots;
            }


            this[0] = new PlotVariableRange(speeds, PlotVariable.SpeedMetersPerSecond);
            this[1] = new PlotVariableRange(froudeNumbers, PlotVariable.SpeedFroudeNumber);
            this[2] = new PlotVariableRange(knots, PlotVariable.SpeedKnots);
        }


        public double G { get { return _grav; } }
        public double L { get { return _length; } }
        public PlotVariableRange Speeds { get { return this[0]; } }
        public PlotVariableRange FroudeNumbers { get { return this[1]; } }
        public PlotVariableRange Knots { get { return this[2]; } }

        /// <summary>
        /// The decimal form uses the current culture, so 0.25 gives "0.250". The other form prints
        /// thousandths padded to three digits, so 0.25 gives "250" and 0.05 gives "050"; values of
        /// 1 or more give four or more digits.
        /// </summary>
        public string GetFroudeString(int iSpeed, bool useDecimal = true)
        {
            if (useDecimal)
            {
                return FroudeNumbers[iSpeed].ToString("F3");
            }
            else
            {
                return (FroudeNumbers[iSpeed] * 1000.0).ToString("000");
            }
        }
    }

    public class HeadingRangeVariants : PlotAxes
    {
        protected HeadingRangeVariants() { }

        public HeadingRangeVariants(double[] betas) :
            base("Heading", betas.Length, 2)
        {
            int nBeta = betas.Length;
            double[] headings = new double[nBeta];

            for (int i = 0; i < nBeta; i++)
            {
                headings[i] = betas[i] * 180.0 / Math.PI;
            }

            // Slot 0 keeps the radians as given and slot 1 holds degrees, so π/2 becomes 90.
            this[0] = new PlotVariableRange(betas, PlotVariable.BetaRad);
            this[1] = new PlotVariableRange(headings, PlotVariable.BetaDeg);
        }

        public PlotVariableRange Headings { get { return this[0]; } }
        public PlotVariableRange DegreeHeadings { get { return this[1]; } }

        /// <summary>
        /// Rounds the degree heading to a whole number padded to three digits, so 90 gives "090"
        /// and 180 gives "180".
        /// </summary>
        public string GetHeadingString(int iBeta)
        {
            return DegreeHeadings[iBeta].ToString("000");
        }

    }
}

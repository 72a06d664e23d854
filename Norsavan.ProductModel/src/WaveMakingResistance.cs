using System;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds a wave-making resistance value together with the ship speed and dimensional state of
    /// the wave cuts it came from.
    /// </summary>
    public class WaveMakingResistance
    {
        private double _rw;
        private double _shipSpeed;
        private bool _isDimensionless;

        private WaveMakingResistance(double resistance, double shipSpeed, bool isDimensionless)
        {
            _rw = resistance;
            _shipSpeed = shipSpeed;
            _isDimensionless = isDimensionless;
        }
      
        public double Rw { get { return _rw; } }
        public double ShipSpeed { get { return _shipSpeed; } }
        public bool IsDimensionless { get { return _isDimensionless; } }

        /// <summary>
        /// Compute the wave making resistance given one or more wave cut parameters
        /// </summary>
        public static WaveMakingResistance ComputeRwFromWaveCuts(params WaveCut[] waveCuts)
        {
            // An empty argument list would otherwise fail at waveCuts[0] with an index error
            // rather than this clearer message.
            if (waveCuts.Length == 0)
            {
                throw new ArgumentException("The number of wave cuts cannot be zero.");
            }

            double rw;
            // The first cut sets the type, speed and dimensional state that every other cut is
            // checked against.
            WaveCutType cutType = waveCuts[0].WaveCutType;
            double shipSpeed = waveCuts[0].ShipSpeed;
            bool isDimensionless = waveCuts[0].IsDimensionless;
            int numTransverseCuts = 0;

            foreach (WaveCut waveCut in waveCuts)
            {
                if (waveCut.WaveCutType != cutType)
                {
                    throw new ArgumentException("All of the wave cut parameters of the ComputeRwFromWaveCuts method must be the same wave cut type");
                }

                if (waveCut.ShipSpeed != shipSpeed)
                {
                    throw new ArgumentException("All of the wave cut parameters of the ComputeRwFromWaveCuts method must have the same ship speed");
                }

                if (waveCut.IsDimensionless != isDimensionless)
                {
                    throw new ArgumentException("All of the wave cut parameters of the ComputeRwFromWaveCuts method must be in dimensional agreement");
                }

                // This counts every cut, longitudinal ones included, and the count picks which
                // single, two or multiple-cut routine runs.
                numTransverseCuts++;
            }

            // Only the two-transverse-cut path returns a value; the single and multiple transverse
            // paths and both longitudinal paths throw NotImplementedException.
            if (cutType == WaveCutType.Transverse)
            {
                if (numTransverseCuts == 1)
                {
                    rw = computeRwFromSingleTransverseCut(waveCuts[0]);
                }
                else if (numTransverseCuts == 2)
                {
                    rw = computeRwFromTwoTransverseCuts(waveCuts[0], waveCuts[1]);
                }
                else
                {
                    rw = computeRwFromMultipleTransverseCuts(waveCuts);
                }
            }
            else
            {
                if (numTransverseCuts == 1)
                {
                    rw = computeRwFromSingleLongitudinalCut(waveCuts[0]);
                }
                else
                {
                    rw = computeRwFromMultipleLongitudinalCuts(waveCuts);
                }
            }

            return new WaveMakingResistance(rw, shipSpeed, isDimensionless);
        }

        /// <summary>
        /// Compute the downstream wave-making resistance from the complex hull wave spectrum
        /// requires two transverse wave cuts at different regions of the hull length (i.e. x1 ≠ x2)
        /// </summary>
        /// <param name="waveCut1">A transverse WaveCut object with the complex wave-cut spectrum at x1</param>
        /// <param name="waveCut2">A transverse WaveCut object with the complex wave-cut spectrum at x2</param>
        private static double computeRwFromTwoTransverseCuts(
            WaveCut waveCut1,
            WaveCut waveCut2)
        {
            if (waveCut1.WaveCutType != WaveCutType.Transverse || waveCut2.WaveCutType != WaveCutType.Transverse)
            {
                throw new ArgumentException("The wave cut parameters for the computeRwFromTwoTransverseCuts method must be transverse wave cuts");
            }

            // Spectra are paired index by index below, so both cuts need the same count and
            // spacing to line up on the same u values.
            if (waveCut1.Count != waveCut2.Count || waveCut1.Delta != waveCut2.Delta)
            {
                throw new ArgumentException("The two transverse wave cuts must be the same length and have the same spacing");
            }

            // A different start would shift one spectrum against the other, so index i would refer
            // to different wavenumbers.
            if (waveCut1.StartValue != waveCut2.StartValue)
            {
                throw new ArgumentException("The two transverse wave cuts must have the same starting value or tuncation point.");
            }

            // Equal locations make sin(h(x1 - x2)) zero, and the coefficients below divide by it.
            if (waveCut1.Location == waveCut2.Location)
            {
                throw new ArgumentException("The two transverse wave cuts must be from different locations.  That is, they must have differnt x values.");
            }

            int count = waveCut1.ComplexSpectrum.Count;
            double start = waveCut1.ComplexSpectrum.StartValue;
            double delta = waveCut1.ComplexSpectrum.Delta;

            double x1 = waveCut1.Location;
            double x2 = waveCut2.Location;
            // The difference x1 - x2 also has to keep this sine away from zero, or comp1 and comp2
            // grow without bound.
            double sin;
            double u;                 // dimensionless location
            double h;                 // dimensional wavenumber (rad/m)
            double dodd;              // Dodd's correction factor
            Complex one_coefficients; // transverse wave cut
            Complex two_coefficients; // transverse wave cut
            double c1_r;                   // real components of transverse wave cut
            double c2_r;
            double c1_i;                   // imaginary components of transverse wave cut
            double c2_i;
            Complex comp1;
            Complex comp2;
            double A;
            double B;
            double D;
            double C;

            TrapezoidalIntegrator t = new TrapezoidalIntegrator();
            for (int i = 0; i < count; i++)
            {
                // The grid position u is start + i * delta, e.g. start 0, delta 0.1 gives u = 0,
                // 0.1, 0.2, ...
                u = start + i * delta;              // u (dimensionless)
                h = Su(u);                          // u/b (dimensional)
                sin = Math.Sin(h * (x1 - x2));
                // Dodd's factor rises from 0.5 at u = 0 toward 1 as u grows, e.g. u = 1 gives
                // sqrt(5)/(1+sqrt(5)) ≈ 0.691.
                dodd = Math.Sqrt(1 + 4 * u * u) /   // Dodd's correction factor
                    (1 + Math.Sqrt(1 + 4 * u * u));

                // The c1 coefficient is the transverse wave cut at location x1.  The c2 coefficient is the
                // transverse wave cut at location x2
                one_coefficients = Complex.Exp(new Complex(0, h * x1));
                two_coefficients = Complex.Exp(new Complex(0, h * x2));
                c1_r = waveCut1.ComplexSpectrum[i].Real;
                c2_r = waveCut2.ComplexSpectrum[i].Real;
                c1_i = waveCut1.ComplexSpectrum[i].Imaginary;
                c2_i = waveCut2.ComplexSpectrum[i].Imaginary;
                // Real and imaginary parts of the two cuts are combined with the phase of the
                // other cut's location, scaled by the sine for this wavenumber.
                comp1 = (2 * c1_r * two_coefficients - 2 * c2_r * one_coefficients) / sin;
                comp2 = (-2 * c1_i * two_coefficients + 2 * c2_i * one_coefficients) / sin;

                A = comp1.Real;     // Real part of complex difference between wave cuts
                B = -comp1.Imaginary; // Negative imaginary part of complex difference between wave cuts
                C = comp2.Imaginary;  // Imaginary part of complex difference between wave cuts
                D = comp2.Real;     // Real part of complex difference between wave cuts
                // The integrand is the summed squared amplitudes weighted by Dodd's factor,
                // stepped with the grid spacing delta.
                t.Step(delta, (A * A + C * C + B * B + D * D) * dodd);
            }

            // The trapezoidal area over u is scaled by 1/(16π) to give the resistance.
            return 1.0 / (16 * Math.PI) * t.Area;
        }

        private static double computeRwFromSingleTransverseCut(WaveCut waveCut)
        {
            throw new NotImplementedException("computeRwFromSingleTransverseWaveCut method has not been written yet.");
        }

        private static double computeRwFromMultipleTransverseCuts(params WaveCut[] waveCuts)
        {
            throw new NotImplementedException("computeRwFromMultipleTransverseWaveCuts method has not been written yet.");
        }

        private static double computeRwFromSingleLongitudinalCut(WaveCut waveCut)
        {
            throw new NotImplementedException("computeRwFromSingleLongitudinalWaveCut method has not been written yet.");
        }

        private static double computeRwFromMultipleLongitudinalCuts(params WaveCut[] waveCuts)
        {
            throw new NotImplementedException("computeRwFromMultipleLongitudinalWaveCuts method has not been written yet.");
        }

        /// <summary>
        /// Gives sqrt((1 + sqrt(1 + 4u²)) / 2), so Su(0) = 1 and the result grows roughly as
        /// sqrt(|u|) for large u.
        /// </summary>
        private static double Su(double u)
        {
            return Math.Sqrt((1 + Math.Sqrt(1 + 4 * u * u)) / 2.0);
        }
    }
}

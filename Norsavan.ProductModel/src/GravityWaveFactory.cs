using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FenleLio.Math;
using Troschuetz.Random;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides factory tools for making and operating on gravity wave components.
    /// </summary>
    public static class GravityWaveFactory
    {
        /// <summary>
        /// Change wave phases randomly using a producer hash
        /// </summary>
        /// <param name="waves">Waves to modify</param>
        /// <param name="randomSeed">seed random generator used to determine phases</param>
        public static void ChangeWavePhases(IList<IWaveComponent> waves, int randomSeed)
        {
            // A negative seed is rejected; zero and positive seeds give a repeatable phase
            // sequence.
            if (randomSeed < 0) throw new ArgumentOutOfRangeException("Phase random seed must be greater than or equal to zero.");
            var randGen = new XorShift128Generator((int)randomSeed);

            for (int i = 0; i < waves.Count; ++i)
            {
                // Components are rebuilt as AiryWaveComponent in place, so any other component
                // type in the list is replaced, keeping only G, A, Omega and Beta.
                waves[i] = new AiryWaveComponent(waves[i].G, waves[i].A, waves[i].Omega, _TWOPI * randGen.NextDouble(), waves[i].Beta);
            }
        }

        /// <summary>
        /// Creates a set of wave components using equal area discretization of the seaSpectrum between minFreq and maxFreq
        /// with zero mean direction.
        /// </summary>
        /// <param name="seaSpectrum"></param>
        /// <param name="spreadingFunction">Spreading function</param>
        /// <param name="g">Magnitude of gravitation acceleration.</param>
        /// <param name="freqCount"></param>
        /// <param name="headingCount"></param>
        /// <param name="minFreq">Minimum discreet frequency</param>
        /// <param name="maxFreq">Maximum discreet frequency</param>
        /// <param name="randomSeed">Seed value for random number generator,</param>
        /// <returns>List of wave components</returns>
        public static IList<IWaveComponent> CreateEqualEnergyWaveComponents(ISeaSpectrum seaSpectrum, ISpreadingFunction spreadingFunction,
            double g, int freqCount, int headingCount, double minFreq, double maxFreq, int randomSeed)
        {
            if (freqCount < 1) throw new ArgumentOutOfRangeException("The number of waves must be greater than zero.");

            if (spreadingFunction == null) throw new ArgumentNullException("spreadingFunction");

            IList<IWaveComponent> waveComps = new List<IWaveComponent>();
            double totalArea;
            IList<double> masses, frequencies;
            seaSpectrum.ComputeEqualAreaFrequencyList(freqCount, minFreq, maxFreq, out totalArea, out frequencies, out masses);

            XorShift128Generator rand = new XorShift128Generator((int)randomSeed);
            if (!spreadingFunction.IsHeadingDependent)
            {
                double b = spreadingFunction.Beta0;
                // Every frequency bin holds the same area, so all components share one amplitude
                // √(2·area).
                double a = System.Math.Sqrt(2 * totalArea);
                foreach (double freq in frequencies)
                {
                    IWaveComponent wave = new AiryWaveComponent(g, a, freq, _TWOPI * rand.NextDouble(), b);
                    waveComps.Add(wave);
                }
            }
            else if (spreadingFunction.IsFrequencyDependent)
            {
                double inverseHeadingCount = 1.0 / headingCount;
                foreach (double freq in frequencies)
                {
                    IList<double> area;
                    IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, freq, out area);

                    double a = System.Math.Sqrt(2.0 * inverseHeadingCount * totalArea);
                    foreach (double dir in directions)
                    {
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, dir);
                        waveComps.Add(wave);
                    }
                }
            }
            else
            {
                double inverseHeadingCount = 1.0 / headingCount;
                double empiricalCos2SBetaFreq = 0.0;

                IList<double> unusedBetaAreas;
                // Headings are computed once at frequency 0 and reused for every frequency, since
                // the spreading here does not depend on frequency.
                IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, empiricalCos2SBetaFreq, out unusedBetaAreas);
                double a = System.Math.Sqrt(2.0 * inverseHeadingCount * totalArea);
                // The loop order, heading outer and frequency inner, fixes which random phase each
                // component receives. Reordering it changes the output for the same seed.
                foreach (double dir in directions)
                {
                    foreach (double freq in frequencies)
                    {
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, dir);
                        waveComps.Add(wave);
                    }
                }
            }

            return waveComps;
        }

        /// <summary>
        /// Returns a collection of wave components that represent the target sea spectra. Frequencies are well spaced in wave number
        /// to provide the capability to repeat after a reasonable sample interval. This class provides the means to generate acceptable time traces
        /// of long-crested seas using superposition of random frequency waves with random phases.
        /// </summary>
        /// <param name="seaSpectrum">The sea spectrum describing the frequency distribution</param>
        /// <param name="spreadingFunction">The direction spreading function describing the distribution of wave energy by direction.</param>
        /// <param name="g">Magnitude of gravitation acceleration.</param>
        /// <param name="freqCount">The number of waves to synthesize</param>
        /// <param name="headingCount">The discretization of spreading function for each wave number</param>
        /// <param name="maxFreq">max frequency</param>
        /// <param name="randomSeed">Seed random generator</param>
        /// <returns>The list of wave components from max( 0) to max(maxFrequency)</returns>
        public static IList<IWaveComponent> CreateEqualWaveNumberSpacedWaveComponents(ISeaSpectrum seaSpectrum,
            ISpreadingFunction spreadingFunction, double g, int freqCount, int headingCount, double maxFreq, int randomSeed)
        {
            if (freqCount < 1 || headingCount < 1) throw new ArgumentOutOfRangeException("The number of waves must be greater than zero.");

            IList<IWaveComponent> waveComps = new List<IWaveComponent>();
            IList<PersistableTuple<double, double>> freqList = createEqualKEnergyFreqList(seaSpectrum, g, freqCount, maxFreq);
            XorShift128Generator rand = new XorShift128Generator((int)randomSeed);
            if (!spreadingFunction.IsHeadingDependent)
            {
                double b = spreadingFunction.Beta0;
                foreach (PersistableTuple<double, double> pair in freqList)
                {
                    double a = System.Math.Sqrt(2.0 * pair.Item1);
                    double freq = pair.Item2;
                    double phase = _TWOPI * rand.NextDouble();
                    IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, b);
                    waveComps.Add(wave);
                }
            }
            else if (spreadingFunction.IsFrequencyDependent)
            {
                foreach (PersistableTuple<double, double> pair in freqList)
                {
                    double freq = pair.Item2;

                    double inverseHeadingCount = 1.0 / headingCount;


                    IList<double> unusedBetaAreas;
                    IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, freq, out unusedBetaAreas);

                    double a = System.Math.Sqrt(2.0 * inverseHeadingCount * pair.Item1);
                    foreach (double dir in directions)
                    {
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, dir);
                        waveComps.Add(wave);
                    }
                }
            }
            else
            {
                IList<double> unusedFreqAreas;

                IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, 0.0, out unusedFreqAreas);
                double inverseHeadingCount;
                foreach (double dir in directions)
                {
                    foreach (PersistableTuple<double, double> pair in freqList)
                    {
                        inverseHeadingCount = 1.0 / headingCount;
                        double a = System.Math.Sqrt(2.0 * inverseHeadingCount * pair.Item1);
                        double freq = pair.Item2;
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, dir);
                        waveComps.Add(wave);
                    }
                }
            }

            return waveComps;
        }

        /// <summary>
        /// Evenly distributes K over the the frequency range of the sea spectrum. This method is applicable to to random waves
        /// of calm water, linear gravity waves, second order stokes waves and irregular stokes waves with frequency influenced directional spreading.
        /// </summary>
        /// <param name="spectrum">The frequency component of the directional sea spectrum</param>
        /// <param name="g">Magnitude of gravitation acceleration.</param>
        /// <param name="freqCount">The number of frequencies to produce.</param>
        /// <param name="maxFreq">The maximum frequency to use.</param>
        /// <returns>List of par(K energy distribution, oscillatory frequencies)</returns>
        private static IList<PersistableTuple<double, double>> createEqualKEnergyFreqList(ISeaSpectrum spectrum, double g, int freqCount, double maxFreq)
        {
            IList<PersistableTuple<double, double>> result = new List<PersistableTuple<double, double>>();

            // The wave numbers are evenly spaced from spacingK to k(maxFreq); the first bin starts
            // at zero frequency.
            double spacingK = GravityWaveHelper.LinearWaveNumber(maxFreq, g) / freqCount;

            double prevK = 0.0;
            double prevFreq = 0.0;
            double currFreq, fractionEnergyDensity, currK;

            for (int i = 0; i < freqCount; ++i)
            {
                currK = prevK + spacingK;
                currFreq = GravityWaveHelper.LinearFrequency(currK, g);
                // Each entry pairs the spectral area of its bin, between the previous and current
                // frequency, with the bin's upper frequency.
                fractionEnergyDensity = spectrum.GetAreaBetweenFrequencies(prevFreq, currFreq);
                result.Add(new PersistableTuple<double, double>(fractionEnergyDensity, currFreq));
                prevK = currK;
                prevFreq = currFreq;
            }

            return result;
        }
        /// <summary>
        /// Creates a set of wave components using equal frequency spacing between minFreq and maxFreq at zero mean direction.
        /// </summary>
        /// <param name="seaSpectrum"></param>
        /// <param name="g">Magnitude of gravitation acceleration.</param>
        /// <param name="freqCount"></param>
        /// <param name="minFreq">Minimum discreet frequency</param>
        /// <param name="maxFreq">Maximum discreet frequency</param>
        /// <param name="headingCount"></param>
        /// <param name="randomSeed">Seed random generator</param>
        /// <returns>List of wave components</returns>
        public static IList<IWaveComponent> CreateEqualFrequencySpacedWaveComponents(IDirectionalSeaSpectrum seaSpectrum,
            double g, int freqCount, double minFreq, double maxFreq, int headingCount, int randomSeed)
        {
            if (freqCount < 1 || headingCount < 1) throw new ArgumentOutOfRangeException("The number of waves must be greater than zero.");

            IList<IWaveComponent> waveComps = new List<IWaveComponent>();
            IList<PersistableTuple<double, double>> freqList = new List<PersistableTuple<double, double>>();

            var rangeBeta = seaSpectrum.BetaRange;


            // With headingCount = 1 the whole range is one bin; the result is only used in the
            // fallback branch below.
            var spacingBeta = headingCount > 1 ? (rangeBeta.Max - rangeBeta.Min) / (headingCount - 1) : (rangeBeta.Max - rangeBeta.Min);
            var spacingOmega = (maxFreq - minFreq) / freqCount;
            ISeaSpectrum temporalSpectrum = null;
            ISpreadingFunction spreadingFunction = null;
            // If reading either property throws, both values are left null or partly set and the
            // branch choice below falls through to the direct directional evaluation.
            try
            {
                temporalSpectrum = seaSpectrum.PointSpectrum;
                spreadingFunction = seaSpectrum.SpreadingFunction;
            }
            catch
            {
            }
            var rand = new XorShift128Generator((int)randomSeed);

            if (temporalSpectrum != null && spreadingFunction != null)
            {
                double prevFreq = minFreq;
                // Frequencies are the upper edges of each bin, minFreq + n·Δω for n =
                // 1..freqCount, so minFreq itself never gets a component.
                for (int n = 1; n <= freqCount; ++n)
                {
                    double currFreq = minFreq + n * spacingOmega;
                    double area = temporalSpectrum.GetAreaBetweenFrequencies(prevFreq, currFreq);

                    IList<double> unusedBetaAreas;
                    IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, currFreq, out unusedBetaAreas);

                    double amp = System.Math.Sqrt(2.0 * area / headingCount);

                    foreach (double direction in directions)
                    {
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, amp, currFreq, phase, direction);
                        waveComps.Add(wave);
                    }
                    prevFreq = currFreq;
                }
            }
            else if (spreadingFunction != null && spreadingFunction.IsFrequencyDependent)
            {
                IList<double> unusedFreqAreas;


                double prevFreq = minFreq;
                for (int n = 1; n <= freqCount; ++n)
                {
                    double currFreq = minFreq + n * spacingOmega;
                    double area = temporalSpectrum.GetAreaBetweenFrequencies(prevFreq, currFreq);

                    double inverseHeadingCount = 1.0 / headingCount;
                    IList<double> directions = spreadingFunction.ComputeEqualAreaHeadingList(headingCount, currFreq, out unusedFreqAreas);

                    var a = System.Math.Sqrt(2.0 * inverseHeadingCount * area);
                    foreach (double dir in directions)
                    {
                        double phase = _TWOPI * rand.NextDouble();
                        IWaveComponent wave = new AiryWaveComponent(g, a, currFreq, phase, dir);
                        waveComps.Add(wave);
                    }
                }
            }
            else
            {
                IList<double> amps;

                for (int i = 0; i < headingCount; ++i)
                {
                    // Headings run from BetaRange.Min in spacingBeta steps, so the last one lands
                    // on Max when there are at least two.
                    double betaVal = rangeBeta.Min + spacingBeta * i;
                    for (int j = 1; j <= freqCount; ++j)
                    {
                        double freqVal = minFreq + j * spacingOmega;
                        freqList.Add(new PersistableTuple<double, double>(freqVal, betaVal));
                    }
                }

                amps = seaSpectrum.Evaluate(freqList);
                for (int i = 0; i < amps.Count; ++i)
                {
                    // The amplitude comes from the directional density times the cell area:
                    // √(2·S·Δω·Δβ).
                    double a = System.Math.Sqrt(2.0 * amps[i] * spacingOmega * spacingBeta);
                    double freq = freqList[i].Item1;
                    double phase = _TWOPI * rand.NextDouble();
                    double dir = freqList[i].Item2;
                    IWaveComponent wave = new AiryWaveComponent(g, a, freq, phase, dir);
                    waveComps.Add(wave);
                }
            }

            return waveComps;
        }

        /// <summary>
        /// Calculate the energy and modal frequency of a wave component
        /// </summary>
        /// <param name="wave">The component</param>
        /// <param name="type">The wave type</param>
        /// <param name="m0">The variance</param>
        /// <param name="m1">The first moment</param>
        /// <param name="sigHeight">The significant height</param>
        /// <param name="modalFreq">The modal frequency</param>
        public static void ComputeWaveComponentProperties(IWaveComponent wave, GravityWaveType type, out double m0, out double m1, out double sigHeight, out double modalFreq)
        {
            m0 = 0;
            m1 = 0;

            switch (type)
            {
                case GravityWaveType.Linear:
                    m0 = 0.5 * System.Math.Pow(wave.A, 2);
                    m1 = wave.Omega * m0;
                    goto default;
                case GravityWaveType.SecondOrder:
                    var linearA = wave.A;
                    var omega = wave.Omega;
                    var k = new AiryWaveComponent(wave).K;
                    var offset = System.Math.Pow(linearA, 2) * k;

                    var linearEpsilon = 0.5 * System.Math.Pow(linearA, 2);
                    var secondOrderEpsilon = 0.5 * System.Math.Pow(offset, 2);
                    // The second-order bound wave has amplitude A²k at twice the frequency, so its
                    // energy adds to m0 and counts double in m1.
                    m0 = +linearEpsilon + secondOrderEpsilon;
                    m1 = linearEpsilon * omega + 2 * secondOrderEpsilon * omega;
                    goto default;
                case GravityWaveType.ThirdOrder:
                    var a1 = wave.A;
                    var omega1 = wave.Omega;
                    var k1 = new StokesWaveComponent(wave).K;

                    // Second and third harmonic amplitudes are A²k and (3/8)A³k². Their energies
                    // are weighted by harmonic number 2 and 3 in m1.
                    var a2 = System.Math.Pow(a1, 2) * k1;
                    var a3 = 3.0 / 8.0 * System.Math.Pow(a1, 3) * System.Math.Pow(k1, 2);

                    var epsilon1 = 1.0 / 2.0 * System.Math.Pow(a1, 2);
                    var epsilon2 = 1.0 / 2.0 * System.Math.Pow(a2, 2);
                    var epsilon3 = 1.0 / 2.0 * System.Math.Pow(a3, 2);
                    m0 = epsilon1 + epsilon2 + epsilon3;
                    m1 = epsilon1 * omega1 + 2 * epsilon2 * omega1 + 3 * epsilon3 * omega1;
                    goto default;
                case GravityWaveType.FifthOrder:
                    throw new NotImplementedException("The Stokes fifth-order gravity wave has not yet been implemented.");
                default:
                    sigHeight = 4.0 * System.Math.Sqrt(m0);
                    // The modal frequency of a single component is its own Omega, whatever the
                    // order.
                    modalFreq = wave.Omega;
                    break;
            }
        }

        /// <summary>
        /// Returns the properties of a wave set. The dominant heading is not computed.
        /// </summary>
        /// <param name="waves">The collection of wave components.</param>
        /// <param name="type">The wave component type</param>
        /// <param name="m0">The variance</param>
        /// <param name="m1">The first moment</param>
        /// <param name="sigHeight">The significant height</param>
        /// <param name="modalFreq">The modal frequency</param>
        public static void ComputeWaveComponentProperties(IList<IWaveComponent> waves, GravityWaveType type, out double m0, out double m1, out double sigHeight, out double modalFreq)
        {
            double primaryHeading;
            ComputeWaveComponentProperties(waves, type, out m0, out m1, out sigHeight, out modalFreq, false, out primaryHeading);
        }

        /// <summary>
        /// Returns the properties of a wave set.
        /// </summary>
        /// <param name="waves">The collection of wave components.</param>
        /// <param name="type">The gravity wave type.</param>
        /// <param name="m0">The varience</param>
        /// <param name="m1">The first moment</param>
        /// <param name="sigHeight">The significant height</param>
        /// <param name="modalFreq">The modal frequency</param>
        /// <param name="primaryHeading">The primary heading</param>
        public static void ComputeWaveComponentProperties(IList<IWaveComponent> waves, GravityWaveType type, out double m0, out double m1, out double sigHeight, out double modalFreq, out double primaryHeading)
        {
            ComputeWaveComponentProperties(waves, type, out m0, out m1, out sigHeight, out modalFreq, true, out primaryHeading);
        }

        private static void ComputeWaveComponentProperties(IList<IWaveComponent> waves, GravityWaveType type, out double m0, out double m1, out double sigHeight, out double modalFreq, bool computeHeading, out double primaryHeading)
        {
            // A single wave goes straight to the per-component overload; a histogram of one
            // repeated value has no spread to bin.
            if (1 == waves.Count)
            {
                ComputeWaveComponentProperties(waves[0], type, out m0, out m1, out sigHeight, out modalFreq);
                primaryHeading = waves[0].Beta;
                return;
            }

            // The first component's energy seeds the minimum search. In the SecondOrder case the
            // comparisons use the linear energy, which equals this seed.
            var minEps = 0.5 * System.Math.Pow(waves[0].A, 2);
            var omegaPowerList = new List<PersistableTuple<double, double>>();
            var headingPowerList = new List<PersistableTuple<double, double>>();

            m0 = 0;
            m1 = 0;
            primaryHeading = 0;
            double linearA, omega, k;

            double linearEps;
            double secondEps, secondOffset;
            Histogram omegaHist;
            switch (type)
            {
                case GravityWaveType.CalmWater:
                    sigHeight = 0;
                    modalFreq = 0;
                    return;
                case GravityWaveType.Linear:
                case GravityWaveType.External:
                case GravityWaveType.StatelessExternal:
                    foreach (var comp in waves)
                    {
                        var eps = 0.5 * System.Math.Pow(comp.A, 2);
                        m0 += eps;
                        m1 += comp.Omega * eps;
                        if (eps < minEps)
                        {
                            minEps = eps;
                        }
                        omegaPowerList.Add(new PersistableTuple<double, double>(comp.Omega, eps));
                        headingPowerList.Add(new PersistableTuple<double, double>(comp.Beta, eps));
                    }
                    break;
                case GravityWaveType.SecondOrder:
                    foreach (var comp in waves)
                    {
                        linearA = comp.A;
                        omega = comp.Omega;
                        k = new AiryWaveComponent(comp).K;
                        secondOffset = System.Math.Pow(linearA, 2) * k;

                        linearEps = 0.5 * System.Math.Pow(linearA, 2);
                        secondEps = 0.5 * System.Math.Pow(secondOffset, 2);
                        m0 += linearEps + secondEps;
                        m1 += linearEps * omega + 2 * secondEps * omega;
                        if (linearEps < minEps)
                        {
                            minEps = linearEps;
                        }
                        omegaPowerList.Add(new PersistableTuple<double, double>(comp.Omega, linearEps));
                        headingPowerList.Add(new PersistableTuple<double, double>(comp.Beta, linearEps));
                    }
                    break;
                case GravityWaveType.ThirdOrder:
                    // Only Linear, External, StatelessExternal and SecondOrder fill the lists; any
                    // other type not handled reaches the histogram code with empty lists.
                    throw new ArgumentException("Cannot compute properties on irregular stokes waves");
            }


            // Create histogram by repeating each omega in the collection until the count is greater than the min
            // then find the max bin
            omegaHist = new Histogram();
            foreach (var omegaPow in omegaPowerList)
            {
                // Each component is repeated in proportion to its energy over the smallest energy
                // seen, so a component holding 3.7 times the minimum counts 3 times. Integer
                // truncation means a component under the minimum would count 0 times.
                var count = (int)(omegaPow.Item2 / minEps);
                var val = omegaPow.Item1;
                for (int j = 0; j < count; ++j)
                {
                    omegaHist.AddDataPoint(val);
                }
            }
            omegaHist.BinCalcType = HistBinCalculationType.SquareRootRule;
            var omegaBinInd = omegaHist.IndexLargestHistValue;
            // The modal frequency is the centre of the fullest bin, so its resolution is limited
            // by the bin width the square-root rule gives.
            modalFreq = (omegaHist.BinEdges[omegaBinInd] + omegaHist.BinEdges[omegaBinInd + 1]) / 2.0;

            if (computeHeading)
            {
                // Create histogram by repeating each heading in the collection until the count is greater than the min
                // then find the max bin
                var headingHist = new Histogram();
                foreach (var headPow in headingPowerList)
                {
                    var count = (int)(headPow.Item2 / minEps);
                    var val = headPow.Item1;
                    for (int j = 0; j < count; ++j)
                    {
                        headingHist.AddDataPoint(val);
                    }
                }
                // When every heading is the same the histogram has zero width, so that shared
                // value is used directly instead of binning.
                if (headingHist.Max != headingHist.Min)
                {
                    headingHist.BinCalcType = HistBinCalculationType.SquareRootRule;
                    var headingBinInd = headingHist.IndexLargestHistValue;
                    primaryHeading = (headingHist.BinEdges[headingBinInd] + headingHist.BinEdges[headingBinInd + 1]) / 2.0;
                }
                else
                {
                    primaryHeading = headingHist.Max;
                }
            }
            // Significant height is taken as 4·√m0; for example m0 = 0.25 m² gives 2 m.
            sigHeight = 4.0 * System.Math.Sqrt(m0);
        }

        private static double _TWOPI = 2 * System.Math.PI;

        /// <summary>
        /// Converts from an arbitrary target sea spectrum to a linear sea spectrum.
        /// </summary>
        /// <param name="targetSeaSpectrum">The target spectrum to convert</param>
        /// <returns>A linear sea spectrum that will most closely match the target when non-linear terms are included.</returns>
        /// <remarks>
        /// The implementation is based off of "A new method for the analysis of nonlinear random seas",
        /// Ocean Engineering, Volume 109, 1 November 2015, Pages 378-387
        /// </remarks>
        public static ISeaSpectrum CreateLinearFromTargetSeaSpectrum(ISeaSpectrum targetSeaSpectrum)
        {
            int N = 100;
            double upperBound;
            if (targetSeaSpectrum.UpperBound < double.PositiveInfinity)
            {
                upperBound = targetSeaSpectrum.UpperBound;
            }
            else
            {
                // With an unbounded spectrum the grid is cut where 99.5% of the energy is reached,
                // so the tail above that is not fitted.
                upperBound = targetSeaSpectrum.GetMaximumFrequency(0, .995);
            }
            // The grid is omegaN[n] = n·deltaOmega for n = 0..N-1 and never reaches upperBound
            // itself; for example upperBound 2.0 with N 100 gives 0, 0.02, … 1.98.
            double deltaOmega = upperBound / N;
            double[] omegaN = new double[N];
            double[] s1 = new double[N];
            double[] sT = new double[N];

            for (int n = 0; n < N; ++n)
            {
                omegaN[n] = n * deltaOmega;
                s1[n] = targetSeaSpectrum.Evaluate(omegaN[n]);
                // The linear guess starts equal to the target, so the first chi-squared measures
                // only the second-order contribution.
                sT[n] = s1[n];
            }

            int numSteps = 10;
            double rangeSteps = .1;   // Just pick a range for the step - Ahh the simple way...
            double stepSize = 2 * rangeSteps / (numSteps);
            double chiSquaredCurrent = chiSquared(omegaN, s1, sT);
            double epsilon = .01;
            Stopwatch w = new Stopwatch();
            w.Start();
            double previousChi;
            do    // This would undoubtedly be better/faster in parallel or on a GPU.
            {
                previousChi = chiSquaredCurrent;
                for (int n = 0; n < N; ++n)
                {
                    double previous = s1[n];
                    double best = s1[n];
                    for (int m = 0; m < numSteps; ++m)
                    {
                        // The multipliers run from 1 - rangeSteps up to 1 + rangeSteps - stepSize.
                        // With rangeSteps 0.1 and 10 steps that is 0.90, 0.92, … 1.08, so 1.10 is
                        // never tried and 1.00 is among them.
                        double test = (1 - rangeSteps + m * stepSize) * previous;
                        s1[n] = test;
                        double chi = chiSquared(omegaN, s1, sT);
                        // A trial is kept only if it lowers the global residual, so each sweep can
                        // never increase chiSquaredCurrent.
                        if (chi < chiSquaredCurrent)
                        {
                            chiSquaredCurrent = chi;
                            best = s1[n];
                        }
                    }
                    // The value is restored to the best trial, or to the original when none
                    // improved, before moving on to the next sample.
                    s1[n] = best;
                }
            }
            while (!(System.Math.Abs(chiSquaredCurrent - previousChi) / chiSquaredCurrent < epsilon));
            w.Stop();

            var linearSpec = new List<PersistableTuple<double, double>>();
            for (int n = 0; n < N; ++n)
            {
                linearSpec.Add(new PersistableTuple<double, double>(omegaN[n], s1[n]));
            }

            var result = new CustomSeaSpectrum(linearSpec);
            // The fit degree is carried over only when the source is itself a CustomSeaSpectrum;
            // otherwise the new spectrum keeps its default.
            if (targetSeaSpectrum is CustomSeaSpectrum)
            {
                result.DegreeFit = ((CustomSeaSpectrum)targetSeaSpectrum).DegreeFit;
            }
            return result;
        }

        /// <summary>
        /// Converts from a linear sea spectrum to an arbitrary target sea spectrum which includes the second-order correction.
        /// </summary>
        /// <param name="linearSeaSpectrum">A linear sea spectrum which serves as the starting point for visualizing the final sea conditions</param>
        /// <returns>A target spectrum which includes the second-order correction.</returns>
        /// <remarks>
        /// The implementation is based off of "A new method for the analysis of nonlinear random seas",
        /// Ocean Engineering, Volume 109, 1 November 2015, Pages 378-387
        /// </remarks>
        public static ISeaSpectrum CreateTargeFromLinearSeaSpectrum(ISeaSpectrum linearSeaSpectrum)
        {
            int N = 100;
            double upperBound;
            if (linearSeaSpectrum.UpperBound < double.PositiveInfinity)
            {
                upperBound = linearSeaSpectrum.UpperBound;
            }
            else
            {
                upperBound = linearSeaSpectrum.GetMaximumFrequency(0, .99);
            }

            double deltaOmega = upperBound / N;
            double[] omegaN = new double[N];
            double[] s1 = new double[N];
            double[] sT = new double[N];

            for (int n = 0; n < N; ++n)
            {
                omegaN[n] = n * deltaOmega;
                s1[n] = linearSeaSpectrum.Evaluate(omegaN[n]);
            }



            // The threshold scales with MaxValue, so it stays the same relative cut for any
            // spectrum height.
            double minThres = .005 * linearSeaSpectrum.MaxValue;
            for (int n = 0; n < N; ++n)
            {
                double t1 = 0, t2 = 0, t3 = 0;
                // Frequencies whose linear density is under 0.5% of the peak are marked NaN and
                // dropped from the result, so the returned spectrum can have gaps or fewer than N
                // points.
                if (s1[n] < minThres)
                {
                    sT[n] = double.NaN;
                    continue;
                }
                // The bound n - 1 stops before m = n - 1, so the pair (n-1, 1) is never summed and
                // for n of 0, 1 or 2 this sum stays zero.
                for (int m = 0; m < n - 1; ++m)
                {
                    t1 += s1[m] * s1[n - m] * Z2(omegaN[m], omegaN[n - m]);
                }
                // Difference-frequency pairs with m > n; m - n is always between 1 and N-1-n, so
                // Abs(n - m) here equals m - n.
                for (int m = n + 1; m < N; ++m)
                {
                    t2 += s1[m] * s1[m - n] * Z2(omegaN[m], -omegaN[System.Math.Abs(n - m)]);
                }
                // Sum-frequency pairs (omega[m], omega[m+n]); the upper bound keeps m+n inside the
                // grid, so at n = 0 all N points contribute and at n = N-1 only m = 0 does.
                for (int m = 0; m < N - n; ++m)
                {
                    t3 += s1[m] * s1[m + n] * Z2(-omegaN[m], omegaN[n + m]);
                }
                // The corrected density is the linear value plus 2·deltaOmega times the three
                // interaction sums; this is the same expression chiSquared compares against the
                // target.
                sT[n] = s1[n] + 2 * deltaOmega * (t1 + t2 + t3);
            }
            List<PersistableTuple<double, double>> targetSpec = new List<PersistableTuple<double, double>>();
            for (int n = 0; n < N; ++n)
            {
                if (!double.IsNaN(sT[n]))
                {
                    targetSpec.Add(new PersistableTuple<double, double>(omegaN[n], sT[n]));
                }
            }

            var result = new CustomSeaSpectrum(targetSpec);
            if (linearSeaSpectrum is CustomSeaSpectrum)
            {
                result.DegreeFit = ((CustomSeaSpectrum)linearSeaSpectrum).DegreeFit;
            }
            return result;
        }



        /// <summary>
        /// Sum of squared differences between the second-order spectrum built from s1 and the
        /// target sT over all N samples; each call costs O(N²).
        /// </summary>
        private static double chiSquared(double[] omega, double[] s1, double[] sT)
        {
            // deltaOmega is taken from omega[1] because the grid starts at 0 with uniform spacing;
            // this needs at least two samples and an omega[0] of zero.
            double deltaOmega = omega[1];
            int N = s1.Length;
            double t1, t2, t3;
            double d = 0;
            for (int n = 0; n < N; ++n)
            {
                t1 = 0;
                t2 = 0;
                t3 = 0;
                for (int m = 0; m < n - 1; ++m)
                {
                    t1 += s1[m] * s1[n - m] * Z2(omega[m], omega[n - m]);
                }
                for (int m = n + 1; m < N; ++m)
                {
                    t2 += s1[m] * s1[m - n] * Z2(omega[m], -omega[System.Math.Abs(n - m)]);
                }
                for (int m = 0; m < N - n; ++m)
                {
                    t3 += s1[m] * s1[m + n] * Z2(-omega[m], omega[n + m]);
                }
                // Residual between the predicted second-order density at index n and the target;
                // it has to match the formula in CreateTargeFromLinearSeaSpectrum or the fit and
                // the forward conversion disagree.
                var t4 = s1[n] + 2 * deltaOmega * (t1 + t2 + t3) - sT[n];
                d += System.Math.Pow(t4, 2);
            }
            return d;
        }

        private static double Z2(double sigma, double omega)
        {
            // The kernel always uses standard gravity, not the g passed to the wave-building
            // methods.
            var g = Gravity.StandardG;
            // A zero frequency gives a zero kernel, which also covers the omega = 0 sample at
            // index 0 of the grid.
            if (sigma == 0 || omega == 0)
            {
                return 0;
            }
            if (sigma * omega > 0)
            {
                // For same-sign frequencies this returns ((σ² + ω²)/(2g))². For example σ = ω = 1
                // rad/s with g = 9.81 gives (2/19.62)² ≈ 0.0104.
                return System.Math.Pow(((System.Math.Pow(sigma, 2) + System.Math.Pow(omega, 2)) / (2.0 * g)), 2);
            }
            else if (sigma * omega < 0)
            {
                // For opposite signs |σ² - ω²| is used. Since the quotient is squared, the minus
                // sign has no effect, and equal magnitudes give 0.
                return System.Math.Pow(-(System.Math.Abs(System.Math.Pow(sigma, 2) - System.Math.Pow(omega, 2))) / (2.0 * g), 2);
            }
            else
            {
                throw new InvalidOperationException("Input to Z invalid");
            }
        }
    }
}

/*
 * Reads a text results file card by card, in a fixed order, into ship particulars, cut positions,
 * run parameters and four five-dimensional complex arrays of sectional force and moment transfer
 * functions. Those values are multiplied by rho·g·Lpp² for forces or rho·g·Lpp³ for moments as
 * they are stored. Read must run first: it fills every array and then calls CreateEnumeration,
 * which walks this class's own enumerator and caches each resulting RAOLoadDataSet in the list
 * returned by RAOList. The enumerator yields one set per cut, flagged direction, heading and
 * speed, and each set's values come from getRun, which finds heading and speed by exact value. The
 * remaining members expose the parsed data or defer to the persistence base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Wrapper class for Veres output transfer functions.
    /// </summary>
    [NoAutoRoundTripTest]
    public class VeresGlobalLoads
         :PersistableBase, IPersistable, IRAODataSets
    {
        #region RAO sets
        #region File data
        /// <summary>
        /// Set at the very start of Read, so it holds the last path given even when that file is
        /// missing or fails to parse.
        /// </summary>
        private string _fileName;
        private string _programVersion;
        private string _fileType;
        /// <summary>
        /// Holds the five raw lines of card 2, stored without any parsing.
        /// </summary>
        private string[] _cardId;
        /// <summary>
        /// Stays 1025 until card 3 is read. Together with gravity and Lpp it gives the force and
        /// moment scale factors.
        /// </summary>
        private double _rho;
        private double _gravity;
        private double _lpp;
        private double _breadth;
        private double _draft;
        /// <summary>
        /// Built from card 5: its two numbers become x and z, and y is always 0.
        /// </summary>
        private Point3DVal _cg;
        private double _mass;
        /// <summary>
        /// These four values come after the mass on card 6 and are exposed through the gyradius
        /// properties below.
        /// </summary>
        private double _r44;
        private double _r55;
        private double _r66;
        private double _r64;
        /// <summary>
        /// The three method fields are set from the codes on card 7. Each code must be 1 or 2,
        /// otherwise Read returns false.
        /// </summary>
        private HydrodynamicMethodType _hydrodynamicMethod;
        private GlobalLoadsType _globalLoadsMethod;
        private MassDistributionType _massDistributionMethod;
        #endregion
        #region Position data
        /// <summary>
        /// Cut counts from card 8. A count of zero skips that cut type's cards, its position array
        /// and its two RAO arrays.
        /// </summary>
        private int _numberOfTransverseCuts;
        private int _numberOfLongitudinalCuts;
        /// <summary>
        /// Three flags each, one per direction index 0 to 2. The X arrays are filled from card 9
        /// (transverse) and the Y arrays from card 12 (longitudinal). Only a flag equal to 1 marks
        /// a direction as present; see the direction properties.
        /// </summary>
        private int[] _forceXCalulatedForDirection;
        private int[] _forceYCalulatedForDirection;
        private int[] _momentXCalulatedForDirection;
        private int[] _momentYCalulatedForDirection;
        /// <summary>
        /// Two values each, from card 10 (transverse) and card 13 (longitudinal), stored as read.
        /// </summary>
        private double[] _positionLongitudinalAxis;
        private double[] _positionTransverseAxis;
        /// <summary>
        /// Both stay null until Read meets a positive count for that cut type; they are then sized
        /// to the count.
        /// </summary>
        private double[] _positionOfLongitudinalCuts;
        private double[] _positionOfTransverseCuts;
        #endregion
        #region Run Data

        /// <summary>
        /// Counts from card 15. They size the per-speed, heading and frequency arrays and the last
        /// three dimensions of every RAO array.
        /// </summary>
        private int _numberSpeeds;
        private int _numberHeadings;
        private int _numberWaveFrequencies;
        private double[] _speeds;
        /// <summary>
        /// Headings are stored in radians, shifted by π and fitted into a circular range (see card
        /// 17), not in the degrees found in the file.
        /// </summary>
        private double[] _headings;
        private double[] _waveFrequencies;
        /// <summary>
        /// Each of these four arrays holds one value per speed, read from the same card 16 line as
        /// the speed.
        /// </summary>
        private double[] _sinkage;
        private double[] _trim;
        private double[] _xPositionMotionCS;
        private double[] _zPositionMotionCS;
        #endregion
        #region Response amplitude operator data
        /// <summary>
        /// Computed once card 4 is read. With Lpp 100, g 9.81 and rho 1025 the force scale is
        /// 100·100·9.81·1025 = 100,552,500 and the moment scale is 100 times that, 10,055,250,000.
        /// </summary>
        private double _forceScale;
        private double _momentScale;
        /// <summary>
        /// The arrays are indexed [component 0..2, cut, frequency, heading, speed] and hold values
        /// already multiplied by the scale factors. Each stays null unless its cut count is
        /// positive.
        /// </summary>
        private Complex[, , , ,] _globalForceTransverseCuts;
        private Complex[, , , ,] _globalForceLongitudinalCuts;
        private Complex[, , , ,] _globalMomentTransverseCuts;
        private Complex[, , , ,] _globalMomentLongitudinalCuts;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the VeresGlobalLoads class.
        /// </summary>
        public VeresGlobalLoads()
        {
            // Defaults before any Read: empty strings, rho 1025, g 9.81, zero counts, null data
            // arrays, and three-element flag arrays that later card reads fill in place.
            _fileName = String.Empty;
            _programVersion = String.Empty;
            _fileType = String.Empty;
            _cardId = new string[5];
            _rho = 1025;
            _gravity = 9.81;
            _lpp = 0;
            _breadth = 0;
            _draft = 0;
            _cg = new Point3DVal();
            _mass = 0;
            _r44 = 0;
            _r55 = 0;
            _r66 = 0;
            _r64 = 0;
            _hydrodynamicMethod = HydrodynamicMethodType.VeresStripTheory;
            _globalLoadsMethod = GlobalLoadsType.StripTheory;
            _massDistributionMethod = MassDistributionType.ContinuousMassDistribution;
            _numberOfTransverseCuts = 0;
            _numberOfLongitudinalCuts = 0;
            _forceXCalulatedForDirection = new int[3];
            _forceYCalulatedForDirection = new int[3];
            _momentXCalulatedForDirection = new int[3];
            _momentYCalulatedForDirection = new int[3];
            _positionLongitudinalAxis = new double[2];
            _positionTransverseAxis = new double[2];
            _positionOfLongitudinalCuts = null;
            _positionOfTransverseCuts = null;
            _numberSpeeds = 0;
            _numberHeadings = 0;
            _numberWaveFrequencies = 0;
            _speeds = null;
            _headings = null;
            _waveFrequencies = null;
            _sinkage = null;
            _trim = null;
            _xPositionMotionCS = null;
            _zPositionMotionCS = null;
            _globalForceTransverseCuts = null;
            _globalForceLongitudinalCuts = null;
            _globalMomentTransverseCuts = null;
            _globalMomentLongitudinalCuts = null;
            // The only place the list is created. CreateEnumeration clears and refills this same
            // instance, so references taken from RAOList stay valid.
            _transferFunctions = new List<RAOLoadDataSet>();
        }

        /// <summary>
        /// Initializes a new instance of the VeresGlobalLoads class.
        /// </summary>
        public VeresGlobalLoads(VeresGlobalLoads loads)
        {
        }
        #endregion
        #region Read plt.prn file
        /// <summary>
        /// Reads Veres output plt.prn file.
        /// </summary>
        public bool Read(string fileName)
        {
            // Stored before the existence check, so a failed call still changes FileName.
            _fileName = fileName;

            // A missing file throws FileNotFoundException. A badly shaped card returns false
            // instead, leaving any fields already parsed from earlier cards changed.
            if (System.IO.File.Exists(fileName))
            {

                // The thread culture is switched to invariant for every Parse call below. The
                // finally block puts it back on every exit path, including early returns and parse
                // exceptions.
                System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                // The using block closes the reader on each return inside it. If the file ends
                // early, ReadLine returns null and the following Split call throws
                // NullReferenceException rather than returning false.
                using (System.IO.StreamReader input = System.IO.File.OpenText(fileName))
                {
                    // Card 1: Heading card
                    string[] input_line = input.ReadLine().Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    // The heading line is split on '-' with empty pieces dropped and must give
                    // exactly two pieces: file type first, program version second, both trimmed.
                    if (input_line.Length == 2)
                    {
                        _fileType = input_line[0].Trim();
                        _programVersion = input_line[1].Trim();
                    }
                    else
                    {
                        return false;
                    }

                    // Card 2: Identifier card
                    _cardId[0] = input.ReadLine();
                    // Card 2 always consumes exactly five lines, whatever they contain.
                    _cardId[1] = input.ReadLine();
                    _cardId[2] = input.ReadLine();
                    _cardId[3] = input.ReadLine();
                    _cardId[4] = input.ReadLine();

                    // Card 3: Physical constants card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Splitting is on the space character only, so fields separated by tabs arrive
                    // as one token and fail the length check or the parse.
                    if (input_line.Length == 2)
                    {
                        // double.Parse uses the current culture, which is set to the invariant
                        // culture while reading, so values written with a point are read correctly.
                        _rho = double.Parse(input_line[0]);
                        _gravity = double.Parse(input_line[1]);
                    }
                    else
                    {
                        return false;
                    }

                    // Card 4: Ship principal dimensions card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Card 4 needs exactly three numbers, in the order Lpp, breadth, draft.
                    if (input_line.Length == 3)
                    {
                        _lpp = double.Parse(input_line[0]);
                        _breadth = double.Parse(input_line[1]);
                        _draft = double.Parse(input_line[2]);
                    }
                    else
                    {
                        return false;
                    }
                    // These two lines must follow cards 3 and 4, because the cut readers multiply
                    // every value by these factors.
                    _forceScale = _lpp * _lpp * _gravity * _rho;
                    _momentScale = _lpp * _lpp * _lpp * _gravity * _rho;

                    // Card 5: Ship radii of gyration card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Two numbers are required; they become the x and z coordinates of _cg.
                    if (input_line.Length == 2)
                    {
                        _cg = new Point3DVal(double.Parse(input_line[0]), 0, double.Parse(input_line[1]));
                    }
                    else
                    {
                        return false;
                    }

                    // Card 6: real card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Five numbers in the order mass, r44, r55, r66, r64.
                    if (input_line.Length == 5)
                    {
                        _mass = double.Parse(input_line[0]);
                        _r44 = double.Parse(input_line[1]);
                        _r55 = double.Parse(input_line[2]);
                        _r66 = double.Parse(input_line[3]);
                        _r64 = double.Parse(input_line[4]);
                    }
                    else
                    {
                        return false;
                    }

                    // Card 7: Method card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Three integer codes are read in turn. Fields set by an earlier code stay set
                    // if a later code is invalid and Read returns false.
                    if (input_line.Length == 3)
                    {
                        int methodType = int.Parse(input_line[0]);
                        switch (methodType)
                        {
                            case 1: // Veres strip theory calculation
                                _hydrodynamicMethod = HydrodynamicMethodType.VeresStripTheory;
                                break;
                            case 2: // Veres high speed theory calculation
                                _hydrodynamicMethod = HydrodynamicMethodType.VeresHighSpeedTheory;
                                break;
                            default:
                                return false;
                        }
                        methodType = int.Parse(input_line[1]);
                        switch (methodType)
                        {
                            case 1: // Global loads by integration ship strip theory forces
                                _globalLoadsMethod = GlobalLoadsType.StripTheory;
                                break;
                            case 2: // Global loads by pressure integration
                                _globalLoadsMethod = GlobalLoadsType.DirectPressureIntegration;
                                break;
                            default:
                                return false;
                        }
                        methodType = int.Parse(input_line[2]);
                        switch (methodType)
                        {
                            case 1: // Continuous mass distribution
                                _massDistributionMethod = MassDistributionType.ContinuousMassDistribution;
                                break;
                            case 2: // Closest point discrete weights
                                _massDistributionMethod = MassDistributionType.DiscreteWeights;
                                break;
                            default:
                                return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Card 8: Number of cuts card
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // These two counts decide whether cards 9–11 and 12–14 are present at all. A
                    // count of zero or less skips that block.
                    if (input_line.Length == 2)
                    {
                        _numberOfTransverseCuts = int.Parse(input_line[0]);
                        _numberOfLongitudinalCuts = int.Parse(input_line[1]);
                    }
                    else
                    {
                        return false;
                    }

                    // transverse cuts
                    if (_numberOfTransverseCuts > 0)
                    {
                        // Card 9: Force and moment directions on transverse axis
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // The first three integers are the force flags and the last three the
                        // moment flags for transverse cuts. Exactly six tokens are required.
                        if (input_line.Length == 6)
                        {
                            _forceXCalulatedForDirection[0] = int.Parse(input_line[0]);
                            _forceXCalulatedForDirection[1] = int.Parse(input_line[1]);
                            _forceXCalulatedForDirection[2] = int.Parse(input_line[2]);
                            _momentXCalulatedForDirection[0] = int.Parse(input_line[3]);
                            _momentXCalulatedForDirection[1] = int.Parse(input_line[4]);
                            _momentXCalulatedForDirection[2] = int.Parse(input_line[5]);
                        }
                        else
                        {
                            return false;
                        }

                        // Card 10: Transverse axis aft and forward position
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // The two values of card 10 are kept only for transverse cuts.
                        if (input_line.Length == 2)
                        {
                            _positionTransverseAxis[0] = double.Parse(input_line[0]);
                            _positionTransverseAxis[1] = double.Parse(input_line[1]);
                        }
                        else
                        {
                            return false;
                        }

                        // Card 11: Transverse cut data
                        _positionOfTransverseCuts = new double[_numberOfTransverseCuts];
                        // One position per line, and each line must hold exactly one token. The
                        // file must list exactly as many lines as the card 8 count.
                        for (int i = 0; i < _numberOfTransverseCuts; i++)
                        {
                            input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (input_line.Length == 1)
                            {
                                _positionOfTransverseCuts[i] = double.Parse(input_line[0]);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    
                    // longitudinal cuts
                    if (_numberOfLongitudinalCuts > 0)
                    {
                        // Card 12: Force and moment directions on longitudinal axis
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Same layout as card 9, stored in the Y flag arrays used for longitudinal
                        // cuts.
                        if (input_line.Length == 6)
                        {
                            _forceYCalulatedForDirection[0] = int.Parse(input_line[0]);
                            _forceYCalulatedForDirection[1] = int.Parse(input_line[1]);
                            _forceYCalulatedForDirection[2] = int.Parse(input_line[2]);
                            _momentYCalulatedForDirection[0] = int.Parse(input_line[3]);
                            _momentYCalulatedForDirection[1] = int.Parse(input_line[4]);
                            _momentYCalulatedForDirection[2] = int.Parse(input_line[5]);
                        }
                        else
                        {
                            return false;
                        }

                        // Card 13: Longitudinal axis aft and forward position
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // The two values of card 13 are kept only for longitudinal cuts.
                        if (input_line.Length == 2)
                        {
                            _positionLongitudinalAxis[0] = double.Parse(input_line[0]);
                            _positionLongitudinalAxis[1] = double.Parse(input_line[1]);                            
                        }
                        else
                        {
                            return false;
                        }

                        // Card 14: Longitudinal cut: Print lcut depth below (upwards) of DWL in m
                        _positionOfLongitudinalCuts = new double[_numberOfLongitudinalCuts];
                        // One depth value per line for each longitudinal cut, read the same way as
                        // the transverse positions.
                        for (int i = 0; i < _numberOfLongitudinalCuts; i++)
                        {
                            input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (input_line.Length == 1)
                            {
                                _positionOfLongitudinalCuts[i] = double.Parse(input_line[0]);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // Card 15: Number of forward speeds, headings, and frequencies
                    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // These counts control every remaining loop. A negative count makes the array
                    // creations that follow throw OverflowException.
                    if (input_line.Length == 3)
                    {
                        _numberSpeeds = int.Parse(input_line[0]);
                        _numberHeadings = int.Parse(input_line[1]);
                        _numberWaveFrequencies = int.Parse(input_line[2]);
                    }
                    else
                    {
                        return false;
                    }

                    // Card 16: Number of sets
                    _speeds = new double[_numberSpeeds];
                    // Every per-speed array is created before the loop, so each index 0..count-1
                    // is filled by its matching line.
                    _sinkage = new double[_numberSpeeds];
                    _trim = new double[_numberSpeeds];
                    _xPositionMotionCS = new double[_numberSpeeds];
                    _zPositionMotionCS = new double[_numberSpeeds];

                    // Each speed line holds speed, sinkage, trim and the x and z position of the
                    // motion coordinate system, in that order.
                    for (int i = 0; i < _numberSpeeds; i++)
                    {
					    input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (input_line.Length == 5)
                        {
                            _speeds[i] = double.Parse(input_line[0]);
                            _sinkage[i] = double.Parse(input_line[1]);
                            _trim[i] = double.Parse(input_line[2]);
                            _xPositionMotionCS[i] = double.Parse(input_line[3]);
                            _zPositionMotionCS[i] = double.Parse(input_line[4]);
                        }
                        else
                        {
                            return false;
                        }

                    }

                    // Card 17: Headings
                    _headings = new double[_numberHeadings];

                    // The heading conversion adds π after turning degrees into radians. For
                    // example, 0° becomes π and 90° becomes 1.5π ≈ 4.712, and
                    // MathUtil.FitToCircularRange then brings the result into 0..2π.
                    for (int i = 0; i < _numberHeadings; i++)
                    {
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (input_line.Length == 1)
                        {
                            double degrees = double.Parse(input_line[0]);
                            // getRun later matches headings by exact double equality, so callers
                            // must pass these converted values (for example from Headings), never
                            // the degrees from the file.
                            double radians = MathUtil.FitToCircularRange(degrees * Math.PI / 180.0 + Math.PI, 0, 2 * Math.PI);
                            _headings[i] = radians;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    
                    // Card 18: Frequencies
                    _waveFrequencies = new double[_numberWaveFrequencies];

                    // Frequencies are stored exactly as read, with no unit conversion.
                    for (int i = 0; i < _numberWaveFrequencies; i++)
                    {
                        input_line = input.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (input_line.Length == 1)
                        {
                            _waveFrequencies[i] = double.Parse(input_line[0]);
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // Read transverse cuts
                    if (_numberOfTransverseCuts > 0)
                    {
                        // The arrays are created only after cards 15–18, because the last three
                        // dimensions come from those counts.
                        _globalForceTransverseCuts = new Complex[3, _numberOfTransverseCuts, _numberWaveFrequencies, _numberHeadings, _numberSpeeds];
                        _globalMomentTransverseCuts = new Complex[3, _numberOfTransverseCuts, _numberWaveFrequencies, _numberHeadings, _numberSpeeds];
                    }
                    
                    // Read longitudinal cuts
                    if (_numberOfLongitudinalCuts > 0)
                    {
                        // The longitudinal arrays use the same index layout as the transverse
                        // ones, sized by the longitudinal cut count.
                        _globalForceLongitudinalCuts = new Complex[3, _numberOfLongitudinalCuts, _numberWaveFrequencies, _numberHeadings, _numberSpeeds];
                        _globalMomentLongitudinalCuts = new Complex[3, _numberOfLongitudinalCuts, _numberWaveFrequencies, _numberHeadings, _numberSpeeds];
                    }

                    // Card 19: set 1 ...
                    for (int i = 0; i < _numberSpeeds; i++)
                    {
                        // The file must follow this nesting: speed outermost, then heading, then
                        // frequency. Each frequency has its transverse block first, then its
                        // longitudinal block.
                        for (int j = 0; j < _numberHeadings; j++)
                        {
                            // Veres calc waveFrequency data loop
                            for (int k = 0; k < _numberWaveFrequencies; k++)
                            {
                                // Transverse cut data loop
                                if (_numberOfTransverseCuts > 0)
                                {
                                    // Read transverse force data
                                    if (ReadTransverseCuts(i, j, k, input) == false)
                                    {
                                        // Any early return here skips CreateEnumeration, so
                                        // RAOList keeps whatever it held before this call.
                                        return false;
                                    }
                                }

                                // Longitudinal cut data loop
                                if (_numberOfLongitudinalCuts > 0)
                                {
                                    // Read longitudinal force data
                                    if (ReadLongitudinalCuts(i, j, k, input) == false)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    // This must run last, because the enumerator reads every filled array through
                    // getRun.
                    CreateEnumeration();
                }
                }
                finally
                {
                    // This line restores the caller's culture even when a parse throws.
                    System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }
            else
            {
                throw new System.IO.FileNotFoundException("Plot file not found.");
            }
            // This line is reached only after all cards and all cut blocks have been read.
            return true;
        }

        /// <summary>
        /// Handles one speed, heading and frequency. It reads two lines per cut for the forces of
        /// all cuts, then two lines per cut for the moments of all cuts, and stores each value
        /// multiplied by its scale factor.
        /// </summary>
        private bool ReadTransverseCuts(int speedIndex, int headingIndex, int frequencyIndex, System.IO.StreamReader input)
        {
            for (int i = 0; i < _numberOfTransverseCuts; i++)
            {
                Complex transverseForceX = new Complex();
                Complex transverseForceY = new Complex();
                Complex transverseForceZ = new Complex();

                // Parentheses and commas become spaces, so a line such as "(0.1,-0.2) (0.3,0.4)"
                // yields four tokens. The first pair goes to x and the second pair to y, each
                // through SetCanonical.
                string[] input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 4)
                {
                    transverseForceX.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                    transverseForceY.SetCanonical(double.Parse(input_line[2]), double.Parse(input_line[3]));
                }
                else
                {
                    return false;
                }
                // The second line of each cut holds only the z pair, so exactly two tokens are
                // required.
                input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 2)
                {
                    transverseForceZ.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                }
                else
                {
                    return false;
                }
                // Index 0, 1 and 2 of the first dimension hold x, y and z. Multiplying by
                // _forceScale turns the file's values into the stored loads.
                _globalForceTransverseCuts[0, i, frequencyIndex, headingIndex, speedIndex] = transverseForceX * _forceScale;
                _globalForceTransverseCuts[1, i, frequencyIndex, headingIndex, speedIndex] = transverseForceY * _forceScale;
                _globalForceTransverseCuts[2, i, frequencyIndex, headingIndex, speedIndex] = transverseForceZ * _forceScale;
            }

            // The moment lines start only after the force lines of every cut. Reading in any other
            // order would place values in the wrong cut.
            for (int i = 0; i < _numberOfTransverseCuts; i++)
            {
                Complex transverseMomentX = new Complex();
                Complex transverseMomentY = new Complex();
                Complex transverseMomentZ = new Complex();

                string[] input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 4)
                {
                    transverseMomentX.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                    transverseMomentY.SetCanonical(double.Parse(input_line[2]), double.Parse(input_line[3]));
                }
                else
                {
                    return false;
                }
                input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 2)
                {
                    transverseMomentZ.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                }
                else
                {
                    return false;
                }
                // Moments use _momentScale, which is one more factor of Lpp than the force scale.
                _globalMomentTransverseCuts[0, i, frequencyIndex, headingIndex, speedIndex] = transverseMomentX * _momentScale;
                _globalMomentTransverseCuts[1, i, frequencyIndex, headingIndex, speedIndex] = transverseMomentY * _momentScale;
                _globalMomentTransverseCuts[2, i, frequencyIndex, headingIndex, speedIndex] = transverseMomentZ * _momentScale;
            }
            return true;
        }

        /// <summary>
        /// Same two-line layout and force-then-moment order as ReadTransverseCuts, written into the
        /// longitudinal arrays.
        /// </summary>
        private bool ReadLongitudinalCuts(int speedIndex, int headingIndex, int frequencyIndex, System.IO.StreamReader input)
        {
            for (int i = 0; i < _numberOfLongitudinalCuts; i++)
            {
                Complex longitudinalForceX = new Complex();
                Complex longitudinalForceY = new Complex();
                Complex longitudinalForceZ = new Complex();

                string[] input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 4)
                {
                    longitudinalForceX.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                    longitudinalForceY.SetCanonical(double.Parse(input_line[2]), double.Parse(input_line[3]));
                }
                else
                {
                    return false;
                }
                input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 2)
                {
                    longitudinalForceZ.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                }
                else
                {
                    return false;
                }
                // The stored force values are multiplied by _forceScale, as for transverse cuts.
                _globalForceLongitudinalCuts[0, i, frequencyIndex, headingIndex, speedIndex] = longitudinalForceX * _forceScale;
                _globalForceLongitudinalCuts[1, i, frequencyIndex, headingIndex, speedIndex] = longitudinalForceY * _forceScale;
                _globalForceLongitudinalCuts[2, i, frequencyIndex, headingIndex, speedIndex] = longitudinalForceZ * _forceScale;
            }

            for (int i = 0; i < _numberOfLongitudinalCuts; i++)
            {
                Complex longitudinalMomentX = new Complex();
                Complex longitudinalMomentY = new Complex();
                Complex longitudinalMomentZ = new Complex();

                string[] input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 4)
                {
                    longitudinalMomentX.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                    longitudinalMomentY.SetCanonical(double.Parse(input_line[2]), double.Parse(input_line[3]));
                }
                else
                {
                    return false;
                }
                input_line = input.ReadLine().Replace("(", " ").Replace(")", " ").Replace(",", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (input_line.Length == 2)
                {
                    longitudinalMomentZ.SetCanonical(double.Parse(input_line[0]), double.Parse(input_line[1]));
                }
                else
                {
                    return false;
                }
                // The stored moment values are multiplied by _momentScale.
                _globalMomentLongitudinalCuts[0, i, frequencyIndex, headingIndex, speedIndex] = longitudinalMomentX * _momentScale;
                _globalMomentLongitudinalCuts[1, i, frequencyIndex, headingIndex, speedIndex] = longitudinalMomentY * _momentScale;
                _globalMomentLongitudinalCuts[2, i, frequencyIndex, headingIndex, speedIndex] = longitudinalMomentZ * _momentScale;
            }
            return true;
        }

        /// <summary>
        /// Holds the sets built by the last complete Read. RAOList hands out this same object, not
        /// a copy.
        /// </summary>
        IList<RAOLoadDataSet> _transferFunctions;

        void CreateEnumeration()
        {
            // The list is replaced, so reading twice into the same instance keeps only the last file's sets.
            _transferFunctions.Clear();
            // Iterating this object runs the explicit IEnumerable.GetEnumerator below, which calls
            // getRun for every set, so the list holds fully built sets.
            foreach (RAOLoadDataSet LoadRun in this)
                _transferFunctions.Add(LoadRun);
        }

        /// <summary>
        /// The list is empty until a Read succeeds, and a later successful Read changes its
        /// contents in place.
        /// </summary>
        public IList<RAOLoadDataSet> RAOList { get { return _transferFunctions; } }

        /// <summary>
        /// Builds one frequency series for a given load, cut type, direction, cut and run. The
        /// result has one entry per wave frequency, in file order. Direction and cutNumber are not
        /// checked here; an out-of-range value throws IndexOutOfRangeException from the array.
        /// </summary>
        public IList<Complex> getRun(LoadType loadType, CutType cutType, int direction,
                                    int cutNumber, double heading, double velocity)
        {
            //compute indexes
            int iHeading = Array.IndexOf(Headings, heading);
            // Array.IndexOf compares doubles exactly and returns the first match. With duplicate
            // headings or speeds, every request gets the first entry's data.
            int iSpeed = Array.IndexOf(Speeds, velocity);
            if(iHeading == -1)
                throw new ArgumentException("Heading not found");
            if(iSpeed == -1)
                throw new ArgumentException("Velocity not found");

            IList<Complex> run = new List<Complex>();

            if (loadType == LoadType.Force)
            {
                if (cutType == CutType.Transverse)
                {
                    // WaveFrequencies.Length equals the third dimension of the array, so w covers
                    // every stored frequency.
                    for (int w = 0; w < WaveFrequencies.Length; w++)
                        run.Add(_globalForceTransverseCuts[direction, cutNumber, w, iHeading, iSpeed]);
                    return run;
                }
                else if (cutType == CutType.Longitudinal)
                {
                    for (int w = 0; w < WaveFrequencies.Length; w++)
                        run.Add(_globalForceLongitudinalCuts[direction, cutNumber, w, iHeading, iSpeed]);
                    return run;
                }
            }
            else if (loadType == LoadType.Moment)
            {
                if (cutType == CutType.Transverse)
                {
                    for (int w = 0; w < WaveFrequencies.Length; w++)
                        run.Add(_globalMomentTransverseCuts[direction, cutNumber, w, iHeading, iSpeed]);
                    return run;
                }
                else if (cutType == CutType.Longitudinal)
                {
                    for (int w = 0; w < WaveFrequencies.Length; w++)
                        run.Add(_globalMomentLongitudinalCuts[direction, cutNumber, w, iHeading, iSpeed]);
                    return run;
                }
            }

            // Reached only when loadType or cutType is neither of the values handled above.
            throw new ArgumentException("RAO not found");
        }
        #endregion


        #region Methods
        /// <summary>
        /// Finds transverse frame at mid-ship
        /// </summary>
        public int FindMidSection()
        {
            // The result stays -1 only if no distance is less than infinity, which can happen when
            // positions are NaN.
            int result = -1;
            double distance;

            // The target is the midpoint between the first and last cut positions. A null position
            // array throws NullReferenceException here, and an empty one throws
            // IndexOutOfRangeException.
            double target = 0.5 * (_positionOfTransverseCuts[0] + _positionOfTransverseCuts[_positionOfTransverseCuts.Length - 1]);
            double bestToTarget = Double.PositiveInfinity;
            for (int transverseCut = 0; transverseCut < _positionOfTransverseCuts.Length; transverseCut++)
            {
                distance = Math.Abs(_positionOfTransverseCuts[transverseCut] - target);
                // The strict comparison means that on a tie the earlier cut wins. For example,
                // cuts at 10, 20, 45 and 90 give a target of 50 and distances 40, 30, 5 and 40, so
                // the result is 2.
                if (distance < bestToTarget)
                {
                    result = transverseCut;
                    bestToTarget = distance;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the six sectional force and moment transfer functions of a transverse cut
        /// </summary>
        public ComplexVal[] GetRAOStandardVector(int speedIndex, int headingIndex, 
                                            int frequencyIndex, int iSec)
        {
            // With no transverse cuts, six default entries are returned instead of indexing the
            // arrays. The same holds when the cut array was never allocated.
            if (_positionOfTransverseCuts == null || _positionOfTransverseCuts.Length < 1)
            {
                ComplexVal[] XXX0 = new ComplexVal[6];
                return XXX0;
            }
            // These signs flip x and y of both force and moment and keep both z values. For
            // example, a force x of (2, 3) becomes (-2, -3).
            double[] LCGFactor = { -1, -1, 1, -1, -1, 1 };


            // Elements are ordered force x, y, z, then moment x, y, z, all for transverse cut
            // iSec.
            ComplexVal[] RAOs = new ComplexVal[]
            { 
        new ComplexVal((ComplexVal)(_globalForceTransverseCuts[0,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[0])),
        new ComplexVal((ComplexVal)(_globalForceTransverseCuts[1,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[1])),
        new ComplexVal((ComplexVal)(_globalForceTransverseCuts[2,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[2])),
        new ComplexVal((ComplexVal)(_globalMomentTransverseCuts[0,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[3])),
        new ComplexVal((ComplexVal)(_globalMomentTransverseCuts[1,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[4])),
        new ComplexVal((ComplexVal)(_globalMomentTransverseCuts[2,iSec,frequencyIndex,headingIndex,speedIndex]*LCGFactor[5]))
            };
            return RAOs;
        }

        #endregion
        #region Accessors
        /// <summary>
        /// Returns the path given to the last Read call, even if that call failed.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }
        public string ProgramVersion
        {
            get { return _programVersion; }
        }
        public string FileType
        {
            get { return _fileType; }
        }
        public double Rho
        {
            get { return _rho; }
        }
        public double Gravity
        {
            get { return _gravity; }
        }
        public double Lpp
        {
            get { return _lpp; }
        }
        public double Breadth
        {
            get { return _breadth; }
        }
        public double Draft
        {
            get { return _draft; }
        }
        /// <summary>
        /// Holds card 5's two values as x and z, with y always 0.
        /// </summary>
        public Point3DVal Cg
        {
            get { return _cg; }
        }
        public double Mass
        {
            get { return _mass; }
        }
        /// <summary>
        /// Returns r44 from card 6; the three properties below return r55, r66 and r64.
        /// </summary>
        public double RollGyradius
        {
            get { return _r44; }
        }
        public double PitchGyradius
        {
            get { return _r55; }
        }
        public double YawGyradius
        {
            get { return _r66; }
        }
        public double YawRollGyradius
        {
            get { return _r64; }
        }
        public HydrodynamicMethodType HydrodynamicMethod
        {
            get { return _hydrodynamicMethod; }
        }
        public GlobalLoadsType GlobalLoadsMethod
        {
            get { return _globalLoadsMethod; }
        }
        public MassDistributionType MassDistributionMethod
        {
            get { return _massDistributionMethod; }
        }
        public int NumberOfTransverseCuts
        {
            get { return _numberOfTransverseCuts; }
        }
        public int NumberOfLongitudinalCuts
        {
            get { return _numberOfLongitudinalCuts; }
        }
        /// <summary>
        /// Returns the internal array itself, so changes made by a caller alter this object's data.
        /// The value is null when there are no transverse cuts.
        /// </summary>
        public double[] PositionOfTransverseCuts
        {
            get { return _positionOfTransverseCuts; }
        }
        public double[] PositionOfLongitudinalCuts
        {
            get { return _positionOfLongitudinalCuts; }
        }
        public int NumberSpeeds
        {
            get { return _numberSpeeds; }
        }
        public int NumberHeadings
        {
            get { return _numberHeadings; }
        }
        public int NumberWaveFrequencies
        {
            get { return _numberWaveFrequencies; }
        }
        public double[] Speeds
        {
            get { return _speeds; }
        }
        /// <summary>
        /// Holds values in radians after the card 17 conversion; this is the same array getRun
        /// searches by exact value.
        /// </summary>
        public double[] Headings
        {
            get { return _headings; }
        }
        public double[] WaveFrequencies
        {
            get { return _waveFrequencies; }
        }
        /// <summary>
        /// Builds a new list on every get, holding each index 0..2 whose card 9 force flag equals
        /// exactly 1. Flags 1, 0, 1 give [0, 2].
        /// </summary>
        public ArrayList ForceTransDirections
        {
            get
            {
                ArrayList forceDirections = new ArrayList(3);
                for (int direction = 0; direction < 3; direction++)
                {
                    if (_forceXCalulatedForDirection[direction] == 1)
                    {
                        forceDirections.Add(direction);
                    }
                }
                return forceDirections;
            }
        }
        /// <summary>
        /// Uses the moment flags from the last three values of card 9.
        /// </summary>
        public ArrayList MomentTransDirections
        {
            get
            {
                ArrayList momentDirections = new ArrayList(3);
                for (int direction = 0; direction < 3; direction++)
                {
                    if (_momentXCalulatedForDirection[direction] == 1)
                    {
                        momentDirections.Add(direction);
                    }
                }
                return momentDirections;
            }
        }
        /// <summary>
        /// Uses the force flags from card 12, for longitudinal cuts.
        /// </summary>
        public ArrayList ForceLongDirections
        {
            get
            {
                ArrayList forceDirections = new ArrayList(3);
                for (int direction = 0; direction < 3; direction++)
                {
                    if (_forceYCalulatedForDirection[direction] == 1)
                    {
                        forceDirections.Add(direction);
                    }
                }
                return forceDirections;
            }
        }
        /// <summary>
        /// Uses the moment flags from card 12.
        /// </summary>
        public ArrayList MomentLongDirections
        {
            get
            {
                ArrayList momentDirections = new ArrayList(3);
                for (int direction = 0; direction < 3; direction++)
                {
                    if (_momentYCalulatedForDirection[direction] == 1)
                    {
                        momentDirections.Add(direction);
                    }
                }
                return momentDirections;
            }
        }

        /// <summary>
        /// These four overrides only call the base class. None of the fields read from the file are
        /// written or read by them.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields sets lazily in four groups: longitudinal forces, transverse forces, longitudinal
        /// moments, then transverse moments. Within each group the order is cut, flagged direction,
        /// heading, then speed. With 2 transverse cuts, force flags 1 1 1, moment flags 0 0 1, no
        /// longitudinal cuts, 3 headings and 2 speeds, this yields 2·3·3·2 + 2·1·3·2 = 48 sets.
        /// Before any Read all counts are zero, so it yields nothing.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            int cutN;
            CutType C = CutType.Longitudinal;
            LoadType F = LoadType.Force;
            for (cutN = 0; cutN < NumberOfLongitudinalCuts; cutN++)
            {
                foreach (int dir in ForceLongDirections)
                {
                    foreach (double h in Headings)
                    {
                        foreach (double v in Speeds)
                            yield return new RAOLoadDataSet(F, dir, C, _positionOfLongitudinalCuts[cutN],
                                h, v, WaveFrequencies, getRun(F, C, dir, cutN, h, v));
                    }
                }
            }

            // The transverse force group runs second, after every longitudinal force set.
            C = CutType.Transverse;
            F = LoadType.Force;
            for (cutN = 0; cutN < NumberOfTransverseCuts; cutN++)
            {
                foreach (int dir in ForceTransDirections)
                {
                    foreach (double h in Headings)
                    {
                        foreach (double v in Speeds)
                            yield return new RAOLoadDataSet(F, dir, C, _positionOfTransverseCuts[cutN],
                                h, v, WaveFrequencies, getRun(F, C, dir, cutN, h, v));
                    }
                }
            }

            // The longitudinal moment group runs third and uses the card 12 moment flags.
            C = CutType.Longitudinal;
            F = LoadType.Moment;
            for (cutN = 0; cutN < NumberOfLongitudinalCuts; cutN++)
            {
                foreach (int dir in MomentLongDirections)
                {
                    foreach (double h in Headings)
                    {
                        foreach (double v in Speeds)
                            yield return new RAOLoadDataSet(F, dir, C, _positionOfLongitudinalCuts[cutN],
                                h, v, WaveFrequencies, getRun(F, C, dir, cutN, h, v));
                    }
                }
            }

            // The transverse moment group runs last and uses the card 9 moment flags.
            C = CutType.Transverse;
            F = LoadType.Moment;
            for (cutN = 0; cutN < NumberOfTransverseCuts; cutN++)
            {
                foreach (int dir in MomentTransDirections)
                {
                    foreach (double h in Headings)
                    {
                        foreach (double v in Speeds)
                            yield return new RAOLoadDataSet(F, dir, C, _positionOfTransverseCuts[cutN],
                                h, v, WaveFrequencies, getRun(F, C, dir, cutN, h, v));
                    }
                }
            }
        }


        #endregion

        /// <summary>
        /// Counts by running the whole enumerator again, building every frequency list along the
        /// way, instead of reading the cached RAOList.
        /// </summary>
        public int NumberOfSets
        {
            get
            {
                int sets = 0;
                foreach (RAOLoadDataSet dataSet in this)
                {
                    sets++;
                }
                return sets;
            }
        }

        #region IRAODataSets Members

        /// <summary>
        /// Each interface property returns a new List copy. Before Read the arrays are null, and
        /// the List constructor then throws ArgumentNullException.
        /// </summary>
        IList<double> IRAODataSets.Headings
        {
            get { return new List<double>(_headings); }
        }

        /// <summary>
        /// Returns the speeds as a copy, so changes to the list do not reach _speeds.
        /// </summary>
        IList<double> IRAODataSets.Speeds
        {
            get { return new List<double>(_speeds); }
        }

        /// <summary>
        /// Returns the frequencies as a copy, in file order.
        /// </summary>
        IList<double> IRAODataSets.WaveFrequencies
        {
            get { return new List<double>(_waveFrequencies); }
        }

        /// <summary>
        /// Forwards to NumberOfSets, which runs the full enumeration on each call.
        /// </summary>
        int IRAODataSets.NumberOfSets
        {
            get { return NumberOfSets; }
        }

        #endregion
    }
}

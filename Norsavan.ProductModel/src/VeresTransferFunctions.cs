using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Reader for .1 Veres output files (AKA PLOTT file from Wamit).  One .1 file contains all transfer functions for all
    /// Speeds, Wave Headings, Wave Frequencies, and Response variables computed for a body.
    /// </summary>
    public class VeresTransferFunctions : IRAODataSets, IEnumerable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VeresTransferFunctions()
        {
            // Holds exactly five header cards, filled in file order: plot, title, plot style,
            // controller input and units.
            _cardId = new string[5];
            // Stays null until a read reaches the data section. Any getter called before that
            // fails on the null array.
            _transferFunctions = null;
            _speeds = new List<double>();
            _headings = new List<double>();
            _waveFrequencies = new List<double>();
            _transferFunctionList = new List<RAOMotionDataSet>();
        }

        /// <summary>
        /// Read a .1 file.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <returns></returns>
        public bool Read(string fileName)
        {
            // Read can be called again on the same object. Clearing the lists keeps values from an
            // earlier file from mixing with the new ones, because values are only added when they
            // are not already present.
            _fileName = fileName;
            _speeds.Clear();
            _headings.Clear();
            _waveFrequencies.Clear();
            _transferFunctionList.Clear();
            // Input and Output File operation
            if (File.Exists(fileName))
            {
                // A missing file throws. A malformed line makes Read return false instead, so
                // callers must handle both outcomes. After a false return, the fields hold
                // whatever was parsed before the bad line.
                using (StreamReader reader = File.OpenText(fileName))
                {
                    /*--------------------------------------------
                     Program version associated with .1 file
                      and .2 file version number
                     -----------------------------------------------
                     Program version: (text)
                     File version: (text)
                    --------------------------------------------*/
                    string[] versions = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Every header line is checked only for its token count. ReadLine returns null
                    // at end of file, and the Split on that null throws rather than returning
                    // false.
                    if (versions.Length == 2)
                    {
                        _programVersion = versions[0]; 
                        _fileVersion    = versions[1];
                    }
                    else
                        return false;
                    /*--------------------------------------------
                     Program Execution Case (PEC):
                     IFRC,IWAVE (text)
                     LAUNCH  = Test shows WAMIT wrote out program 
                     execution parameters
                    --------------------------------------------*/
                    _fileType = reader.ReadLine();
                    /*--------------------------------------------
                     Plot card DO NOT MODIFY
                    --------------------------------------------*/
                    _cardId[0] = reader.ReadLine();
                    /*--------------------------------------------
                     Title card DO NOT MODIFY
                    --------------------------------------------*/
                    _cardId[1] = reader.ReadLine();
                    /*--------------------------------------------
                     Plot style card DO NOT MODIFY
                    --------------------------------------------*/
                    _cardId[2] = reader.ReadLine();
                    /*--------------------------------------------
                     Controller input card DO NOT MODIFY
                    --------------------------------------------*/
                    _cardId[3] = reader.ReadLine();
                    /*--------------------------------------------
                     Units card
                    --------------------------------------------*/
                    _cardId[4] = reader.ReadLine();

                    /*--------------------------------------------
                     Physical quantities: ND options are default
                     NDPSTP,NDEQST,NDWAMI (logical flags for 
                     consistency with .2 file) t
                     RHOSEA  = Density
                     G       = Gravity acceleration
                     FRLEN   = Froude scaling length
                    --------------------------------------------*/
                    string[] var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // double.Parse uses the invariant culture, so a period is always the decimal
                    // separator. int.Parse uses the current culture.
                    if (var.Length == 3)
                    {
                        _rho = double.Parse(var[0], CultureInfo.InvariantCulture);
                        _gravity = double.Parse(var[1], CultureInfo.InvariantCulture);
                        _lengthScale = double.Parse(var[2], CultureInfo.InvariantCulture);
                    }
                    else
                        return false;

                    /*--------------------------------------------*/
                    //Hull dimensions: LPP, BWL, TROB
                    //--------------------------------------------
                    var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (var.Length == 3)
                    {
                        // Hull sizes are multiplied by the Froude length scale. The conversion
                        // factors below use the scaled length, so these lines must run before
                        // vConv and tConv are computed.
                        _length = double.Parse(var[0], CultureInfo.InvariantCulture)*_lengthScale;
                        _beam = double.Parse(var[1], CultureInfo.InvariantCulture)*_lengthScale;
                        _draft = double.Parse(var[2], CultureInfo.InvariantCulture)*_lengthScale;
                    }
                    else
                        return false;

                    /*--------------------------------------------
                    Center of gravity: WLCG,VCG
                    --------------------------------------------*/
                    var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (var.Length == 2)
                    {
                        // The centre-of-gravity values get the same length scaling as the hull
                        // sizes.
                        _lcg = double.Parse(var[0], CultureInfo.InvariantCulture)*_lengthScale;
                        _vcg = double.Parse(var[1], CultureInfo.InvariantCulture)*_lengthScale;
                    }
                    else
                        return false;

                    /*--------------------------------------------
                     Dimensional conversion factors
                    --------------------------------------------*/
                    double vConv = Math.Sqrt(_length*_gravity);
                    // tConv equals sqrt(g / L). With L = 100 and g = 9.81 it is about 0.313, so a
                    // file frequency of 2.0 becomes about 0.626. A length of zero makes this
                    // factor infinite.
                    double tConv = 1.0/Math.Sqrt(_length/_gravity);

                    /*--------------------------------------------
                     Wave Parameters: NC,NBT (should be number of headings)
                     NFRQ 
                    --------------------------------------------*/
                    var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (var.Length == 3)
                    {
                        // These three counts size the 4-D array and drive every nested loop below.
                        // If they disagree with the body of the file, reading goes out of step
                        // with the lines.
                        _numberSpeeds = int.Parse(var[0]);
                        _numberHeadings = int.Parse(var[1]);
                        _numberFrequencies = int.Parse(var[2]);
                    }
                    else
                        return false;
                    /*--------------------------------------------
                     Number of  DOF or response variables in this .1 file
                    --------------------------------------------*/
                    var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (var.Length == 1)
                    {
                        _numberResponses = int.Parse(var[0]);
                    }
                    else
                        return false;
                    
                    // One identifier is created per response, in file order. The enumeration and
                    // GetMotionType later rely on this order.
                    _responseIds = new VeresResponseId[_numberResponses];
                    /*--------------------------------------------
                     NNRESP*cards containing response variables identifiers
                     in order by  rowsymetryunitsname by NNRESP 
                    --------------------------------------------*/
                    for (int ii = 0; ii < _numberResponses; ii++)
                    {
                        _responseIds[ii] = new VeresResponseId();
                        var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (var.Length == 4)
                        {
                            // Response numbers in the file start at 1. Storing them minus one
                            // makes them match the 0-based response slot in the array, which
                            // GetMotionType looks up.
                            _responseIds[ii].ResponseId = int.Parse(var[0]) - 1;
                            _responseIds[ii].Symetry = int.Parse(var[1]);
                            _responseIds[ii].Units = var[2];
                            _responseIds[ii].Name = var[3];
                            continue;
                        }
                        return false;
                    }

                    /*--------------------------------------------
                     NVxNHxNFRQ*NNRESP+1 cards containting (in order)
                                   JSPD, VS, BH, BV, LP (spheroidal card)
                                   nprob, rkhcon,fi*rkhcon,akm*rkhcon
                   --------------------------------------------*/
                    _transferFunctions = new Complex[_numberSpeeds, _numberHeadings, _numberFrequencies, _numberResponses];
                    /*--------------------------------------------
 rkhcompdf*cos(theta) *VS/g = 2 from eq (314) pg 48 wamit manual

 therefore,
 sqrt(rkhcon*g/length(rkhcon,g))=1 

 if you can use these wave cards (which are dimensional quantities) 
 as inputs to the ODE solvers (which are non-dimensional equations),
 skip this next bit...

 if you want to see what this next chunk is doing, feel free to add.,..
 
 set rkhcond = rkvon/rhocod(J) where
 rkhcond=amkrkhcon

 the simplification i will use here is the dimensionless wave freqeuncy 
 defined as:
 w = (w*sqrt(length(g)))/g*tot
--------------------------------------------*/
                    for (int ii = 0; ii < _numberSpeeds; ii++)
                    {
                        var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Each speed block opens with a six-token card. Only its token count is
                        // checked. Speeds themselves are taken from the per-frequency cards below.
                        if (var.Length == 6)
                        {
                            /*
                             * 
                             * Speed: justTheSpeed VS symetry(not used) BH,BV wave direction LP (I believe this is head sea?)
                             */
                        }
                        else
                            return false;
                        // Headings must repeat inside each speed, and frequencies inside each
                        // heading, in this nesting. The order of lines in the file has to match
                        // it.
                        for (int jj = 0; jj < _numberHeadings; jj++)
                        {
                            for (int kk = 0; kk < _numberFrequencies; kk++)
                            {
                                var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                if (var.Length == 3)
                                {
                                    double spd = (double.Parse(var[0], CultureInfo.InvariantCulture)*vConv);
                                    // The file heading is rotated by pi and wrapped back into the
                                    // 0 to 2*pi range. For example, 0 becomes pi and pi becomes 0
                                    // (or 2*pi, depending on how the wrap treats the boundary).
                                    double head = MathUtil.FitToCircularRange((double.Parse(var[1], CultureInfo.InvariantCulture)+Math.PI), 0, 2*Math.PI);
                                    double freq = (double.Parse(var[2], CultureInfo.InvariantCulture)*tConv);
                                    // Values are de-duplicated by exact double equality and kept
                                    // in order of first appearance. The position of a value in
                                    // each list is assumed to equal the loop index used for the
                                    // array. Two values that differ only by rounding would add an
                                    // extra entry and break that match.
                                    if (!_speeds.Contains(spd))
                                        _speeds.Add(spd);
                                    if (!_headings.Contains(head))
                                        _headings.Add(head);
                                    if (!_waveFrequencies.Contains(freq))
                                        _waveFrequencies.Add(freq);
                                    // NP  = probability level index (ignored)
                                    // RKVCON  = reference wavenumber
                                    // FNORM   = normalized wave frequency
                                    // AKM     = normalized wavenumber
                                }
                                else
                                    return false;

                                //NFASET*NNRESP rows of
                                //--------------------------------------------
                                //JNRESP AVAL PHSA
                                //--------------------------------------------
                                for (int respIdx = 0; respIdx < _numberResponses; respIdx++)
                                {
                                    var = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (var.Length == 3)
                                    {
                                        // The response number on the row selects the identifier
                                        // whose units are checked. The row's position, respIdx,
                                        // selects the array slot, so rows are expected in response
                                        // order.
                                        int responseIdx  = int.Parse(var[0])-1;
                                        double amplitude = double.Parse(var[1], CultureInfo.InvariantCulture);
                                        double phase     = double.Parse(var[2], CultureInfo.InvariantCulture);
                                        // Only responses whose units are exactly "m" get the
                                        // length scale. All other responses keep the values from
                                        // the file.
                                        if (_responseIds[responseIdx].Units == "m")
                                            _transferFunctions[ii, jj, kk, respIdx] =
                                                _lengthScale*
                                                new Complex(
                                                    amplitude,
                                                    phase);
                                        else
                                            _transferFunctions[ii, jj, kk, respIdx] = new Complex(amplitude, phase);
                                    }
                                    else
                                        return false;
                                }
                            }
                        }
                    }
                    // The enumeration reads the finished array and the speed, heading and
                    // frequency lists, so it must run only after every block has been parsed.
                    CreateEnumeration();
                }
            }
            else
                throw new FileNotFoundException("Plot file not found.");
            return true;
        }

        private void CreateEnumeration()
        {
            foreach (RAOMotionDataSet rao in this)
            {
                _transferFunctionList.Add(rao);                
            }
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSurge(int speedIndex, int headingIndex, int frequencyIndex)
        {
            // Slots 0 to 5 are assumed to hold Surge, Sway, Heave, Roll, Pitch and Yaw in that
            // order. A file with fewer than six responses makes these getters throw an index
            // exception.
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 0]);
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSway(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 1]);
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetHeave(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 2]);
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetRoll(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 3]);
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetPitch(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 4]);
        }

        /// <summary>
        /// Transfer function (RAO) value for at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetYaw(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return new Complex(_transferFunctions[speedIndex, headingIndex, frequencyIndex, 5]);
        }

        /// <summary>
        /// Transfer function (RAO) value for Surge velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSurgeVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            // Velocity and acceleration use the frequency of encounter, not the wave frequency.
            // They therefore depend on both speed and heading.
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 0);
        }

        /// <summary>
        /// Transfer function (RAO) value for Sway velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSwayVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 1);
        }

        /// <summary>
        /// Transfer function (RAO) value for Heave velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetHeaveVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 2);
        }
        /// <summary>
        /// Transfer function (RAO) value for Roll velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetRollVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 3);
        }

        /// <summary>
        /// Transfer function (RAO) value for Pitch velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetPitchVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 4);
        }

        /// <summary>
        /// Transfer function (RAO) value for Yaw velocity at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetYawVelocity(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeVelocity(speedIndex, headingIndex, frequencyIndex, 5);
        }

        /// <summary>
        /// Transfer function (RAO) value for Surge acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSurgeAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 0);
        }

        /// <summary>
        /// Transfer function (RAO) value for Sway acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetSwayAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 1);
        }

        /// <summary>
        /// Transfer function (RAO) value for Heave acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetHeaveAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 2);
        }

        /// <summary>
        /// Transfer function (RAO) value for Roll acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetRollAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 3);
        }

        /// <summary>
        /// Transfer function (RAO) value for Pitch acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetPitchAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 4);
        }

        /// <summary>
        /// Transfer function (RAO) value for Yaw acceleration at a speed and heading, and Wave frequency.
        /// </summary>
        /// <param name="speedIndex">Which speed to use (0-based index)</param>
        /// <param name="headingIndex">Which heading to use (0-based index)</param>
        /// <param name="frequencyIndex">Which Wave Frequency to use (0-based index)</param>
        /// <returns>A Complex number representing a transfer function value</returns>
        public Complex GetYawAcceleration(int speedIndex, int headingIndex, int frequencyIndex)
        {
            return computeAcceleration(speedIndex, headingIndex, frequencyIndex, 5);
        }

        /// <summary>
        /// Group all displacement and acceleration RAOs for a given speed and wave/heave frequency.  The set of
        /// Displacements and Accelerations make up the set of coeficients for the Pxx parameters used in the Dynamic Stability equations.
        /// </summary>
        /// <param name="speedIndex">Vessel Speed Index (zero-based)</param>
        /// <param name="headingIndex">Wave Heading Index (zero-based)</param>
        /// <param name="waveFrequencyIndex">Wave (Heave) Frequency Index (zero-based)</param>
        /// <param name="displacements">Output collection of RAO displacements</param>
        /// <param name="accelerations">Output collection of RAO accelerations</param>
        /// <returns>True if successful, False if not.</returns>
        public bool GetDisplacementsAccelerations(int speedIndex, int headingIndex, int waveFrequencyIndex,
            out IDictionary<MotionType, Complex> displacements,
            out IDictionary<MotionType, Complex> accelerations)
        {
            IDictionary<MotionType, Complex> dummy;
            // Velocities are computed and then discarded. Only displacements and accelerations
            // reach the caller.
            return GetDisplacementsVelocitiesAccelerations(speedIndex, headingIndex, waveFrequencyIndex, out displacements, out dummy, out accelerations);
        }

        /// <summary>
        /// Group all displacement, velocity, and acceleration RAOs for a given speed and wave/heave frequency.  The set of
        /// Displacements and Accelerations make up the set of coeficients for the Pxx parameters used in the Dynamic Stability equations.
        /// </summary>
        /// <param name="speedIndex">Vessel Speed Index (zero-based)</param>
        /// <param name="headingIndex">Wave Heading Index (zero-based)</param>
        /// <param name="waveFrequencyIndex">Wave (Heave) Frequency Index (zero-based)</param>
        /// <param name="displacements">Output collection of RAO displacements</param>
        /// <param name="velocities">Output collection of RAO velocities</param>
        /// <param name="accelerations">Output collection of RAO accelerations</param>
        /// <returns>True if successful, False if not.</returns>
        public bool GetDisplacementsVelocitiesAccelerations(int speedIndex, int headingIndex, int waveFrequencyIndex,
            out IDictionary<MotionType, Complex> displacements,
            out IDictionary<MotionType, Complex> velocities,
            out IDictionary<MotionType, Complex> accelerations)
        {
            // New dictionaries are built on every call, so callers may modify them freely. Add
            // throws if a motion type is added twice.
            displacements = new Dictionary<MotionType, Complex>();
            accelerations = new Dictionary<MotionType, Complex>();
            velocities = new Dictionary<MotionType, Complex>();
            
            displacements.Add(MotionType.Surge, _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 0]);
            displacements.Add(MotionType.Sway,  _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 1]);
            displacements.Add(MotionType.Heave, _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 2]);
            displacements.Add(MotionType.Roll,  _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 3]);
            displacements.Add(MotionType.Pitch, _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 4]);
            displacements.Add(MotionType.Yaw,   _transferFunctions[speedIndex, headingIndex, waveFrequencyIndex, 5]);

            velocities.Add(MotionType.Surge, GetSurgeVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            velocities.Add(MotionType.Sway, GetSwayVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            velocities.Add(MotionType.Heave, GetHeaveVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            velocities.Add(MotionType.Roll, GetRollVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            velocities.Add(MotionType.Pitch, GetPitchVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            velocities.Add(MotionType.Yaw, GetYawVelocity(speedIndex, headingIndex, waveFrequencyIndex));
            
            accelerations.Add(MotionType.Surge, GetSurgeAcceleration(speedIndex, headingIndex, waveFrequencyIndex));
            accelerations.Add(MotionType.Sway,  GetSwayAcceleration(speedIndex, headingIndex, waveFrequencyIndex));
            accelerations.Add(MotionType.Heave, GetHeaveAcceleration(speedIndex, headingIndex, waveFrequencyIndex));
            accelerations.Add(MotionType.Roll,  GetRollAcceleration(speedIndex, headingIndex, waveFrequencyIndex));
            accelerations.Add(MotionType.Pitch, GetPitchAcceleration(speedIndex, headingIndex, waveFrequencyIndex));
            accelerations.Add(MotionType.Yaw,   GetYawAcceleration(speedIndex, headingIndex, waveFrequencyIndex));

            return true;
        }

        private Complex computeVelocity(int speedI, int headingI, int freqI, int dofI)
        {
            double omega = this._waveFrequencies[freqI];
            Complex rao = _transferFunctions[speedI, headingI, freqI, dofI];
            // Encounter frequency is w_e = w − w² cos(heading) U / g. With w = 1, U = 10, g = 9.81
            // and cos = 0.5, w_e = 1 − 0.51 = 0.49. This value can reach zero or become negative
            // at higher speeds.
            double w = omega-(Math.Pow(omega,2)*Math.Cos(_headings[headingI])*_speeds[speedI]/_gravity);
            // The RAO is split into modulus and argument so the derivative can be rebuilt by
            // scaling the modulus by powers of w_e.
            double mod = Complex.Modulus(rao);
            double phs = Complex.Arg(rao);
            double rvel = -mod * w * Math.Sin(phs);
            double ivel = mod * w * Math.Cos(phs);
            return new Complex(rvel,ivel);
        }

        private Complex computeAcceleration(int speedI, int headingI, int freqI, int dofI)
        {
            double omega = this._waveFrequencies[freqI];
            Complex rao = _transferFunctions[speedI, headingI, freqI, dofI];
            double w = omega-(Math.Pow(omega,2)*Math.Cos(_headings[headingI])*_speeds[speedI]/_gravity);
            double mod = Complex.Modulus(rao);
            double phs = Complex.Arg(rao);
            // The acceleration takes the modulus times w_e squared, with the sign flipped. At w_e
            // = 0.49 the amplitude is scaled by about 0.24.
            double racc = -mod * Math.Pow(w,2) * Math.Cos(phs);
            double iacc = -mod * Math.Pow(w,2) * Math.Sin(phs);
            return new Complex(racc, iacc);
        }

        private Complex computeDerivative(int speedI, int headingI, int freqI, int dofI, int order)
        {
            double omega = this._waveFrequencies[freqI];
            Complex rao = _transferFunctions[speedI, headingI, freqI, dofI];
            double w = omega - (Math.Pow(omega, 2)*Math.Cos(_headings[headingI])*_speeds[speedI]/_gravity);
            // The modulus is scaled by w_e raised to the order of the derivative.
            double mod = Complex.Modulus(rao)*Math.Pow(w, order);
            double phs = Complex.Arg(rao);
            double cosPhs = Math.Cos(phs);
            double sinPhs = Math.Sin(phs);
            double rder;
            double ider;
            // Each case multiplies the RAO by i raised to the order: a quarter turn of phase per
            // differentiation, with the sign pattern repeating every four orders.
            switch((int)Math.IEEERemainder(order,4))
            {
                case 0:
                    rder = mod*cosPhs;
                    ider = mod*sinPhs;
                    break;
                case 1:
                    rder = - mod*sinPhs;
                    ider =   mod*cosPhs;
                    break;
                case 2:
                    rder = - mod*cosPhs;
                    ider = - mod*sinPhs;
                    break;
                case 3:
                    rder = mod*sinPhs;
                    ider = -mod*cosPhs;
                    break;
                default:
                    throw new ArgumentException("The derivative computation could not return a reasonable value");
            }
            return new Complex(rder, ider);
        }
        #region Properties

        /// <summary>
        /// File name.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Program version that wrote the .1 file.
        /// </summary>
        public string ProgramVersion
        {
            get { return _programVersion; }
        }

        /// <summary>
        /// Veres version of the .1 file.
        /// </summary>
        public string FileVersion
        {
            get { return _fileVersion; }
        }

        /// <summary>
        /// Output File Type
        /// </summary>
        public string FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// Beam.
        /// </summary>
        public double Beam
        {
            get { return _beam; }
        }

        /// <summary>
        /// Draft.
        /// </summary>
        public double Draft
        {
            get { return _draft; }
        }

        public double Vcg
        {
            get { return _vcg; }
        }

        public double Lcg
        {
            get { return _lcg; }
        }

        public double Rho
        {
            get { return _rho; }
        }

        /// <summary>
        /// List of speeds in the file.
        /// </summary>
        public IList<double> Speeds
        {
            // A copy is returned, so callers cannot change the internal list.
            get { return new List<double>(_speeds); }
        }

        /// <summary>
        /// List of wave Headings in the file.
        /// </summary>
        public IList<double> WaveHeadings
        {
            get { return new List<double>(_headings); }
        }

        /// <summary>
        /// List of Wave Frequencies in the file.
        /// </summary>
        public IList<double> WaveFrequencies
        {
            get { return new List<double>(_waveFrequencies); }
        }

        /// <summary>
        /// List of Response Id's in the file.
        /// </summary>
        public IList<VeresResponseId> ResponseIds
        {
            // The live array is returned, so changes made through it affect GetMotionType and the
            // enumeration.
            get { return _responseIds; }
        }

        /// <summary>
        /// Total number of Transfer Function data sets in this file.
        /// </summary>
        public int NumberOfSets
        {
            get
            {
                int count = 0;
                // Counting walks the full enumeration, building every data set. The result equals
                // speeds × headings × responses.
                foreach (object rao in this)
                {
                    count++;
                }
                return count;
            }
        }


        /// <summary>
        /// This list is filled by Read after parsing. It is empty before the first read and after
        /// any read that returns false.
        /// </summary>
        public IList<RAOMotionDataSet> RAOList { get { return _transferFunctionList; } }

        #endregion
        #region Private Helpers

        /// <summary>
        /// The index is 0-based, as stored by Read. A response whose name is not one of the six
        /// motions throws, and so does any enumeration that reaches it.
        /// </summary>
        private MotionType GetMotionType(int idx)
        {
            foreach (VeresResponseId ii in ResponseIds)
            {
                if (ii.ResponseId == idx)
                {
                    if (ii.Name == "Surge")
                        return MotionType.Surge;
                    if (ii.Name == "Sway")
                        return MotionType.Sway;
                    if (ii.Name == "Heave")
                        return MotionType.Heave;
                    if (ii.Name == "Roll")
                        return MotionType.Roll;
                    if (ii.Name == "Pitch")
                        return MotionType.Pitch;
                    if (ii.Name == "Yaw")
                        return MotionType.Yaw;
                }
            }
            throw new ArgumentException("No valid motion types associated with response ID");
        }
        #endregion

        #region IEnumerable


        IEnumerator IEnumerable.GetEnumerator()
        {
            // Sets are produced with speed varying slowest and response fastest. Each set holds
            // the whole frequency range for one speed, heading and response.
            for (int speedIdx = 0; speedIdx < _numberSpeeds; speedIdx++)
            {
                for (int headingIdx = 0; headingIdx < _numberHeadings; headingIdx++)
                {
                    for (int respIdx = 0; respIdx < _numberResponses; respIdx++)
                    {
                        IList<Complex> rao = new List<Complex>();
                        // The WaveFrequencies property builds a fresh copy on every access,
                        // including each pass of this loop. Its count is assumed to equal the
                        // frequency dimension of the array.
                        for (int ii = 0; ii < WaveFrequencies.Count; ii++)
                            rao.Add(_transferFunctions[speedIdx, headingIdx, ii, respIdx]);
                        // Each set receives its own copy of the frequency list.
                        yield return new RAOMotionDataSet(GetMotionType(respIdx), _headings[headingIdx], _speeds[speedIdx], WaveFrequencies, rao);
                    }
                }
            }
        }

        #endregion

        #region IRAODataSets

        IList<double> IRAODataSets.Headings
        {
            // Copies are returned here, as with the public properties.
            get { return new List<double>(_headings); }
        }

        IList<double> IRAODataSets.Speeds
        {
            get { return new List<double>(_speeds); }
        }

        IList<double> IRAODataSets.WaveFrequencies
        {
            get { return new List<double>(_waveFrequencies); }
        }

        int IRAODataSets.NumberOfSets
        {
            get { return NumberOfSets; }
        }
        #endregion


        #region Private Members

        private string _fileName;

        /*--------------------------------------------
         Program version associated with .1 file
          and .2 file version number
         -----------------------------------------------
         Program version: (text)
         File version: (text)
        --------------------------------------------*/
        private string _programVersion;
        private string _fileVersion;

        //--------------------------------------------
        /////CARDS

        //Program Execution Case (PEC):
        //IFRC,IWAVE (text)
        //LAUNCH  = Test shows WAMIT wrote out program 
        //execution parameters
        //--------------------------------------------
        private string _fileType;
        //--------------------------------------------*/
        //Plot card DO NOT MODIFY
        //--------------------------------------------*/
        //Title card DO NOT MODIFY
        //--------------------------------------------*/
        //Plot style card DO NOT MODIFY
        //--------------------------------------------*/
        //Controller input card DO NOT MODIFY
        //--------------------------------------------*/
        //Units card
        //--------------------------------------------//
        private string[] _cardId;
        //--------------------------------------------
        //Physical quantities: ND options are default
        //NDPSTP,NDEQST,NDWAMI (logical flags for 
        //consistency with .2 file) t
        //RHOSEA  = Density
        //G       = Gravity acceleration
        //FRLEN   = Froude scaling length
        //--------------------------------------------*/
        private double _rho;
        private double _gravity;
        private double _lengthScale;

        //--------------------------------------------
        //Hull dimensions: LPP, BWL, TROB
        //--------------------------------------------*/
        private double _length;
        private double _beam;
        private double _draft;

        //--------------------------------------------
        //Center of gravity: WLCG,VCG
        //--------------------------------------------*/
        private double _lcg;
        private double _vcg;

        /*--------------------------------------------
         Wave Parameters: NC,NBT (should be number of headings)
         NFRQ 
        --------------------------------------------*/
        int _numberSpeeds;
        int _numberHeadings;
        int _numberFrequencies;
        /*--------------------------------------------
         Number of  DOF or response variables
        --------------------------------------------*/
        int _numberResponses;
        /*--------------------------------------------
         NNRESP*cards containing response variables identifiers
         in order by  rowsymetryunitsname by NNRESP 
        --------------------------------------------*/
        IList<VeresResponseId> _responseIds;
        /*--------------------------------------------
         NVxNHxNFRQ*NNRESP+1 cards containting (in order)
                       JSPD, VS, BH, BV, LP (spheroidal card)
                       nprob, rkhcon,fi*rkhcon,akm*rkhcon
       --------------------------------------------*/
        private Complex[, , ,] _transferFunctions;
        //NFASET*NNRESP rows of
        //--------------------------------------------
        //JNRESP AVAL PHSA
        //--------------------------------------------

        /*--------------------------------------------
 rkhcompdf*cos(theta) *VS/g = 2 from eq (314) pg 48 wamit manual

 therefore,
 sqrt(rkhcon*g/length(rkhcon,g))=1 

 if you can use these wave cards (which are dimensional quantities) 
 as inputs to the ODE solvers (which are non-dimensional equations),
 skip this next bit...

 if you want to see what this next chunk is doing, feel free to add.,..
 
 set rkhcond = rkvon/rhocod(J) where
 rkhcond=amkrkhcon

 the simplification i will use here is the dimensionless wave freqeuncy 
 defined as:
 w = (w*sqrt(length(g)))/g*tot
--------------------------------------------*/
        private IList<double> _speeds;
        /// <summary>
        /// Headings are stored in radians, after the pi rotation. Speeds and frequencies are stored
        /// after dimensional conversion.
        /// </summary>
        private IList<double> _headings;
        private IList<double> _waveFrequencies;
        /*-------------------------
          Converted RAO data files.
          -------------------------*/
        private IList<RAOMotionDataSet> _transferFunctionList; 


        #endregion
    }
}

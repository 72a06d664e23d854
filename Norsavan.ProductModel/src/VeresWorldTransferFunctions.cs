/*
 * Loads a Veres transfer function text file into a four-dimensional table of complex responses
 * indexed by speed, heading, frequency and degree of freedom. The table is served as single
 * values, six-component vectors, per-DOF dictionaries and enumerated RAOMotionDataSet series. Read
 * must run first: it sets the header properties, the lists of distinct speeds, headings and
 * frequencies, and the table, and then caches every enumerated set in RAOList. Velocity and
 * acceleration are not stored; they are derived on request from the stored response, the wave
 * frequency, heading, speed and Gravity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel {

  /// <summary>
  /// Reads Veres transfer function files and exposes the RAO data sets.
  /// </summary>	
  public class VeresWorldTransferFunctions : IRAODataSets, System.Collections.IEnumerable {
    /// <summary>
    /// Holds the five header lines that follow the file type line; Read scans each of them for the
    /// run, ship and loading condition labels.
    /// </summary>
    string[] _cardId;
    int _numberSpeeds;
    int _numberHeadings;
    int _numberFrequencies;
    int _numberDOF;
    IList<double> _speeds;
    IList<double> _sinkage;
    IList<double> _trims;
    IList<double> _xMtn;
    IList<double> _zMtn;
    IList<double> _headings;
    IList<double> _waveFrequencies;
    /// <summary>
    /// Sized by Read from the four counts in the file, in the order speed, heading, frequency,
    /// degree of freedom; it stays null until a read reaches that point.
    /// </summary>
    Complex [,,,] _transferFunctions;

    /// <summary>
    /// Cache filled by CreateEnumeration with one data set per speed, heading and degree of
    /// freedom, and returned as is by RAOList.
    /// </summary>
    IList<RAOMotionDataSet> _transferFunctionList;


    public VeresWorldTransferFunctions () {
      _cardId = new string[5];
      _transferFunctions = null;
      FileType = string.Empty;
      ProgramVersion = string.Empty;
      RunName = string.Empty;
      ShipName = string.Empty;
      LoadingCondition = string.Empty;
      _speeds = new List<double> ();
      _sinkage = new List<double> ();
      _trims = new List<double> ();
      _xMtn = new List<double> ();
      _zMtn = new List<double> ();
      _headings = new List<double> ();
      _waveFrequencies = new List<double> ();
      _transferFunctionList = new List<RAOMotionDataSet> ();
    }

    /// <summary>
    /// Read a complex RAO TransFer fucntion file with readType = 1 specifying the exciting force
    /// ReadType = 8 specifies the heaving, pitching, heaving rao types.
    /// </summary>
    public bool Read (string fileName, int reType = 1) {
      // The value lists are emptied so a new read does not mix in values from an earlier file; the
      // counts and the table are replaced further down once the header parses.
      FileName = fileName;
      _speeds.Clear ();
      _sinkage.Clear();
      _trims.Clear();
      _xMtn.Clear();
      _zMtn.Clear();
      _headings.Clear ();
      _waveFrequencies.Clear ();

      // First test the absolute files
      if (File.Exists (fileName)) {
        // Values in the file are written with a point, so they are read in the invariant culture.
        System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // The Double.Parse calls below pass no culture, so switching the thread culture makes them
        // read a point as the decimal separator; the finally block restores the caller's culture,
        // also when parsing returns false or throws.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        try {
        using (StreamReader f = File.OpenText (fileName)) {
          // File type header
          string substrdash = f.ReadLine ();
          // A first line of the form 'A - B' gives FileType A and ProgramVersion B; a line that
          // splits into any other number of parts is kept whole, untrimmed, as FileType.
          string[] substr = substrdash.Split (new char[]{'-'}, StringSplitOptions.RemoveEmptyEntries);
          if (substr.Length == 2) {
            FileType = substr[0].Trim ();
            ProgramVersion = substr[1].Trim ();
          }
          else {
            FileType = substrdash;
          }

          // Read in the Header Inforamtion
          _cardId[0] = f.ReadLine ();
          _cardId[1] = f.ReadLine ();
          _cardId[2] = f.ReadLine ();
          _cardId[3] = f.ReadLine ();
          _cardId[4] = f.ReadLine ();

          // Each label is matched anywhere in its line, and the value is the text between the
          // first and second colon, trimmed, so 'Ship name: Alpha' yields 'Alpha'; a label that
          // appears in no line leaves its property unchanged.
          foreach (string card in _cardId) {
            if (card.Contains ("Run name: ")) {
              RunName = card.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
            }
            else if (card.Contains ("Ship name: ")) {
              ShipName = card.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
            }
            else if (card.Contains ("Loading condition description: ")) {
              LoadingCondition = card.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
            }
          }
          // Environmental Variables and Hull Stats
          string value = f.ReadLine ();
          // Each header line is split on spaces with empty entries dropped; a wrong number of
          // fields makes Read return false, with the properties read so far already set.
          string[] items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == 2) {
            this.Rho = Double.Parse (items[0]);
            this.Gravity = Double.Parse (items[1]);
          }
          else
            return false;

          value = f.ReadLine ();
          items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == 3) {
            Length = Double.Parse (items[0]);
            Beam = Double.Parse (items[1]);
            Draft = Double.Parse (items[2]);
          }
          else
            return false;

          // Lcg is stored as half the length minus the file's value, so Length 100 and a file
          // value of 45 give an Lcg of 5.
          value = f.ReadLine ();
          items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          if (items.Length == 2) {
            // LCG and VCG
            // Note that LCG is converted to a position relative to midships.
            Lcg = (0.5 * Length) - Double.Parse(items[0]);
            Vcg = Double.Parse(items[1]);
          }
          else
            return false;

          // Variable hierarchies
          value = f.ReadLine ();
          items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
          // These four counts size the table and drive every nested loop below, so the body must
          // hold exactly this many blocks at each level.
          if (items.Length == 4) {
            _numberSpeeds = Int32.Parse (items[0]);
            _numberHeadings = Int32.Parse (items[1]);
            _numberFrequencies = Int32.Parse (items[2]);
            _numberDOF = Int32.Parse (items[3]);
          }
          else
            return false;

          _transferFunctions = new Complex[_numberSpeeds, _numberHeadings, _numberFrequencies, _numberDOF];

          // The body nests speed, heading, frequency and DOF: each speed line is followed by its
          // heading blocks, each heading line by its frequency blocks, and each frequency line by
          // one line per degree of freedom.
          for (int i = 0; i < _numberSpeeds; i++) {
            // Speed and optional dependent variables
            value = f.ReadLine ();
            items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == 5) {
              double spd = Double.Parse (items[0]);
              double sink = Double.Parse (items[1]);
              double trim = Double.Parse (items[2]);
              double xmtn = Double.Parse (items[3]);
              double zmtn = Double.Parse (items[4]);
              // Each list keeps a value only the first time it is seen, so the speed list lines up
              // with the table's speed index only while all of the file's speeds are distinct;
              // sinkage, trim and the two motion positions are collected the same way.
              if (!_speeds.Contains (spd)) {
                _speeds.Add (spd);
              }
              if (!_sinkage.Contains (sink)) {
                _sinkage.Add (sink);
              }
              if (!_trims.Contains (trim)) {
                _trims.Add (trim);
              }
              if (!_xMtn.Contains (xmtn)) {
                _xMtn.Add (xmtn);
              }
              if (!_zMtn.Contains (zmtn)) {
                _zMtn.Add (zmtn);
              }
            }
            else
              return false;

            for (int j = 0; j < _numberHeadings; j++) {
              // Heading
              value = f.ReadLine ();
              items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
              if (items.Length == 1) {
                // Convert this to radians
                double heading = Double.Parse (items[0]);
                // map from the Veres way of defining heading by offsetting by PI
                heading = heading * Math.PI / 180d + Math.PI;
                // Worked example: a file heading of 90 degrees becomes π/2 + π ≈ 4.712 radians;
                // FitToCircularRange is then given the bounds 0 and 2π for values that go past
                // them.
                heading = MathUtil.FitToCircularRange (heading, 0, 2.0 * Math.PI);
                // Heading lines repeat under every speed, so this check keeps one entry per
                // heading, in the order they appear under the first speed.
                if (!_headings.Contains (heading)) {
                  _headings.Add (heading);
                }
              }
              else
                return false;

              for (int k = 0; k < _numberFrequencies; k++) {
                // Frequency
                value = f.ReadLine ();
                items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length == 1) {
                  double freq = Double.Parse (items[0]);
                  // Frequency lines repeat under every heading and speed, and only their first
                  // appearance is added, so the list takes the order of the first block; later
                  // blocks must use the same order for frequency indexes to agree.
                  if (!_waveFrequencies.Contains (freq)) {
                    _waveFrequencies.Add (freq);
                  }
                }
                else
                  return false;

                for (int l = 0; l < _numberDOF; l++) {
                  // Degree of freedom
                  value = f.ReadLine ();
                  items = value.Split (new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                  // With reType 1 a DOF line must hold three fields, and fields two and three go
                  // into the Complex; with reType 8 it must hold nine fields, and again fields two
                  // and three are used; for any other reType the line is read but that table slot
                  // is left unassigned.
                  if (reType == 1) {
                    // Skip the zero items
                    if (items.Length == 3) {
                      double amp = Double.Parse (items[1]);
                      double phz = Double.Parse (items[2]);
                      _transferFunctions[i, j, k, l] = new Complex (amp, phz);
                    }
                    else
                      return false;
                  } else if (reType == 8) {
                    if (items.Length == 9) {
                      // Skip the zero items
                      double frc = Double.Parse (items[1]);
                      double mnt = Double.Parse (items[2]);
                      _transferFunctions[i, j, k, l] = new Complex (frc, mnt);
                    }
                    else
                      return false;
                  }
                }
              }
            }
          }
          // Build the enumeration for selecting datasets
          CreateEnumeration ();
        }
        }
        finally {
          System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
        }
        return true;
      }
      // Reached only when the file does not exist; false is returned only for lines with the wrong
      // number of fields, while unparsable numbers throw from Double.Parse.
      throw new System.IO.FileNotFoundException ("Plot file not found.");
    }

    /// <summary>
    /// Runs the class's own enumerator over every speed, heading and DOF and stores the results, so
    /// RAOList matches the table only after Read gets through the whole file.
    /// </summary>
    private void CreateEnumeration () {
      _transferFunctionList.Clear ();
      foreach (RAOMotionDataSet rao in this) {
        _transferFunctionList.Add (rao);
      }
    }


    /// <summary>
    /// Get the RAO transfer function vector at the specified speed, heading, and frequency indices,
    /// with the signs of the first, second, fourth and fifth components reversed.
    /// </summary>
    /// <param name="speedIndex"></param>
    /// <param name="headingIndex"></param>
    /// <param name="frequencyIndex"></param>
    /// <returns></returns>
    public ComplexVal[] GetRAOStandardVector(int speedIndex, int headingIndex, int frequencyIndex) {
      // Components 0, 1, 3 and 4 are multiplied by -1, and components 2 and 5 are kept; the DOF
      // indexes 0 to 5 are fixed, so a table with fewer than six DOF entries throws
      // IndexOutOfRangeException.
      double[] signs = new double[] { -1d, -1d, 1d, -1d, -1d, 1d };
      ComplexVal[] vec = new ComplexVal[6];
      for (int i = 0; i < 6; i++) {
        vec[i] = (ComplexVal)(_transferFunctions[speedIndex, headingIndex, frequencyIndex, i] * signs[i]);
      }
      return vec;
    }

    /// <summary>
    /// Get the RAO transfer function corresponding to the raw RAO data (unit forces for excitation RAO, unit angles for heaving/pitching
    /// etc.)
    /// </summary>
    /// <param name="speedIndex"></param>
    /// <param name="headingIndex"></param>
    /// <param name="frequencyIndex"></param>
    /// <returns></returns>
    public ComplexVal[] GetRAOVector(int speedIndex, int headingIndex, int frequencyIndex) {
      // Uses the same six fixed slots as GetRAOStandardVector, but passes each value through with
      // its sign unchanged.
      ComplexVal[] vec = new ComplexVal[6];
      for (int i = 0; i < 6; i++) {
        vec[i] = (ComplexVal)(_transferFunctions[speedIndex, headingIndex, frequencyIndex, i]);
      }
      return vec;
    }

    public ComplexVal GetRAO (int speedIndex, int headingIndex, int frequencyIndex,
      DegreeOfFreedom dof) {
      // The DegreeOfFreedom value is used directly as the fourth table index, so its integer value
      // must be below the DOF count read from the file.
      return new ComplexVal ((ComplexVal) (_transferFunctions [speedIndex, headingIndex, frequencyIndex, (int)dof]));
    }

    public ComplexVal GetVelocityRAO (int speedIndex, int headingIndex, 
      int frequencyIndex, DegreeOfFreedom dof) {
      return (ComplexVal)computeVelocity (speedIndex, headingIndex, frequencyIndex, (int)dof);
    }

    public Complex GetAccelerationRAO (int speedIndex, int headingIndex, 
      int frequencyIndex, DegreeOfFreedom dof) {
      return computeAcceleration (speedIndex, headingIndex, frequencyIndex, (int)dof);
    }

    /// <summary>
    /// Get the displacement and acceleration for the given indices.
    /// </summary>
    /// <param name="speedIndex">Index of the speed variable after sorting</param>
    /// <param name="headingIndex">Index of the heading variable after sorting</param>
    /// <param name="waveFrequencyIndex">Index of the wave frequency array after sorting.</param>
    /// <param name="displacements">Table of displacements indexed by DegreeOfFreedom</param>
    /// <param name="accelerations">Table of accelerations indexed by DegreeOfFreedom</param>
    public bool GetDisplacementsAccelerations (int speedIndex, int headingIndex,
      int waveFrequencyIndex, out IDictionary<DegreeOfFreedom, ComplexVal> displacements,
      out IDictionary<DegreeOfFreedom, ComplexVal> accelerations) {
      IDictionary<DegreeOfFreedom, ComplexVal> ignore;
      // The velocity dictionary is still built by the full routine and then discarded.
      return GetDisplacementsVelocitiesAccelerations (speedIndex, headingIndex, 
        waveFrequencyIndex, out displacements, out ignore,
        out accelerations);
    }

    public bool GetDisplacementsVelocitiesAccelerations (int speedIndex, int headingIndex,
      int waveFrequencyIndex, out IDictionary<DegreeOfFreedom, ComplexVal> displacements, 
      out IDictionary<DegreeOfFreedom, ComplexVal> velocities,
      out IDictionary<DegreeOfFreedom, ComplexVal> accelerations) {
      displacements = new Dictionary<DegreeOfFreedom,ComplexVal>();
      accelerations = new Dictionary<DegreeOfFreedom,ComplexVal>();
      velocities = new Dictionary<DegreeOfFreedom,ComplexVal>();
      // Every DegreeOfFreedom enum value becomes a key in all three dictionaries and is cast to a
      // table index; the method returns true whenever no exception is raised.
      foreach (DegreeOfFreedom i in Enum.GetValues(typeof(DegreeOfFreedom))) {
        displacements.Add (i, GetRAO (speedIndex, headingIndex, waveFrequencyIndex, i));
        velocities.Add (i, GetVelocityRAO (speedIndex, headingIndex, waveFrequencyIndex, i));
        accelerations.Add (i, (ComplexVal)GetAccelerationRAO (speedIndex, headingIndex, waveFrequencyIndex, i));
      }
      return true;
    }

    private Complex computeVelocity (int speedI, int headingI, int freqI, int dofI) {
      // Velocity at the frequency of encounter, accounting for ship speed and wave heading.
      double w = _waveFrequencies[freqI];
      Complex v = _transferFunctions[speedI,headingI,freqI,dofI];
      // Encounter frequency we = w − w²·cos(heading)·U/g, with heading in radians after the shift
      // applied in Read; w = 1, heading 0, speed 5 and Gravity 9.81 give 1 − 5/9.81 ≈ 0.490.
      double we = w - w * w * Math.Cos (_headings[headingI]) * _speeds[speedI] / Gravity;
      double mod = Complex.Modulus (v);
      double arg = Complex.Arg (v);
      // The velocity is i·we times the response, so the phase advances by a quarter turn.
      double Re = -mod * we * Math.Sin (arg);
      // Worked example: a response of modulus 2 and phase 0 yields (0, 2·we), so the magnitude is
      // scaled by we and the phase moves forward by π/2.
      double Im = mod * we * Math.Cos (arg);
      return new Complex (Re, Im);
    }

    private Complex computeAcceleration (int speedI, int headingI, int freqI, int dofI) {
      // Acceleration at the frequency of encounter, accounting for ship speed and wave heading.
      double w = _waveFrequencies[freqI];
      Complex v = _transferFunctions[speedI,headingI,freqI,dofI];
      double we = w - w * w * Math.Cos (_headings[headingI]) * _speeds[speedI] / Gravity;
      double mod = Complex.Modulus (v);
      double arg = Complex.Arg (v);
      // The result is −we² times the response, a half-turn phase shift: modulus 2 at phase 0 with
      // we ≈ 0.490 gives about (−0.48, 0).
      double Re = -mod * we * we * Math.Cos (arg);
      double Im = -mod * we * we * Math.Sin (arg);
      return new Complex (Re, Im);
    }

    public string FileName { get; private set; }
    public string FileType { get; private set; }
    public string ProgramVersion { get; private set; }
    public string RunName { get; private set; }
    public string ShipName { get; private set; }
    public string LoadingCondition { get; private set; }

    public double Rho { get; private set; }

    public double Gravity { get; private set; }

    public double Length { get; private set; }

    public double Beam { get; private set; }

    public double Draft { get; private set; }

    public double Vcg { get; private set; }

    public double Lcg { get; private set; }

    /// <summary>
    /// Speeds, WaveHeadings and WaveFrequencies each return a new list on every call, so callers
    /// cannot change the stored values through them.
    /// </summary>
    public IList<double> Speeds {
      get { return new List<double>(_speeds); }
    }

    public IList<double> WaveHeadings {
      get { return new List<double>(_headings); }
    }

    public IList<double> WaveFrequencies {
      get { return new List<double>(_waveFrequencies); }
    }

    public int NumberOfSets {
      get {
        // Counts by running the full enumerator, so the result is speeds × headings × DOF (2 × 3 ×
        // 6 = 36), and every data set is rebuilt on each call.
        int count = 0;
        foreach (object x in this)
          ++count;
        return count;
      }
    }

    /// <summary>
    /// Unlike the value lists, this returns the internal cache itself, which a later read clears
    /// and refills once it parses fully.
    /// </summary>
    public IList<RAOMotionDataSet> RAOList { get { return _transferFunctionList; } }

    private MotionType GetMotionType (int idx) {
      // Maps table DOF positions 0 to 5 to surge, sway, heave, roll, pitch and yaw in that order;
      // any other index throws, so enumerating a file with more than six DOF stops at the seventh.
      if (idx == 0)
        return MotionType.Surge;
      else if (1 == idx)
        return MotionType.Sway;
      else if (2 == idx)
        return MotionType.Heave;
      else if (3 == idx)
        return MotionType.Roll;
      else if (4 == idx)
        return MotionType.Pitch;
      else if (5 == idx)
        return MotionType.Yaw;
      else
        throw new ArgumentOutOfRangeException ("idx does not compare to any known motion type");
    }

    #region IEnumerable Members (and IEnumerator Members)

    /// <summary>
    /// Yields sets lazily in speed, heading, DOF order, each holding one motion's responses at
    /// every frequency.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () {
      for (int speedIdx = 0; speedIdx < _numberSpeeds; ++speedIdx) {
        for (int headingIdx = 0; headingIdx < _numberHeadings; ++headingIdx) {
          for (int respIdx = 0; respIdx < _numberDOF; ++respIdx) {
            IList<Complex> rao = new List<Complex> ();
            // WaveFrequencies builds a new copy on each loop test and another for each yielded
            // set, so every data set receives its own frequency list.
            for (int freqIdx = 0; freqIdx < WaveFrequencies.Count; ++freqIdx)
              rao.Add (_transferFunctions[speedIdx, headingIdx, freqIdx, respIdx]);
            yield return new RAOMotionDataSet (GetMotionType (respIdx), 
              _headings[headingIdx], _speeds[speedIdx], WaveFrequencies, rao);
          }
        }
      }
    }

    #endregion

    //
    // Implementation of IRAODataSets
    //
    IList<double> IRAODataSets.Headings {
      // These explicit interface members also return new copies, and the set count uses the same
      // enumeration as the public NumberOfSets.
      get { return new List<double> (_headings); }
    }

    IList<double> IRAODataSets.Speeds {
      get { return new List<double> (_speeds); }
    }

    IList<double> IRAODataSets.WaveFrequencies {
      get { return new List<double> (_waveFrequencies); }
    }

    int IRAODataSets.NumberOfSets {
      get { return NumberOfSets; }
    }
  }
}

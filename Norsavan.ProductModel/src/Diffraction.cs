/*
 * Turns diffraction records into lookup tables and interpolates them to requested wave frequencies
 * and headings. Each record is one complex value for a wave period, heading, vessel speed and
 * motion mode. After records are added, ProcessDiffractionRecords (or PostDeserialize after
 * loading) collects the distinct frequencies, headings and speeds into sorted sets, allocates one
 * frequency×heading×speed array per motion, and files each record into its slot.
 * PerformFrequencyInterpolation then resamples speed slot 0 onto a caller's frequency list and
 * sets a flag that PerformHeadingInterpolation requires before it will blend across headings.
 * DiffractionSortedSet supplies the positional lookups these steps rely on, and DiffractionFactory
 * reads a file into a new instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel {
  #region Diffraction

  /// <summary>
  /// Only the source type, reference length and raw record list are persisted; the sets and arrays
  /// below are derived from the records and rebuilt whenever records are processed or the object is
  /// deserialized.
  /// </summary>
  public class Diffraction : PersistableBase, IDiffraction {

    /// <summary>
    /// Which solver format the records came from; set by a constructor or by deserialization and
    /// read-only through Source.
    /// </summary>
    private DiffractionSourceType _source;
    /// <summary>
    /// Raw records in the order they were added; the single input from which every set and array
    /// below is built.
    /// </summary>
    private List<DiffractionRecord> _data;
    /// <summary>
    /// Distinct raw frequencies, headings and speeds in ascending order; a value's position in its
    /// set is its index along the matching dimension of the component arrays. Headings also gain
    /// 360 whenever any record has heading 0.
    /// </summary>
    [NoAutoInitializeAttribute]
    private DiffractionSortedSet<double> _rawFrequencies, _headings, _speeds;
    /// <summary>
    /// One array per motion, indexed [frequency, heading, speed] by positions in the three sets
    /// above; slots with no matching record keep the default Complex value.
    /// </summary>
    [NoAutoInitializeAttribute]
    private Complex[,,] _surgeComponent, _swayComponent, _heaveComponent, _rollComponent, _pitchComponent, _yawComponent;
    /// <summary>
    /// Becomes true at the end of PerformFrequencyInterpolation; both heading interpolation
    /// overloads throw while it is false.
    /// </summary>
    [NoAutoInitializeAttribute]
    private bool _isFrequencyInterpolationValid;
    /// <summary>
    /// Target frequencies from the latest PerformFrequencyInterpolation call, sorted with
    /// duplicates removed; null before the first call.
    /// </summary>
    [NoAutoInitializeAttribute]
    private DiffractionSortedSet<double> _waveFrequencies;
    /// <summary>
    /// Resampled data indexed [wave frequency, heading, motion], where the last index runs from
    /// Surge 0 to Yaw 5 rather than over speeds.
    /// </summary>
    [NoAutoInitializeAttribute]
    private Complex[,,] _interpolatedFrequencyData;
    /// <summary>
    /// Length read from a Wamit geometry file by the factory; starts at 1.0 and is persisted.
    /// </summary>
    private double _referenceLength;
    
    #region Constructors

    /// <summary>
    /// Starts with empty sets and a reference length of 1.0; the component arrays stay null until
    /// records are processed.
    /// </summary>
    public Diffraction() {
      _source = DiffractionSourceType.Tempest;
      _isFrequencyInterpolationValid = false;
      _data = new List<DiffractionRecord>();
      _rawFrequencies = new DiffractionSortedSet<double>();
      _headings = new DiffractionSortedSet<double>();
      _speeds = new DiffractionSortedSet<double>();
      _referenceLength = 1.0;
    }

    /// <summary>
    /// Same empty starting state as the default constructor, but with the given source.
    /// </summary>
    public Diffraction(DiffractionSourceType source) {
      _source = source;
      _isFrequencyInterpolationValid = false;
      _data = new List<DiffractionRecord>();
      _rawFrequencies = new DiffractionSortedSet<double>();
      _headings = new DiffractionSortedSet<double>();
      _speeds = new DiffractionSortedSet<double>();
      _referenceLength = 1.0;
    }
    #endregion

    #region Public Methods and Properties

    public DiffractionSourceType Source {
      get { return _source; }
    }

    /// <summary>
    /// Exposes the live raw frequency set in ascending order, so it reflects any later processing.
    /// </summary>
    public IEnumerable<double> Frequencies {
      get { return _rawFrequencies; }
    }

    /// <summary>
    /// The setter raises a property-changed notification even when the new value equals the old
    /// one.
    /// </summary>
    public double ReferenceLength {
      get {
        return _referenceLength;
      }
      set {
        _referenceLength = value;
        RaiseNotifyPersistablePropertyChanged("ReferenceLength");
      }
    }

    /// <summary>
    /// Returns a new ascending array copy. _waveFrequencies is assigned only by
    /// PerformFrequencyInterpolation, so before that call it is null.
    /// </summary>
    public double[] WaveFrequencies {
      get { return _waveFrequencies.ToArray(); }
    }

    public IEnumerable<double> Headings {
      get { return _headings; }
    }

    public bool IsFrequencyInterpolationValid {
      get { return _isFrequencyInterpolationValid; }
    }

    /// <summary>
    /// Only appends the record; the sets and arrays are not updated until ProcessDiffractionRecords
    /// runs.
    /// </summary>
    public void AddDiffractionRecord(DiffractionRecord record) {
      _data.Add(record);
    }

    /// <summary>
    /// The order matters: the arrays are sized from the sets, and records are placed using
    /// positions in those sets, so each step needs the one before it.
    /// </summary>
    public void ProcessDiffractionRecords() {
      FindFrequenciesAndHeadings();
      AllocateComplexArrays();
      SortRawDiffractionData();
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Creates the array of complex numbers. The third component is
    /// the motion type. Surge = 0, Sway = 1, Heave = 2, Roll = 3,
    /// Pitch = 4, Yaw = 5.
    /// </summary>
    /// <param name="waveHeading">heading to interpolated at</param>
    /// <returns>an array of NumComponents elements containing diffraction data for each motion in modified earth coordinates</returns>
    public IList<Complex[]> PerformHeadingInterpolation(double waveHeading) {
      // Produces one six-element array per resampled frequency, in ascending frequency order, each
      // blended linearly between the two stored headings that bracket waveHeading.
      IList<Complex[]> result = new List<Complex[]>();

      // The values read below come from _interpolatedFrequencyData, which only
      // PerformFrequencyInterpolation fills.
      if (!IsFrequencyInterpolationValid) {
        throw new InvalidDataException("Frequency interpolated diffraction data is not correct, " +
            "did you call PerformFrequencyInterpolation.");
      }

      // Headings are clamped into 0..360, so 370 is treated as 360 and -10 as 0.
      if (waveHeading > 360.0) {
        waveHeading = 360.0;
      } else if (waveHeading < 0.0) {
        waveHeading = 0.0;
      }

      // create a ordered set of headings in our diffraction data set
      DiffractionSortedSet<double> extendedHeadings = new DiffractionSortedSet<double>(_headings);
      // create our new heading list
      extendedHeadings.Add(waveHeading);

      // Adding waveHeading to a copy of the stored headings gives its sorted position. When it is
      // not stored, that position is the index of the next larger stored heading, and the position
      // before it holds the next smaller one.
      if (!_headings.Contains(waveHeading)) {
        // new heading in the middle of our range just interpolate between the two closets headings

        // get the indexes into the array
        int headingIndex = extendedHeadings.IndexOf(waveHeading);
        // Example with stored headings 0, 45 and 90: waveHeading 30 lands at position 1, so prev
        // is 0 at index 0, next is 45 at index 1, and scale is 30/45 ≈ 0.667, giving prev + 0.667
        // × (next − prev).
        int prevHeadingIndex = headingIndex - 1;
        double prevHeading = _headings[prevHeadingIndex];
        int nextHeadingIndex = headingIndex;
        double nextHeading = _headings[nextHeadingIndex];

        // calculate the linear interpolation coefficients
        double scale = (waveHeading - prevHeading) / (nextHeading - prevHeading);

        // GetWaveFrequencyIndex returns the loop position here, because the loop walks the same
        // sorted set it searches.
        foreach (double waveFreq in _waveFrequencies) {
          int waveFreqIndex = GetWaveFrequencyIndex(waveFreq);
          Complex[] data = new Complex[6];
          data[0] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 0] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 0]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 0];
          data[1] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 1] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 1]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 1];
          data[2] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 2] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 2]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 2];
          data[3] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 3] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 3]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 3];
          data[4] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 4] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 4]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 4];
          data[5] = scale * (_interpolatedFrequencyData[waveFreqIndex, nextHeadingIndex, 5] -
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 5]) +
                _interpolatedFrequencyData[waveFreqIndex, prevHeadingIndex, 5];
          result.Add(data);
        }
      } else {
        // new heading is in our range of data, already contains the heading
        int extendedHeadingIndex = extendedHeadings.IndexOf(waveHeading);
        // When the heading is already stored, adding it to the copy changes nothing. Its position
        // there therefore equals its index in _headings, and the stored values are returned
        // without blending.
        foreach (double waveFreq in _waveFrequencies) {
          int waveFrequencyIndex = GetWaveFrequencyIndex(waveFreq);
          Complex[] data = new Complex[6];
          data[0] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 0];
          data[1] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 1];
          data[2] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 2];
          data[3] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 3];
          data[4] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 4];
          data[5] =
            _interpolatedFrequencyData[waveFrequencyIndex, extendedHeadingIndex, 5];
          result.Add(data);
        }
      }
      return result;
    }

    /// <summary>
    /// Creates the array of complex numbers whose order is assumed
    /// to conform to the order of the _waveFrequencies set. The third
    /// component is the motion type. Surge = 0, Sway = 1, Heave = 2,
    /// Roll = 3, Pitch = 4, Yaw = 5.
    /// </summary>
    /// <param name="waveHeading">heading to interpolate at</param>
    /// <returns>a NumComponents length array containing diffraction data for each motion in modified earth coordinates</returns>
    public Complex[] PerformHeadingInterpolation(double waveHeading, double waveFreq) {
      // Uses the same clamping and heading blending as the list overload, but for one resampled
      // frequency. waveFreq must exactly equal one of the frequencies given to
      // PerformFrequencyInterpolation, because IndexOf compares by equality and returns -1
      // otherwise.
      Complex[] result = new Complex[6];

      if (!IsFrequencyInterpolationValid) {
        throw new InvalidDataException("Frequency interpolated diffraction data is not correct, " +
            "did you call PerformFrequencyInterpolation.");
      }

      if (waveHeading > 360.0) {
        waveHeading = 360.0;
      } else if (waveHeading < 0.0) {
        waveHeading = 0.0;
      }

      // create a ordered set of headings in our diffraction data set
      DiffractionSortedSet<double> extendedHeadings = new DiffractionSortedSet<double>(_headings);
      // create our new heading list
      extendedHeadings.Add(waveHeading);
      // the the index of the wave frequency
      int wavefreqIndex = GetWaveFrequencyIndex(waveFreq);

      // Same bracketing as above: the position of waveHeading among the stored headings plus
      // itself picks the next larger heading, and the position before it the next smaller.
      if (!_headings.Contains(waveHeading)) {
        // new heading in the middle of our range just interpolate between the two closets headings

        // get the indexes into the array
        int headingIndex = extendedHeadings.IndexOf(waveHeading);
        int prevHeadingIndex = headingIndex - 1;
        double prevHeading = _headings[prevHeadingIndex];
        int nextHeadingIndex = headingIndex;
        double nextHeading = _headings[nextHeadingIndex];

        // calculate the linear interpolation coefficients
        double scale = (waveHeading - prevHeading) / (nextHeading - prevHeading);

        result[0] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 0] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 0]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 0];
        result[1] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 1] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 1]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 1];
        result[2] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 2] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 2]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 2];
        result[3] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 3] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 3]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 3];
        result[4] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 4] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 4]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 4];
        result[5] = scale * (_interpolatedFrequencyData[wavefreqIndex, nextHeadingIndex, 5] -
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 5]) +
              _interpolatedFrequencyData[wavefreqIndex, prevHeadingIndex, 5];
      } else {
        // new heading is in our range of data, already contains the heading
        int extendedHeadingIndex = extendedHeadings.IndexOf(waveHeading);

        // The heading is stored, so the six values are copied directly.
        result[0] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 0];
        result[1] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 1];
        result[2] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 2];
        result[3] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 3];
        result[4] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 4];
        result[5] = _interpolatedFrequencyData[wavefreqIndex, extendedHeadingIndex, 5];
      }

      return result;
    }

    /// <summary>
    /// Fills one [frequency, heading] cell for each pair of requested frequency and stored heading,
    /// using speed slot 0 of the raw arrays, then marks heading interpolation as usable.
    /// ProcessDiffractionRecords must have run with at least one record, since this reads the first
    /// and last raw frequencies.
    /// </summary>
    public void PerformFrequencyInterpolation(IList<double> waveFrequencies) {
      // A null list and an empty list are both rejected with ArgumentNullException.
      if (waveFrequencies == null || waveFrequencies.Count == 0) {
        throw new ArgumentNullException("Wave Frequency list can not be null or empty.");
      }
      // The input is copied into a sorted set, so unsorted input is ordered and duplicate
      // frequencies collapse to one entry.
      _waveFrequencies = new DiffractionSortedSet<double>(waveFrequencies);
      // Replaces any earlier result, so only the latest frequency list is kept.
      _interpolatedFrequencyData = new Complex[_waveFrequencies.Count, _headings.Count, 6];

      // The raw set is ascending, so its first and last entries bound the range the raw data
      // covers.
      double maxRawFreq = _rawFrequencies[_rawFrequencies.Count - 1];
      double minRawFreq = _rawFrequencies[0];

      foreach (double waveFreq in _waveFrequencies) {

        int waveFreqIndex = GetWaveFrequencyIndex(waveFreq);
        foreach (double heading in _headings) {

          Complex[] result = null;
          int headingIndex = GetHeadingIndex(heading);
          // Below the lowest raw frequency, values are scaled toward zero. Above the highest, they
          // are held at the highest sample. Inside the range, ends included, they are blended
          // between neighbouring samples.
          if (waveFreq < minRawFreq) {
            result = InterpolateLowEnd(waveFreq, headingIndex);
          } else if (waveFreq > maxRawFreq) {
            result = InterpolateHighEnd(waveFreq, headingIndex);
          } else {
            // Speed slot 0 is the only speed used by frequency interpolation.
            result = Interpolate(waveFreq, headingIndex, 0);
          }

          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 0] = result[0];
          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 1] = result[1];
          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 2] = result[2];
          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 3] = result[3];
          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 4] = result[4];
          _interpolatedFrequencyData[waveFreqIndex, headingIndex, 5] = result[5];
        }
      }
      // This is set only after every cell is written, so an exception part-way through does not
      // set it.
      _isFrequencyInterpolationValid = true;
    }

    /// <summary>
    /// This assumes that we are looking at a frequency that is below our
    /// raw frequency data. We should only be returning a linear interpolation
    /// to zero, but we saved the code in case we want to change this algorithm.
    /// </summary>
    private Complex[] InterpolateLowEnd(double freq, int headingIndex) {
      // Treats the response as zero at frequency 0 and rising linearly to the first raw sample at
      // speed slot 0.
      Complex[] result = new Complex[6];
      // Example: with a first raw frequency of 0.4, freq 0.1 gives scale 0.1/0.4 = 0.25, so each
      // motion returns a quarter of its lowest-frequency value.
      double freq0 = 0;
      double freq1 = _rawFrequencies[0];
      double scale = (freq - freq0) / (freq1 - freq0);
      result[0] = scale * _surgeComponent[0, headingIndex, 0];
      result[1] = scale * _swayComponent[0, headingIndex, 0];
      result[2] = scale * _heaveComponent[0, headingIndex, 0];
      result[3] = scale * _rollComponent[0, headingIndex, 0];
      result[4] = scale * _pitchComponent[0, headingIndex, 0];
      result[5] = scale * _yawComponent[0, headingIndex, 0];
      return result;
    }

    /// <summary>
    /// This assumes that we are looking at a frequency that is above our
    /// raw frequency data. 
    /// </summary>
    private Complex[] InterpolateHighEnd(double freq, int headingIndex) {
      // Holds the values at the highest raw frequency constant for any higher frequency, at speed
      // slot 0.
      Complex[] result = new Complex[6];
      // Looking up the last entry of the ascending set returns Count − 1, its own position.
      int highFreqIndex = GetFrequencyIndex(_rawFrequencies[_rawFrequencies.Count - 1]);
      result[0] = _surgeComponent[highFreqIndex, headingIndex, 0];
      result[1] = _swayComponent[highFreqIndex, headingIndex, 0];
      result[2] = _heaveComponent[highFreqIndex, headingIndex, 0];
      result[3] = _rollComponent[highFreqIndex, headingIndex, 0];
      result[4] = _pitchComponent[highFreqIndex, headingIndex, 0];
      result[5] = _yawComponent[highFreqIndex, headingIndex, 0];
      return result;
    }

    /// <summary>
    /// Blends linearly between the two raw frequencies that bracket freq, for the given heading and
    /// speed slots. freq must lie within the raw range, which PerformFrequencyInterpolation checks
    /// before calling.
    /// </summary>
    private Complex[] Interpolate(double freq, int headingIndex, int speedIndex) {
      Complex[] result = new Complex[6];
      // A copy is searched and extended so that the raw set itself is not altered.
      DiffractionSortedSet<double> freqs = new DiffractionSortedSet<double>(_rawFrequencies);
      if (!freqs.Contains(freq)) {
        // interpolate between our two closest values
        freqs.Add(freq);
        // get the indexes into our model arrays
        int freqIndex = freqs.IndexOf(freq);
        // Example: raw frequencies 0.5 and 1.0 with freq 0.8 give position 1 in the extended copy,
        // so prev is 0.5, next is 1.0, and scale is 0.3/0.5 = 0.6.
        int prevFreqIndex = freqIndex - 1;
        double prevFreq = _rawFrequencies[prevFreqIndex];
        int nextFreqIndex = freqIndex;
        double nextFreq = _rawFrequencies[nextFreqIndex];

        // calculate the linear interpolation coefficients
        double scale = (freq - prevFreq) / (nextFreq - prevFreq);

        result[0] = scale * (_surgeComponent[nextFreqIndex, headingIndex, speedIndex] -
              _surgeComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _surgeComponent[prevFreqIndex, headingIndex, speedIndex];
        result[1] = scale * (_swayComponent[nextFreqIndex, headingIndex, speedIndex] -
              _swayComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _swayComponent[prevFreqIndex, headingIndex, speedIndex];
        result[2] = scale * (_heaveComponent[nextFreqIndex, headingIndex, speedIndex] -
              _heaveComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _heaveComponent[prevFreqIndex, headingIndex, speedIndex];
        result[3] = scale * (_rollComponent[nextFreqIndex, headingIndex, speedIndex] -
              _rollComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _rollComponent[prevFreqIndex, headingIndex, speedIndex];
        result[4] = scale * (_pitchComponent[nextFreqIndex, headingIndex, speedIndex] -
              _pitchComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _pitchComponent[prevFreqIndex, headingIndex, speedIndex];
        result[5] = scale * (_yawComponent[nextFreqIndex, headingIndex, speedIndex] -
              _yawComponent[prevFreqIndex, headingIndex, speedIndex]) +
              _yawComponent[prevFreqIndex, headingIndex, speedIndex];

      } else {
        // the frequency is already present in our sample set return the data
        int freqIndex = freqs.IndexOf(freq);
        // The frequency matches a raw sample exactly, so the stored values are returned unblended.
        result[0] = _surgeComponent[freqIndex, headingIndex, speedIndex];
        result[1] = _swayComponent[freqIndex, headingIndex, speedIndex];
        result[2] = _heaveComponent[freqIndex, headingIndex, speedIndex];
        result[3] = _rollComponent[freqIndex, headingIndex, speedIndex];
        result[4] = _pitchComponent[freqIndex, headingIndex, speedIndex];
        result[5] = _yawComponent[freqIndex, headingIndex, speedIndex];
      }
      return result;
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// These lookups copy the whole set on each call and return a position in ascending order, or
    /// -1 when the value is absent; doubles must match exactly.
    /// </summary>
    private int GetFrequencyIndex(double frequency) {
      return _rawFrequencies.IndexOf(frequency);
    }

    private int GetWaveFrequencyIndex(double frequency) {
      return _waveFrequencies.IndexOf(frequency);
    }

    private int GetHeadingIndex(double heading) {
      return _headings.IndexOf(heading);
    }

    private int GetSpeedIndex(double speed) {
      return _speeds.IndexOf(speed);
    }

    /// <summary>
    /// Gathers the distinct frequency, heading and speed values of every record into the sets. The
    /// sets are added to, not cleared, so values already present stay.
    /// </summary>
    private void FindFrequenciesAndHeadings() {
      bool has360 = false;
      // find the range of headings and the number of frequencies
      foreach (DiffractionRecord record in _data) {
        // An exact heading of 0 adds a 360 slot, so headings between the largest stored heading
        // and 360 have an upper neighbour to blend with.
        if (record.Beta == 0) {
          has360 = true;
        }
        // Frequency is computed from each record's period, so the same record yields the same
        // double here and in SortRawDiffractionData, which the exact-match lookups need.
        _rawFrequencies.Add(record.Frequency);
        _headings.Add(record.Beta);
        _speeds.Add(record.Speed);
      }
      // since we are going to allocate a bunch of extra memory we might as
      // well also add the 360 degree value
      if (has360) {
        // Added after the loop; the set ignores it if a record already had heading 360.
        _headings.Add(360.0);
      }
    }

    /// <summary>
    /// Allocate the complex arrays. The indices are by frequency, heading,
    /// speed, in that order.
    /// </summary>
    private void AllocateComplexArrays() {
      // Sizes come from the sets, so every distinct frequency, heading and speed gets a slot,
      // including the extra 360 heading.
      int numRawFreq = _rawFrequencies.Count;
      int numHeadings = _headings.Count;
      int numSpeeds = _speeds.Count;

      // New arrays replace any earlier ones, discarding previously sorted values.
      _surgeComponent = new Complex[numRawFreq, numHeadings, numSpeeds];
      _swayComponent = new Complex[numRawFreq, numHeadings, numSpeeds];
      _heaveComponent = new Complex[numRawFreq, numHeadings, numSpeeds];
      _rollComponent = new Complex[numRawFreq, numHeadings, numSpeeds];
      _pitchComponent = new Complex[numRawFreq, numHeadings, numSpeeds];
      _yawComponent = new Complex[numRawFreq, numHeadings, numSpeeds];

      if (_surgeComponent == null || _swayComponent == null ||
          _heaveComponent == null || _rollComponent == null ||
          _pitchComponent == null || _yawComponent == null) {
        throw new OutOfMemoryException("Failed to allocate memory for diffraction data structure.");
      }
    }

    /// <summary>
    /// Writes each record's complex value into the array for its motion, at the positions of its
    /// frequency, heading and speed. A later record with the same motion and keys overwrites an
    /// earlier one.
    /// </summary>
    private void SortRawDiffractionData() {
      // sort each of the data points into our arrays
      foreach (DiffractionRecord record in _data) {
        // Records whose mode matches no case are skipped.
        switch (record.Mode) {
        case MotionType.Surge:
          // For heading 0, the same value is also written into the 360 slot, so both ends of the
          // heading range carry identical data.
          _surgeComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _surgeComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        case MotionType.Sway:
          _swayComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _swayComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        case MotionType.Heave:
          _heaveComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _heaveComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        case MotionType.Roll:
          _rollComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _rollComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        case MotionType.Pitch:
          _pitchComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _pitchComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        case MotionType.Yaw:
          _yawComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(record.Beta),
            GetSpeedIndex(record.Speed)] = record.Diffraction;
          // Add 360 value
          if (record.Beta == 0.0) {
            _yawComponent[GetFrequencyIndex(record.Frequency), GetHeadingIndex(360.0),
              GetSpeedIndex(record.Speed)] = record.Diffraction;
          }
          break;
        }
      }

    }

    #endregion
    #region Serialization Support

    /// <summary>
    /// Fields missing from the stream keep their current values.
    /// </summary>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
      base.DeserializeSimpleTypeMembers(reader);
      DiffractionSourceType tempSource = DiffractionSourceType.AQWA;
      if (reader.ReadValue<DiffractionSourceType>("source", out tempSource)) {
        _source = tempSource;
      }
      double tempReferenceLength = 0;
      if (reader.ReadValue("referenceLength", out tempReferenceLength)) {
        _referenceLength = tempReferenceLength;
      }
    }

    /// <summary>
    /// The record list is replaced only when the collection is read; otherwise the existing records
    /// stay.
    /// </summary>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader) {
      base.DeserializeCompoundTypeMembers(reader);

      // read the collection of diffraction records
      List<DiffractionRecord> records = new List<DiffractionRecord>();
      if (SerializationHelper.ReadGenericCollection<DiffractionRecord>(reader,
           "DiffractionRecords", records)) {
        _data.Clear();
        _data.AddRange(records);
      }
    }

    /// <summary>
    /// Rebuilds the sets and raw component arrays from the loaded records, in the same order as
    /// ProcessDiffractionRecords. Frequency interpolation is not redone here, and no state-changed
    /// notification is raised.
    /// </summary>
    [NoPrePostDeserializeAttribute]
    public override void PostDeserialize() {
      base.PostDeserialize();
      FindFrequenciesAndHeadings();
      AllocateComplexArrays();
      SortRawDiffractionData();
    }

    /// <summary>
    /// Only the source and reference length are written as simple values; the derived sets and
    /// arrays are not stored.
    /// </summary>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
      base.SerializeSimpleTypeMembers(writer);
      // write the source type of the diffraction data
      writer.WriteValue<DiffractionSourceType>("source", _source);
      writer.WriteValue("referenceLength", _referenceLength);
    }

    /// <summary>
    /// The raw records are the only compound data stored; PostDeserialize rebuilds everything else
    /// from them.
    /// </summary>
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer) {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection<DiffractionRecord>(writer, "DiffractionRecords",
         _data);
    }

    #endregion
  }

  #endregion

  #region DiffractionSortedSet

  /// <summary>
  /// A sorted set with list-style positional access. Positions follow the set's ascending order,
  /// and edits by position are refused so that order cannot be broken.
  /// </summary>
  public class DiffractionSortedSet<T> : SortedSet<T>, IList<T> {

    public DiffractionSortedSet() : base() {
    }

    /// <summary>
    /// Copies the collection; duplicates collapse and items are sorted by the default comparer.
    /// </summary>
    public DiffractionSortedSet(IEnumerable<T> collection) : base(collection) {
    }

    /// <summary>
    /// Copies the items into a new array in ascending order.
    /// </summary>
    public T[] ToArray() {
      T[] result = new T[this.Count];
      this.CopyTo(result);
      return result;
    }

    #region IList<T> Members

    /// <summary>
    /// Copies the set into an array and a list on each call, so the cost grows with the set size;
    /// returns -1 when the item is absent.
    /// </summary>
    public int IndexOf(T item) {
      T[] subset = new T[this.Count];
      this.CopyTo(subset);
      List<T> temp = new List<T>(subset);
      return temp.IndexOf(item);
    }

    /// <summary>
    /// A positional insert would conflict with the sorted order, so it throws.
    /// </summary>
    public void Insert(int index, T item) {
      // we don't allow users to insert arbitrarily into the list.
      throw new NotImplementedException();
    }

    public void RemoveAt(int index) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Each read copies the set, so a loop over every position does work proportional to the square
    /// of the count. An index outside 0..Count−1 throws from the list. Writing always throws.
    /// </summary>
    public T this[int index] {
      get {
        T[] subset = new T[this.Count];
        this.CopyTo(subset);
        List<T> temp = new List<T>(subset);
        return temp[index];
      }
      set {
        throw new NotImplementedException();
      }
    }

    #endregion
  }

  #endregion

  #region DiffractionFactory

  /// <summary>
  /// Class definition for creating diffraction data sets from various Hydrodynamic sources
  /// </summary>
  public class DiffractionFactory {

    /// <summary>
    /// Returns true with a new instance when the file opens and its loader does not throw. A
    /// missing file gives false with diffraction null, and any exception during loading also gives
    /// false with diffraction reset to null.
    /// </summary>
    public static bool Load(DiffractionSourceType source, string fileName, out IDiffraction diffraction) {
      StreamReader input = null;
      diffraction = null;
      try {
        // read the data in
        if (File.Exists(fileName)) {
          input = File.OpenText(fileName);
        } else {
          return false;
        }
        // The instance is built before the switch. A source with no case here, such as Tempest,
        // therefore yields an instance whose records were never processed, and Load still returns
        // true.
        diffraction = new Diffraction(source);
        switch (source) {
        case DiffractionSourceType.Wamit:
          LoadWamitData(input, diffraction);
          // The reference length comes from a geometry file beside the data file; it is 0.0 if
          // that file is absent or its second line does not have four fields.
          diffraction.ReferenceLength = ReadWamitGDF(fileName);
          break;
        case DiffractionSourceType.FDwaveload:
          LoadFDWaveloadData(input, diffraction);
          break;
        case DiffractionSourceType.AQWA:
          LoadAqwaData(input, diffraction);
          break;
        }
      } catch {
        // Discards any partly built instance, so the out parameter is null after a failed load.
        diffraction = null;
        return false;
      } finally {
        // The reader is closed on every exit path; after the early return for a missing file it is
        // still null and is skipped.
        if (input != null) {
          input.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Reads every line after the first as one record, then processes them. A line the record
    /// parser rejects, such as a blank line with no fields, throws out to Load, which then returns
    /// false.
    /// </summary>
    internal static void LoadWamitData(StreamReader input, IDiffraction diffraction) {
      // skip the first line of data
      input.ReadLine();
      // read lines and parse them into structures
      while (!input.EndOfStream) {
        DiffractionRecord record = new DiffractionRecord(DiffractionSourceType.Wamit, input.ReadLine());
        diffraction.AddDiffractionRecord(record);
      }
      diffraction.ProcessDiffractionRecords();
    }

    /// <summary>
    /// Looks for a file with the same path and a .gdf extension, and returns the first number on
    /// its second line; no such file, or a second line without four fields, yields 0.0.
    /// </summary>
    internal static double ReadWamitGDF(string fileName) {
      string gdfFileName = Path.ChangeExtension(fileName, ".gdf");
      if (File.Exists(gdfFileName)) {
        using (StreamReader input = File.OpenText(gdfFileName)) {
          // read the title line
          input.ReadLine();

          // read the second line of the file
          string[] parsedLine = input.ReadLine().Split(new char[] { ' ' },
              StringSplitOptions.RemoveEmptyEntries);
          // Exactly four space-separated fields are required; the first is parsed as the length.
          if (parsedLine.Length != 4) {
            return 0.0;
          }

          // read the length
          input.Close();
          // Invariant culture makes the decimal separator a period regardless of the machine's
          // locale.
          return double.Parse(parsedLine[0], System.Globalization.CultureInfo.InvariantCulture);
        }
      } else {
        return 0.0;
      }
    }

    internal static void LoadFDWaveloadData(StreamReader input, IDiffraction diffraction) {
      // this is just a stub, obviously.
      diffraction.ProcessDiffractionRecords();
    }

    internal static void LoadAqwaData(StreamReader input, IDiffraction diffraction) {
      // this is just a stub, obviously.
      diffraction.ProcessDiffractionRecords();
    }
  }

  #endregion
}

using FenleLio.Framework;

namespace FenleLio.Math {
  /// <summary>
  /// Instantaneous frequency calculation based on Discrete Peak Search
  /// approach.
  /// </summary>
  public class InstantaneousLocalExtrema : IInstantaneousFrequencyCalc {
    private System.Collections.Generic.List<double> _data;
    private  double _currentAmplitude;
    private double _currentOmega;
    /// <summary>
    /// Last nonzero sample-to-sample difference, kept across calls so a turning point spanning two
    /// batches is still seen.
    /// </summary>
    private double _workingDelta;

    /// <summary>
    /// Construc new default instance
    /// </summary>
    public InstantaneousLocalExtrema() {
      _data = new System.Collections.Generic.List<double>();
      _workingDelta = 0.0;
    }

    /// <summary>
    /// Initialize with amplitude and omega.
    /// </summary>
    /// <param name="amplitude">the amplitude</param>
    /// <param name="omega">the frequency</param>
    public void Initialize(double amplitude, double omega) {
      _data = new System.Collections.Generic.List<double>();
      _currentOmega = omega;
      _currentAmplitude = System.Math.Abs(amplitude);
      _workingDelta = 0.0;
    }

    /// <summary>
    /// Update with a data point--fairly unsophisticated...
    /// </summary>
    /// <param name="data">the data point</param>
    public void Update(double data) {
      _data.Add(data);
      // Amplitude only grows on update, as the largest absolute sample seen since the last
      // recalculation.
      _currentAmplitude = System.Math.Max(_currentAmplitude, System.Math.Abs(_data[_data.Count - 1]));
    }

    /// <summary>
    /// Use the previous data points to calculate the new amplitude.
    /// </summary>
    public void FindNewAmplitude() {
      if (_data.Count > 0) {
        for (int i = 1; i < _data.Count; i++) {
          double delta = _data[i] - _data[i - 1];
          // No comparison is made until a previous difference exists.
          if (_workingDelta != 0.0) {
            // see where the signs are different--some maxima possibly there...
            if (System.Math.Sign(delta) != System.Math.Sign(_workingDelta)) {
              // Use the point with the greater magnitude for the answer...
              _currentAmplitude = System.Math.Max(System.Math.Abs(_data[i]), System.Math.Abs(_data[i - 1]));
            }
          }
          _workingDelta = delta;
        }
        _currentAmplitude = System.Math.Max(_currentAmplitude, System.Math.Abs(_data[_data.Count - 1]));
      }
    }

    /// <summary>
    /// Use the number of periods and index for calculation.
    /// </summary>
    /// <param name="timeStep">time step in seconds</param>
    /// <param name="numPeriods">number of periods of radial frequency to account for in
    /// the new calculation.  Rightward window edge is always included.  An input of
    /// 1 will use the previous period, an input of 2 will use two periods, etc.</param>
    /// <param name="index">an index for use in determining start of calculation.  This is used for resetting
    ///  the calculations during the steady state run.</param>
    public void CalculateNewFrequency(double timeStep, int numPeriods, int index) {
      // The buffer is taken to span numPeriods periods over Count-1 steps; e.g. 101 samples at
      // 0.01 s with one period gives 2pi/1 rad/s. Fewer than two samples divides by zero.
      _currentOmega = (2 * System.Math.PI) / (timeStep * (_data.Count - 1)) * numPeriods;
      this.FindNewAmplitude();
      // Drops the first index samples after the estimate; index must not exceed Count.
      _data.RemoveRange(0, index);
    }

    /// <summary>
    /// Resets the algorithm to work from a certain value.
    /// </summary>
    /// <param name="startingIndex">the starting index</param>
    public void Reset(int startingIndex) {
      _data.RemoveRange(0, startingIndex);
    }

    /// <summary>
    /// Gets the current amplitude.
    /// </summary>
    /// <value>The current amplitude</value>
    public double CurrentAmplitude {
      get {
        return _currentAmplitude;
      }
    }

    /// <summary>
    /// Gets the current frequency.
    /// </summary>
    /// <value>The current frequency</value>
    public double CurrentFrequency {
      get {
        return _currentOmega;
      }
    }

    /// <summary>
    /// Gets the number of samples managed by this instance of the algorithm.
    /// </summary>
    /// <value>The number of samples</value>
    public int Count {
      get {
        return _data.Count;
      }
    }

    /// <summary>
    /// Gets the data being used by this instance of the algorithm.
    /// </summary>
    /// <value>The data</value>
    public System.Collections.Generic.List<double> Data {
      get {
        return _data;
      }
    }
  }
}

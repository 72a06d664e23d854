using FenleLio.Framework;

namespace FenleLio.Math {
  /// <summary>
  /// Instantaneous frequency calculation based on an Upcrossing approach.
  /// </summary>
  public class InstantaneousUpcrossings : IInstantaneousFrequencyCalc {
    private System.Collections.Generic.List<double> _data;
    private  double _currentAmplitude;
    private double _currentOmega;
    
    /// <summary>
    /// Constructs a new default instance.
    /// </summary>
    public InstantaneousUpcrossings() {
      _data = new System.Collections.Generic.List<double>();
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
    }

    /// <summary>
    /// Update with a data point--fairly unsophisticated...
    /// </summary>
    /// <param name="data">the data point</param>
    public void Update(double data) {
      _data.Add(data);
    }

    /// <summary>
    /// Use the previous data points to calculate the new amplitude.
    /// </summary>
    public void FindNewAmplitude() {
      // Amplitude is the largest absolute sample in the buffer, computed on a copy so the stored
      // samples keep their signs.
      double maxOfList;
      System.Collections.Generic.List<double> tempData = new System.Collections.Generic.List<double>();
      for (int i = 0; i < _data.Count; i++) {
        tempData.Add(_data[i]);
      }
      maxOfList = FindMax(tempData);
      if (maxOfList > _currentAmplitude) {
        _currentAmplitude = maxOfList;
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
      // Same window-to-frequency relation as the local extrema method: numPeriods periods over
      // Count-1 steps.
      _currentOmega = (2 * System.Math.PI) / (timeStep * (_data.Count-1)) * numPeriods;
      // Cleared first so the new amplitude reflects only the current buffer and can fall as well
      // as rise.
      _currentAmplitude = 0;
      this.FindNewAmplitude();
      _data.RemoveRange(0, index);
    }

    /// <summary>
    /// Resets the algorithm to work from a certain value.
    /// </summary>
    /// <param name="startingIndex">the starting index</param>
    public void Reset(int startingIndex) {
      _data.RemoveRange(0, startingIndex);
    }

    private double FindMax(System.Collections.Generic.List<double> ts) {
      for (int i = 0; i < ts.Count; i++) {
        // Works in place on the passed list, which is why the caller passes a copy.
        ts[i] = System.Math.Abs(ts[i]);
      }

      return MathUtil.Max(ts);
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

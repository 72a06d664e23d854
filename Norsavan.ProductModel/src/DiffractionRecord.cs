using System;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel {
  #region DiffractionRecord

  /// <summary>
  /// Structure used to hold diffraction data obtained from a diffraction solution
  /// This might be a solution obtained in the same application using the internal
  /// diffraction solver, or it might be data manually entered from a known solution.
  /// </summary>
  public class DiffractionRecord : PersistableBase {
    /// <summary>
    /// The period is stored rather than the frequency; Frequency is derived as 2π divided by the
    /// period, so a period of 0 gives infinity.
    /// </summary>
    private double _period;    /// <summary>
                              /// time period of the wave
                              /// </summary>

    private double _beta;    /// <summary>
                            /// wave direction in degrees
                            /// </summary>

    private double _speed;    /// <summary>
                            /// speed of the vessel that this diffraction solution applies to
                            /// </summary>

    private MotionType _mode;    /// <summary>
                                /// the specific mode of motion this data applies to
                                /// </summary>

    private Complex _diffraction;    /// <summary>
                                    /// the complex diffraction value for this pair period/angle
                                    /// and mode of motion
                                    /// </summary>

    #region Constructors

    /// <summary>
    /// Empty constructor, used when deserializing from a stream
    /// </summary>
    public DiffractionRecord() {
      _period = 0.0;
      _beta = 0.0;
      _mode = MotionType.Heave;
      _diffraction = Complex.Zero;
      // The handler is attached to the Complex value, so an edit inside it marks this record as
      // changed. Replacing the value through the property moves the handler to the new value.
      _diffraction.PersistableStateChanged += new EventHandler(DiffractionRecordPersistableStateChanged);
    }

    /// <summary>
    /// Record the data obtained from a diffraction calculation that was performed within
    /// Norsavan itself.
    /// </summary>
    /// <param name="mode">the motion specified</param>
    /// <param name="heading">the heading of the applied wave</param>
    /// <param name="speed">the speed of the vessel</param>
    /// <param name="frequency">the wave's frequency in radians</param>
    /// <param name="diffraction">the diffraction data obtained by the solution for Z0</param>
    public DiffractionRecord(MotionType mode, double heading, double speed, double frequency, Complex diffraction) {
      _mode = mode;
      // The frequency is turned into a period so that all constructors store the same quantity.
      _period = GravityWaveHelper.Period(frequency);
      _beta = heading;
      _speed = speed;
      _diffraction = diffraction;
      _diffraction.PersistableStateChanged += new EventHandler(DiffractionRecordPersistableStateChanged);
    }

    void DiffractionRecordPersistableStateChanged(object sender, EventArgs e) {
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Record the data obtained from a record read from a line in a diffraction solution record.
    /// </summary>
    /// <param name="source">the source of the diffraction records data</param>
    /// <param name="record">the record describing the diffraction data for this particular
    /// angle and frequency</param>
    public DiffractionRecord(DiffractionSourceType source, string record) {
      _period = 0.0;
      _beta = 0.0;
      _mode = MotionType.Heave;
      _diffraction = Complex.Zero;
      switch (source) {
      case DiffractionSourceType.Wamit:
        ParseWamit(record);
        break;
      case DiffractionSourceType.FDwaveload:
        ParseFDWaveload(record);
        break;
      case DiffractionSourceType.AQWA:
        ParseAqwa(record);
        break;
      default:
        throw new InvalidOperationException("Invalid source type:");
      }
      _diffraction.PersistableStateChanged += new EventHandler(DiffractionRecordPersistableStateChanged);
    }

    #endregion
    #region Public Methods & Properties

    /// <summary>
    /// The time of the period
    /// </summary>
    public double Period {
      get {
        return _period;
      }
      set {
        _period = value;
        RaiseNotifyPersistablePropertyChanged("Period");
      }
    }

    /// <summary>
    /// Frequency of oscillations computed from the wave inverse of the wave
    /// period
    /// </summary>
    public double Frequency {
      // Example: a period of 2π seconds gives 1 rad/s. Because the value is recomputed, a round
      // trip through Period may not reproduce the original frequency bit for bit, and exact index
      // lookups then miss.
      get {
        return (2.0 * System.Math.PI) / _period;
      }
    }

    /// <summary>
    /// Wave direction of propogation in degrees
    /// </summary>
    public double Beta {
      get {
        return _beta;
      }
      set {
        _beta = value;
        RaiseNotifyPersistablePropertyChanged("Beta");
      }
    }

    /// <summary>
    /// Speed of the vessel when the diffraction data was solved
    /// </summary>
    public double Speed {
      get {
        return _speed;
      }
      set {
        _speed = value;
        RaiseNotifyPersistablePropertyChanged("Speed");
      }
    }

    /// <summary>
    /// Mode of motion for this diffraction solution
    /// </summary>
    public MotionType Mode {
      get {
        return _mode;
      }
      set {
        _mode = value;
        RaiseNotifyPersistablePropertyChanged("Mode");
      }
    }

    /// <summary>
    /// The diffraction value computed for the specified conditions
    /// </summary>
    public Complex Diffraction {
      get {
        return _diffraction;
      }
      set {
        _diffraction.PersistableStateChanged -= new EventHandler(DiffractionRecordPersistableStateChanged);
        _diffraction = value;
        _diffraction.PersistableStateChanged += new EventHandler(DiffractionRecordPersistableStateChanged);
        RaiseNotifyPersistablePropertyChanged("Diffraction");
      }
    }

    #endregion
    #region Internal Methods

    /// <summary>
    /// Parses a Wamit output file record.
    /// </summary>
    /// <param name="record">a single line from a Wamit Output file containing a
    /// diffraction record</param>
    private void ParseWamit(string record) {
      // String.Trim returns a new string, so this line has no effect; the split below discards
      // empty entries anyway.
      record.Trim();
      string[] parsedLine = record.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      // Each line must have exactly seven whitespace-separated fields: period, heading, mode
      // number, two unused fields, then the real and imaginary parts.
      if (parsedLine.Length != 7) {
        throw new System.ArgumentException("Diffraction record does not contain require elements.");
      }
      _period = double.Parse(parsedLine[0], System.Globalization.CultureInfo.InvariantCulture);
      _beta = double.Parse(parsedLine[1], System.Globalization.CultureInfo.InvariantCulture);
      int modeIndex = int.Parse(parsedLine[2], System.Globalization.CultureInfo.InvariantCulture);
      // Enum.Parse accepts any numeric string, so a mode number outside the defined motions still
      // gives a value. Such a record matches no case in SortRawDiffractionData and is dropped.
      _mode = (MotionType)Enum.Parse(typeof(MotionType),
                  modeIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
      double real = double.Parse(parsedLine[5], System.Globalization.CultureInfo.InvariantCulture);
      double imaginary = double.Parse(parsedLine[6], System.Globalization.CultureInfo.InvariantCulture);
      _diffraction = new Complex(real, imaginary);

      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Parses a FDWaveload output file record.
    /// </summary>
    /// <param name="record">a single line from a FDWaveload Output file containing a
    /// diffraction record</param>
    private void ParseFDWaveload(string record) {
      // stub, doesn't do anything
    }

    /// <summary>
    /// Parses a Aqwa output file record.
    /// </summary>
    /// <param name="record">a single line from a Aqwa Output file containing a
    /// diffraction record</param>
    private void ParseAqwa(string record) {
      // stub, doesn't do anything
    }

    #endregion
    #region Serialization Support

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
      base.DeserializeSimpleTypeMembers(reader);
      double tempDouble = 0.0;
      MotionType tempMotionType = MotionType.Heave;
      // read the Period value
      if (reader.ReadValue("period", out tempDouble)) {
        _period = tempDouble;
      }
      // read the Beta value
      if (reader.ReadValue("beta", out tempDouble)) {
        _beta = tempDouble;
      }
      // read the Mode value
      if (reader.ReadValue("mode", out tempMotionType)) {
        _mode = tempMotionType;
      }
      // read the Speed value
      if (reader.ReadValue("speed", out tempDouble)) {
        _speed = tempDouble;
      }
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader) {
      base.DeserializeCompoundTypeMembers(reader);
      IFenleLioSerializable tempInstance;
      // If the stored value is missing, the constructor's zero and its handler remain. If it is
      // present, the new instance is assigned and the change handler moves to it.
      if (reader.ReadAndCreateInstance("diffraction", out tempInstance)) {
        _diffraction.PersistableStateChanged -= new EventHandler(DiffractionRecordPersistableStateChanged);
        _diffraction = (Complex)tempInstance;
        _diffraction.PersistableStateChanged += new EventHandler(DiffractionRecordPersistableStateChanged);
      }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
      base.SerializeSimpleTypeMembers(writer);
      // write the Period value
      writer.WriteValue("period", _period);
      // write the Beta value
      writer.WriteValue("beta", _beta);
      // write the Mode value
      writer.WriteValue("mode", _mode);
      // write the Speed value
      writer.WriteValue("speed", _speed);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer) {
      base.SerializeCompoundTypeMembers(writer);
      // write the Diffraction value
      writer.WriteSerializableInstance("diffraction", _diffraction);
    }

    #endregion
  }

  #endregion
}

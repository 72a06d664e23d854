using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// A sea spectrum given by tabulated (frequency, spectral value) pairs, as measured or fitted.
  /// Between the points the spectrum follows a fit of degree <see cref="DegreeFit"/>; outside them
  /// it is zero.
  /// </summary>
  [TypeConverter(typeof(SeaSpectrumConverter))]
  public class CustomSeaSpectrum : CustomSeaSpectrumBase, ISeaSpectrum
  {
    #region constructors

    /// <summary>
    /// An empty spectrum, for loading.
    /// </summary>
    public CustomSeaSpectrum()
      : base()
    {
    }

    /// <summary>
    /// A spectrum through the given (frequency, value) pairs; Item1 is the circular frequency and
    /// Item2 the spectral density there.
    /// </summary>
    public CustomSeaSpectrum(IEnumerable<PersistableTuple<double, double>> data)
      : this()
    {
      if (data == null)
      {
        throw new ArgumentNullException(nameof(data));
      }

      foreach (var point in data.OrderBy(p => p.Item1))
      {
        if (point.Item1 < 0.0)
        {
          throw new ArgumentOutOfRangeException(nameof(data), "Frequencies cannot be negative.");
        }
        _ssData.AddDataPoint(point.Item1, point.Item2);
      }
      UpdateMode();
    }

    #endregion

    #region properties

    /// <summary>
    /// The degree of the fit between the tabulated points.
    /// </summary>
    [Category("Spectrum Parameters")]
    [Description("The degree of the fit between the tabulated points.")]
    public int DegreeFit
    {
      get { return _ssData.DegreeFit; }
      set
      {
        _ssData.DegreeFit = value;
        _sigHeight = double.NaN;
        RaiseNotifyPersistablePropertyChanged(nameof(DegreeFit));
      }
    }

    /// <summary>
    /// Spectrum type identifier.
    /// </summary>
    [Browsable(false)]
    public SeaSpectrumType Type
    {
      get { return SeaSpectrumType.Custom; }
    }

    #endregion

    /// <summary>
    /// The mode is the tabulated point of largest value.
    /// </summary>
    private void UpdateMode()
    {
      _maxValue = 0.0;
      _modalFreq = 0.0;
      var x = _ssData.XValues;
      var y = _ssData.YValues;
      for (int i = 0; i < x.Length; i++)
      {
        if (y[i] > _maxValue)
        {
          _maxValue = y[i];
          _modalFreq = x[i];
        }
      }
      _sigHeight = double.NaN;
    }

    #region persistence

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      IFenleLioSerializable instance;
      if (reader.ReadAndCreateInstance("data", out instance) && instance is ContinuousDistribution)
      {
        _ssData = (ContinuousDistribution)instance;
      }
    }

    [NoPrePostDeserialize]
    public override void PostDeserialize()
    {
      base.PostDeserialize();
      UpdateMode();
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      writer.WriteSerializableInstance("data", _ssData);
    }

    #endregion
  }
}

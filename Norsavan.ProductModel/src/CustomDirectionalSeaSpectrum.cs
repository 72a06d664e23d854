using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Linq;

using Xml = System.Xml;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// A directional sea spectrum based on user defined data, as opposed built-in spectra containing user defined data, such as a <see cref="CustomSpectrum"/> object.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class CustomDirectionalSeaSpectrum : PersistableBase, IDirectionalSeaSpectrum
  {
    #region Constructors

    /// <summary>
    /// Serializable constructor.
    /// </summary>
    /// <remarks>
    /// Needed for serialization.
    /// </remarks>
    public CustomDirectionalSeaSpectrum() : base()
    {
      // The range fields stay zero here; they are filled only by the other constructor or by
      // deserialization of MinFreq, MaxFreq, MinBeta and MaxBeta.
      _ssData = new List<PersistableTuple<double, double, double>>();
    }

    /// <summary>
    /// Constructs the spectrum from the given frequency, heading and spectral value points.
    /// </summary>
    public CustomDirectionalSeaSpectrum(IList<PersistableTuple<double, double, double>> ssPoints) : base()
    {
      // Limits start at the opposite extremes so the first point sets both min and max; with an
      // empty list they stay inverted (min = MaxValue, max = MinValue).
      _ssData = new List<PersistableTuple<double, double, double>>();
      _freqMin = Double.MaxValue;
      _freqMax = Double.MinValue;
      _betaMin = Double.MaxValue;
      _betaMax = Double.MinValue;
      foreach (PersistableTuple<double, double, double> tuple in ssPoints)
      {
        if (tuple.Item1 < _freqMin)
          _freqMin = tuple.Item1;
        if (tuple.Item1 > _freqMax)
          _freqMax = tuple.Item1;
        if (tuple.Item2 < _betaMin)
          _betaMin = tuple.Item2;
        if (tuple.Item2 > _betaMax)
          _betaMax = tuple.Item2;
        // Each point is copied into a new tuple so later edits to the caller's list or tuples do
        // not change this spectrum.
        _ssData.Add(new PersistableTuple<double, double, double>(tuple));
      }
    }

    #endregion

    public IList<IWaveComponent> DefineWaveComponents(bool isEnergyAmplitude,
      bool randomPhase)
    {
      IList<IWaveComponent> waves = new List<IWaveComponent>();
      double twoPi = 2.0 * Math.PI;
      // The seed comes from a new Guid, so random phases differ on every call and cannot be reproduced
      // between runs.
      Troschuetz.Random.XorShift128Generator generator = new Troschuetz.Random.XorShift128Generator(Guid.NewGuid().GetHashCode());

      if (isEnergyAmplitude)
      {
        // this creates a list defining wave amplitudes needed for energy equivalence 
        // instead of  amplitudes based on the spectrum (as non-Airy wave models require), whose surface would be the same as by the Airy model.
        // This needs to be treated similarly to a RAO.

        for (int i = 0; i < _ssData.Count - 1; i++)
        {
          double a = 0.0;
          double df = 0.0;
          double meanBeta = 0.0;
          df = _ssData[i + 1].Item1 - _ssData[i].Item1;
          // Amplitude is sqrt((S_i + S_i+1) * df), twice the trapezoid area under the step.
          // Example: S = 2 and 4 with df = 0.5 gives sqrt(3) ≈ 1.732.
          a = Math.Sqrt((_ssData[i].Item3 + _ssData[i + 1].Item3) * df);
          meanBeta = (_ssData[i + 1].Item2 + _ssData[i].Item2) / 2.0;
          // Steps with negligible energy are dropped, so the returned list can be shorter than N -
          // 1 or empty.
          if (a > FenleLio.Framework.MathUtil.EffZero)
          {
            // The component uses the step's lower frequency and the mean of the two headings.
            AiryWaveComponent wave = new AiryWaveComponent(a, _ssData[i].Item1, randomPhase ? generator.NextDouble() * twoPi : 0.0, meanBeta);
            waves.Add(wave);
          }
        }
      }
      else
      {
        // use the spectrum amplitude distribtion
        for (int i = 0; i < _ssData.Count; i++)
        {
          // Here the stored spectral value is used directly as amplitude, one component per point,
          // including zero-valued points.
          AiryWaveComponent wave = new AiryWaveComponent(_ssData[i].Item3, _ssData[i].Item1, randomPhase ? generator.NextDouble() * twoPi : 0.0, _ssData[i].Item2);
          waves.Add(wave);
        }
      }
      return waves;
    }

    #region properties

    #region IDirectionalSeaSpectrum implementation

    /// <summary>
    /// There is no reason a global value for Beta could be determined for a custom directional sea spectrum.
    /// Therefore, this property simply throws the not implemented exception.
    /// </summary>
    [UnitAttribute(DerivedDimension.PlaneAngle)]
    [TypeConverter(typeof(UnitConverter))]
    public double Beta
    {
      get { throw new NotImplementedException("Currently, there is means of computing a primary wave direction for an custom directional sea spectrum"); }
    }

    /// <summary>
    /// Returns the extents (min and max values) of the β wave angles that are being measured / recorded in this spectrum as an Extent1d value.
    /// </summary>
    public IExtent1d BetaRange
    {
      get { return new Extent1d(_betaMin, _betaMax); }
    }

    /// <summary>
    /// Returns the extents (min and max values) of the frequencies being measured / recorded in this spectrum as an Extent1d value.
    /// </summary>
    public IExtent1d FrequencyRange
    {
      get { return new Extent1d(_freqMin, _freqMax); }
    }

    public double Evaluate(double frequency, double heading)
    {
      IPoint2d[] source = new IPoint2d[_ssData.Count];
      double[] data = new double[_ssData.Count];
      for (int i = 0; i < _ssData.Count; i++)
      {
        double f = _ssData[i].Item1;
        double b = _ssData[i].Item2;
        // Frequency and heading map to a polar point (radius = frequency, angle = heading), so
        // interpolation works in the plane and headings that differ by a full turn coincide.
        source[i] = new Point2d(Vector2d.Polar(f, b));
        data[i] = _ssData[i].Item3;
      }
      IPoint2d[] target = new IPoint2d[1];
      target[0] = new Point2d(Vector2d.Polar(frequency, heading));

      // The interpolator is rebuilt from all points on every call; for many targets use the list
      // overload, which builds it once.
      RBFInterpolation radialBasis = new RBFInterpolation(source, target);

      // Only the single target row, first column of the result matrix is returned.
      return radialBasis.Interpolate(data)[0, 0];
    }

    public IList<double> Evaluate(IList<PersistableTuple<double, double>> freqHeadingPairs)
    {
      IPoint2d[] source = new IPoint2d[_ssData.Count];
      double[] data = new double[_ssData.Count];
      for (int i = 0; i < _ssData.Count; i++)
      {
        double f = _ssData[i].Item1;
        double b = _ssData[i].Item2;
        source[i] = new Point2d(Vector2d.Polar(f, b));
        data[i] = _ssData[i].Item3;
      }
      IPoint2d[] target = new IPoint2d[freqHeadingPairs.Count];
      for (int i = 0; i < freqHeadingPairs.Count; i++)
      {
        double frequency = freqHeadingPairs[i].Item1;
        double heading = freqHeadingPairs[i].Item2;

        target[i] = new Point2d(Vector2d.Polar(frequency, heading));
      }

      RBFInterpolation radialBasis = new RBFInterpolation(source, target);

      IMatrix results = radialBasis.Interpolate(data);
      IList<double> spectralVals = new List<double>();
      // Results come back one row per target, in the same order as freqHeadingPairs.
      for (int i = 0; i < results.Rows; ++i)
      {
        spectralVals.Add(results[i, 0]);
      }
      return spectralVals;
    }

    /// <summary>
    /// Normally, this property should return the point spectrum that defines the shape of the spectral distribution over
    /// all angular and frequency values, however we currently have no mechanisms for doing so, so we simply throw the not implemented exception.
    /// </summary>
    public ISeaSpectrum PointSpectrum
    {
      get { throw new NotImplementedException("Currently, there is means of computing a point spectrum for an custom directional sea spectrum"); }
    }

    /// <summary>
    /// A custom directional sea spectrum has no spreading function, so this returns null.
    /// </summary>
    public ISpreadingFunction SpreadingFunction
    {
      get { return null; }
    }
    #endregion
    #endregion

    #region persistence methods

    /// <summary>
    /// Deserializes this object's members which are simple types from the specified simple types reader.
    /// </summary>
    /// <param name="reader">The simple type reader used to extract data from the persisted data store.</param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);

      double val;
      if (reader.ReadValue("MinFreq", out val))
        _freqMin = val;

      if (reader.ReadValue("MaxFreq", out val))
        _freqMax = val;

      if (reader.ReadValue("MinBeta", out val))
        _betaMin = val;

      if (reader.ReadValue("MaxBeta", out val))
        _betaMax = val;
    }

    /// <summary>
    /// Deserializes this object's members which are compound types from the specified compound types reader.
    /// </summary>
    /// <param name="reader">The compound type reader used to extract data from the persisted data store.</param>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);

      // The list is cleared first so a reused instance does not keep points from an earlier load.
      _ssData.Clear();
      // A missing or unreadable ssData collection is treated as fatal, unlike the range values
      // which keep their prior values when absent.
      if (!SerializationHelper.ReadGenericCollection<PersistableTuple<double, double, double>>(reader, "ssData", _ssData))
        throw new InvalidOperationException("Failed to read ssData list for customer directional sea spectrum");
    }

    /// <summary>
    /// Seralizes this object's compound type members to the specified compound type writer.
    /// </summary>
    /// <param name="writer">The compound type writer which will store the persisted data of the these values.</param>
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection<PersistableTuple<double, double, double>>(writer, "ssData", _ssData);
    }

    /// <summary>
    /// Seralizes this object's simple type members to the specified simple type writer.
    /// </summary>
    /// <param name="writer">The simple type writer which will store the persisted data of the these values.</param>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      // The cached ranges are written separately from ssData and are not recomputed on load, so
      // both must be saved together to stay consistent.
      writer.WriteValue("MinFreq", _freqMin);
      writer.WriteValue("MaxFreq", _freqMax);
      writer.WriteValue("MinBeta", _betaMin);
      writer.WriteValue("MaxBeta", _betaMax);
    }

    #endregion

    private IList<PersistableTuple<double, double, double>> _ssData;

    // these are important to have so that we don't have to search through our _ssData
    // each time we access these parameters
    private double _freqMin;
    /// <summary>
    /// Cached extents kept in step with _ssData by the constructor and persistence only; other
    /// changes to _ssData do not update them.
    /// </summary>
    private double _freqMax;
    private double _betaMin;
    private double _betaMax;
  }
}

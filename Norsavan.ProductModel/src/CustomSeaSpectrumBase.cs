using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Xml = System.Xml;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Base class for sea spectra that is not one of the empirical sea spectrum models defined in Norsavan.
  /// </summary>
  /// <remarks>
  /// Essentially, this class contains all the properties of <see cref="EmpiricalSeaSpectrum"/> except Type,
  /// because that has a derived class which implements it.
  /// For these custom spectra, there are no defined models.
  /// </remarks>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public abstract class CustomSeaSpectrumBase : PersistableBase
  {
    #region construction and initialization

    /// <summary>
    /// Constructs a data-driven sea spectrum object.
    /// </summary>
    protected CustomSeaSpectrumBase()
      : base()
    {
      // A new distribution is empty, so the area and evaluation methods below throw until a
      // derived class adds points.
      _ssData = new ContinuousDistribution();
      _ssData.DegreeFit = 3;
      // NaN marks the significant height as not yet computed; the getter fills it lazily.
      _sigHeight = Double.NaN;
    }
    #endregion

    #region properties

    /// <summary>
    /// The significant height of this sea spectrum.
    /// </summary>
    public double SigHeight
    {
      get
      {
        // The value is computed once and cached; later changes to _ssData are not reflected unless
        // _sigHeight is reset to NaN.
        if (Double.IsNaN(_sigHeight))
          _sigHeight = 4 * Math.Sqrt(_ssData.M0);
        return _sigHeight;
      }
    }

    /// <summary>
    /// The frequency at which the modal, or maximum, value of the spectrum occurs.
    /// </summary>
    [UnitAttribute(DerivedDimension.AngularVelocity)]
    [TypeConverter(typeof(UnitConverter))]
    public double ModalFreq
    {
      get { return _modalFreq; }
    }

    /// <summary>
    /// The period at which the modal, or maximum, value of the spectrum occurs.
    /// </summary>
    [UnitAttribute(BaseDimension.Time)]
    [TypeConverter(typeof(UnitConverter))]
    public double ModalPeriod
    {
      // With _modalFreq left at zero this returns infinity.
      get { return 2 * Math.PI / _modalFreq; }
    }

    /// <summary>
    /// The maximum value of the spectrum, occurring at the frequency specified by ModalFreq.
    /// </summary>
    [UnitAttribute(DerivedDimension.Acceleration)]
    [TypeConverter(typeof(UnitConverter))]
    public virtual double MaxValue
    {
      get { return _maxValue; }
    }

    /// <summary>
    /// The file name of the spectrum, if read from a file.
    /// </summary>
    public virtual string SpectrumFile
    {
      get { return _spectrumFile; }
    }
    #endregion

    #region methods to define a custom spectrum

    /// <summary>
    /// Determines the frequency range which represents the given fraction of the spectrum's area.
    /// Values between upper and lower bounds do not contribute to this value and are ignored.
    /// </summary>
    /// <param name="areaFraction">The area fraction of the area of the full spectrum</param>
    /// <param name="minFreq">the left limit of the computed frequency range that contains the given area fraction</param>
    /// <param name="maxFreq">the right limit of the computed frequency range that contains the given area fraction</param>
    public void GetFreqRangeForAreaFraction(double areaFraction, out double minFreq, out double maxFreq)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      if (areaFraction < 0.0 || areaFraction > 1.0)
      {
        throw new ArgumentOutOfRangeException("Thea area fracation must be between 0.0 and 1.0");
      }
      //   Half of the remaining area above or below target area
      double targetArea = (1.0 - areaFraction) / 2 * M0;
      minFreq = _ssData.GetValueFromArea(LowerBound, targetArea);
      // The upper limit is also measured from LowerBound, as the cumulative area M0 - tail.
      targetArea = M0 - targetArea;
      maxFreq = _ssData.GetValueFromArea(LowerBound, targetArea);
    }

    /// <summary>
    /// Determines the maximum frequency such that the specified percentage of the area is between the larger frequency
    /// and the specified lower bound.
    /// Values between upper and lower bounds do not contribute to this value and are ignored.
    /// </summary>
    /// <param name="minFreq">The frequency that is the location of one limit of the area.</param>
    /// <param name="areaFraction">The area fraction of the area of the full spectrum</param>
    /// <returns>The maximum frequency such that the specified percentage of the area is between the larger frequency 
    /// and the specified lower bound.</returns>
    public virtual double GetMaximumFrequency(double minFreq, double areaFraction)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      if (areaFraction < 0.0 || areaFraction > 1.0)
      {
        throw new ArgumentOutOfRangeException("Thea area fracation must be between 0.0 and 1.0");
      }
      // Area is measured upward from minFreq, not from LowerBound.
      double targetArea = areaFraction * M0;
      double freq = _ssData.GetValueFromArea(minFreq, targetArea);
      return freq;
    }

    /// <summary>
    /// Determines the minimum frequency such that the specified percentage of the area is between the smaller frequency and the specified upper bound.
    /// Values between upper and lower bounds do not contribute to this value and are ignored.
    /// </summary>
    /// <param name="maxFreq">The frequency that is the location of one limit of the area.</param>
    /// <param name="areaFraction">The area fraction of the area of the full spectrum</param>
    /// <returns>The minimum frequency such that the specified percentage of the area is between the smaller frequency 
    /// and the specified upper bound.</returns>
    public double GetMinimumFrequency(double maxFreq, double areaFraction)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      if (areaFraction < 0.0 || areaFraction > 1.0)
      {
        throw new ArgumentOutOfRangeException("Thea area fracation must be between 0.0 and 1.0");
      }
      double targetArea = areaFraction * M0;
      double lowerInt = LowerBound;
      double upperLim = maxFreq;
      double upperInt = _ssData.Integrate(lowerInt, upperLim);
      // When the requested area exceeds everything below maxFreq, the lowest frequency is returned
      // rather than throwing.
      if (targetArea > upperInt)
        return lowerInt;  // out of bounds
      // Converts "area between freq and maxFreq" into a cumulative area from LowerBound.
      targetArea = upperInt - targetArea;
      double freq = _ssData.GetValueFromArea(LowerBound, targetArea);
      return freq;
    }

    /// <summary>
    /// Computes a number of specified frequencies such that the area under the spectrum between the
    /// first and last frequencies, specified by minFreq and maxFreq, is divided into a list of frequencies.
    /// Each frequency represents a pie like division of the area with each division having equal area.
    /// 
    /// The first frequency is typically minFreq and last is maxFreq but if the computed freqCount is 1 and
    /// the normalized area between minFreq and maxFreq is greater than 0.95, the first and only frequency
    /// is defined as the spectrum's modal (maximum) frequency.
    /// </summary>
    /// <param name="freqCount">The number of frequency ordinates desired</param>
    /// <param name="minFreq">The minimum frequency location considered</param>
    /// <param name="maxFreq">The maximum frequency location considered</param>
    /// <param name="area">Returns the computed area of each pie, since they must be equal</param>
    /// <param name="frequencies">Return the resulting frequencies</param>
    /// <param name="divisions">Returns a list of the values of the spectrum (heights) </param>
    public virtual void ComputeEqualAreaFrequencyList(int freqCount, double minFreq, double maxFreq,
  out double area, out IList<double> frequencies, out IList<double> divisions)
    {
      // Limits are clamped to the data range before integrating, so out-of-range requests shrink
      // silently.
      if (minFreq < LowerBound)
        minFreq = LowerBound;
      if (maxFreq > UpperBound)
        maxFreq = UpperBound;
      if (freqCount <= 0)
      {
        throw new ArgumentOutOfRangeException("Number of frequencies must be greater than zero");
      }
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }


      // allocate the divisions, to return the sea spectrum ordinates at the computed frequency cuts.
      // there will be one less than the number of frequencies
      divisions = new double[freqCount - 1];

      // allocate the return value for the frequencies, with size freqCount
      frequencies = new double[freqCount];

      
      // Get the total area for the slice between freqMin and freqMax
      double totalArea1 = _ssData.Integrate(minFreq, maxFreq);
      double areaFraction = totalArea1 / M0;
      // Every slice gets the same area. Example: slice area 2.0 with freqCount 4 gives 0.5 per
      // slice.
      area = totalArea1 / freqCount;

      // A single frequency covering almost the whole spectrum is replaced by the modal frequency,
      // leaving divisions empty.
      if (freqCount == 1 && areaFraction > 0.95)
      {
        frequencies[0] = _modalFreq;
        return;
      }

      // now loop through the remaining divisions and for each, find the area for each pie section resulting
      // from a transverse cut to the first freqCount - 1 sections.  The freqCount-th section will be the 
      // last and we'll find the remaining area not already defined.
      double lowerIntLimit = minFreq;
      double m0 = 0.0;
      double upperLim;
      double m1 = 0.0;
      double m2 = 0.0;
      {
        for (int i = 0; i < freqCount - 1; i++)
        {
          // find the last frequency that divides off the current pie section area from the next pie section
          upperLim = _ssData.GetValueFromArea(lowerIntLimit, area);
          divisions[i] = upperLim;
          // find the moments of the resulting pie section
          _ssData.CalculateMomentsBetweenValues(lowerIntLimit, upperLim, out m0, out m1, out m2);
          // use the 1st and 0th moments to determine the frequency that represents this pie section
          frequencies[i] = m1 / m0;
          // The next slice starts where this one ended, so slices are contiguous from minFreq.
          lowerIntLimit = upperLim;
        }

        // find the moments of the resulting pie section for the final frequency
        _ssData.CalculateMomentsBetweenValues(lowerIntLimit, maxFreq, out m0, out m1, out m2);
        // use the 1st and 0th moments to determine the frequency that represents this pie section
        frequencies[freqCount - 1] = m1 / m0;
        if (freqCount > 1)
        {
          // this prevents an unpredictable frequency being defined in the event of denormalized data (freq, below).
          // NOTE: in the case of denormalized ouput freqs, this results in frequencies of
          // minFreq, someFreq, infinity, rather than minFreq, someFreq, 0 if such a result were accurately computed,
          // however if cast to a float, then this is within range of the smallest value supported by floats
          // and the largest supported and is not likely to occur.  With a double, it is much less likely to occur and
          // if denormalized data does occur, only 1 in ~ 500 samples should result in an extreme value, so the sample size
          // and data set should not be seriously compromised.
          if (m0 == 0 || frequencies[freqCount - 1] < frequencies[freqCount - 2])
            frequencies[freqCount - 1] = maxFreq;
        }
      }
    }

    public IList<IWaveComponent> ComputeEqualWaveNumberSpacedWaveComponents(int count, double maxFreq)
    {
      double g = Gravity.StandardG;
      // The step is equal in deep-water wave number, so frequencies are spaced as sqrt(k), denser
      // at low frequency. Example: count 10 splits k(maxFreq) into ten equal steps.
      double k = GravityWaveHelper.LinearWaveNumber(maxFreq, g) / count;
      IList<IWaveComponent> waves = new List<IWaveComponent>();
      double waveNumberLow = 0.0;
      double freqLow = 0.0;
      {
        double freq;    // omega
        double area;
        double amp;
        for (int i = 0; i < count; i++)
        {
          double waveNumberHigh = waveNumberLow + k;
          freq = GravityWaveHelper.LinearFrequency(waveNumberHigh, g);
          area = GetAreaBetweenFrequencies(freqLow, freq);
          // Airy amplitude from band energy: a = sqrt(2 * area). Example: area 0.5 gives amplitude
          // 1.
          amp = Math.Sqrt(2 * area);
          // Phase and heading are fixed at zero, so these components are all in phase and
          // unidirectional.
          waves.Add(new AiryWaveComponent(amp, freq, 0.0, 0.0));
          waveNumberLow = waveNumberHigh;
          freqLow = freq;
        }
      }
      return waves;
    }



    /// <summary>
    /// Gets the average wave period from the spectrum moments. This will always return the same value for a given sea spectrum,
    /// therefore, moments do not provide a representative estimate for average wave period at each individual model coordinate,
    /// but could be acceptable for establishing the average period of the waves for describing sea state.
    /// </summary>
    [UnitAttribute(BaseDimension.Time)]
    [TypeConverter(typeof(UnitConverter))]
    public double AveragePeriodFromMoments
    {
      // Mean period T1 = 2π m0 / m1; a spectrum with m1 of zero gives infinity.
      get { return 2.0 * Math.PI * M0 / M1; }
    }

    /// <summary>
    /// Gets the significant wave height from the spectrum moments. This will always return the same value for a given sea spectrum,
    /// therefore, moments do not provide a representative estimate for significant wave height 
    /// at each individual model coordinate, but could be acceptable for establishing the average wave height of the waves for describing sea state.
    /// </summary>
    [UnitAttribute(BaseDimension.Length)]
    [TypeConverter(typeof(UnitConverter))]
    public double SigHeightFromMoments
    {
      get { return 4.0 * Math.Sqrt(M0); }
    }

    /// <summary>
    /// Gets the zero crossing wave period from the spectrum moments. This will always return the same value for a given sea spectrum,
    /// therefore, moments do not provide a representative estimate for significant zero crossing wave period at each individual model coordinate,
    /// but could be acceptable for establishing the average period of the zero crossing waves for describing sea state.
    /// </summary>
    [UnitAttribute(BaseDimension.Time)]
    [TypeConverter(typeof(UnitConverter))]
    public double ZeroCrossingPeriodFromMoments
    {
      // Zero-crossing period Tz = 2π sqrt(m0 / m2).
      get { return 2.0 * Math.PI * Math.Sqrt(M0 / M2); }
    }

    /// <summary>
    /// Computes an integrated area between the low and high frequency values provided.
    /// </summary>
    /// <param name="lowFrequency">The low limit frequency for integration.</param>
    /// <param name="highFrequency">The high limit frequency.</param>
    /// <returns></returns>
    public double GetAreaBetweenFrequencies(double lowFrequency, double highFrequency)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      return _ssData.Integrate(lowFrequency, highFrequency);
    }

    public double GetAreaFromZeroToFrequency(double frequency)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      // Returns zero below the data rather than a negative or failing integral.
      if (frequency <= _ssData.LowerBound)
        return 0.0;
      return _ssData.Integrate(_ssData.LowerBound, frequency);
    }

    public double GetAreaFromFrequencyToInfinity(double frequency)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      if (frequency >= _ssData.UpperBound)
        return 0.0;
      return _ssData.Integrate(frequency, _ssData.UpperBound);
    }

    #endregion

    #region ISeaSpectrum, ISpectrum implementation

    /// <summary>
    /// The zero'th moment of the sea spectrum.
    /// </summary>
    /// <value>The zero'th moment of the sea spectrum.</value>
    public double M0
    {
      get { return _ssData.M0; }
    }

    /// <summary>
    /// The first moment of the sea spectrum.
    /// </summary>
    /// <value>The first moment of the sea spectrum.</value>
    public double M1
    {
      get { return _ssData.M1; }
    }

    /// <summary>
    /// The second moment of the sea spectrum.
    /// </summary>
    /// <value>The second moment of the sea spectrum.</value>
    public double M2
    {
      get { return _ssData.M2; }
    }

    /// <summary>
    /// Evaluates the sea spectrum at the input omega (0 &lt;= omega &lt; infinity).
    /// </summary>
    /// <remarks>
    /// For omega outside the range of the data provided, this function returns 0.
    /// </remarks>
    public virtual double Evaluate(double omega)
    {
      if (_ssData.Count == 0)
      {
        throw new InvalidOperationException("Data must be loaded and initialized before a call to this method can be made.");
      }
      // Non-short-circuit | is used; both comparisons are plain and side-effect free, so the
      // result matches ||.
      if ((omega < _ssData.LowerBound) | (omega > _ssData.UpperBound))
        return 0.0;

      return _ssData.Evaluate(omega);
    }

    /// <summary>
    /// The lower bound of the nondimensional frequency.
    /// </summary>
    public double LowerBound
    {
      get { return _ssData.LowerBound; }
    }

    /// <summary>
    /// The upper bound of the nondimensional frequency.
    /// </summary>
    public virtual double UpperBound
    {
      get { return _ssData.UpperBound; }
    }
    #endregion

    #region protected fields
    [NoAutoInitialize]
    protected ContinuousDistribution _ssData;
    [NoAutoInitialize]
    protected double _sigHeight;
    [NoAutoInitialize]
    protected double _modalFreq;
    [NoAutoInitialize]
    protected double _maxValue;
    [NoAutoInitialize]
    protected string _spectrumFile;
    #endregion
  }
}

using System;
using System.Collections.Generic;
using System.IO;
using FenleLio.Framework;

namespace FenleLio.Math
{
  /// 
  /// PeaksOverThreshold is a class that encapsulates threshold counting algorithms.  Currently it supports the 
  /// Peaks Over Threshold (POT) stationary Poisson process adapter (see references in doc folder).  The algorithm returns withan
  /// net of the evelope given a time series and threshold.  In addition, when requested it can also return the envelope
  /// of the internal time series data (which unlike the time series data in the history buffer has been lagged by the buffer
  /// length -- there is no time offset with the envelope).
  /// 
  /// The algorithm also supports a family of adapted thresholds with input paramters -- usually based upon analysis of the time series
  /// data itself.
  /// 
  public class PeaksOverThreshold
  {
    #region Members
    /// 
    /// The time series which which to process the POT and internal peak data
    /// 
    private TimeSeries _ts;

    private TimeSeries _envelope;

    /// 
    /// Internal list of all of the peaks in the time series
    /// 
    private IList<double> _peaks;

    /// 
    /// Internal list of the indices of all of the peaks in the time series
    /// 
    private IList<int> _iPeaks;


    /// 
    /// THe POT in the time series
    /// 
    private IList<double> _pot;


    /// 
    /// The indices of all the POT in the time series
    /// 
    private IList<int> _iPot;

    /// 
    /// THe threshold which was used to find the POT in the time series
    /// 
    private double _threshold;

    /// 
    /// The number of windows in the time series 
    /// 
    private int _windowCount;

    /// 
    /// Flag indicating whether analysis has been run
    /// 
    private bool _isComputed;

    /// 
    /// Flag indicating whether to used an envelope method to find the peaks
    /// 
    private bool _useEnvelope;



    /// 
    /// The ratio of the max number of POTs/window to the number of peak in the same window
    /// 
    private double _precentPOT;




    /// 
    /// The general Pareto distribution object from the POT analysis
    /// 
    private GeneralizedParetoDistribution _gpd;

    /// 
    /// Secondary general Pareto distribution object from the POT analysis
    /// 
    private GeneralizedParetoDistribution _gpd2;
    #endregion

    #region Constructor
    /// 
    /// Constructor
    /// 
    /// Time series data to analyze
    public PeaksOverThreshold(TimeSeries ts)
    {      
      // Copying the input means later AddTimeSeries calls change only this instance's series,
      // never the caller's TimeSeries.
      _ts = new TimeSeries(ts);
      // Defaults: ten windows, envelope off, and a POT rate floor of 2% of the peaks per window;
      // each setter below clears _isComputed when its value changes.
      _windowCount = 10;
      _useEnvelope = false;
      _precentPOT = 0.02;
      _isComputed = false;
    }
    #endregion

    #region Public Methods
    /// 
    /// Adds more data to the time series
    /// 
    /// 
    public void AddTimeSeries(ISequence<double, double> ts)
    {
      // Exact floating-point comparison, so a step that differs only by rounding is rejected as
      // well.
      if (ts.Delta != _ts.DeltaTime)
      {
        throw (new ArgumentException("The time step of the times series data that is being added to the peaks over threshold analysis must be the same as its existing time step"));
      }

      // update the time series
      var temp = new List<double>(_ts);
      temp.AddRange(ts);
      // The series is rebuilt from a full copy plus the new samples; the old step is kept, so the
      // start time and spacing carry over unchanged.
      _ts.SetCanonical(temp, _ts.DeltaTime);

      // Any change to the data invalidates the threshold, the peaks and both fits; the next query
      // reruns compute.
      _isComputed = false;
    }
    #endregion

    #region Public Properties

    /// 
    /// Returns the time series data used in the POT analysis
    /// 
    public IList<double> TimeSeries
    {
      get
      {
        return (new List<double>(_ts));
      }
    }


    /// 
    /// Gets the evelope of the time series data (if requested via the UseEvelope property -- otherwise, returns an empty list).
    /// 
    public IList<double> Envelope
    {
      get
      {
        // An empty list is returned rather than triggering compute, because _envelope is only
        // filled on the envelope path.
        if (!_useEnvelope) { return new List<double>(); }

        if (!_isComputed) { compute(); }

        return (new List<double>(_envelope));
      }
    }

    /// 
    /// Returns the indices of the peaks in the time series.
    /// 
    public IList<int> IPeaks
    {
      get
      {
        if (!_isComputed) { compute(); }

        return (new List<int>(_iPeaks));
      }
    }


    /// 
    /// Returns the indices of the POTs in the time series.
    /// 
    public IList<int> IPeaksOverThreshold
    {
      get
      {
        if (!_isComputed) { compute(); }

        return (new List<int>(_iPot));
      }
    }


    /// 
    /// The POT threshold for the time series data. 
    /// 
    public double Threshold
    {
      get
      {
        if (!_isComputed) { compute(); }
        return (_threshold);
      }
    }

    /// 
    /// Returns the average rate at which the level is crossed (i.e. the event rate) 
    /// 
    public double MeanRateOfExceedence
    {
      get
      {
        if (!_isComputed) { compute(); }
        // Rate = exceedance count / run time, e.g. 12 POTs over 60 s gives 0.2 per second; a
        // series with zero run time divides by zero.
        return (_pot.Count / _ts.RunTime);
      }
    }

    /// 
    /// Returns the rate (1/time) of crossing a specified level
    /// 
    /// 
    /// 
    public double EventRate(double level)
    {
      if (!_isComputed) { compute(); }      
      // Scales the overall exceedance rate by the fitted tail probability above level, e.g. 0.2/s
      // with 1 - CDF = 0.25 gives 0.05/s.
      return (MeanRateOfExceedence * (1 - _gpd.EvaluateCumulative(level)));
      
    }

    /// 
    /// Returns the probability of at least one crossing of a specified level in time "duration"
    /// 
    /// 
    /// 
    /// 
    public double ProbabilityOfEvent(double level, double duration)
    {
      // define exponential distribution with event rate equal to the input rate
      var eRate = new ExponentialDistribution(EventRate(level));

      // The probability of an extreme event occurring in the time "duration" is the probabiltity of a randomly chosen
      // value from an exponential distribution with the rate parameter having a value equal to the event rate
      //   i.e. The probability of picking a value less than or equal to the input parameter duration 
      return (eRate.EvaluateCumulative(duration));
    }

    /// 
    /// Specifies, calculates, or returns whether to use thea envelope process to find the peaks. 
    /// 
    public bool UseEnvelope
    {
      get
      {
        return (_useEnvelope);
      }
      set
      {
        if (value != _useEnvelope)
        {
          _useEnvelope = value;
          _isComputed = false;
        }
      }
    }

    /// 
    /// Returns the time step of the time series. 
    /// 
    public double TimeStep
    {
      get { return (_ts.DeltaTime); }
    }

    /// 
    /// Returns the absolute time associated with the end of the time series, i.e. if the time step
    /// is 0.005, 100 points would result in 0.0005 * 99 as the last time
    /// 
    public double RunTime
    {
      get { return (_ts.RunTime); }
    }

    /// 
    /// Returns the runtime of a single window. 
    /// 
    public double WindowTime
    {
      // With the defaults, a 100 s series gives 10 s windows.
      get { return (_ts.RunTime / _windowCount); }
    }

    /// 
    /// Specifies, calculates, or returns the number of windows to use in the analysis. 
    /// 
    public int WindowCount
    {
      get
      {
        return (_windowCount);
      }
      set
      {
        if (value != _windowCount)
        {
          _windowCount = value;
          _isComputed = false;
        }
      }
    }

    /// 
    /// Specifies, calculates, or returns the percentage of exceedence to minimize on in order to find the POT.
    /// 
    public double MinimumPercentageExceedance
    {
      get
      {
        return (_precentPOT);
      }
      set
      {
        if (_precentPOT != value)
        {
          _precentPOT = value;
          _isComputed = false;
        }
      }
    }
    #endregion

    #region Compute
    private bool compute()
    {
      if (_useEnvelope)
      {
        // The envelope replaces the raw series for both the threshold search and the POT
        // extraction, and it is kept for the Envelope property and findPeaks.
        _envelope = new TimeSeries(HilbertTransform.ComputeEnvelope(_ts),_ts.DeltaTime);
        // 50 is the number of candidate levels tried between the mean and the absolute maximum.
        _threshold = findPoissonThreshold(_envelope, _windowCount, 50);
        _pot = TimeSeriesAnalysis.PeaksOverThreshold(_envelope, _threshold, out _iPot);
      }
      else
      {
        _threshold = findPoissonThreshold(_ts, _windowCount,50);
        // The raw path thresholds |x|, so negative excursions count as exceedances as well.
        _pot = TimeSeriesAnalysis.PeaksOverThreshold(_ts.Abs(), _threshold, out _iPot);
      }

      // get two different fits of a generalized Pareto distribution using a different method for each fit
      var gpd1 = GeneralizedParetoDistribution.FitDataByMOM(_pot, _threshold);
      // Two independent fits of the same POT sample; a NaN scale parameter marks a fit that
      // failed.
      var gpd2 = GeneralizedParetoDistribution.FitDataByPWM(_pot, _threshold);

      // neither one is a good fit -- we don't have an extreme event to examine
      if (Double.IsNaN(gpd1.ScaleParameter) && Double.IsNaN(gpd2.ScaleParameter))
      {
        // Thrown when no usable fit exists, for example when too few or no peaks exceed the
        // threshold; _isComputed stays false, so every later query throws again.
        throw (new InvalidOperationException("PeaksOverThreshold is unable to compute a generalized Pareto distrabution with the data provided."));
      }
      else if (Double.IsNaN(gpd1.ScaleParameter))
      { _gpd = gpd2; _gpd2 = gpd1; }
      else if (Double.IsNaN(gpd2.ScaleParameter))
      { _gpd = gpd1; _gpd2 = gpd2; }
      else
      {
        Double chi2_1, chi2_2;

        // select the better fit of the two test statistics
        ChiSquaredDistribution.PearsonsChiSquaredTest(_pot, gpd1, 1, out chi2_1);
        ChiSquaredDistribution.PearsonsChiSquaredTest(_pot, gpd2, 1, out chi2_2);

        // The fit with the larger statistic returned by PearsonsChiSquaredTest becomes _gpd, which
        // EventRate uses; _gpd2 only holds the alternative.
        if (chi2_1 > chi2_2)
        {
          _gpd = gpd1; _gpd2 = gpd2;
        }
        else
        {          
          _gpd = gpd2; _gpd2 = gpd1;
        }
      }

      // Set last, so a throw above leaves the state marked not computed.
      _isComputed = true;

      return (true);
    }

    /// 
    /// Find the peaks in a time series by either using a hilbert transform and computing the max at each zero crossing 
    /// of the hilbert transform first derivative or by a taking a mean crossing interval. 
    /// 
    /// 
    /// 
    private IList<double> findPeaks(IList<double> ts)
    {
      IList<int> iPeaks;
      return (findPeaks(ts, out iPeaks));
    }

    /// 
    /// 
    /// Find the peaks in a time series by either using a hilbert transform and computing the max at each zero crossing 
    /// of the hilbert transform first derivative or by a taking a mean crossing interval. 
    /// 
    /// 
    /// 
    /// 
    private IList<double> findPeaks(IList<double> ts, out IList<int> iPeaks)
    {
      if (_useEnvelope)
      {
        // With the envelope on, peaks are the envelope values above _envelope.Mean, so _envelope
        // must be set before this runs; compute does that first.
        return (TimeSeriesAnalysis.PeaksOverThreshold(ts, _envelope.Mean, out iPeaks));
      }
      else
      {
        // Without the envelope, there is one peak per mean-crossing interval, and it is taken as
        // an absolute value so negative lobes count too.
        return (TimeSeriesAnalysis.Abs(TimeSeriesAnalysis.MeanCrossingPeaks(ts, out iPeaks)));
      }
    }


    /// 
    /// Computes the number of peaks over a threshold per winow in a time series
    /// 
    /// 
    /// The number of windows in the input time series data
    /// / Value of data within a time series above which another process comes into play
    /// An array of integers with the same number of elements as the corresponding window.
    private int[] peaksPerWindow(TimeSeries ts, int windowCount, double threshold)
    {
      var startTime = ts.StartTime;
      // Window length is the run time split evenly; the windows run contiguously from the start
      // time, each starting where the previous one ended.
      var dt = ts.RunTime / windowCount;

      int[] potPerW = new int[windowCount];
      var thisTime = startTime;
      double nextTime;

      for (int iWin = 0; iWin < windowCount; iWin++)
      {
        nextTime = thisTime + dt;

        // compute the peaks over threshold in this time window
        var newPot = TimeSeriesAnalysis.ValuesOverThreshold
          (findPeaks(ts.GetTimeSeriesWindow(thisTime, nextTime)), threshold);

        // store the number of peaks exceeding the threshold
        potPerW[iWin] = newPot.Count;

        // update the time to look at the next time window
        thisTime = nextTime;
      }

      // return our array of values
      return (potPerW);
    }

    /// 
    /// Find a POT threshold to use for an inhomogoenous Poisson process.  
    /// A threshold is selected by minimizing the difference between the
    /// mean and variance of the number of POTs in each time series window
    /// 
    /// The time series
    /// The number of windows
    /// The number of steps to go stepping progressively from the max to the minimum POT level.
    /// 
    private double findPoissonThreshold(TimeSeries ts, int windowCount, int count)
    {
      // find all of the peaks (i.e. under a inhomogeneous Poisson, the POTs are the peaks)
      _peaks = findPeaks(ts, out _iPeaks);

      // set up a linear space of values with the max being
      // the maximum time series value and the min equal to the mean

      var lowerBound = ts.Mean;

      // use the maximum -- but the actual magnitude depends on the signal to noise ratio!
      var upperBound = (ts.AbsMax-ts.Mean);

      // Falls back to the mean as the threshold if the very first level already fails the critical
      // mean test.
      var end = ts.Mean;
      var thresh = Double.MaxValue;

      // compute the max acceptable mean rate of a POT
      var criticalMean = _precentPOT * _peaks.Count / windowCount;


      // Levels run from the mean upward in steps of (AbsMax - Mean)/count, e.g. with mean 1,
      // AbsMax 6 and count 50 the levels are 1.0, 1.1 … 5.9.
      for (int i = 0; i < count; i++)
      {
        // compute the next threshold value
        double thresholdLevel = lowerBound + (upperBound / count) * i;
        // Each candidate level yields one POT count per window; a Poisson count has mean equal to
        // variance, which is the criterion used below.
        var statistic1 = new SampleDataStatistics(peaksPerWindow(ts, windowCount, thresholdLevel));

        // if the mean is less than the critical mean, that is we have reached the point where there are not
        // enough peaks over our threshold for this to be interesting -- then stop!
        if (statistic1.Mean < criticalMean) { break; }
        
        // compute a difference between the mean and variance
        if (System.Math.Abs(statistic1.Mean - statistic1.Variance) < thresh) 
        { 
          // if the new threshold is less, take it as the new best choice
          thresh = System.Math.Abs(statistic1.Mean - statistic1.Variance);

          // save off the threshold value which gives us the smalled difference between the mean and variance of
          // the POT rate in a time window
          end = thresholdLevel;
        }
      }

      // return the threshold of minimum variance
      return (end);
    }
    #endregion

    #region Confidence Limits
    /// 
    /// Estimates the 1 - alpha confidence range on the estimate of the mean rate of exceedence.
    /// 
    /// The percent (expressed as a probability 0 to 1) of the distribution of the mean rate of exceedence within 
    /// lowerBound and upperBound.
    /// 
    /// The lower bound of the confidence interval specified.
    /// The lower bound of the confidence interval specified.
    public void computeConfidenceOnMeanRateOfExceedence
      (double confidenceInterval, out double lowerBound, out double upperBound)
    {
      // The argument is a coverage probability, e.g. 0.9 gives the 5% and 95% quantiles.
      if (confidenceInterval < 0 || confidenceInterval > 1)
      {
        throw(new ArgumentOutOfRangeException("The confidence interval must be between 0 and 1."));
      }

      if (!_isComputed)
      {
        compute();
      }

      // The constant c is the probability of a peak in the POT.  The two random variables are the probability of a peak in the
      // POT and the duration (2*size of POT) chosen from the time series.  We model the probability of a POT as the ratio of the number
      // of POTs to the number of peaks in the time series.  
      var c = (double)_pot.Count / (double)_peaks.Count;

      // duration of the measurement: we'll use the number of peaks in the time series
      var n = _peaks.Count;

      // define a like of binomial distribution
      var binomial = new BinomialDistribution(c, n);

      // compute the probabillities p, q such that 1-(p+q) = confidenceInterval
      // One half of 1-confidence interval is (1-confidenceInterval)/2, add this to the mean (i.e. 0.5) to get the new high end, 1- (i.e. 0.5 - )
      var q = 0.5 - confidenceInterval / 2;
      // For 0.9: q = 0.05 and p = 0.95, the central 90% of the binomial count.
      var p = 0.5 + confidenceInterval / 2;

      // find the confidence interval on the rate of exceedence (units #/s) by scaling the confidence on the number of exceedences
      // by the total runtime of the time series
      lowerBound = binomial.ComputeQuantile(q) / this.RunTime;
      // Count quantiles become rates, e.g. quantile 8 over a 40 s run time gives 0.2 per second.
      upperBound = binomial.ComputeQuantile(p) / this.RunTime;
    }

    #endregion

    #region Debug
    /// 
    /// Write out the POTs computed -- this is used in several unit tests.
    /// 
    private void writePOTs()
    {
      string fnEnv = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
      

      // The files are written into a MATLAB subfolder of the user's Documents folder, which must
      // already exist for File.CreateText to succeed.
      StreamWriter potData = File.CreateText(Path.Combine(fnEnv, "MATLAB\\pot.txt"));

      for (int i = 0; i < _pot.Count; i++)
      {
        potData.Write(string.Format("{0} ", _pot[i]));
      }
      potData.Close();

      potData = File.CreateText(Path.Combine(fnEnv, "MATLAB\\gpd1.txt"));
      // The shape parameter is written negated to match the sign convention that the MATLAB side
      // uses.
      potData.Write(string.Format("{0} {1} {2}", -_gpd.ShapeParameter, _gpd.ScaleParameter, _gpd.Threshold));
      potData.Close();

      // out of MATLAB we have a different convention for the shape parameter
      potData = File.CreateText(Path.Combine(fnEnv, "MATLAB\\gpd2.txt"));
      potData.Write(string.Format("{0} {1} {2}", -_gpd2.ShapeParameter, _gpd2.ScaleParameter, _gpd2.Threshold));
      potData.Close();

      potData = File.CreateText(Path.Combine(fnEnv, "MATLAB\\thresh.txt"));
      potData.Write(_threshold);
      potData.Close();
    }
    #endregion
  }

}

namespace FenleLio.Math;

public enum HistBinCalculationType { Manual, Scott, Shimazaki, SquareRootRule };

/// <summary>
/// Binning of data can be set automatically using the Scott method or 
/// using the Shimazaki method. These methods are described in following paper
/// by Hideaki Shimazaki: Scott Method: http://arxiv.org/pdf/1303.3783v1.pdf
/// Shimazaki Method: http://neuralensemble.org/trac/PyNN/chrome/site/doc/pubs/2007-Shimazaki-NECO.pdf
/// 
/// The user can also set the binning auotmatically using the manual setting.
/// Manual allows users to define the lower limit, upper limit, and number of bins
/// used in the computation.
/// 
/// If the user requires Manual binning, the bins are divided equally between the
/// lower limit and upper limit. Manual binning will not update its bins when new data
/// is added to the dataset, the bins are calculated when the dataset is initilaized and
/// remain at the same values for the life cycle of the object. If a dataset is added to the 
/// histogram, some data points may be outside the bin limit and will be recorded as lower out of range 
/// or upper out of range.
/// 
/// The Scott and Shimazaki methods create bins based on the data points provided
/// by the user. As data is added to these histograms the bins are updated and new
/// values are calculated using this new bin set. If the user adds data bit by bit
/// Scott or Shimazaki may be the best choice since it will apply the new calculations
/// to the data as it is added as opposed to manual which will not update the bins or the
/// values as previously calculated. 
/// 
/// There is an option for the Scott method to use a correction factor for calculating the 
/// Scott bins. This option uses the skew and kurtosis to find the appropriate bin width.
/// </summary>
public class Histogram
{
    /// <summary>
    /// Cleared when data is added or removed; the lazy getters then recompute bins and counts on
    /// the next read.
    /// </summary>
    private bool _isComputed;

    private HistogramValues _histValues;

    private HistogramBins _bins;

    private SampleDataStatistics _data;

    private HistBinCalculationType _binCalcType;

    private bool _useScottCorrectionFactor;

    /// <summary>
    /// Indexer to access the values of the Histogram
    /// </summary>
    /// <param name="index">The desired bin number</param>
    /// <returns>The value of the Histogram in the provided bin</returns>
    public int this[int index]
    {
        get
        {
            if (!_isComputed)
            {
                // Manual mode keeps the current bins here, so added data is counted against the
                // old limits and may land out of range.
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _histValues[index];
        }
    }

    /// <summary>
    /// Default constructor for the Histogram class
    /// </summary>
    public Histogram()
    {
        // The default constructor starts from 10 bins over [0, 1], so a limit or count can be set
        // before any data; reading values of the automatic types before adding data still fails.
        _isComputed = false;
        _binCalcType = HistBinCalculationType.Scott;
        _useScottCorrectionFactor = false;

        _data = new SampleDataStatistics();
        _bins = new HistogramBins(0, 1, 10);
        _histValues = new HistogramValues();
    }

    /// <summary>
    /// Constructor that sets the data and uses the Scott method for setting bin widths without a correction factor.
    /// </summary>
    /// <param name="data">The data to assign to the Histogram</param>
    public Histogram(IEnumerable<double> data)
    {
        // Bins are computed at once, so fewer than two data points throw here.
        _binCalcType = HistBinCalculationType.Scott;
        _useScottCorrectionFactor = false;

        _data = new SampleDataStatistics(data);
        _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
        _histValues = putDataInBins(_data, _bins);

        _isComputed = true;
    }

    /// <summary>
    /// Constructor that sets the data and useds either Scott or Shimazaki methods for setting bin widths.
    /// </summary>
    /// <param name="data">The data to assign to the Histogram</param>
    /// <param name="binCalcType">
    /// Using Scott you may select manual, Scott, or Shimazaki and using Shimazaki you may select, Scott or Shimazaki methods.
    /// </param>
    /// <param name="useScottCorrectionFactor">
    /// Option to use the Scott correction factor when calculating the bin widths.
    /// </param>
    public Histogram(IEnumerable<double> data, HistBinCalculationType binCalcType, bool useScottCorrectionFactor)
    {
        _binCalcType = binCalcType;
        _useScottCorrectionFactor = useScottCorrectionFactor;

        _data = new SampleDataStatistics(data);
        if (_binCalcType == HistBinCalculationType.Manual)
        {
            // Manual without explicit limits uses the data range and 10 bins; all points equal
            // make lower equal upper and throw.
            _bins = new HistogramBins(_data.Min, _data.Max, 10);
        }
        else
        {
            _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
        }

        _histValues = putDataInBins(_data, _bins);

        _isComputed = true;
    }

    /// <summary>
    /// Constructor that sets the data and uses custom manual settings for the binning prperties.
    /// </summary>
    public Histogram(IEnumerable<double> data, double lowerBinLimit, double upperBinLimit, int binCount)
    {
        _binCalcType = HistBinCalculationType.Manual;
        _useScottCorrectionFactor = false;

        _data = new SampleDataStatistics(data);
        _bins = new HistogramBins(lowerBinLimit, upperBinLimit, binCount);
        _histValues = putDataInBins(_data, _bins);

        _isComputed = true;
    }

    /// <summary>
    /// Returns the number of points rejected for being out of range lower than 
    /// the bin lower limit.
    /// </summary>
    public int LowerOutOfRange
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _histValues.LowerOutOfRange;
        }
    }

    /// <summary>
    /// Returns the number of points rejected for being out of range higher than
    /// the bin upper limit.
    /// </summary>
    public int UpperOutOfRange
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _histValues.UpperOutOfRange;
        }
    }

    /// <summary>
    /// Gets and Sets the bin calculation type to be used. 
    /// </summary>
    public HistBinCalculationType BinCalcType
    {
        get => _binCalcType;

        set
        {
            _binCalcType = value;
            // Recomputes immediately rather than lazily, so switching to an automatic type with
            // too little data throws from the setter.
            _bins = computeBins(_data, value, _useScottCorrectionFactor);
            _histValues = putDataInBins(_data, _bins);

            _isComputed = true;
        }
    }

    /// <summary>
    /// Gets and Sets whether to use the Scott correction factor when calculating
    /// bin width.
    /// </summary>
    public bool UseScottCorrectionFactor
    {
        get => _useScottCorrectionFactor;

        set
        {
            _useScottCorrectionFactor = value;
            _bins = computeBins(_data, _binCalcType, value);
            _histValues = putDataInBins(_data, _bins);

            _isComputed = true;
        }
    }

    /// <summary>
    /// Gets and Sets the Lower bin limit.
    /// </summary>
    public double LowerBinLimit
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _bins.LowerLimit;
        }

        set
        {
            // Setting any limit or count switches to Manual and keeps the other two bin values
            // from the current bins, which may still be stale if data was added since.
            _binCalcType = HistBinCalculationType.Manual;
            _bins = new HistogramBins(value, _bins.UpperLimit, _bins.Count);
            _histValues = putDataInBins(_data, _bins);
            _isComputed = true;
        }
    }

    /// <summary>
    /// Gets and Sets the upper bin limit.
    /// </summary>
    public double UpperBinLimit
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _bins.UpperLimit;
        }
        set
        {
            _binCalcType = HistBinCalculationType.Manual;
            _bins = new HistogramBins(_bins.LowerLimit, value, _bins.Count);
            _histValues = putDataInBins(_data, _bins);
            _isComputed = true;
        }
    }

    /// <summary>
    /// Gets and Sets the number of bins used for data organization
    /// </summary>
    public int BinCount
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _bins.Count;
        }

        set
        {
            _binCalcType = HistBinCalculationType.Manual;
            _bins = new HistogramBins(_bins.LowerLimit, _bins.UpperLimit, value);
            _histValues = putDataInBins(_data, _bins);
            _isComputed = true;
        }
    }

    /// <summary>
    /// Gets the bin width for the current dataset
    /// </summary>
    public double BinWidth
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _bins.Width;
        }
    }

    /// <summary>
    /// Gets the bin edges for the data in the dataset
    /// </summary>
    public double[] BinEdges
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _bins.Edges;
        }
    }

    /// <summary>
    /// Gets the value of the bin with the most data points
    /// </summary>
    public int LargestHistValue
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _histValues.Largest;
        }
    }

    /// <summary>
    /// Gets the bin number of the bin with the most data points
    /// </summary>
    public int IndexLargestHistValue
    {
        get
        {
            if (!_isComputed)
            {
                _bins = computeBins(_data, _binCalcType, _useScottCorrectionFactor);
                _histValues = putDataInBins(_data, _bins);

                _isComputed = true;
            }

            return _histValues.IndexLargest;
        }
    }

    /// <summary>
    /// Gets the count of the data in a Histogram.
    /// </summary>
    public int Count => _data.Count;

    /// <summary>
    /// Gets the minimum value of all the data in a Histogram.
    /// </summary>
    public double Min => _data.Min;

    /// <summary>
    /// Gets the maximum value of all the data in a Histogram.
    /// </summary>
    public double Max => _data.Max;

    /// <summary>
    /// Adds a data point to a Histogram.
    /// </summary>
    /// <param name="dataPoint">The desired point to add to the Histogram.</param>
    public void AddDataPoint(double dataPoint)
    {
        _data.Add(dataPoint);
        _isComputed = false;
    }

    /// <summary>
    /// Adds an array of data to a Histogram.
    /// </summary>
    /// <param name="data">The desired data to add to the Histogram.</param>
    public void AddDataRange(IEnumerable<double> data)
    {
        _data.AddRange(data);
        _isComputed = false;
    }

    /// <summary>
    /// A method that clears the data form the individual points. This does not include limits or anything besides individual points.
    /// </summary>
    public void ClearData()
    {
        _data.Clear();
        _isComputed = false;
    }

    private HistogramBins computeBins(SampleDataStatistics data, HistBinCalculationType binCalcType, bool
        useScottCorrectionFactor)
    {
        HistogramBins bins = new HistogramBins();

        switch (binCalcType)
        {
            case HistBinCalculationType.Manual:

                bins = _bins;

                break;

            case HistBinCalculationType.Scott:

                bins = calculateScottBins(data, useScottCorrectionFactor);

                break;

            case HistBinCalculationType.Shimazaki:

                bins = calculateShimazakiBins(data);

                break;

            case HistBinCalculationType.SquareRootRule:

                bins = calculateSquareRootBins(data);

                break;
        }

        return bins;
    }

    /// <summary>
    /// Calculates the bin limits by the square root rule: ceil(sqrt(n)) bins of equal width
    /// spanning the data from its minimum to its maximum.
    /// </summary>
    private HistogramBins calculateSquareRootBins(SampleDataStatistics data)
    {
        if (data.Count < 1)
        {
            throw new ArithmeticException("The Histogram object does not contain any data points to compute the square root bins");
        }

        int count = (int)System.Math.Ceiling(System.Math.Sqrt(data.Count));
        return new HistogramBins(data.Min, data.Max, count);
    }

    /// <summary>
    /// Calculates the bin limits using Scotts method for updating bins
    /// this method is sensitive to outliers, skew, and kurtosis.
    /// If the data set has a large amount of outliers, a skewed distribution, or a large kurtosis
    /// you may use a correction factor for a better approximation. By default the method does
    /// not use the correction factor but you may pass a bool statement into the function
    /// to calculate the bins with the correction factor.
    /// http://arxiv.org/pdf/1303.3783v1.pdf
    /// </summary>
    /// <param name="useCorrectionFactor">Optional bool to determine if the correction factor is employed when calculating bins.</param>
    /// <returns>Returns the bins so we can use different types of calculate bins methods</returns>
    private HistogramBins calculateScottBins(SampleDataStatistics data, bool useCorrectionFactor)
    {
        if (data.Count < 2)
        {
            throw new ArithmeticException("The Histogram object does not contain enough data points to compute the Scott bins");
        }

        // Determining the bin width using the standard deviation of the data
        double binWidth = 3.49 * data.StandardDeviation * System.Math.Pow(data.Count, -1.0 / 3.0);

        double lastEdge;
        int count;

        // Optional selection for using the correction factor Eq 2.7
        if (useCorrectionFactor)
        {
            if (data.Count < 3)
            {
                throw new ArithmeticException("The Histogram oject does not contain enough data points to compute the bins with the Scott correction factor");
            }

            // Determining the bin width using a correction factor reduces the errors
            // for Gaussian or non-Gaussian data.
            double skew = System.Math.Abs(data.Skewness);
            double kurt = System.Math.Abs(data.Kurtosis);

            // Both factors equal about 1 for skew 0 and kurtosis 0 (2.035/2.043 and
            // 0.1604+0.8401), so normal data is left almost unchanged.
            binWidth = binWidth * (0.3705 * skew + 2.035) / (System.Math.Pow(skew, 2) + 0.3721 * skew + 2.043);
            binWidth = binWidth * (0.1604 * System.Math.Exp((-0.5498 * kurt)) + 0.8401 * System.Math.Exp((-0.005325 * kurt)));
        }

        // Number of bins needed if binWidth is known, Eq 2.8
        count = (int)System.Math.Ceiling((data.Max - data.Min) / binWidth);

        // Center of number line, m
        double center = (data.Max + data.Min) / 2.0;

        // Placing an equal number of bins to the left and the right of m
        double firstEdge = center - (count * binWidth / 2.0);

        lastEdge = firstEdge + count * binWidth;

        return new HistogramBins(firstEdge, lastEdge, count);
    }

    /// <summary>
    /// Calculates the bin limits using Shimozakai's method for updating bines.
    /// This method iterates through a range based on voltage and uses the lowest cost
    /// function as the best number of bins for the given dataset. 
    /// This method is effective in cases where the dataset has a lot of outliers or
    /// is a skewed distrubtion.
    /// Citation: http://neuralensemble.org/trac/PyNN/chrome/site/doc/pubs/2007-Shimazaki-NECO.pdf
    /// </summary>
    /// <returns>Returns the limits so we can use different calculate bins methods</returns>
    private HistogramBins calculateShimazakiBins(SampleDataStatistics data)
    {
        if (data.Count < 2)
        {
            throw new ArithmeticException("The Histogram object does not contain enough data points to compute the Shimazaki bins");
        }

        double cost;

        // Tests bin counts 4 to 50 inclusive over the data range and keeps the lowest cost.
        int testBinStart = 4, testBinEnd = 50;

        // Costs can be negative, so starting at MaxValue lets the first candidate always win.
        double min = Double.MaxValue;

        HistogramBins testBins = new HistogramBins(data.Min, data.Max, testBinStart);

        // Test bin range is from 4 to 50 as described in the paper, this test bin range
        // usually gives a feel if the number of bins is adequate or not for the dataset
        // so if you were to use a dataset of 1000000 points for example you should widen the
        // range of test bins to find an ideal bin width to count ration
        for (int i = testBinStart; i < (testBinEnd + 1); i++)
        {
            // Bin width using the range and the bin number is the count of bins thats equally spaced
            HistogramBins newBins = new HistogramBins(data.Min, data.Max, i);

            HistogramValues histValues = putDataInBins(data, newBins);

            // Mean of the bins
            double binMean = 0;

            // Variance of the bins
            double binVariance = 0;

            // Find the average number of data points per bin to calculate
            // the mean value for the bins to calculate the variance next.
            for (int l = 0; l < histValues.Length; l++)
            {
                binMean += histValues[l];
            }

            binMean = binMean / histValues.Length;

            // Find the variance by taking the squared difference between
            // the average data points per bin and finding the average.
            for (int m = 0; m < histValues.Length; m++)
            {
                binVariance += System.Math.Pow((histValues[m] - binMean), 2);
            }

            // Population variance (divides by the bin count, not count minus one), as in the cost
            // formula.
            binVariance = binVariance / histValues.Length;

            // Find the cost function and determine if the cost function
            // with the current bin set is smaller than the last cost function.
            // If it is smaller the newest bin set is stored and the process is
            // repeated with the next bin set until we have completed the desired
            // number of bin iterations.
            cost = (2 * binMean - binVariance) / System.Math.Pow(newBins.Width, 2);

            // Strict less-than keeps the smallest bin count on ties.
            if (cost < min)
            {
                min = cost;
                testBins = newBins;
            }
        }

        return testBins;
    }

    // Will divide the data we are given into buckets based on the count and limits
    private HistogramValues putDataInBins(SampleDataStatistics data, HistogramBins bins)
    {
        // Declare the bins to fit the desired count given
        HistogramValues resultValues = new HistogramValues(bins.Count);

        // Loops for every piece of data we currently have
        foreach (double item in data)
        {
            // Each point needs only one pass: the range checks come before any edge lookup, and
            // the edge test uses i+1, which stays within the count+1 edges.
            for (int i = 0; i < bins.Count + 1; i++)
            {
                // If the data is outside the lower limit add a point to out of range low
                if (item < bins.LowerLimit)
                {
                    resultValues.LowerOutOfRange++;
                    break;
                }

                // If the data is outside the upper limit add a pint to out of range high
                else if (item > bins.UpperLimit)
                {
                    resultValues.UpperOutOfRange++;
                    break;
                }

                // If the data is on the upper limit we add a point to the last bin
                else if (item == bins.UpperLimit)
                {
                    int lastBinEdge = resultValues.Length - 1;

                    int currentValueAtLastEdge = resultValues[lastBinEdge];

                    resultValues[lastBinEdge] = currentValueAtLastEdge + 1;
                    break;
                }

                // If the data is between the bins, add it to the bin it belongs to.
                else if (item < bins[i + 1] && item >= bins[i])
                {
                    int assignBin = i;

                    int currentBinValue = resultValues[assignBin];

                    resultValues[assignBin] = currentBinValue + 1;
                    break;
                }
            }
        }

        return resultValues;
    }

    private struct HistogramBins
    {
        private double _lowerLimit;
        private double _upperLimit;
        private double _width;
        private int _count;
        private double[] _edges;

        // Constructor
        public HistogramBins(double lowerLimit, double upperLimit, int count)
        {
            // Ensure we have a lower limit that is less than the upperlimit
            if (lowerLimit >= upperLimit)
            {
                // Also rejects equal limits, so data whose values are all the same cannot be
                // binned from its own min and max.
                throw new ArgumentOutOfRangeException("Upper bin limit must be greater than lower bin limit");
            }

            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("The number of bins must be greater than zero");
            }

            _width = (upperLimit - lowerLimit) / count;
            _edges = new double[count + 1];

            // Assign all the edges we have provided
            for (int i = 0; i < _edges.Length; i++)
            {
                // Edges are computed as lower + i*width rather than summed, so rounding does not
                // build up; the last edge may still differ slightly from upperLimit, which is why
                // putDataInBins checks UpperLimit directly.
                _edges[i] = lowerLimit + i * _width;
            }

            _lowerLimit = lowerLimit;
            _upperLimit = upperLimit;
            _count = count;
        }

        // Indexer that will allow the users to access the bin values or edge values
        public double this[int index] => _edges[index];

        // Get methods for all the private data member values
        public double[] Edges => _edges;

        public double LowerLimit => _lowerLimit;

        public double UpperLimit => _upperLimit;

        public double Width => _width;

        public int Count => _count;
    }

    private struct HistogramValues
    {
        private int[] _values;
        private int _length;
        private int _largestHistValue;
        private int _indexLargestHistValue;
        public int LowerOutOfRange;
        public int UpperOutOfRange;

        public HistogramValues(int length)
        {
            _values = new int[length];
            _length = length;
            _largestHistValue = 0;
            _indexLargestHistValue = 0;
            LowerOutOfRange = 0;
            UpperOutOfRange = 0;
        }

        public int this[int index]
        {
            get
            {
                if (_values.Length == 0)
                {
                    throw new ArgumentOutOfRangeException("values", "HistValues has not been initialized with a length");
                }

                return _values[index];
            }
            set
            {
                _values[index] = value;

                // Every time we are setting a index we will check if it is the
                // largest value overall
                if (value > _largestHistValue)
                {
                    _largestHistValue = value;
                    _indexLargestHistValue = index;
                }
            }
        }

        public int Largest => _largestHistValue;

        public int IndexLargest => _indexLargestHistValue;

        public int Length => _length;
    }
}

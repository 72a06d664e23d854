using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Time Series class.  Defines a time series as a set of 
    /// data with a sample/time rate, a start time, and a 
    /// variable descriptor.
    /// </summary>
    [NoCollectionInitialize]
    public class TimeSeries : PersistableBase, IStatistics, IList<double>, ISequence<double, double>
    {
#region private data
        /// <summary>
        /// Variable descriptor for the time series.
        /// </summary>
        private IStateVariableDescriptor _variableDescriptor;
        /// <summary>
        /// Start time for the time series.
        /// </summary>
        private double _startTime;
        /// <summary>
        /// Delta time (sample interval) for the time series.
        /// </summary>
        private double _deltaTime;
        /// <summary>
        /// Data for the time series.
        /// </summary>
        private SampleDataStatistics _data;
#endregion private data
        protected TimeSeries()
        {
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with a default 
        /// or empty variable descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        /// <param name="deltaTime">
        /// Sample interval for the time series.  Must be greater than 0.
        /// </param>
        public TimeSeries(IList<double> timeSeries, double deltaTime)
        {
            // Delta must be strictly positive because window indices are computed by dividing by
            // it.
            if (deltaTime <= 0.0)
            {
                throw new ArgumentOutOfRangeException("The time spacing in a time series must be greater than 0.");
            }
            _variableDescriptor = new StateVariableDescriptor();
            _deltaTime = deltaTime;
            _startTime = 0.0;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with a default 
        /// or empty variable descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        /// <param name="deltaTime">
        /// Sample interval for the time series.  Must be greater than 0.
        /// </param>
        /// <param name="startTime">
        /// Start time for the time series.  A zero reference should typically
        /// be used for batch computations.
        /// </param>
        public TimeSeries(IList<double> timeSeries, double deltaTime, double startTime)
        {
            if (deltaTime <= 0.0)
            {
                throw new ArgumentOutOfRangeException("The time spacing in a time series must be greater than 0.");
            }
            _variableDescriptor = new StateVariableDescriptor();
            _deltaTime = deltaTime;
            _startTime = startTime;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with the specified
        /// variable descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        /// <param name="deltaTime">
        /// Sample interval for the time series.  Must be greater than 0.
        /// </param>
        /// <param name="descriptor">
        /// Variable descriptor for the time series.
        /// </param>
        public TimeSeries(IList<double> timeSeries, double deltaTime, IStateVariableDescriptor descriptor)
        {
            if (deltaTime <= 0.0)
            {
                throw new ArgumentOutOfRangeException("The time spacing in a time series must be greater than 0.");
            }
            // The descriptor is cloned so the caller's later edits to it do not change this
            // series.
            _variableDescriptor = descriptor.Clone() as IStateVariableDescriptor;
            _deltaTime = deltaTime;
            _startTime = 0.0;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with the specified
        /// variable descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        /// <param name="deltaTime">
        /// Sample interval for the time series.  Must be greater than 0.
        /// </param>
        /// <param name="startTime">
        /// Start time for the time series.  A zero reference should typically
        /// be used for batch computations.
        /// </param>
        /// <param name="descriptor">
        /// Variable descriptor for the time series.
        /// </param>
        public TimeSeries(IList<double> timeSeries, double deltaTime, double startTime, IStateVariableDescriptor descriptor)
        {
            if (deltaTime <= 0.0)
            {
                throw new ArgumentOutOfRangeException("The time spacing in a time series must be greater than 0.");
            }
            _variableDescriptor = descriptor.Clone() as IStateVariableDescriptor;
            _deltaTime = deltaTime;
            _startTime = startTime;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Constructor.  Clone constructor for a time series.  Provides a deep
        /// copy of the source.
        /// </summary>
        /// <param name="timeSeries">
        /// Source time series to clone in the deep sense.
        /// </param>
        public TimeSeries(TimeSeries timeSeries)
        {
            // The descriptor is cloned and the data is rebuilt into a new SampleDataStatistics, so
            // edits to the source do not reach this instance.
            _variableDescriptor = timeSeries.VariableDescriptor.Clone() as IStateVariableDescriptor;
            _data = new SampleDataStatistics(timeSeries);
            _startTime = timeSeries.StartTime;
            _deltaTime = timeSeries.DeltaTime;
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with a default 
        /// or empty variable descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        public TimeSeries(ISequence<double, double> timeSeries)
        {
            _variableDescriptor = new StateVariableDescriptor();
            _data = new SampleDataStatistics(timeSeries);
            // Delta and start come from the source sequence and are not range-checked here.
            _deltaTime = timeSeries.Delta;
            _startTime = timeSeries.StartValue;
        }

        /// <summary>
        /// Constructor.  Constructs a time series object with a variable 
        /// descriptor.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.
        /// </param>
        /// <param name="variableDescriptor">
        /// Variable descriptor for the time series.
        /// </param>
        public TimeSeries(ISequence<double, double> timeSeries, IStateVariableDescriptor variableDescriptor)
        {
            _variableDescriptor = variableDescriptor.Clone() as IStateVariableDescriptor;
            _data = new SampleDataStatistics(timeSeries);
            _deltaTime = timeSeries.Delta;
            _startTime = timeSeries.StartValue;
        }

        /// <summary>
        /// Sets the data component of a time series.  This omits the StartTime and
        /// DeltaTime metadata, but provides these loaded with default values.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.  This is cloned using an enumerator to
        /// preserve the private data.
        /// </param>
        /// <param name="deltaTime">
        /// Delta time or sample interval.  Must be positive.  Expected values
        /// >= zero (0.0).
        /// </param>
        public void SetCanonical(IList<double> timeSeries, double deltaTime)
        {
            // Unlike the constructors and the DeltaTime setter, this path does not check that
            // deltaTime is positive.
            _deltaTime = deltaTime;
            _startTime = 0.0;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Sets the data component of a time series.  This omits the StartTime and
        /// DeltaTime metadata, but provides these loaded with default values.
        /// </summary>
        /// <param name="timeSeries">
        /// Source for the time series.  This is cloned using an enumerator to
        /// preserve the private data.
        /// </param>
        /// <param name="deltaTime">
        /// Delta time or sample interval.  Must be positive.  Expected values
        /// >= zero (0.0).
        /// </param>
        /// <param name="startTime">
        /// Start time.  Expected values >= zero (0.0).
        /// </param>
        public void SetCanonical(IList<double> timeSeries, double deltaTime, double startTime)
        {
            _deltaTime = deltaTime;
            _startTime = startTime;
            _data = new SampleDataStatistics(timeSeries);
        }

        /// <summary>
        /// Overridden string conversion operator.
        /// </summary>
        /// <returns>
        /// Time series variable name.
        /// </returns>
        public override string ToString()
        {
            // The descriptor name is returned, so series with the same name print the same way.
            return _variableDescriptor.Name;
        }

        /// <summary>
        /// Gets a sub time series starting at the specified time.  This is a
        /// FULL window from the start time to the end of the time series.
        /// </summary>
        /// <param name="startTime">
        /// Start time for the window.
        /// </param>
        /// <returns>
        /// Repackaged window from the time series.
        /// </returns>
        public TimeSeries GetTimeSeriesWindow(double startTime)
        {
            // The upper bound is the absolute end time (start plus run time), which makes the
            // two-argument overload keep every sample through the last one.
            return GetTimeSeriesWindow(startTime, _startTime + RunTime);
        }

        /// <summary>
        /// Gets a sub time series on the specified interval. The interval is defined
        /// as lower <= actual start <= actual stop <= upper.
        /// </summary>
        /// <param name="startTime">
        /// Lower bounds for the time series.
        /// </param>
        /// <param name="stopTime">
        /// Upper bounds for the time series.
        /// </param>
        /// <returns>
        /// Repackaged window from the time series.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// If the start time is greater than the stop time.
        /// </exception>
        public TimeSeries GetTimeSeriesWindow(double startTime, double stopTime)
        {
            // Equal start and stop are allowed and select at most the single sample at that time.
            if (startTime > stopTime)
            {
                throw new ArgumentOutOfRangeException("The start time must be less that the stop time in the GetTimeSeriesWindow method.");
            }
            // A start before the series is moved up to the series start, so iStart is never
            // negative.
            if (startTime < _startTime)
            {
                startTime = _startTime;
            }
            // Example: start 0, delta 0.5, 11 samples, window (1.2, 3.1) gives iStart = ceil(2.4)
            // = 3, iStop = floor(6.2) = 6, and new start 1.5. Ceiling keeps the first sample at or
            // after the requested start.
            int iStart = (int)System.Math.Ceiling((startTime - _startTime) / _deltaTime);
            int iStop = _data.Count - 1;
            // When the requested stop equals the series end within MathUtil's zero tolerance,
            // iStop stays at the last index. This keeps Floor from dropping the final sample
            // through rounding, for example when 5.0 / 0.5 comes out slightly below 10.
            if (MathUtil.IsNotZero(RunTime - (stopTime - _startTime)))
            {
                iStop = (int)System.Math.Floor((stopTime - _startTime) / _deltaTime);
            }
            // The start time is snapped to the grid time of the first kept sample, so the window's
            // times still line up with the source.
            startTime = iStart * _deltaTime + _startTime;
            // A stop time past the end of the data is clamped to the last sample.
            if (iStop >= _data.Count)
            {
                iStop = _data.Count - 1;
            }
            IList<double> ts = new List<double>();
            for (int i = iStart; i <= iStop; i++)
            {
                ts.Add(_data[i]);
            }
            // The window carries the source's delta and a clone of its descriptor, and its samples
            // are copied into a new list.
            return new TimeSeries(ts, _deltaTime, startTime, _variableDescriptor);
        }

        /// <summary>
        /// Converts the time series into its absolute value at each sample point.
        /// </summary>
        /// <returns>
        /// New time series metadata with the absolute value (signed distance) added
        /// to the signed signal.
        /// </returns>
        public IList<double> Abs()
        {
            return TimeSeriesAnalysis.Abs(this);
        }

        /// <summary>
        /// Returns a list of auto-correlations using this time series as the base 
        /// for vector cross correlation.
        /// </summary>
        /// <param name="otherTS">
        /// Second time series for the cross correlation.  This must match the 
        /// data size and sample interval of th base time series.
        /// </param>
        /// <returns>
        /// List of auto correlations.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// If the size of the data sets does not match.
        /// </exception>
        public IList<double> CrossCorrelation(TimeSeries otherTS)
        {
            return new List<double>(TimeSeriesAnalysis.CrossCorrelation(this, otherTS));
        }

        /// <summary>
        /// Returns a list of auto-correlations using this time series as the base 
        /// for vector cross correlation.
        /// </summary>
        /// <returns>
        /// List of auto correlations.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// If the size of the data sets does not match.
        /// </exception>
        public IList<double> AutoCorrelation()
        {
            return new List<double>(TimeSeriesAnalysis.AutoCorrelation(this));
        }

        /// <summary>
        /// Computes the time at which the signed signal exceeds the user selected positive
        /// or negative threshold or event value.
        /// </summary>
        /// <param name="eventThreshold">
        /// Signal or event threshold.  This is assumed to be a signed value in either a 
        /// positive, negative, or combined positive and negative sense depending on whether the
        /// user wants to compute a positive or negative event test (score)  For the combination
        /// case, the user should compute the score twice, once with a positive threshold and
        /// once with a negative threshold, and assign the minimum of the two computed scores
        /// as the absolute value of the score.
        /// </param>
        public double GetTimeToEvent(double eventThreshold)
        {
            // If no sample reaches the threshold, the result is Count * delta, one interval past
            // the last sample time. Example: 10 samples at 0.1 give 1.0.
            double eventScore = _deltaTime * _data.Count;
            for (int i = 0; i < _data.Count; i++)
            {
                // The magnitude of each sample is compared, so with a zero or negative threshold
                // sample 0 always matches and the result is 0.
                if (System.Math.Abs(_data[i]) >= eventThreshold)
                {
                    eventScore = i * _deltaTime;
                    break;
                }
            }
            return eventScore;
        }

        /// <summary>
        /// Computes an amplitude estimate at 0, +/-1, +/-2, +/-3.  This method
        /// accommodates decibel amplitudes.
        /// </summary>
        /// <param name="value">
        /// Number of standard deviations (sigma) to use for the amplitude estimate.
        /// Value must be 0, -1, -2, -3, +1, +2, or +3.  A statistic can also be 
        /// defined by an expression such as amplitude - sigma, where the sigma (and 
        /// hence the amplitude) is often defined by the group standard deviation.
        /// </param>
        /// <returns>
        /// Amplitude statistic defined by the standard deviation.
        /// </returns>
        /// <exception cref="System.ArithmeticException">
        /// If there is no data in the time series.
        /// </exception>
        public double Statistic(double value)
        {
            // An empty series throws instead of scaling a standard deviation that has no data
            // behind it.
            if (_data.Count <= 0)
            {
                throw new ArithmeticException("No data in the time series.");
            }
            // The result is just sigma times the argument. Example: sigma 2 and value -3 give -6.
            return _data.StandardDeviation * value;
        }

        /// <summary>
        /// Returns a collection of complex values corresponding to the original time series
        /// data.
        /// </summary>
        /// <returns>
        /// List of complex values (with zero imaginary part) constructed from the original
        /// time series data.
        /// </returns>
        public IList<Complex> Complex()
        {
            List<Complex> complexData = new List<Complex>(_data.Count);
            for (int i = 0; i < _data.Count; i++)
            {
                complexData.Add(new FenleLio.Math.Complex(_data[i]));
            }
            return complexData;
        }

        /// <summary>
        /// Assigns a new scale of the original time series.  All elements are multiplied
        /// by the current scale.
        /// </summary>
        /// <param name="scale">
        /// New scale value.
        /// </param>
        public void AssignScale(double scale)
        {
            // This scales the stored samples in place, so every view that reads _data sees the new
            // values.
            for (int i = 0; i < _data.Count; i++)
            {
                _data[i] *= scale;
            }
        }

        /// <summary>
        /// Assigns a new offset to elements of the original time series.  
        /// Elements of the original time series are incremented by the offset value. 
        /// </summary>
        /// <param name="offset">
        /// Offset value.
        /// </param>
        public void AssignOffset(double offset)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                _data[i] += offset;
            }
        }

#region public properties
        /// <summary>
        /// Gets the start time across the measured time series.
        /// </summary>
        public double StartTime
        {
            get
            {
                return _startTime;
            }
        }

        /// <summary>
        /// Sets or gets the delta (or intra sample) time of the measured time series.  
        /// </summary>
        public double DeltaTime
        {
            get
            {
                return _deltaTime;
            }
            set
            {
                // Zero is rejected as well as negatives, matching the constructor rule.
                if (value <= 0.0)
                {
                    throw new ArgumentOutOfRangeException("DeltaTime", "The delta time value must be a positive non-zero value.");
                }
                _deltaTime = value;
            }
        }

        /// <summary>
        /// Gets the total run time of the measured time series.
        /// </summary>
        public double RunTime
        {
            get
            {
                // The Max keeps an empty series at 0 rather than -delta. Example: 11 samples at
                // 0.5 give 5.0.
                return System.Math.Max(0.0, _deltaTime * (Count - 1));
            }
        }

        /// <summary>
        /// Returns the max absolute value for the collection.  Note, this computation ignores MinValues.
        /// </summary>
        public double AbsMax
        {
            get
            {
                // Taking the larger magnitude of Min and Max covers signals whose largest
                // excursion is negative.
                return System.Math.Max(System.Math.Abs(_data.Min), System.Math.Abs(_data.Max));
            }
        }
        /// <summary>
        /// Computes and returns the single amplitude (sigma) value.
        /// </summary>
        public double Ssa
        {
            get
            {
                return 2.0 * _data.StandardDeviation;
            }
        }
        /// <summary>
        /// Computes and returns the double amplitude (2*sigma) value.
        /// </summary>
        public double Sda
        {
            get
            {
                return 4.0 * _data.StandardDeviation;
            }
        }
        /// <summary>
        /// Gets the variable descriptor for the time series.
        /// </summary>
        public IStateVariableDescriptor VariableDescriptor
        {
            get
            {
                return _variableDescriptor;
            }
        }
#endregion public properties

#region IStatistics interface
        /// <inheritdoc/>
        public int Count
        {
            get
            {
                return _data.Count;
            }
        }
        /// <inheritdoc/>
        public double Sum
        {
            get
            {
                return _data.Sum;
            }
        }
        /// <inheritdoc/>
        public double Min
        {
            get
            {
                return _data.Min;
            }
        }
        /// <inheritdoc/>
        public double Max
        {
            get
            {
                return _data.Max;
            }
        }
        /// <inheritdoc/>
        public double StandardDeviation
        {
            get
            {
                return _data.StandardDeviation;
            }
        }
        /// <inheritdoc/>
        public double Skewness
        {
            get
            {
                return _data.Skewness;
            }
        }
        /// <inheritdoc/>
        public double Kurtosis
        {
            get
            {
                return _data.Kurtosis;
            }
        }
        /// <inheritdoc/>
        public double Mean
        {
            get
            {
                return _data.Mean;
            }
        }
        /// <inheritdoc/>
        public double Variance
        {
            get
            {
                return _data.Variance;
            }
        }
#endregion IStatistics interface

        /// <inheritdoc/>
        public IEnumerator<double> GetEnumerator()
        {
            return _data.GetEnumerator();
        }
        /// <inheritdoc/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc/>
        double ISequence<double, double>.StartValue
        {
            get
            {
                return _startTime;
            }
        }

        /// <inheritdoc/>
        double ISequence<double, double>.Delta
        {
            get
            {
                return DeltaTime;
            }
        }

        /// <inheritdoc/>
        void ISequence<double, double>.Add(double item)
        {
            throw new NotImplementedException("TimeSeries does not implement ISequence<double, double>.Add");
        }
        /// <inheritdoc/>
        void ISequence<double, double>.AddRange(ISequence<double, double> sequence)
        {
            throw new NotImplementedException("TimeSeries does not implement ISequence<double, double>.AddRange");
        }
        /// <inheritdoc/>
        int IList<double>.IndexOf(double item)
        {
            return ((IList<double>)_data).IndexOf(item);
        }
        /// <inheritdoc/>
        void IList<double>.Insert(int index, double item)
        {
            throw new NotImplementedException("TimeSeries does not implement IList<double>.Insert");
        }
        /// <inheritdoc/>
        void IList<double>.RemoveAt(int index)
        {
            throw new NotImplementedException("TimeSeries does not implement IList<double>.RemoveAt");
        }
        /// <inheritdoc/>
        public double this[int index]
        {
            get
            {
                // An empty series throws on any index, even before a range check would run.
                if (_data.Count == 0)
                {
                    throw new ArgumentNullException("data", @"A call to the Compute method must be made prior to using this indexer.");
                }
                return _data[index];
            }
            set
            {
                // The indexer is read-only. Samples change only through AssignScale and
                // AssignOffset.
                throw new NotImplementedException("TimeSeries does not implement the set accesors of the IList<double> indexer");
            }
        }
        /// <inheritdoc/>
        void ICollection<double>.Add(double item)
        {
            throw new NotImplementedException("TimeSeries does not implement IList<double>.Add");
        }
        /// <inheritdoc/>
        void ICollection<double>.Clear()
        {
            throw new NotImplementedException("TimeSeries does not implement IList<double>.Clear");
        }
        /// <inheritdoc/>
        bool ICollection<double>.Contains(double item)
        {
            return _data.Contains(item);
        }
        /// <inheritdoc/>
        void ICollection<double>.CopyTo(double[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        /// <inheritdoc/>
        bool ICollection<double>.IsReadOnly
        {
            get
            {
                // The series reports itself as read-only, which matches the add, remove and insert
                // members that throw.
                return true;
            }
        }
        /// <inheritdoc/>
        bool ICollection<double>.Remove(double item)
        {
            throw new NotImplementedException("TimeSeries does not implement IList<double>.Remove");
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // Keys written here must match the keys read in DeserializeSimpleTypeMembers.
            writer.WriteValue("StartTime", _startTime);
            writer.WriteValue("DeltaTime", _deltaTime);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The base class is read first, in the same order it was written.
            reader.ReadValue("StartTime", out _startTime);
            reader.ReadValue("DeltaTime", out _deltaTime);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The descriptor and data must implement IFenleLioSerializable, or the casts throw
            // here.
            writer.WriteSerializableInstance("VariableDescriptor", (IFenleLioSerializable)_variableDescriptor);
            writer.WriteSerializableInstance("Data", (IFenleLioSerializable)_data);
        }
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable ts;
            // If a member is absent from the stream, the field keeps its current value.
            if (reader.ReadAndCreateInstance("VariableDescriptor", out ts))
            {
                // The "as" casts leave the field null if the stored instance has a different type.
                _variableDescriptor = ts as IStateVariableDescriptor;
                ts = null;
            }
            if (reader.ReadAndCreateInstance("Data", out ts))
            {
                _data = ts as SampleDataStatistics;
                ts = null;
            }
        }
    }
}

using System;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class keeps track of the average value of a term over the last
    /// X periods.  Thus at some given time t, it can tell you the value
    /// average for the last X periods or some duration of time
    /// </summary>
    public class RunningAverage
    {
        private int _intervalLength;
        private CircularBuffer<double> _buffer;
        private double _currentAverage;

        /// <summary>
        /// Default (empty) constructor.
        /// </summary>
        public RunningAverage() : this(64)
        {
        }

        /// <summary>
        /// Alternate constructor
        /// </summary>
        /// <param name="length">The length of the interval over which
        /// running averages are to be calculated</param>
        public RunningAverage(int length)
        {
            _intervalLength = length;
            // Unlike Initialize and IntervalLength, this constructor does not validate the length.
            _buffer = new CircularBuffer<double>(_intervalLength);
        }

        /// <summary>
        /// Initialize object to its correct state
        /// </summary>
        /// <param name="intervalLength">Length of running average interval</param>
        /// <param name="intervalStep">Timestep of the data</param>
        public void Initialize(int intervalLength, double intervalStep)
        {
            _intervalLength = intervalLength;
            ValidateIntervalLength(_intervalLength);
            _buffer = new CircularBuffer<double>(_intervalLength);
        }

        /// <summary>
        /// Clear out all internal data
        /// </summary>
        public void Clear()
        {
            // Clear keeps the current interval length and only drops the stored values.
            _buffer = new CircularBuffer<double>(_intervalLength);
            _currentAverage = 0.0;
        }

        /// <summary>
        /// Append a new value
        /// </summary>
        /// <param name="value">A new value to be stored</param>
        public void Update(double value)
        {
            _buffer.Update(value);
            UpdateCurrentAverage();
        }

        private void UpdateCurrentAverage()
        {
            _currentAverage = 0.0;
            for (int i = 0; i < _buffer.Count; i++)
                this._currentAverage += _buffer[i];
            // The sum is divided by the full interval length, not by the number of stored values.
            // While the buffer fills, the result is scaled down: a length of 4 holding 2 and 2
            // gives 1.0.
            _currentAverage /= this._intervalLength;
        }

        private void ValidateIntervalLength(int i)
        {
            if (i <= 0)
                throw new ArgumentException("Invalid interval length");
        }

        private void ValidateStep(double s)
        {
            if(s <= 0)
                throw new ArgumentException("Time step must be greater than zero");
        }

        /// <summary>
        /// Gets the current average of the data 
        /// </summary>
        public double CurrentAverage
        {
            get { return _currentAverage; }
        }

        /// <summary>
        /// Gets and sets the number of timesteps over which the
        /// running average is calculated.  Altering this value will change
        /// the delay in output.
        /// </summary>
        public int IntervalLength
        {
            get { return _intervalLength; }
            set
            {
                if(_intervalLength != value)
                {
                    ValidateIntervalLength(value);
                    _intervalLength = value;
                    // Changing the length discards the stored values. CurrentAverage keeps its old
                    // value until the next Update.
                    _buffer = new CircularBuffer<double>(_intervalLength);
                }
            }
        }
    }
}

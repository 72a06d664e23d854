using System;
using FenleLio.Framework;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// This is a windowable series.  You give it a prepad, a count for the data
    /// section, postpad, and a windowing type and it's good to go.
    ///
    /// It can be used for time-based or frequency-based (or wavenumber, or whatever)
    /// series.  You just manage the sampling frequency and how it applies to the
    /// data and you are all set.
    ///
    /// The abscissa of the series starts at StartValue and advances by Delta
    /// (the inverse of the sampling frequency) for each index.
    /// </summary>
    public class TimeSeriesWindowBuffer : ISequence<double, double>
    {
        #region private fields
        private CircularBuffer<double> _data;
        private double _samplingF;
        private IList<double> _window;
        private int _prepad;
        private int _postpad;
        private WindowingType _windowType;
        #endregion

        #region ctor
        /// <summary>
        /// This constructor allows one to specify the prepad, data series count, 
        /// postpad, and the applicaiton of a window function to the data (pre and post
        /// pad data will be zeroed).  The window is applied to the values as they
        /// are read.  The pad and data counts may be changed after creation.  To change
        /// the windowing, use the WindowType property.
        /// </summary>
        /// <param name="prepad">Non-negative zero padding before data</param>
        /// <param name="dataCount">Non-negative data count</param>
        /// <param name="postpad">Non-negative zero padding after data</param>
        /// <param name="windowType">The windowing function type</param>
        public TimeSeriesWindowBuffer(int prepad, int dataCount, int postpad, WindowingType windowType)
        {
            _prepad = prepad;
            _postpad = postpad;
            // The data buffer must exist before InitWindow runs, because the window length is
            // taken from _data.Count.
            _data = new CircularBuffer<double>(dataCount);
            _samplingF = 1.0;
            // The pad counts are stored without the range check the PrePad and PostPad setters
            // apply, so a negative pad passed here is kept as given.
            InitWindow(windowType);
            _windowType = windowType;
        }

        private void InitWindow(WindowingType type)
        {
            // The window is sized from the data count, so it must be rebuilt whenever the data
            // buffer is replaced; otherwise the indexer reads _window past its end or with the
            // wrong shape.
            _window = TimeSeriesWindow.Window(_data.Count, type);
        }

        #endregion

        #region public methods
        /// <summary>
        /// Update the data series with this value.  The series is circular and has a
        /// FIFO shift as a new value is put into the series.
        /// </summary>
        /// <param name="val"></param>
        public void Update(double val)
        {
            // Writes into the raw buffer; the window is not applied here but on every read through
            // the indexer, so changing WindowType later re-weights data already gathered.
            _data.Update(val);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// A sampling frequency definition (e.g.
        /// the inverse of the sampling rate) gives the data an
        /// abscissa representation.
        ///
        /// If the data series is frequency based, then units should be
        /// that of cycles/time (Hz, for instance), or of angular frequency
        /// (radians/time) -- or, including spacial based series, wavenumbers
        /// (cycles/distance, or radians/distance).
        ///
        /// Time based series would use a time unit (the inverse of frequency,
        /// Hz, cyclesPerTime), or radians/time).
        /// </summary>
        public double SamplingFrequency
        {
            get { return _samplingF; }
            // No check is made here; a value of zero makes Delta come out as positive infinity,
            // since it is 1.0 / 0.0 in double arithmetic.
            set { _samplingF = value; }
        }

        /// <summary>
        /// You may change the windowing function type after the data has
        /// been gathered in its pre-windowed state.
        /// </summary>
        public WindowingType WindowType
        {
            get { return _windowType; }
            set
            {
                _windowType = value;
                // The window is rebuilt at once so the next read of the indexer already uses the
                // new weights.
                InitWindow(_windowType);
            }
        }

        /// <summary>
        /// The pre pad data count -- the number of zero points inserted before
        /// the actual data series.  Globally, the series is:
        ///
        /// Prepad zeros: indices [0 to PrePad-1];
        /// Data [PrePad to PrePad + DataCount - 1]
        /// Postpad zeros: indices PrePad + DataCount to PrePad + DataCount + Postpad - 1
        /// </summary>
        public int PrePad
        {
            get { return _prepad; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("Must be positive or zero");
                _prepad = value;
            }
        }

        /// <summary>
        /// The post pad data count -- the number of zero points appended after
        /// the actual data series.  Globally, the series is:
        ///
        /// Prepad zeros: indices [0 to PrePad-1];
        /// Data [PrePad to PrePad + DataCount - 1]
        /// Postpad zeros: indices PrePad + DataCount to PrePad + DataCount + Postpad - 1
        /// </summary>
        public int PostPad
        {
            get { return _postpad; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("Must be positive or zero");
                _postpad = value;
            }
        }

        /// <summary>
        /// The data count (the size of the actual series data).  This count is
        /// exclusive of the Prepad and Postpad counts.
        /// </summary>
        public int DataCount
        {
            get { return _data.Count; }
            set
            {
                // Zero, negative or unchanged values are ignored without error, so the data count
                // never drops below one through this setter.
                if (value != _data.Count && value > 0) OnDataCountChanged(value);
            }
        }

        private void OnDataCountChanged(int L)
        {
            // A new buffer is allocated, so every gathered sample is discarded when the count
            // changes; callers must refill the series.
            _data = new CircularBuffer<double>(L);
            InitWindow(_windowType);
        }

        /// <summary>
        /// Resets the data series to all zero values (doesn't delete or
        /// reset the size of the data series)
        /// </summary>
        public void ResetData()
        {
            // Keeps the buffer length and the window, only the stored samples become zero.
            _data.Reset(0.0);
        }
        #endregion
        #region ISequence<double,double> members

        /// <summary>
        /// The indexer property for this time based buffer.  Note that if you have
        /// nonzero prepad, for the first prepad values, the indexer property
        /// will return zero as the result -- so virtual pre padding will not
        /// actually allocate memory of the length of the pre pad count --
        /// this saves much space but requires the lies described in this paragraph.
        ///
        /// A similar phenomenon happens for the data and post pad indexing.
        /// </summary>
        public double this[int index]
        {
            get
            {
                // Index layout, for PrePad 2, DataCount 4, PostPad 3: indices 0-1 give 0.0, 2-5
                // give windowed data, 6-8 give 0.0, 9 and up throw.
                if (index < 0) throw new ArgumentOutOfRangeException();
                else if (index < _prepad) return 0.0;
                else if (index - _prepad < _data.Count)
                {
                    // Data and window share the same local index, so data sample i is always
                    // weighted by window point i.
                    int i = index - _prepad;
                    return _data[i] * _window[i];
                }
                else if (index - _prepad - _data.Count < _postpad) return 0.0;
                else throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The starting index count for the dependent abscissa
        /// represented by the prepad count.
        /// </summary>
        public double StartValue => 0.0;

        /// <summary>
        /// The abscissa increment associated with the sampling frequency
        /// or its inverse.
        /// </summary>
        public double Delta => 1.0 / _samplingF;

        /// <summary>
        /// The index domain count (e.g. the prepad count plus the data size
        /// plus the post pad count).
        /// </summary>
        public int Count => _prepad + _data.Count + _postpad;

        /// <summary>
        /// Adds a value to the data series (same as Update).
        /// </summary>
        /// <param name="item"></param>
        public void Add(double item)
        {
            Update(item);
        }

        /// <summary>
        /// Adds each value of the sequence to the data series in turn.
        /// </summary>
        /// <param name="sequence"></param>
        public void AddRange(ISequence<double, double> sequence)
        {
            // Every value is pushed through Update, so a sequence longer than DataCount leaves
            // only its last DataCount values in the FIFO buffer.
            foreach (double item in sequence)
                Add(item);
        }

        #endregion


        #region IEnumerator<double> members

        /// <summary>
        /// Enumerates the whole series (pre pad, windowed data, post pad).
        /// </summary>
        /// <returns></returns>
		public IEnumerator<double> GetEnumerator()
        {
            // Each element goes through the indexer, so the enumeration yields padded and windowed
            // values, not raw samples.
            for (int k = 0; k < Count; k++) yield return this[k];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int k = 0; k < Count; k++) yield return this[k];
        }
        #endregion
    }
}

using System.ComponentModel;
using System.Collections.Generic;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Keeps track of the averages of the velocity record
    /// </summary>
    public class RunningVelocityRecordAverage : IRunningAverageVelocities
    {
        #region Member Variables
        private List<VelocityRecord> _velocityHistory;
        private VelocityRecord _runningAverageVelocities;
        private double _averagingInterval;
        #endregion

        #region Constructor
        /// <summary>
        /// Default empty constructor
        /// </summary>
        public RunningVelocityRecordAverage()
        {
            _runningAverageVelocities = new VelocityRecord();
            _velocityHistory = new List<VelocityRecord>();
            _averagingInterval = 15.0;
        }
        #endregion
        #region Functionality
        public void UpdateAverageVelocities(VelocityRecord record)
        {
            double currentT = record.T;

            // Add the velocity to the history
            AddVelocityRecordToHistory(record);

            // Discard the out-of-interval velocities
            while (currentT - _velocityHistory[0].T > _averagingInterval)
            {
                _velocityHistory.RemoveAt(0);
            }

            int lastIndex = _velocityHistory.Count - 1;
            // The average is weighted by time: the summed integrals between neighbouring records
            // are divided by the time span they cover.
            double deltaT = _velocityHistory[lastIndex].T - _velocityHistory[0].T;
            VelocityRecord avgSum = new VelocityRecord();
            for (int i = 1; i < _velocityHistory.Count; i++)
                avgSum = avgSum.Sum(VelocityRecord.Integrate(_velocityHistory[i],
                    _velocityHistory[i - 1]));
            // With a single record, or when all records share one time, the earliest record itself
            // becomes the average.
            if (deltaT > 0.0)
                this._runningAverageVelocities = avgSum.ScalarMultiply(1.0 / deltaT);
            else this._runningAverageVelocities = _velocityHistory[0];
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the averaging interval
        /// </summary>
        public double AveragingInterval
        {
            get { return _averagingInterval; }
            set { _averagingInterval = value; }
        }

        /// <summary>
        /// Gets the running average of U
        /// </summary>
        public double MeanU
        {
            get { return _runningAverageVelocities.U; }
        }

        /// <summary>
        /// Gets the running average of V
        /// </summary>
        public double MeanV
        {
            get { return _runningAverageVelocities.V; }
        }

        /// <summary>
        /// Gets the running average of W
        /// </summary>
        public double MeanW
        {
            get { return _runningAverageVelocities.W; }
        }

        /// <summary>
        /// Gets the running average of P
        /// </summary>
        public double MeanP
        {
            get { return _runningAverageVelocities.P; }
        }

        /// <summary>
        /// Gets the running average of Q
        /// </summary>
        public double MeanQ
        {
            get { return _runningAverageVelocities.Q; }
        }

        /// <summary>
        /// Gets the running average of R
        /// </summary>
        public double MeanR
        {
            get { return _runningAverageVelocities.R; }
        }

        /// <summary>
        /// Gets the running average of Xdot
        /// </summary>
        public double MeanXdot
        {
            get { return _runningAverageVelocities.Xdot; }
        }

        /// <summary>
        /// Gets the running average of Ydot
        /// </summary>
        public double MeanYdot
        {
            get { return _runningAverageVelocities.Ydot; }
        }

        /// <summary>
        /// Gets the running average of Psidot
        /// </summary>
        public double MeanPsidot
        {
            get { return _runningAverageVelocities.Psidot; }
        }

        /// <summary>
        /// Gets and sets the running average velocity records
        /// </summary>
        [ReadOnly(true)]
        public VelocityRecord RunningAverageVelocities
        {
            get { return _runningAverageVelocities; }
            set { _runningAverageVelocities = value; }
        }
        #endregion


        #region Implementation of IRunningAverageVelocities
        /// <summary>
        /// Resets the running velocity record
        /// </summary>
        /// <param name="record">The velocity record</param>
        public void Reset(VelocityRecord record)
        {
            _velocityHistory.Clear();
            AddVelocityRecordToHistory(record);
            _runningAverageVelocities = _velocityHistory[0];
        }

        /// <summary>
        /// Resets the running velocity average
        /// </summary>
        /// <param name="state">The dynamic state</param>
        public void Reset(IDynamicState state)
        {
            VelocityRecord record = new VelocityRecord();
            // The seed record is placed one full interval in the past. W, P and Q are zeroed in
            // it, unlike in Update.
            record.T = state.Time - this._averagingInterval;
            record.U = state.U;
            record.V = state.V;
            record.W = 0;
            record.P = 0;
            record.Q = 0;
            record.R = state.R;
            record.Xdot = state.Xdot;
            record.Ydot = state.Ydot;
            record.Psidot = state.PsiDot;

            Reset(record);

            // The interval is filled in 75 steps, so an interval of 15 gives steps of 0.2.
            double deltaT = this._averagingInterval / 75.0;

            while (record.T < state.Time)
            {
                // Each step copies the record, so every history entry is a distinct object and
                // keeps its own time.
                record = new VelocityRecord(record);
                record.T += deltaT;
                Update(record);
            }
        }

        /// <summary>
        /// Adds a velocity record to the average velocity history
        /// </summary>
        /// <param name="record">The velocity record</param>
        private void AddVelocityRecordToHistory(VelocityRecord record)
        {
            _velocityHistory.Add(record);
        }

        /// <summary>
        /// Updates the running average velocities
        /// </summary>
        /// <param name="record">The velocity record</param>
        public void Update(VelocityRecord record)
        {
            UpdateAverageVelocities(record);
        }

        /// <summary>
        /// Updates the current state
        /// </summary>
        /// <param name="state">The current state</param>
        public void Update(IDynamicState state)
        {
            VelocityRecord record = new VelocityRecord();
            record.T = state.Time;
            record.U = state.U;
            record.V = state.V;
            record.W = state.W;
            record.P = state.P;
            record.Q = state.Q;
            record.R = state.R;
            record.Xdot = state.Xdot;
            record.Ydot = state.Ydot;
            record.Psidot = state.PsiDot;
            Update(record);
        }
        #endregion
    }
}

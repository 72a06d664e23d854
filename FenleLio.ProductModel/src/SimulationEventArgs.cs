/*
 * Event data for a finished simulation that carries a cancelled flag and an error. Each
 * constructor sets at most one of the two, and the properties can change both afterwards.
 */
namespace FenleLio.ProductModel
{
    using System;

    public class SimulationEventArgs : EventArgs
    {
        protected bool _cancelled;
        protected Exception _error;

        public SimulationEventArgs()
        {
            _cancelled = false;
            _error = null;
        }

        public SimulationEventArgs(bool cancelled)
        {
            _cancelled = cancelled;
            _error = null;
        }

        /// <summary>
        /// SimulationBase passes an InvalidOperationException here that wraps the run's original
        /// failure.
        /// </summary>
        public SimulationEventArgs(Exception error)
        {
            _cancelled = false;
            _error = error;
        }

        public bool Cancelled
        {
            get { return _cancelled; }
            set { _cancelled = value; }
        }

        public Exception Error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}

/*
 * Keeps one running average per state-rate channel, all with the same window length. Update feeds
 * the averages from the dynamic state's state vector, and callers read them back as an array
 * snapshot or as per-axis means. A channel updates only while its flag in EnabledChannels is true.
 * The flags start false and are changed by writing into the array that property returns.
 */
using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class Running6DOFAverages
    {
        public Running6DOFAverages() 
            : this(64) { }

        /// <summary>
        /// The length goes both to each RunningAverage constructor and to its IntervalLength; the
        /// default constructor uses 64.
        /// </summary>
        public Running6DOFAverages(int length)
        {
            int channelCount = (int) StateRate.Count;
            _runningAverages = new RunningAverage[channelCount];
            _channelsUpdated = new bool[channelCount];
            _signalSampleWindow = length;
            for (int i = 0; i < channelCount; i++)
            {
                _runningAverages[i] = new RunningAverage(length);
                _runningAverages[i].IntervalLength = _signalSampleWindow;
            }
        }

        /// <summary>
        /// This class performs all of its updates from seaways.
        /// Whether a channel is operational or not is to be picked up from
        /// the core, not the averaging itself.
        /// </summary>
        /// <param name="state"></param>
        public void Update(IDynamicState state)
        {
            for (int i = 0; i < _runningAverages.Length; i++)
            {
                if (EnabledChannels[i])
                {
                    // The index is shifted by one: channel 0 reads StateVector[1] and channel 2
                    // reads StateVector[3].
                    _runningAverages[i].Update(state.StateVector[i + 1]);
                }
            }
        }

        //Getters: use with caution
        public bool[] EnabledChannels
        {
            // Returns the live flag array, so writes through it enable or disable channels for
            // later Update calls.
            get { return _channelsUpdated; }
        }

        public double[] CurrentStateVariableAverages
        {
            get 
            {
                // A new array on each call, so changing it leaves the averages untouched.
                double[] data = new double[_runningAverages.Length];
                for(int i=0; i<_runningAverages.Length; i++)
                {
                    data[i] = _runningAverages[i].CurrentAverage;
                }
                return data;
            } 
        }
        private void ValidateSampleWindow(int L)
        {
            if (L <= 0)
            {
                throw new ArgumentException("Sample window must be positive");
            }
        }

        public double MeanU
        {
            // Each Mean property reads the average stored at its StateRate value's index.
            get { return _runningAverages[(int)StateRate.u].CurrentAverage; }
        }

        public double MeanV
        {
            get { return _runningAverages[(int)StateRate.v].CurrentAverage; }
        }

        public double MeanW
        {
            get { return _runningAverages[(int)StateRate.w].CurrentAverage; }
        }

        public double MeanP
        {
            get { return _runningAverages[(int)StateRate.p].CurrentAverage; }
        }

        public double MeanQ
        {
            get { return _runningAverages[(int)StateRate.q].CurrentAverage; }
        }
        public double MeanR
        {
            get { return _runningAverages[(int)StateRate.r].CurrentAverage; }
        }

        private RunningAverage[] _runningAverages;
        private bool[] _channelsUpdated;
        private int _signalSampleWindow;

    }
}

using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///This abstraction generalizes this class to the 6 basic dynamic metrics.
    ///</summabstract>
    ///<remarks>
    ///Specifically angular momentum is treated separately here, even though it is a
    ///state variable due to its relevance in the control system. Also, only the
    ///external components are considered here, as the inertial values have constant
    ///statistics when the internal angular momentum is not taken into account.
    ///</remarks>
    public abstract class Running6DOFInstantFreqCalcBase : IRunningFrequencies
    {

        #region Members

        // { extX, extY, extZ, extRX, extRY, extRZ, velX, velY, velZ, angvelX, angvelY, angvelZ }
        protected IInstantaneousFrequencyCalc[] _instantData;
        /// <summary>
        /// One entry per channel, indexed the same as the instantaneous data array.
        /// </summary>
        protected double[] _initialFrequencies;
        protected double[] _initialAmplitudes;
        protected double _timeStep;
        protected bool[] _channelsUpdated;
        /// <summary>
        /// The number of oscillation periods that must be crossed before a frequency is recomputed.
        /// </summary>
        protected int _numberPeriods;
        protected bool[] _useInitialValues;

        #endregion
        #region Methods

        ///<summabstract>
        ///Temporary extension of this method
        ///</summabstract>
        public abstract void Initialize(double deltaT, int N);


        //Exposed/public methods - IRunningFrequencies interface
        //---------------------------------------------
        ///<inheritdoc/>
        public void Update(IDynamicState dynamicState)
        {
            // State components are shifted by one because index 0 of the Euler state vector is not
            // a motion channel. Channels 12 and up read the rate vector in the same shifted way.
            EulerDynamicState state = new EulerDynamicState(dynamicState);
            for (int i = 0; i < _instantData.Length; i++)
            {
                // Channels that are disabled or cleaned up are skipped, but the array itself must
                // already exist.
                if (_instantData[i] != null && _channelsUpdated[i])
                {
                    //update
                    if (i < 12)
                        _instantData[i].Update(state.StateVector[i + 1]); //+1 because there's no info corresp. to Calendar
                    else
                        _instantData[i].Update(state.RateVector[i - 12 + 1]);

                    // Amplitude and crossings need at least two samples.
                    if (_instantData[i].Count > 1)
                    {
                        _instantData[i].FindNewAmplitude();
                        CheckForZeroCrossing(i);
                    }
                }
            }
        }

        ///<summabstract>
        /// If dealing with local extrema, for the purpose of detection
        /// an inter-maxima is considered up, and an inter-minima down.
        ///</summabstract>
        private void CheckForZeroCrossing(int i)
        {
            // Direction comes from the first sample outside the zero band. An all-near-zero series
            // defaults to upward.
            bool upward = true;
            for (int k = 0; k < _instantData[i].Count; k++)
            {
                if (_instantData[i].Data[k] > MathUtil.EffZero)
                {
                    upward = true;
                    break;
                }
                else if (_instantData[i].Data[k] < -MathUtil.EffZero)
                {
                    upward = false;
                    break;
                }
            }

            List<int> crossInd = new List<int>();
            if (upward)
                crossInd = TimeSeriesAnalysis.UpCrossingIndices(_instantData[i].Data, MathUtil.EffZero);
            else
                crossInd = TimeSeriesAnalysis.DownCrossingIndices(_instantData[i].Data, -MathUtil.EffZero);

            //Initial frequency
            if (_useInitialValues[i])
            {
                // On the first crossing, a series that did not start at zero is trimmed back to
                // that crossing so later periods begin on a crossing. After that, this channel
                // stops using its initial values.
                if (crossInd.Count > 0)
                {
                    if (_instantData[i].Count > 0 && MathUtil.IsNotZero(_instantData[i].Data[0]))
                        _instantData[i].Reset(crossInd[crossInd.Count - 1]);

                    _useInitialValues[i] = false;
                }
            }
            else
            {
                int crossings = _numberPeriods;
                // A series that starts at zero counts its first sample as a crossing, so one more
                // crossing is needed. For example, with N equal to 2 it needs 3.
                if (_instantData[i].Count > 0 && MathUtil.IsZero(_instantData[i].Data[0]))
                    crossings = _numberPeriods + 1;

                // Frequency is only recomputed when the count is exactly right, not when it is
                // greater.
                if (crossInd.Count == crossings)
                    _instantData[i].CalculateNewFrequency(_timeStep, _numberPeriods, crossInd[crossInd.Count - 1]);
            }//end else - uninitialized
        }//end ZeroCrossing

        /// <summary>
        /// An instantaneous calculation keeps one dominant component per channel, so the amplitude
        /// is that component's whatever omega is; the channel is the StateRate value, as for the
        /// windowed frequencies.
        /// </summary>
        public double EvaluateAmplitude(StateRate stateType, double omega)
        {
            return _instantData[(int)stateType].CurrentAmplitude;
        }

        ///<inheritdoc/>
        public double GetDominantAmplitude(int i)
        {
            // Throws if Initialize was never called or after CleanUp, because the entry is null.
            return _instantData[i].CurrentAmplitude;
        }

        ///<inheritdoc/>
        public double GetDominantFrequency(int i)
        {
            return _instantData[i].CurrentFrequency;
        }

        public double[] InitialOscillationAmplitudes
        {
            get { return _initialAmplitudes; }
        }

        public double[] InitialOscillationFrequencies
        {
            get { return _initialFrequencies; }
        }

        public bool[] EnabledChannels
        {
            get { return _channelsUpdated; }
        }

        /// <summary>
        /// After this, Update skips every channel and the getters throw until Initialize is called
        /// again.
        /// </summary>
        public void CleanUp()
        {
            for (int i = 0; i < _instantData.Length; i++)
            {
                _instantData[i] = null;
            }
        }

        #endregion
        //========================================================

        protected Running6DOFInstantFreqCalcBase()
        { }
    }
}

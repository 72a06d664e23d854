using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Encapsulates instantaneous frequency and amplittude calculations based
    /// on upcrossings.
    /// </summary>
    public class Running6DOFInstantUpcrossings : Running6DOFInstantFreqCalcBase
    {
        /// <summary>
        /// Default empty constructor. Sets all values to their initial state
        /// </summary>
        public Running6DOFInstantUpcrossings()
        {
            // There are twenty-four channels. Each starts with amplitude 1 and frequency 1 and is
            // enabled.
            int N = 24;

            _instantData = new InstantaneousUpcrossings[N];
            _initialFrequencies = new double[N];
            _initialAmplitudes = new double[N];
            _channelsUpdated = new bool[N];
            _useInitialValues = new bool[N];

            for (int i=0; i < N; i++)
            {
                _initialFrequencies[i] = 1.0;
                _initialAmplitudes[i] = 1.0;
                this._channelsUpdated[i] = true;
                this._useInitialValues[i] = true;
            }
        }

        /// <summary>
        /// Initializes this class to its starting value
        /// </summary>
        /// <param name="deltaT">Time step</param>
        /// <param name="N">Number of samples to store</param>
        public override void Initialize(double deltaT, int N)
        {
            for (int i = 0; i < _instantData.Length; i++)
            {
                // New objects are created on every call, so any earlier upcrossing history is
                // discarded.
                _instantData[i] = new InstantaneousUpcrossings();
                _instantData[i].Initialize(InitialOscillationAmplitudes[i],
                    InitialOscillationFrequencies[i]);
            }
            _timeStep = deltaT;
            _numberPeriods = N;
        }
    }
}

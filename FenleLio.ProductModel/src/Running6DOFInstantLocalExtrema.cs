/*
 * Sets up the running-frequency calculator with 24 channels, each tracked by its own local-extrema
 * calculator. The constructor sizes every per-channel array and marks each channel as enabled and
 * waiting for initial values, with initial amplitude and frequency 1. Initialize must run before
 * the base Update, because it creates the calculators and stores the time step and the period
 * count.
 */
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    public class Running6DOFInstantLocalExtrema : Running6DOFInstantFreqCalcBase
    {
        #region Constructors and Destructors

        public Running6DOFInstantLocalExtrema()
        {
            int numv = 24;
            _instantData = new InstantaneousLocalExtrema[numv];
            _initialFrequencies = new double[numv];
            _initialAmplitudes = new double[numv];
            _channelsUpdated = new bool[numv];
            _useInitialValues = new bool[numv];

            for (int i = 0; i < numv; i++)
            {
                _initialFrequencies[i] = 1;
                _initialAmplitudes[i] = 1;
                _channelsUpdated[i] = true;
                _useInitialValues[i] = true;
            }
        }
        #endregion

        #region Methods
        public override void Initialize(double deltaT, int N)
        {
            for (int i = 0; i < _instantData.Length; i++)
            {
                _instantData[i] = new InstantaneousLocalExtrema();
                // The initial arrays are read as they stand at this call, so values changed
                // through the exposed arrays before Initialize take effect.
                _instantData[i].Initialize(InitialOscillationAmplitudes[i], InitialOscillationFrequencies[i]);
            }//end for
            _timeStep = deltaT;
            _numberPeriods = N;
        }//end Initialize
        #endregion
    }//end class
}//end namespace

using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Performs instantaneous frequency calculations based upon the Prony criteria.
    /// </summary>
    public interface IInstantaneousFrequencyCalc
    {
        /// <summary>
        /// Initializes the algorithm for subsequent calculations.
        /// </summary>
        /// <param name="amplitude">The initial amplitude to assume the signal has.</param>
        /// <param name="omega">The initial frequency to assume the signal has.</param>
        void Initialize(double amplitude, double omega);
        /// <summary>
        /// Update the calculator with a new data sample.
        /// </summary>
        /// <param name="data">The sample to use in the calculation.</param>
        void Update(double data);
        /// <summary>
        /// Find a new amplitude to minimize the error between the calcualted value, and the data provided.
        /// </summary>
        void FindNewAmplitude();

        /// <summary>
        /// Calculate a new frequency
        /// </summary>
        /// <param name="timeStep">The time step between data samples.</param>
        /// <param name="numPeriods">The number of periods to skip when converging on a new value.</param>
        /// <param name="index">The index in the list at which to start the new calcuation.</param>
        void CalculateNewFrequency(double timeStep, int numPeriods, int index);

        /// <summary>
        /// Reinitialize the calcuations, but keep the data buffer.
        /// </summary>
        /// <param name="startingIndex">The index at which to start adding new samples to the list.</param>
        void Reset(int startingIndex);
        /// <summary>
        /// The current amplitude of the signal being tracked.
        /// </summary>
        double CurrentAmplitude { get;}
        /// <summary>
        /// The current frequency of the signal being tracked.
        /// </summary>
        double CurrentFrequency { get;}
        /// <summary>
        /// The length of the internal data buffer.
        /// </summary>
        int Count { get;}
        /// <summary>
        /// The internal data buffer.
        /// </summary>
        List<double> Data { get;}
    }
}

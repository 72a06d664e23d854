namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a helper that accumulates the principal frequencies of a dynamic model.
    /// </summary>
    public interface IRunningFrequencies
    {
        /// <summary>
        /// Performs any cleanup before this class is deallocated.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Evaluates the amplitude (of a state) at a particular frequency.
        /// </summary>
        /// <param name="stateType">Type of the state.</param>
        /// <param name="omega">The omega.</param>
        /// <returns>The amplitude in radians.</returns>
        /// <remarks>
        /// The amplitude may be evaluated only after at least two update passes, which must be treated by different code blocks.  Further,
        /// for a collection of amplitudes, it is better to denormalize and fit a triangle wave to all five metrics.
        /// </remarks>
        double EvaluateAmplitude(StateRate stateType, double omega);

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="state">The dynamic state.</param>
        void Update(IDynamicState state);

        /// <summary>
        /// Gets the dominant frequency (in radians-per-second) of the given channel, if defined.
        /// </summary>
        /// <param name="i">The channel.</param>
        /// <returns>
        /// The dominant frequency.
        /// </returns>
        double GetDominantFrequency(int i);

        /// <summary>
        /// Gets the dominant amplitude of the given channel.
        /// </summary>
        /// <param name="i">The channel.</param>
        /// <returns>
        /// The amplitude of the oscillation in the dominant frequency.
        /// </returns>
        double GetDominantAmplitude(int i);

        /// <summary>
        /// Gets a vector inidicating whether each channel is enabled.
        /// </summary>
        /// <value>
        /// The enabled channels.
        /// </value>
        bool[] EnabledChannels { get; }

        /// <summary>
        /// Gets the initial oscillation frequencies.
        /// </summary>
        /// <value>
        /// The initial oscillation frequencies.
        /// </value>
        double[] InitialOscillationFrequencies { get; }

        /// <summary>
        /// Gets the initial amplitudes of oscillation.
        /// </summary>
        /// <value>
        /// The initial oscillation amplitudes.
        /// </value>
        double[] InitialOscillationAmplitudes { get; }
    }
}

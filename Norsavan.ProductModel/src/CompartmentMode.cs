using System.ComponentModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the status or mode of a compartmentalized volume.
    /// </summary>
    public enum CompartmentMode : int
    {
        /// <summary>
        /// The space is intact and may only displace with immersion
        /// below the static waterline.
        /// </summary>
        Intact = 0,

        /// <summary>
        /// An intact section due to damage.
        /// </summary>
        Damaged = Intact | 1,

        /// <summary>
        /// The space is zero-pressure interior to the compartment used
        /// to represent the formation of air packets within regions of
        /// a damaged vessel.
        /// </summary>
        /// <remarks>This is not currently supported in AEGIR and should not be used.</remarks>
        [Bindable(false)]
        Spilling = 2,

        /// <summary>
        /// The space is floodable by virtue of an opening with 
        /// a known elevation.
        /// </summary>
        [Bindable(false)]
        Flooding = 3,

        /// <summary>
        /// Should only exists under a state in which the container compartment is spilling.
        /// This represents an air region inside the compartment where the pressure is equal to atmospheric.
        /// </summary>
        /// <remarks>This is not currently supported in AEGIR and should not be used.</remarks>
        [Bindable(false)]
        Bubble = 4,

        /// <summary>
        /// Water Down Full Flooding
        /// Similar to deck water, but WDF offers more control over how and where the flooding occurs
        /// </summary>
        [Bindable(false)]
        WDF = 5,

        /// <summary>
        /// For any given time series, the frozen state will be the very last one. It
        /// indicates that the compartment has been flooded and the time series is terminated.
        /// </summary>
        Frozen = 7,

        /// <summary>
        /// For <see cref="IRecurrentWaveTimeHistory{SlammingResults}"/> in which flooding
        /// is estimated instead of directly simulated.
        /// </summary>
        Conditional = 8,

        /// <summary>
        /// Flag to indicate the compartment is in deck water conditions
        /// </summary>
        [Bindable(false)]
        DeckWater = 6
    }
}

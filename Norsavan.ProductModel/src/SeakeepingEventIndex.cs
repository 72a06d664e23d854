namespace Norsavan.ProductModel
{
    /// <summary>
    /// An index for logging seakeeping events.
    /// </summary>
    public enum SeakeepingEventIndex
    {
        /// <summary>
        /// Prop or water jet emergence events.
        /// </summary>
        Emergence = 0,

        /// <summary>
        /// Prop or water jet submergence events.
        /// </summary>
        Submergence = 1,

        /// <summary>
        /// Explicit values used as indices into the event log.
        /// </summary>
        Slamming = 2,
        GreenWaterShipping = 3,
        MotionSicknessIncidence = 4,
        MotionInducedInterruption = 5,
    };
}

/*
 * Declares seakeeping event kinds as bit flags, so one value can hold any mix of events by OR-ing
 * bits, and None (zero) holds none.
 */
using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The different types of seakeeping events detected by the simulator.
    /// </summary>
    [Flags]
    public enum SeakeepingEventType
    {
        None = 0,
        Emergence = 0x01,
        Submergence = 0x02,
        LongitudinalForceEstimator = 0x04,
        LateralForceEstimator = 0x08,
        VerticalForceEstimator = 0x10,
        /// <summary>
        /// Combines the three force-estimator bits: 0x04 | 0x08 | 0x10 = 0x1C.
        /// </summary>
        ForceEstimators = LongitudinalForceEstimator | LateralForceEstimator | VerticalForceEstimator,
        Slamming = 0x20,
        GreenWaterShipping = 0x40,
        MotionSicknessIncidence = 0x80,
        MotionInducedInterruption = 0x0100,

        /// <summary>
        /// Every single bit OR-ed together gives 0x1FF.
        /// </summary>
        All = Emergence | Submergence | ForceEstimators | Slamming | GreenWaterShipping |
              MotionSicknessIncidence | MotionInducedInterruption
    }
}

using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Any use is a compile error; only the values are kept.
    /// </summary>
    [Obsolete("Superseded by LocalMotionType and SeakeepingEventType", true)]
    [Flags]
    public enum DerivedResponseType : int
    {
        None=0,

        /// <summary>
        /// Flag to indicate that <see cref="KinematicState"/> displacement of some type
        /// should be calculated.
        /// </summary>
        Displacement=1,

        /// <summary>
        /// Flag to indicate that <see cref="KinematicState"/> velocity of some type
        /// should be calculated.
        /// </summary>
        Velocity=2,

        /// <summary>
        /// Flag to indicate that body-frame <see cref="KinematicState"/> acceleration
        /// of some type should be calculated.
        /// </summary>
        AccelerationBody=4,

        /// <summary>
        /// Flag to indicate that world-frame <see cref="KinematicState"/> acceleration
        /// of some type should be calculated.
        /// </summary>
        AccelerationWorld=8,

        /// <summary>
        /// Flag to indicate whether to calculate whether emergence has occurred
        /// during the simulation period.
        /// </summary>
        Emergence=1<<4,

    
        /// <summary>
        /// Flag to indicate whether to calculate whether submergence has occurred
        /// during the simulation period.
        /// </summary>
        Submergence=1<<5,

        /// <summary>
        /// Flag to indicate than slamming criteria should be calculated for the
        /// simulation.
        /// </summary>
        Slamming=1<<6,

        /// <summary>
        /// Bits 7 and 8 follow the slamming flag and come before the motion sickness flags.
        /// </summary>
        LateralForceEstimator = 1 << 7,

        VerticalForceEstimater = 1 << 8,

        /// <summary>
        /// Flag to indicate Motion Sickness Incidence should be calculated for the
        /// simulation.
        /// </summary>
        MotionSicknessIncidence = 1 << 9,

        /// <summary>
        /// Flag to indicate than Motion Induced Interruption should be calculated for the
        /// simulation.
        /// </summary>
        MotionInducedInterruption = 1 << 10,

        /// <summary>
        /// Flag to indicate that <see cref="KinematicState"/> relative displacement of one part
        /// of the ship with respect to the global FRF should be calculated.
        /// </summary>
        RelativeDisplacement = 1 << 11,

        /// <summary>
        /// Flag to indicate that <see cref="KinematicState"/> relative velocity of one part
        /// of the ship with respect to the global FRF should be calculated.
        /// </summary>
        RelativeVelocity = 1 << 12,

    }
}

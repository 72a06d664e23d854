using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The index of a response summary block.
    /// </summary>
    public enum LocalMotionIndex
    {
	    /// <summary>
	    /// Used as an array index into the blocks of a response summary, so the order of entries
	    /// must not change.
	    /// </summary>
	    DisplacementX = 0,
	    DisplacementY,
	    DisplacementZ,
	    VelocityX,
	    VelocityY,
	    VelocityZ,
	    AccelerationX,
	    AccelerationY,
	    AccelerationZ,
        BodyAccelerationX,
        BodyAccelerationY,
        BodyAccelerationZ,

		/// <summary>
		/// Motion-weighted body accelerations.
		/// </summary>
		BodyAccelerationWeightedX,
		BodyAccelerationWeightedY,
		BodyAccelerationWeightedZ,

		LongitudinalForceEstimator,		// the estimator here could vary in the future
		LateralForceEstimator,			// so use estimator instead of delta_g
		VerticalForceEstimator,

        RelativeDisplacementZ,
        RelativeVelocityZ,
        RelativeAccelerationZ
    };

    /// <summary>
    /// These flags can be bitwise or'd together.
    /// </summary>
    /// <remarks>
    /// They are used to define whether to compute a response calculation or not.  
    /// These are passed to the wave solver which means the wave solver needs to know
    /// that Norsavan.ProductModel.dll exists and uses it.
    /// </remarks>
    [Flags]
    public enum LocalMotionType
    {
		/// <summary>
		/// None is 0x0001, not zero, so a test such as (x &amp; None) is true only when the bit is
		/// set, and a zero value means no flags at all.
		/// </summary>
		None				    = 0x0001,

        DisplacementX		    = 0x0002,
        DisplacementY		    = 0x0004,
        DisplacementZ		    = 0x0008,
		/// <summary>
		/// 0x0002|0x0004|0x0008 = 0x000E.
		/// </summary>
		Displacement			= 0x000E,  // the three above

		VelocityX			    = 0x0010,
        VelocityY			    = 0x0020,
        VelocityZ			    = 0x0040,
		Velocity				= 0x0070,  // the three above

		AccelerationX		    = 0x0080,
        AccelerationY		    = 0x0100,
        AccelerationZ		    = 0x0200,
		Acceleration			= 0x0380,  // the three above

        AccelerationBodyX       = 0x0400,
        AccelerationBodyY       = 0x0800,
        AccelerationBodyZ       = 0x1000,
        AccelerationBody        = 0x1C00, // the three above

        /// <summary>
        /// There is no RelativeAccelerationZ flag here, while LocalMotionIndex has one.
        /// </summary>
        RelativeDisplacementZ   = 0x2000,
        RelativeVelocityZ       = 0x4000,

        /// <summary>
        /// 0x7FFE sets every bit from 0x0002 to 0x4000 and leaves out the None bit.
        /// </summary>
        All                     = 0x7FFE  // all of the above
    }
}

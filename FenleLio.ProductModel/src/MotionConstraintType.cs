namespace FenleLio.ProductModel
{
	/// <summary>
	/// The way in which the motion of a body is constrained.
	/// </summary>
	public enum MotionConstraintType
	{
		/// <summary>No constraint on the motion.</summary>
		None = 0,

		/// <summary>Position controlled in the world frame.</summary>
		WorldFramePositionController = 1,

		/// <summary>Position physically constrained in the world frame.</summary>
		WorldFramePositionPhysicalConstraint = 2,

		/// <summary>Velocity controlled in the body frame.</summary>
		BodyFrameVelocityController = 3,

		/// <summary>Velocity physically constrained in the body frame.</summary>
		BodyFrameVelocityPhysicalConstraint = 4,

		/// <summary>Motions defined by the user.</summary>
		CustomUserDefinedMotions = 5,
		/// <summary>Motions kept in a plane (two dimensional).</summary>
		TwoDimensional = 6,
		/// <summary>Only heel and trim are free.</summary>
		HeelAndTrim = 7,
	}
}

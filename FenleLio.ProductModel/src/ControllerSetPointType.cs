/// <summary>
/// Kinds of quantity a controller set point can target, or none.
/// </summary>
public enum ControllerSetPointType
{
	None,
	Position,
	Orientation,
	Velocity,
	AngularVelocity
};

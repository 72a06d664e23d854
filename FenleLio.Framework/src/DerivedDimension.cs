namespace FenleLio.Framework
{
  /// <summary>
  /// A list of derived dimensions that can be used for errors.
  /// </summary>
  public enum DerivedDimension
  {
    /// <summary>
    /// No explicit values are given, so members are numbered 0 upward by position. Inserting or
    /// reordering members changes any stored numbers.
    /// </summary>
    Acceleration,
    AngularVelocity,
    AngularAcceleration,
    Area,
    Force,
    Frequency,
    CircularFrequency,
    Energy,
    Inertia,
    KinematicViscosity,
    LinearSpeed,
    MassDensity,
    MassMomentOfInertia,
    Moment,
    PlaneAngle,
    Power,
    Pressure,
    RotationalSpeed,
    Velocity,
    Volume,
    WarpingConstant,
    Weight,
    Angle,
    // Named as the product model's callers spell them.
    MomentOfInertia,
    MomentOfMass,
    MassMoment,
    Urd2,
    SecondMomentOfInertia,
    AreaMomentOfInertia,
    PlaneAngleRate,
    Torque,
    N,
    N_m,
    // Named as part 003's callers spell them.
    AccelerationDim,
    AngleOfAttack,
    AngleReal,
    AngularFrequency,
    CubicLength,
    Density,
    EnergyTemporalDensity,
    HeadingAngle,
    LinearDensity,
    MassDensityDim,
    None,
    PressureDim,
    RadianFrequency,
    RotationalFrequency,
    Speed,
    VelocityDim,
    // Named as part 018's callers spell it: the first moment of an area.
    AreaMoment,
    // Named as part 019's callers spell them.
    AREA,
    HeelAngle,
    Viscosity,
    VolumePerMass,
    WeightDensity,
    const_9,
    const_12,
    const_15,
    // Named as part 003's callers spell them.
    AccelerationLinear,
    AreaSquared,
    MassSquared,
    VelocityLinear,
  }
}

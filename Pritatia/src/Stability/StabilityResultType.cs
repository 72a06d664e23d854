namespace Pritatia.Stability
{
    /// <summary>
    /// What a hydrostatics result stands for: the hull floated upright or trimmed, one point of a
    /// righting-arm curve, or plain hydrostatics at a given plane.
    /// </summary>
    public enum StabilityResultType
    {
        Upright,
        Trimmed,
        RightingArm,
        AtFloatPlane,
        AtHeel,
        AtUpright,
        HydrostaticsOnly,
        ResistedShip,
        Successful
    }
}

namespace Pritatia.Stability
{
    /// <summary>
    /// How a limit's angles are read: at one angle, from one angle to another, between two
    /// angles; Angle and GZ take the extreme over an angle range or a righting-arm range.
    /// </summary>
    public enum LimitMod
    {
        At,
        From,
        Between,
        Angle,
        GZ
    }
}

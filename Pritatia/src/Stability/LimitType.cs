namespace Pritatia.Stability
{
    /// <summary>
    /// The quantity a stability limit checks.
    /// </summary>
    public enum LimitType
    {
        GZ,
        Area,
        ResArea,
        ResGZ,
        Angle,
        GM,
        FloodHt,
        Freeboard,
        RightingMom,
        Max,
        Min
    }
}

namespace Pritatia.Stability
{
    /// <summary>
    /// Upright hydrostatics only, or intact stability (righting arms over a range of heel).
    /// </summary>
    public enum StabilityAnalysisType
    {
        Upright,
        Intact
    }
}

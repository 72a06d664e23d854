namespace Pritatia.HullAssistant
{
    /// <summary>Axis the foil's chord runs along.</summary>
    public enum FoilAxis
    {
        X,
        Y,
        Z
    }
}

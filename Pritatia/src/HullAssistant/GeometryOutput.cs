namespace Pritatia.HullAssistant
{
    /// <summary>What the scriptable planing hull command asks its assistant to build.</summary>
    public enum GeometryOutput
    {
        Curves,
        Surfaces,
        CurvesAndSurfaces
    }
}

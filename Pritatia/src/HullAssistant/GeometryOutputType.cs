namespace Pritatia.HullAssistant
{
    /// <summary>What the scriptable hull commands ask an assistant to build.</summary>
    public enum GeometryOutputType
    {
        Curves,
        Surfaces,
        All
    }
}

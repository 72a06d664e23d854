namespace Pritatia.HullAssistant
{
    /// <summary>How a developable strake panel runs between its break points.</summary>
    public enum PanelShape
    {
        Flat,
        Curved
    }
}

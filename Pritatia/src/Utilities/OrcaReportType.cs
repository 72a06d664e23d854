namespace Pritatia.Utilities
{
    /// <summary>
    /// Reports of the stability forms whose definition file can be replaced in the settings.
    /// </summary>
    public enum OrcaReportType
    {
        IntactHydrostatics
    }
}

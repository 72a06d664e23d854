namespace Pritatia.Utilities
{
    /// <summary>
    /// The reports whose definition file and fluid choice can be set in the plug-in settings.
    /// </summary>
    public enum ReportType
    {
        HydroStatics,
        Planning,
        Holtrop,
        WeightAndCost,
        DisplacementResistance
    }
}
